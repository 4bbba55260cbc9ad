/*
 * Edits the settings of an SSH connection in a tabbed dialog built on BaseConnectionForm. On load,
 * the proxy-type list is filled from the enum and LoadProps copies the connection's properties
 * into the controls. StoreProps writes them back, and IsValid checks the text fields first. The
 * Test and Browse buttons both call StoreProps, then open a separate connection from the manager
 * using the resulting connection string. The proxy combo and the log checkbox enable or disable
 * their dependent controls.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Drawing;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Microsoft.SqlServer.Dts.Design;

    [HelpContext("http://www.welrerio.com/ssis/ssh-connection")]
    internal sealed partial class SshConnectionManagerForm : BaseConnectionForm<SshClientConnection2>
    {
        /// <summary>
        /// Passes the SSH icon, banner and auto-scale option to the base form along with the
        /// manager and service provider.
        /// </summary>
        public SshConnectionManagerForm(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager, IServiceProvider provider)
            : base(Res.Connections.SshIcon, Res.Connections.SshBanner, OnLoadHandling.AutoScale, connectionManager, provider)
        {
            InitializeComponent();

            // The browse button's icon is scaled to 16x16 so it fits the 26x23 button.
            m_buttonBrowse.Image = new Bitmap(Res.FileTransferUI.Dir.ToBitmap(), 16, 16);

            m_toolTip.SetToolTip(m_buttonBrowse, "Test Connection and Browse Server");

            m_openFileDialogKeyFile.Filter = Res.Common.AllFilesFilter;
            m_saveFileDialogLogFile.Filter = Res.Connections.LogFilesFilter;
        }

        private void Load_SshConnectionForm(object sender, EventArgs e)
        {
            // The items must be added before LoadProps, because LoadProps selects the proxy type
            // by setting the combo's Text. That only works when a matching item exists.
            var types = Enum.GetValues(typeof(SshConnectionManager.ProxyTypes));
            var typesCopy = new object[types.Length];
            types.CopyTo(typesCopy, 0);
            m_comboBoxProxyTypes.Items.AddRange(typesCopy);

            // Drops the Server tab when a connection exists but the cast to SshClientConnection2
            // yields null.
            if (m_connection != null && (m_connection as SshClientConnection2) == null)
            {
                this.m_tabControl.TabPages.Remove(this.m_tabPageServer);
            }
            LoadProps();
        }

        /// <summary>
        /// Checks the fields in order and stops at the first failure, which it reports before
        /// focusing that control. Every failing branch sets focusControl, so the Focus call is
        /// never reached with null.
        /// </summary>
        protected override bool IsValid()
        {
            bool returnCode = false;
            string errorMessage = string.Empty;
            Control focusControl = null;

            int value = 0;

            if (string.IsNullOrEmpty(m_textBoxServerHost.Text))
            {
                focusControl = m_textBoxServerHost;
                errorMessage = Res.Connections.InvalidServerHost;
            }
            else if (string.IsNullOrEmpty(m_textBoxServerPort.Text) || !int.TryParse(m_textBoxServerPort.Text, out value))
            {
                focusControl = m_textBoxServerPort;
                errorMessage = Res.Connections.InvalidServerPort;
            }
            else if (string.IsNullOrEmpty(m_textBoxUserName.Text))
            {
                focusControl = m_textBoxUserName;
                errorMessage = Res.Connections.InvalidServerUser;
            }
            else if (string.IsNullOrEmpty(m_textBoxPwd.Text) && string.IsNullOrEmpty(m_textBoxKeyPath.Text))
            {
                focusControl = m_textBoxPwd;
                errorMessage = Res.Connections.InvalidServerPwd;
            }
            else if (string.IsNullOrEmpty(m_textBoxTimeOut.Text) || !int.TryParse(m_textBoxTimeOut.Text, out value))
            {
                focusControl = m_textBoxTimeOut;
                errorMessage = Res.Connections.InvalidServerTimeout;
            }
            else if (m_comboBoxProxyTypes.SelectedIndex > 0)
            {
                if (string.IsNullOrEmpty(m_textBoxProxyHost.Text))
                {
                    focusControl = m_textBoxProxyHost;
                    errorMessage = Res.Connections.InvalidProxyHost;
                }
                else if (string.IsNullOrEmpty(m_textBoxProxyPort.Text) || !int.TryParse(m_textBoxProxyPort.Text, out value))
                {
                    focusControl = m_textBoxProxyPort;
                    errorMessage = Res.Connections.InvalidProxyPort;
                }
                else
                {
                    returnCode = true;
                }
            }
            else
            {
                returnCode = true;
            }

            if (!returnCode)
            {
                UtilsUI.ShowException(errorMessage);
                focusControl.Focus();
            }

            return returnCode;
        }

        /// <summary>
        /// Copies the form's values into m_connection, then connects on a fresh connection built
        /// from its connection string. The connection is made on a pool thread, so the dialog stays
        /// responsive. Any failure, including one raised after the await, lands in the catch and is
        /// shown to the user.
        /// </summary>
        private async void m_buttonTest_Click(object sender, EventArgs e)
        {
            try
            {
                StoreProps();
                
                var independentConnection = (SshClientConnection2)UtilsUI.AcquireIndependentConnection(ConnectionManager);
                independentConnection.ConnectionString = m_connection.m_connectionString;
                await Task.Run(() => independentConnection.Connect("ping"));
                MessageBox.Show(this, "Connection completed successfully.");
                return;
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        /// <summary>
        /// Works like the Test button, but runs synchronously and opens a server browser starting
        /// at "/". The finally block restores the connection string saved beforehand, so browsing
        /// does not change the stored settings.
        /// </summary>
        private void m_buttonBrowse_Click(object sender, EventArgs e)
        {
            var mConnectionStringOld = m_connection.ConnectionString;

            SshClientConnection2 independentConnection = null;
            try
            {
                StoreProps();
                independentConnection = (SshClientConnection2)UtilsUI.AcquireIndependentConnection(ConnectionManager);
                independentConnection.ConnectionString = m_connection.m_connectionString;

                using (var browse = new FtpBrowse((IFtpClient)((BaseConnection)independentConnection).Connect()))
                {
                    browse.Text = "Browse FTP";
                    browse.SelectedLocation = "/";
                    browse.ShowDialog(this);
                }
                return;
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                ((BaseConnection)independentConnection)?.Close();
                m_connection.ConnectionString = mConnectionStringOld;
            }
        }

        private void m_buttonBrowseKeyFile_Click(object sender, EventArgs e)
        {
            // Pre-fills the dialog with the current path. The text box changes only when the user
            // confirms with OK.
            m_openFileDialogKeyFile.FileName = m_textBoxKeyPath.Text;
            if (m_openFileDialogKeyFile.ShowDialog() == DialogResult.OK)
                m_textBoxKeyPath.Text = m_openFileDialogKeyFile.FileName;
        }

        /// <summary>
        /// Enables the proxy group for any entry after the first and fills in a default port. For
        /// example, choosing SOCKS4 or SOCKS5 sets "1080", Tunnel sets "80", and any other type
        /// clears the box.
        /// </summary>
        private void m_comboBoxProxyTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_groupBoxProxy.Enabled = m_comboBoxProxyTypes.SelectedIndex > 0;

            string port = string.Empty;
            switch (GetComboBoxProxyTypes())
            {
                case SshConnectionManager.ProxyTypes.Tunnel:
                    port = 80.ToString();
                    break;
                case SshConnectionManager.ProxyTypes.SOCKS4:
                    port = 1080.ToString();
                    break;
                case SshConnectionManager.ProxyTypes.SOCKS5:
                    port = 1080.ToString();
                    break;
            }
            m_textBoxProxyPort.Text = port;
        }

        private void LoadProps()
        {
            if (m_connection == null)
                return;

            m_textBoxServerHost.Text = m_connection.ServerHost;
            m_textBoxServerPort.Text = m_connection.ServerPort.ToString();
            m_textBoxUserName.Text = m_connection.ServerUser;
            m_textBoxPwd.Text = m_connection.ServerPassword;
            m_textBoxKeyPath.Text = m_connection.ServerKeyFile;
            m_textBoxKeyPassphrase.Text = m_connection.ServerPassphrase;
            m_textBoxTimeOut.Text = m_connection.ServerTimeout.ToString();
            m_checkBoxEnableLog.Checked = !string.IsNullOrEmpty(m_connection.LogFile);
            m_textBoxLogFile.Text = m_connection.LogFile;
            // Called directly so that the log file box and browse button match the checkbox even
            // when setting Checked raised no change event.
            m_checkBoxEnableLog_CheckedChanged(null, null);

            m_checkBoxTransferBinary.Checked = m_connection.TransferBinary;
            m_checkBoxCompression.Checked = m_connection.Compression;

            // Selecting the type fires SelectedIndexChanged, which overwrites the port with a
            // default. The stored port is therefore assigned after this line so that it wins.
            m_comboBoxProxyTypes.Text = m_connection.ProxyType.ToString();
            m_textBoxProxyHost.Text = m_connection.ProxyHost;
            m_textBoxProxyPort.Text = m_connection.ProxyPort.ToString();
            m_textBoxProxyUser.Text = m_connection.ProxyUser;
            m_textBoxProxyPwd.Text = m_connection.ProxyPassword;
        }

        protected override void StoreProps()
        {
            if (m_connection == null)
                return;

            m_connection.ServerHost = m_textBoxServerHost.Text;
            // Convert.ToInt32 throws FormatException for the empty or non-numeric text that
            // IsValid rejects. The proxy port below instead falls back to 0 when parsing fails.
            m_connection.ServerPort = Convert.ToInt32(m_textBoxServerPort.Text);
            m_connection.ServerUser = m_textBoxUserName.Text;
            m_connection.ServerPassword = m_textBoxPwd.Text;
            m_connection.ServerKeyFile = m_textBoxKeyPath.Text;
            m_connection.ServerPassphrase = m_textBoxKeyPassphrase.Text;
            m_connection.ServerTimeout = Convert.ToInt32(m_textBoxTimeOut.Text);
            // An unchecked log box stores an empty log file. LoadProps reads that value back as
            // logging off.
            m_connection.LogFile = m_checkBoxEnableLog.Checked ? m_textBoxLogFile.Text : string.Empty;
            m_connection.TransferBinary = m_checkBoxTransferBinary.Checked;
            m_connection.Compression = m_checkBoxCompression.Checked;

            m_connection.ProxyType = GetComboBoxProxyTypes();
            m_connection.ProxyHost = m_textBoxProxyHost.Text;
            int proxyPort;
            int.TryParse(m_textBoxProxyPort.Text, out proxyPort);
            m_connection.ProxyPort = proxyPort;
            m_connection.ProxyUser = m_textBoxProxyUser.Text;
            m_connection.ProxyPassword = m_textBoxProxyPwd.Text;

            var xxx = m_connection.ConnectionString;
        }

        /// <summary>
        /// Parses the combo's text back into the enum. If the text is empty, no item is chosen and
        /// the result is None.
        /// </summary>
        private SshConnectionManager.ProxyTypes GetComboBoxProxyTypes()
        {
            var type = SshConnectionManager.ProxyTypes.None;

            if (!string.IsNullOrEmpty(m_comboBoxProxyTypes.Text))
                type = (SshConnectionManager.ProxyTypes)Enum.Parse(typeof(SshConnectionManager.ProxyTypes), m_comboBoxProxyTypes.Text);

            return type;
        }

        private void m_buttonBrowseLogFile_Click(object sender, EventArgs e)
        {
            m_saveFileDialogLogFile.FileName = m_textBoxLogFile.Text;
            if (m_saveFileDialogLogFile.ShowDialog() == DialogResult.OK)
                m_textBoxLogFile.Text = m_saveFileDialogLogFile.FileName;
        }

        /// <summary>
        /// The log path box and its browse button follow the checkbox state.
        /// </summary>
        private void m_checkBoxEnableLog_CheckedChanged(object sender, EventArgs e)
        {
            m_textBoxLogFile.Enabled = m_checkBoxEnableLog.Checked;
            m_buttonBrowseLogFile.Enabled = m_checkBoxEnableLog.Checked;
        }
    }
}
