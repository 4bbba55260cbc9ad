using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Configuration;

namespace WelreRio.Intuit.QuickBooks
{
    public partial class MainDlg : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ToolStrip tools;
        private System.Windows.Forms.ToolStripButton btnStart;
        private System.Windows.Forms.ToolStripButton btnStop;
        private System.Windows.Forms.ToolStripButton btnRestart;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.Panel topBox;
        private System.Windows.Forms.Label labelDecoration;
        private System.Windows.Forms.Label labelDesc;
        private System.Windows.Forms.PictureBox picture;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabCtx;
        private System.Windows.Forms.TabPage tabUsers;
        private System.Configuration.Configuration m_config;
        private System.Windows.Forms.NumericUpDown numPort;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textLog;
        private System.Windows.Forms.CheckBox cbLog;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbModeDefault;
        private System.Windows.Forms.Button btnLog;
        private System.Windows.Forms.TabPage tabSec;
        private System.Windows.Forms.RadioButton rbModeSingle;
        private System.Windows.Forms.RadioButton rbModeMulti;
        private System.Windows.Forms.RadioButton rbCertEmbedded;
        private System.Windows.Forms.RadioButton rbCertCustom;
        private System.Windows.Forms.RadioButton rbCertDisable;
        private System.Windows.Forms.TextBox textCertPwd;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textCert;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnCert;
        private System.Windows.Forms.GroupBox groupCert;
        private System.Windows.Forms.TextBox textUser;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnCompany;
        private System.Windows.Forms.Button btnAddUser;
        private System.Windows.Forms.TextBox textCompany;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textUserPwd;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnDeleteUser;
        private System.Windows.Forms.ListBox listUsers;
        private QbServer m_server = null;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton rbAcceptAddr;
        private System.Windows.Forms.MaskedTextBox textAcceptAddr;
        private System.Windows.Forms.RadioButton rbAcceptAny;
        private System.Windows.Forms.OpenFileDialog openFile;
        private System.Windows.Forms.SaveFileDialog saveFile;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ContextMenuStrip trayMenu;
        private System.Windows.Forms.ToolStripMenuItem miConfig;
        private System.Windows.Forms.ToolStripMenuItem miQuit;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown numInactiveClose;
        private System.Windows.Forms.CheckBox cbOpenStart;

        public MainDlg()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Closing the window, including Quit from the tray, also stops a running gateway.
            _StopServer();

