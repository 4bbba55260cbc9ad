/*
 * A control for choosing where an authorization token is stored, plus its password, which it
 * exposes to a designer through properties. The combo box holds three command items: Edit...,
 * File... and Database.... Picking one opens the matching dialog and writes the result into
 * fileOrId, TokenStoreType and TokenConnectionString. A deferred callback then clears the
 * selection and puts fileOrId back as the combo text. The inComboChange flag marks those code-made
 * text writes so the text-changed handler does not take them for hand edits. GetRestConnection
 * must be assigned before Edit... is chosen, because that branch calls the delegate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.Rest;
using Microsoft.DataTransformationServices.Design;
using System.ComponentModel.Design;

namespace WelreRio.SqlServer.SSIS
{
    public class TokenBox : UserControl
    {
        /// <summary>
        /// Supplied by the host so the Edit dialog gets the current REST connection at the moment
        /// it opens.
        /// </summary>
        internal delegate Connection RestConnectionDelegate();
        private RestConnectionDelegate getRestConnection;
        private IServiceProvider serviceProvider;
        /// <summary>
        /// Starts as file storage. Edit... or Database... switch it to database storage. File...,
        /// Edit with file storage, or any hand edit of the text switch it back.
        /// </summary>
        private string tokenStoreType = Connection.Consts.TokenStoreFile;
        /// <summary>
        /// Last accepted file path or database token text; each selection-reset callback copies it
        /// back into the combo text.
        /// </summary>
        private string fileOrId;
        /// <summary>
        /// Cleared for file storage; for database storage it holds the connection string returned
        /// by the dialog.
        /// </summary>
        private string tokenConnectionString;
        /// <summary>
        /// Set while code writes the combo text, so comboBox1_TextChanged leaves TokenStoreType
        /// alone during those writes.
        /// </summary>
        private bool inComboChange;

        public TokenBox()
        {
            InitializeComponent();

            openFileDialog1.Filter = Res.Connections.RestTokenFilesFilter;
            comboBox1.TextChanged += new System.EventHandler(this.comboBox1_TextChanged);
        }

        public IServiceProvider ServiceProvider
        {
            set { serviceProvider = value; }
        }

        internal RestConnectionDelegate GetRestConnection
        {
            get { return getRestConnection; }
            set { getRestConnection = value; }
        }

        public string TokenStoreType
        {
            get { return tokenStoreType; }
            set { tokenStoreType = value; }
        }

        public string FileOrId
        {
            // Returns the live combo text, which may include hand edits that fileOrId does not
            // have yet.
            get { return comboBox1.Text; }
            set
            {
                // The guard keeps a database store type intact when the host restores a saved
                // value from code.
                inComboChange = true;
                comboBox1.Text = fileOrId = value;
                inComboChange = false;
            }
        }

        public string Password
        {
            get { return textBoxPassword.Text; }
            set { textBoxPassword.Text = value; }
        }

        public string TokenConnectionString
        {
            get { return tokenConnectionString; }
            set { tokenConnectionString = value; }
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Indexes follow the item order in InitializeComponent: 0 Edit..., 1 File..., 2
            // Database.... Index -1, set by the reset callbacks, re-enters here and matches no
            // case.
            switch (comboBox1.SelectedIndex)
            {
                case 0:
                    // Edit...
                    using (AuthorizedTokenDlg dlg = new AuthorizedTokenDlg(serviceProvider))
                    {
                        dlg.IsFileStorage = true;
                        dlg.Connection = this.GetRestConnection();
                        if (DesignUtils.ShowDialog(dlg, this, serviceProvider) == DialogResult.OK)
                        {
                            // The dialog can change the storage kind. A file result clears the
                            // connection string, and a database result keeps it.
                            if (dlg.IsFileStorage)
                            {
                                fileOrId = dlg.TokenFile;
                                textBoxPassword.Text = dlg.TokenPwd;
                                TokenConnectionString = string.Empty;
                                TokenStoreType = Connection.Consts.TokenStoreFile;
                            }
                            else
                            {
                                // For database storage the shown value is built by
                                // Utils.AppendServerHost from the token id and the connection
                                // string, not taken as the bare id.
                                fileOrId = Utils.AppendServerHost(dlg.TokenId, dlg.TokenConnectionString);
                                textBoxPassword.Text = dlg.TokenPwd;
                                TokenConnectionString = dlg.TokenConnectionString;
                                TokenStoreType = Connection.Consts.TokenStoreDatabase;
                            }
                        }

                        // restore selection
                        this.BeginInvoke(new MethodInvoker(delegate()
                        {
                            inComboChange = true;
                            comboBox1.SelectedIndex = -1;
                            comboBox1.Text = fileOrId;
                            inComboChange = false;
                        }));
                    }
                    break;

                case 1:
                    // File...
                    openFileDialog1.FileName = fileOrId;
                    // On Cancel nothing is recorded, and the reset below shows the old value
                    // again.
                    if (openFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        fileOrId = openFileDialog1.FileName;
                        TokenStoreType = Connection.Consts.TokenStoreFile;
                        TokenConnectionString = string.Empty;
                    }

                    // restore selection
                    this.BeginInvoke(new MethodInvoker(delegate()
                    {
                        inComboChange = true;
                        comboBox1.SelectedIndex = -1;
                        comboBox1.Text = fileOrId;
                        inComboChange = false;
                    }));

                    break;

                case 2:
                    // Database...
                    using (SelectDatabaseToken dlg = new SelectDatabaseToken(serviceProvider))
                    {
                        // This dialog supplies no password, so textBoxPassword keeps whatever it
                        // held.
                        if (DesignUtils.ShowDialog(dlg, this, serviceProvider) == DialogResult.OK)
                        {
                            fileOrId = Utils.AppendServerHost(dlg.TokenId, dlg.TokenConnectionString);
                            TokenConnectionString = dlg.TokenConnectionString;
                            TokenStoreType = Connection.Consts.TokenStoreDatabase;
                        }

                        // restore selection
                        this.BeginInvoke(new MethodInvoker(delegate()
                        {
                            inComboChange = true;
                            comboBox1.SelectedIndex = -1;
                            comboBox1.Text = fileOrId;
                            inComboChange = false;
                        }));
                    }
                    break;
            }
        }

        private void comboBox1_TextChanged(object sender, EventArgs e)
        {
            // A non-negative SelectedIndex means the text changed because a command item was
            // picked, not typed.
            if (inComboChange || comboBox1.SelectedIndex != -1)
                return;

            // Any hand edit of the text is treated as a file path; picking a command item is not
            // one.
            TokenStoreType = Connection.Consts.TokenStoreFile;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelUrl = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // labelUrl
            // 
            this.labelUrl.AutoSize = true;
            this.labelUrl.Location = new System.Drawing.Point(3, 3);
            this.labelUrl.Name = "labelUrl";
            this.labelUrl.Size = new System.Drawing.Size(41, 13);
            this.labelUrl.TabIndex = 0;
            this.labelUrl.Text = "Value: ";
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(3, 30);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(57, 13);
            this.labelPassword.TabIndex = 4;
            this.labelPassword.Text = "Password: ";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPassword.Location = new System.Drawing.Point(66, 27);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(134, 21);
            this.textBoxPassword.TabIndex = 5;
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "Edit...",
            "File...",
            "Database..."});
            this.comboBox1.Location = new System.Drawing.Point(50, 0);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(150, 21);
            this.comboBox1.TabIndex = 1;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // TokenBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.labelUrl);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(200, 48);
            this.Name = "TokenBox";
            this.Size = new System.Drawing.Size(200, 48);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelUrl;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
    }
}
