/*
 * Lets a user choose where an authentication token is kept, using a combo box whose three items
 * act as commands: one opens a token dialog, one a file picker, one a database token chooser. An
 * accepted dialog sets the file path or token id, the store type and the token connection string.
 * A queued callback then clears the selection and shows that path or id as the combo text. Typing
 * text directly switches the store type to file. GetRestConnection and ServiceProvider must be set
 * before the dialog items are picked, since the dialogs use them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;
using Microsoft.DataTransformationServices.Design;
using System.ComponentModel;
using WelreRio.Rest;
using WelreRio.Rest.UI;

namespace WelreRio.SqlServer.SSIS
{
    public class TokenBox: UserControl
    {
        internal delegate Connection RestConnectionDelegate();

        private RestConnectionDelegate mfGetRestConnection;
        private IServiceProvider           mServiceProvider;
        
        private string mTokenStoreType = Constants.FileTokenType;
        
        /// <summary>
        /// Last accepted path or id; if a dialog is cancelled, the combo text is restored from it.
        /// </summary>
        private string mstrFileOrId;
        private string mstrTokenConnectionString;

        /// <summary>
        /// Set while code writes the combo text, so the TextChanged handler doesn't take that write
        /// for user typing and reset the store type.
        /// </summary>
        private bool mIgnoreTextChanged;

        public TokenBox()
        {
            InitializeComponent();

            openFileDialog.Filter = Res.Connections.RestTokenFilesFilter;
            mcboFileOrId.TextChanged += delegate
            {
                // An index of 0 or more means a command item was picked, and the
                // SelectedIndexChanged handler deals with it instead.
                if (mIgnoreTextChanged || mcboFileOrId.SelectedIndex != -1)
                    return;
                TokenStoreType = Constants.FileTokenType;
            };
        }

        public IServiceProvider ServiceProvider
        {
            set { mServiceProvider = value; }
        }

        internal RestConnectionDelegate GetRestConnection
        {
            get { return mfGetRestConnection; }
            set { mfGetRestConnection = value; }
        }

        public string TokenStoreType
        {
            get { return mTokenStoreType; }
            set { mTokenStoreType = value; }
        }

        public string FileOrId
        {
            get { return mcboFileOrId.Text; }
            set 
            { 
                mIgnoreTextChanged = true;
                mcboFileOrId.Text = mstrFileOrId = value;
                mIgnoreTextChanged = false;
            }
        }

        public string Password
        {
            get { return mtbPassword.Text; }
            set { mtbPassword.Text = value; }
        }

        public string TokenConnectionString
        {
            get { return mstrTokenConnectionString; }
            set { mstrTokenConnectionString = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.mtbPassword = new System.Windows.Forms.TextBox();
            this.mcboFileOrId = new System.Windows.Forms.ComboBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Storage";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 30);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Password";
            // 
            // mtbPassword
            // 
            this.mtbPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mtbPassword.Location = new System.Drawing.Point(66, 27);
            this.mtbPassword.Name = "mtbPassword";
            this.mtbPassword.Size = new System.Drawing.Size(134, 21);
            this.mtbPassword.TabIndex = 5;
            this.mtbPassword.UseSystemPasswordChar = true;
            // 
            // mcboFileOrId
            // 
            this.mcboFileOrId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mcboFileOrId.FormattingEnabled = true;
            this.mcboFileOrId.Items.AddRange(new object[] {
            "Created via REST Token Authentication",
            "File...",
            "Database..."});
            this.mcboFileOrId.Location = new System.Drawing.Point(50, 0);
            this.mcboFileOrId.Name = "mcboFileOrId";
            this.mcboFileOrId.Size = new System.Drawing.Size(150, 21);
            this.mcboFileOrId.TabIndex = 1;
            this.mcboFileOrId.SelectedIndexChanged += delegate
                {
                    switch(this.mcboFileOrId.SelectedIndex)
                    {
                        case 0:
                            using (AuthorizedTokenDlg dlg = new AuthorizedTokenDlg(mServiceProvider))
                            {
                                dlg.IsFileStorage = true;
                                dlg.Connection = this.GetRestConnection();

                                if (DesignUtils.ShowDialog(dlg, this, mServiceProvider) == DialogResult.OK)
                                {
                                    if (dlg.IsFileStorage)
                                    {
                                        mstrFileOrId = dlg.TokenFile;
                                        mtbPassword.Text = dlg.TokenPwd;
                                        TokenConnectionString = string.Empty;
                                        TokenStoreType = Constants.FileTokenType;
                                    }
                                    else
                                    {
                                        mstrFileOrId = Utils.AppendServerHost(dlg.TokenId, dlg.TokenConnectionString);
                                        mtbPassword.Text = dlg.TokenPwd;
                                        TokenConnectionString = dlg.TokenConnectionString;
                                        TokenStoreType = Constants.DatabaseTokenType;
                                    }
                                }

                                this.BeginInvoke(new MethodInvoker(
                                    delegate
                                    {
                                        this.mIgnoreTextChanged = true;
                                        mcboFileOrId.SelectedIndex = -1;
                                        mcboFileOrId.Text          = mstrFileOrId;
                                        this.mIgnoreTextChanged      = false;
                                    }));
                            }
                            break;

                        case 1:
                            openFileDialog.FileName = mstrFileOrId;
                            
                            if (openFileDialog.ShowDialog() == DialogResult.OK)
                            {
                                mstrFileOrId            = openFileDialog.FileName;
                                TokenStoreType          = Constants.FileTokenType;
                                TokenConnectionString   = string.Empty;
                            }

                            this.BeginInvoke(new MethodInvoker(
                                delegate
                                    {
                                        this.mIgnoreTextChanged = true;
                                        mcboFileOrId.SelectedIndex = -1;
                                        mcboFileOrId.Text          = mstrFileOrId;
                                        this.mIgnoreTextChanged      = false;
                                    }));
                            break;

                        case 2:
                            using (SelectDatabaseToken dlg = new SelectDatabaseToken(mServiceProvider))
                            {
                                if (DesignUtils.ShowDialog(dlg, this, mServiceProvider) == DialogResult.OK)
                                {
                                    mstrFileOrId = Utils.AppendServerHost(dlg.TokenId, dlg.TokenConnectionString);
                                    TokenConnectionString = dlg.TokenConnectionString;
                                    TokenStoreType = Constants.DatabaseTokenType;
                                }

                                this.BeginInvoke(new MethodInvoker(
                                                     delegate
                                                         {
                                                             this.mIgnoreTextChanged = true;
                                                             mcboFileOrId.SelectedIndex = -1;
                                                             mcboFileOrId.Text = mstrFileOrId;
                                                             this.mIgnoreTextChanged = false;
                                                         }));
                            }
                            break;
                    }
                };
            // 
            // TokenBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mcboFileOrId);
            this.Controls.Add(this.mtbPassword);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(200, 48);
            this.Name = "TokenBox";
            this.Size = new System.Drawing.Size(200, 48);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label label2;
        private TextBox mtbPassword;
        private ComboBox mcboFileOrId;
        private OpenFileDialog openFileDialog;
    }
}