            base.Dispose(disposing);
        }

        private void MainDlg_Load(object sender, EventArgs e)
        {
            m_config = _LoadConfig();

            QbConnectorSection config = (QbConnectorSection)m_config.GetSection("QbConnector");

            cbOpenStart.Checked = config.OpenStart;

            numPort.Value = config.Port;

            // Logging counts as on exactly when the stored path is non-empty, the same rule
            // _SaveConfig writes.
            cbLog.Checked = !string.IsNullOrEmpty(config.LogFile);
            textLog.Text = config.LogFile;

            // A stored mode matching none of these leaves every mode button unchecked, and
            // _SaveConfig then throws "Unhandled connection mode."
            switch (config.ConnectionMode)
            {
                case QbConnectionMode.Default: rbModeDefault.Checked = true; break;
                case QbConnectionMode.Single: rbModeSingle.Checked = true; break;
                case QbConnectionMode.Multi: rbModeMulti.Checked = true; break;
            }

            // "Any" in any case is the sentinel; any other value goes into the masked box.
            if (config.AcceptAddress.Equals("Any", StringComparison.OrdinalIgnoreCase))
            {
                rbAcceptAny.Checked = true;
            }
            else
            {
                rbAcceptAddr.Checked = true;
                textAcceptAddr.Text = config.AcceptAddress;
            }

            // NumericUpDown throws when Value is outside Minimum..Maximum (0..9999 here, 1..65535
            // for the port), so a stored value outside those ranges stops the load.
            numInactiveClose.Value = config.InactiveClose;

            foreach (User user in config.Users)
            {
                listUsers.Items.Add(user.Name);
            }

            // An empty file means SSL off, "embedded" in any case means the built-in certificate,
            // and anything else is a path; a password is restored only for a path.
            if (string.IsNullOrEmpty(config.SslCertificateFile))
            {
                rbCertDisable.Checked = true;
            }
            else if (config.SslCertificateFile.Equals("embedded", StringComparison.OrdinalIgnoreCase))
            {
                rbCertEmbedded.Checked = true;
            }
            else
            {
                rbCertCustom.Checked = true;
                textCert.Text = config.SslCertificateFile;
                textCertPwd.Text = config.SslCertificatePassword;
            }

            // Auto-start runs last because btnStart_Click first saves the controls back to the
            // file; started before the controls are filled, it would overwrite the stored settings
            // with the designer defaults.
            if (config.OpenStart)
                btnStart_Click(null, null);
        }

        private void _StopServer()
        {
            if (m_server != null)
            {
                m_server.Stop();
                // Clearing the field makes a second call a no-op, since both Dispose and Stop call
                // this.
                m_server = null;
            }
        }

        private Configuration _LoadConfig()
        {
            Configuration config =
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            if (config.GetSection("QbConnector") == null)
            {
                // Adding the missing section lets the first Save write it with its defaults, and
                // later GetSection calls for it return this section.
                config.Sections.Add("QbConnector", new QbConnectorSection());
            }

            return (config);
        }

        /// <summary>
        /// This is the only place the config file is written, and only Start and Restart call it,
        /// so edits to users or settings made without starting are lost on exit. A throw from an
        /// unmatched option leaves the section partly updated in memory and unsaved.
        /// </summary>
        private void _SaveConfig()
        {
            QbConnectorSection config = (QbConnectorSection)m_config.GetSection("QbConnector");
            config.OpenStart = cbOpenStart.Checked;
            config.Port = (int)numPort.Value;

            // Unchecking drops the path, so the next load shows logging off with an empty box.
            config.LogFile = cbLog.Checked ? textLog.Text : string.Empty;

            if (rbModeDefault.Checked)
            {
                config.ConnectionMode = QbConnectionMode.Default;
            }
            else if (rbModeSingle.Checked)
            {
                config.ConnectionMode = QbConnectionMode.Single;
            }
            else if (rbModeMulti.Checked)
            {
                config.ConnectionMode = QbConnectionMode.Multi;
            }
            else
            {
                throw new Exception("Unhandled connection mode.");
            }

            if (rbAcceptAny.Checked)
            {
                config.AcceptAddress = "Any";
            }
            else if (rbAcceptAddr.Checked)
            {
                config.AcceptAddress = textAcceptAddr.Text;
            }
            else
            {
                throw new Exception("Unhandled accept address option.");
            }

            config.InactiveClose = (int)numInactiveClose.Value;

            if (rbCertDisable.Checked)
            {
                config.SslCertificateFile = config.SslCertificatePassword = string.Empty;
            }
            else if (rbCertEmbedded.Checked)
            {
                config.SslCertificateFile = "embedded";
                config.SslCertificatePassword = string.Empty;
            }
            else if (rbCertCustom.Checked)
            {
                config.SslCertificateFile = textCert.Text;
                config.SslCertificatePassword = textCertPwd.Text;
            }
            else
            {
                throw new Exception("Unhandled security option.");
            }

            m_config.Save();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            try
            {
                // Saving comes first, so the file is written even if the start fails; the server
                // is built from that same section object.
                _SaveConfig();

                QbConnectorSection config = (QbConnectorSection)m_config.GetSection("QbConnector");

                // The buttons change only after Start returns; if it throws, the catch clears
                // m_server and Start stays enabled.
                m_server = new QbServer(config);
                m_server.Start();

                btnStart.Enabled = false;
                btnStop.Enabled = true;
                btnRestart.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Failed to start server. {0}", ex.Message),
                    "WelreRio QuickBooks Gateway", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                m_server = null;
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            try
            {
                _StopServer();

                btnStop.Enabled = false;
                btnStart.Enabled = true;
                btnRestart.Enabled = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Failed to stop server. {0}", ex.Message),
                    "WelreRio QuickBooks Gateway", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void btnRestart_Click(object sender, EventArgs e)
        {
            // Restart also saves the current controls through btnStart_Click; if the start fails,
            // the gateway stays stopped.
            btnStop_Click(sender, e);
            btnStart_Click(sender, e);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.gateway-docs.example/ssis/quickbooks-connection");
        }

        private void cbLog_CheckedChanged(object sender, EventArgs e)
        {
            textLog.Enabled = btnLog.Enabled = cbLog.Checked;
        }

        private void btnLog_Click(object sender, EventArgs e)
        {
            saveFile.Filter = "Log files (*.log)|*.log";

            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                textLog.Text = saveFile.FileName;
            }
        }

        private void rbAccept_CheckedChanged(object sender, EventArgs e)
        {
            textAcceptAddr.Enabled = rbAcceptAddr.Checked;
        }

        private void listUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 with no selection; the delete handler uses the selection
            // directly, so Delete is enabled only while one exists.
            btnDeleteUser.Enabled = (listUsers.SelectedIndex != -1);
        }

        private void textUser_TextChanged(object sender, EventArgs e)
        {
            btnAddUser.Enabled = !string.IsNullOrEmpty(textUser.Text);
        }

        private void btnAddUser_Click(object sender, EventArgs e)
        {
            QbConnectorSection config = (QbConnectorSection)m_config.GetSection("QbConnector");

            foreach (User user in config.Users)
            {
                // Names are compared ignoring case, so "Bob" and "bob" count as duplicates.
                if (user.Name.Equals(textUser.Text, StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show("Duplicate user.", "WelreRio QuickBooks Gateway", MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                    return;
                }
            }

            User u = new User();
            u.Name = textUser.Text;
            // The section gets the value from QbServer.GetPasswordHash, not the typed password.
            u.Password = QbServer.GetPasswordHash(textUserPwd.Text);
            u.File = textCompany.Text;

            config.Users.Add(u);

            listUsers.Items.Add(textUser.Text);

            // Clearing the name raises TextChanged, which disables Add again.
            textUser.Text = textUserPwd.Text = textCompany.Text = string.Empty;
        }

        private void btnDeleteUser_Click(object sender, EventArgs e)
        {
            string item = (string)listUsers.SelectedItem;

            QbConnectorSection config = (QbConnectorSection)m_config.GetSection("QbConnector");
            // The section entry is removed by name and the list entry by index; both were appended
            // in the same order, so they stay aligned.
            config.Users.Remove(item);

            listUsers.Items.RemoveAt(listUsers.SelectedIndex);
        }

        private void btnCompany_Click(object sender, EventArgs e)
        {
            openFile.Filter = "QuickBooks database files (*.qbw)|*.qbw";
            // The shared dialog's name is cleared so a path picked for a certificate is not
            // offered here, and the reverse.
            openFile.FileName = string.Empty;

            if (openFile.ShowDialog() == DialogResult.OK)
            {
                textCompany.Text = openFile.FileName;
            }
        }

        private void rbCert_CheckedChanged(object sender, EventArgs e)
        {
            // All three certificate buttons share this handler; the group is enabled only while
            // the custom option is checked.
            groupCert.Enabled = rbCertCustom.Checked;
        }

        private void btnCert_Click(object sender, EventArgs e)
        {
            openFile.Filter = "X509 certificate files (*.pfx)|*.pfx";
            openFile.FileName = string.Empty;

            if (openFile.ShowDialog() == DialogResult.OK)
            {
                textCert.Text = openFile.FileName;
            }
        }

        private void MainDlg_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the window to the tray; a double-click on the icon or Configure
            // brings it back.
            if (this.WindowState == FormWindowState.Minimized)
            {
                notifyIcon.Visible = true;
                this.Hide();
                return;
            }

            if (this.WindowState != FormWindowState.Maximized)
            {
                notifyIcon.Visible = false;
            }
        }

        private void notifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.Show();
            // Show comes first, so the Resize raised by restoring the state sees a normal window
            // and hides the tray icon.
            this.WindowState = FormWindowState.Normal;
        }

        private void miConfig_Click(object sender, EventArgs e)
        {
            this.notifyIcon_MouseDoubleClick(sender, null);
        }

        private void miQuit_Click(object sender, EventArgs e)
        {
            // A modeless form is disposed on Close, and Dispose stops the gateway.
            this.Close();
        }
    }
}
