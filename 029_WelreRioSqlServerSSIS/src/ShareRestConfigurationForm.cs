/*
 * Shows configuration text read-only in a fixed-size dialog, after the caller sets
 * ConfigurationXml and before it shows the form. OK copies the shown text to the clipboard, opens
 * a fixed web address through the shell, and closes with DialogResult.OK. Cancel only closes.
 */
using System;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ShareRestConfigurationForm : Form
    {
        private EditBox m_ConfigurationEdit;
        private Button m_OKButton;
        private Button m_CancelButton;
        private Label m_Label;

        /// <summary>
        /// Initialize a new instance of the <see cref="ShareRestConfigurationForm"/> class.
        /// </summary>
        public ShareRestConfigurationForm()
        {
            InitializeComponent();
            m_ConfigurationEdit.Format = "xml";
        }
        
        /// <summary>
        /// Configuration Xml
        /// </summary>
        public string ConfigurationXml
        {
            set { m_ConfigurationEdit.Text = value; }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShareRestConfigurationForm));
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_ConfigurationEdit = new EditBox();
            this.m_Label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_OKButton.Location = new System.Drawing.Point(422, 531);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(88, 23);
            this.m_OKButton.TabIndex = 1;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.Click += new System.EventHandler(this.InvokeRedirectUrl);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_CancelButton.Location = new System.Drawing.Point(515, 531);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(88, 23);
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.Text = "Cancel";
            // 
            // m_ConfigurationEdit
            // 
            this.m_ConfigurationEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ConfigurationEdit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ConfigurationEdit.Format = "xml";
            this.m_ConfigurationEdit.Location = new System.Drawing.Point(11, 136);
            this.m_ConfigurationEdit.MinimumSize = new System.Drawing.Size(300, 150);
            this.m_ConfigurationEdit.Name = "m_ConfigurationEdit";
            this.m_ConfigurationEdit.ReadOnly = true;
            this.m_ConfigurationEdit.ShowFormat = true;
            this.m_ConfigurationEdit.Size = new System.Drawing.Size(592, 375);
            this.m_ConfigurationEdit.TabIndex = 0;
            // 
            // m_Label
            // 
            this.m_Label.AutoSize = true;
            this.m_Label.BackColor = System.Drawing.SystemColors.Control;
            this.m_Label.Location = new System.Drawing.Point(12, 10);
            this.m_Label.MaximumSize = new System.Drawing.Size(600, 0);
            this.m_Label.Name = "m_Label";
            this.m_Label.Size = new System.Drawing.Size(596, 104);
            this.m_Label.TabIndex = 4;
            this.m_Label.Tag = string.Empty;
            this.m_Label.Text = resources.GetString("m_Label.Text");
            // 
            // ShareRestConfigurationForm
            // 
            this.AcceptButton = this.m_OKButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(614, 563);
            this.Controls.Add(this.m_Label);
            this.Controls.Add(this.m_ConfigurationEdit);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OKButton);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(336, 336);
            this.Name = "ShareRestConfigurationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configuration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Caps the label width so its auto-sized text wraps with equal side margins: with the
            // 614-wide client and an X of 12, the limit is 590.
            m_Label.MaximumSize = new System.Drawing.Size(ClientSize.Width - 2 * m_Label.Location.X, 0);
        }

        /// <summary>
        /// Copy the redirect url to clipboard and launch it.
        /// </summary>
        private void InvokeRedirectUrl(object sender, EventArgs e)
        {
            Clipboard.SetText(m_ConfigurationEdit.Text);
            System.Diagnostics.Process.Start("https://welrerio.com/ssis/sql-rest");
        }
    }
}
