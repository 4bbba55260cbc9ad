/*
 * Dialog for editing a Kafka connection held by an SSIS connection manager. On load it binds the
 * security-protocol and SASL-mechanism combos to their enums, then copies the fields of the base
 * class's m_connection into the controls. After that it enables the SSL controls and shows the
 * credential fields according to the selected protocol and mechanism, and repeats this whenever
 * either combo changes. StoreProps copies the controls back into m_connection, while Test
 * Connection copies them into a fresh Connection and verifies it. The logging page stores its
 * choice as one scope string.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.Kafka;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.vendor.example/ssis/kafka-connection")]
    internal sealed partial class KafkaConnectionManagerForm : BaseConnectionForm<Connection> {

        public KafkaConnectionManagerForm(ConnectionManager connectionManager, IServiceProvider serviceProvider)
         : base(Res.Connections.KafkaIcon, Res.Connections.KafkaBanner, OnLoadHandling.None, connectionManager, serviceProvider) {

            InitializeComponent();

            // Runs after InitializeComponent so that every designer-created control already exists
            // when the form is scaled.
            ScaleByDpi();
        }

        private void KafkaConnectionManagerForm_Load(object sender, EventArgs e) {

            // Both combos are bound before any loading, because LoadConnectionFromForm assigns
            // SelectedValue, which can only match items that are already bound. Assigning
            // SelectedValue also raises the SelectedIndexChanged handlers, so the two explicit
            // calls that follow cover a connection that is null or leaves the selection unchanged.
            BindProtocolsToCombobox();
            BindSaslMechanismsToCombobox();
            LoadConnectionFromForm();
            UpdateCredentialsWithSelectedAuthenticationType();
            UpdateSslWithSelectedAuthenticationType();
        }

        private void OnSecurityProtocolSelectedIndexChanged(object sender, EventArgs e) {

            UpdateSslWithSelectedAuthenticationType();
            UpdateCredentialsWithSelectedAuthenticationType();
        }

        private void OnSaslMechanismSelectedIndexChanged(object sender, EventArgs e) {

            UpdateCredentialsWithSelectedAuthenticationType();
        }

        private void UpdateSsl() {

            // Disables the certificate-revocation box and both SSL groups instead of hiding them,
            // so their layout stays fixed.
            var isSslApplicable = Connection.IsSslApplicable(SelectedSecurityProtocol);
            cbCheckCertificateRevocation.Enabled = isSslApplicable;
            grpSSLKeyStore.Enabled = isSslApplicable;
            grpSSLAuthentication.Enabled = isSslApplicable;
        }

        private void UpdateCredentials() {
            var areCredentialsApplicable = Connection.AreCredentialsApplicable(SelectedSecurityProtocol, SelectedSaslMechanism);
            // Chained assignment keeps each label and its text box in the same visibility state.
            lblUsername.Visible = txtUsername.Visible = areCredentialsApplicable;
            lblPassword.Visible = txtPassword.Visible = areCredentialsApplicable;
        }

        private void UpdateCredentialsWithSelectedAuthenticationType() {

            // The SelectedSecurityProtocol and SelectedSaslMechanism casts would throw on a null
            // SelectedValue. These handlers can run while the combos are still being bound or
            // loaded and one of them is still empty, so they stop here until both combos hold a
            // value.
            if (cbSaslMechanisms.SelectedValue == null
                || cbSecurityProtocol.SelectedValue == null)
                return;

            UpdateCredentials();

            // Once the chosen protocol and mechanism take no credentials, the typed username and
            // password are cleared so they are not stored with the connection.
            if (!Connection.AreCredentialsApplicable(SelectedSecurityProtocol, SelectedSaslMechanism))
            {
                txtUsername.Text = string.Empty;
                txtPassword.Text = string.Empty;
            }
        }

        private void UpdateSslWithSelectedAuthenticationType() {

            if (cbSecurityProtocol.SelectedValue == null)
                return;

            UpdateSsl();

            // Clears the keystore file and SSL key password when SSL no longer applies. The other
            // SSL fields keep their text but stay disabled.
            if (!Connection.IsSslApplicable(SelectedSecurityProtocol))
            {
                txtSSLKeyStore.Text = string.Empty;
                txtSslKeyPassword.Text = string.Empty;
            }
        }

        private void BindProtocolsToCombobox()
        {
            cbSecurityProtocol.BindEnumToCombobox<KafkaConnectionManager.SecurityProtocolType>();
        }

        private void BindSaslMechanismsToCombobox()
        {
            cbSaslMechanisms.BindEnumToCombobox<KafkaConnectionManager.SaslMechanismType>();
        }

        protected override bool IsValid() {

            var valid = true;
            var msg = string.Empty;
            Control focusCtrl = null;
            TabPage focusTap = null;

            // The broker list is the only field checked. Example: an empty server box switches to
            // the Connection tab, focuses the box and shows the invalid-host message.
            if (string.IsNullOrEmpty(txtServerParam.Text))
            {
                focusTap = pageConnection;
                focusCtrl = txtServerParam;
                msg = Res.Connections.InvalidServerHost;
                valid = false;
            }
            if (!valid) {
                tcGeneral.SelectedTab = focusTap;
                focusCtrl.Focus();
                UtilsUI.ShowException(msg);
            }
            return valid;
        }

        private async void btnTestConnection_Click(object sender, EventArgs e) {
            if (!IsValid())
                return;

            // A new Connection is filled from the form, so testing never changes m_connection
            // before the user presses OK.
            var con = new Connection();

            try
            {
                StoreConnectionToForm(con);
                // Passes the verify and close methods as delegates. Because this handler is async
                // void, any exception from StoreConnectionToForm or the test is caught here and
                // shown, not lost.
                await UtilsUI.TestConnection(btnTestConnection, con.VerifyConnectivity, con.Close);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        private void LoadConnectionFromForm()
        {
            if (m_connection is null)
            {
                return;
            }

            txtServerParam.Text = m_connection.Broker;
            cbSaslMechanisms.SelectedValue = m_connection.SelectedSaslMechanism;
            cbSecurityProtocol.SelectedValue = m_connection.SelectedSecurityProtocol;
            txtUsername.Text = m_connection.Username;
            txtPassword.Text = m_connection.Password;
            // NumericUpDown throws ArgumentOutOfRangeException outside its designer range of 1 to
            // 3600, so a stored timeout of 0 fails at this point.
            nudServerTimeout.Value = m_connection.ServerTimeoutInSeconds;

            cbCheckCertificateRevocation.Checked = m_connection.CheckClientCertificateRevocation;
            txtSslKeyLocation.Text = m_connection.SslKeyLocation;
            txtSslKeyPassword.Text = m_connection.SslKeyPassword;
            txtSSLCertificateLocation.Text = m_connection.SslCertificateLocation;
            txtSSLKeyStore.Text = m_connection.SslKeyStoreLocation;
            txtSSLKeyStorePassword.Text = m_connection.SslKeyStorePassword;
            txtAdvanced.Text = m_connection.AdditionalOptions;

            txtLogFile.Text = m_connection.LogFile;
            SetLoggingScopes(m_connection.LoggingScope);
        }

        private void StoreConnectionToForm(Connection connection)
        {
            connection.Broker = txtServerParam.Text;
            connection.SelectedSecurityProtocol = SelectedSecurityProtocol;
            connection.SelectedSaslMechanism = SelectedSaslMechanism;
            connection.Username = txtUsername.Text;
            connection.Password = txtPassword.Text;
            connection.ServerTimeoutInSeconds = Convert.ToInt32(nudServerTimeout.Value);

            connection.CheckClientCertificateRevocation = cbCheckCertificateRevocation.Checked;
            connection.SslKeyLocation = txtSslKeyLocation.Text;
            connection.SslKeyPassword = txtSslKeyPassword.Text;
            connection.SslCertificateLocation = txtSSLCertificateLocation.Text;
            connection.SslKeyStoreLocation = txtSSLKeyStore.Text;
            connection.SslKeyStorePassword = txtSSLKeyStorePassword.Text;
            connection.AdditionalOptions = txtAdvanced.Text;

            connection.LogFile = txtLogFile.Text;
            connection.LoggingScope = GetLoggingScopes();

            // The value is discarded. Evaluating the getter on the just-filled connection means
            // any exception it raises reaches the caller now.
            var _ = connection.ConnectionString;
        }

        protected override void StoreProps()
        {
            if (m_connection is not null)
            {
                StoreConnectionToForm(m_connection);
            }
        }

        /// <summary>
        /// These casts assume a non-null SelectedValue of the enum type. Callers check for null
        /// first.
        /// </summary>
        private KafkaConnectionManager.SecurityProtocolType SelectedSecurityProtocol => (KafkaConnectionManager.SecurityProtocolType)cbSecurityProtocol.SelectedValue;
        private KafkaConnectionManager.SaslMechanismType SelectedSaslMechanism => (KafkaConnectionManager.SaslMechanismType)cbSaslMechanisms.SelectedValue;

        private void btnSslKeyLocationBrowse_Click(object sender, EventArgs e)
        {
            BrowseForSslFile(txtSslKeyLocation);
        }

        private void btnSslCertificateLocationBrowse_Click(object sender, EventArgs e)
        {
            BrowseForSslFile(txtSSLCertificateLocation);
        }

        /// <summary>
        /// Shared by the key and certificate buttons through the PEM-filtered dialog, and prefilled
        /// with the current path so the dialog opens there.
        /// </summary>
        private void BrowseForSslFile(TextBox txtBox)
        {
            ofdPem.FileName = txtBox.Text;
            if (ofdPem.ShowDialog() == DialogResult.OK)
            {
                txtBox.Text = ofdPem.FileName;
            }
        }

        private void btnSslKeystorLocationBrowse_Click(object sender, EventArgs e)
        {
            // Keystores use the separate dialog filtered for PFX, PKCS#12 and BKS files.
            ofdSsl.FileName = txtSSLKeyStore.Text;
            if (ofdSsl.ShowDialog() == DialogResult.OK)
            {
                txtSSLKeyStore.Text = ofdSsl.FileName;
            }
        }

        private void linkKafkaServerParams_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(Strings.Connection_ParameterDocumentationUrl);
        }

        private void rbAllLoggingScopes_CheckedChanged(object sender, EventArgs e)
        {
            SetLoggingScopesEnabled(rbAllLoggingScopes.Checked);
        }

        private void btnLogFile_Click(object sender, EventArgs e)
        {
            // A fresh, unfiltered dialog is made on each click and disposed by the using block.
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    txtLogFile.Text = dlg.FileName;
                }
            }
        }

        /// <summary>
        /// Despite its parameter name, this toggles visibility: true (all messages) hides every
        /// scope checkbox directly on the logging page. The radio buttons sit inside panel1 and are
        /// not CheckBox instances, so they are unaffected.
        /// </summary>
        private void SetLoggingScopesEnabled(bool enabled)
        {
            foreach (Control control in pageLogging.Controls)
            {
                if (control is CheckBox cb)
                {
                    cb.Visible = !enabled;
                }
            }
        }

        private void SetLoggingScopes(string scope)
        {
            // A null, empty or "all" scope keeps the default All Messages choice and hides the
            // checkboxes.
            if (string.IsNullOrEmpty(scope) || scope == Strings.Connection_LoggingScopeAllValue)
            {
                SetLoggingScopesEnabled(true);
                return;
            }

            // Checking this radio clears rbAllLoggingScopes, since both share panel1. Its
            // CheckedChanged handler then makes the checkboxes visible.
            rbSelectedLoggingScopes.Checked = true;

            var scopes = scope.Split(',').ToList();

            foreach (Control control in pageLogging.Controls)
            {
                if (control is CheckBox cb)
                {
                    // Matches on lower-cased caption text. Example: scope "broker,consumergroup"
                    // checks Broker and ConsumerGroup and unchecks all the others.
                    cb.Checked = scopes.Contains(cb.Text.ToLower());
                }
            }
        }

        private string GetLoggingScopes()
        {
            // Without a log file no scope is stored, whatever the radio and checkbox state.
            if (string.IsNullOrEmpty(txtLogFile.Text)) {
                return string.Empty;
            }

            if (rbAllLoggingScopes.Checked)
            {
                return Strings.Connection_LoggingScopeAllValue;
            }

            var scopes = new List<string>();

            foreach (Control control in pageLogging.Controls)
            {
                var checkBox = control as CheckBox;

                if (checkBox is CheckBox cb && cb.Checked)
                {
                    // Stores the lower-cased caption, the same form SetLoggingScopes compares
                    // against, so renaming a checkbox caption changes the stored value.
                    scopes.Add(cb.Text.ToLower());    
                }
            }

            return string.Join(Strings.Connection_LoggingScopeSeparator, scopes);
        }
    }
}
