/*
 * Read-only dialog that shows text the caller supplies through ConfigurationXml. OK is the accept
 * button and sets DialogResult.OK; its click also copies the text to the clipboard and starts a
 * process. Cancel sets DialogResult.Cancel.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using i.S;
    internal sealed class ShareRestConfigurationForm : Form
    {
        #region Private state
        private EditBox ebQuery;
        private Button btnOK;
        private Button btnCancel;
        private Label lblHelp;
        #endregion

        #region Construction
        public ShareRestConfigurationForm()
        {
            InitializeComponent();
            // Replaces the Format assigned in InitializeComponent, so it has to stay after that
            // call.
            ebQuery.Format = A.ha(-1439913337);
        }
        #endregion

        #region Public Properties
        public string ConfigurationXml
        {
            set
            {
                ebQuery.Text = value;
            }
        }
        #endregion

        #region Event Handlers
        void OnHelp(object sender, EventArgs e)
        {
            Clipboard.SetText(ebQuery.Text);
            Process.Start(A.ha(-1439844720));
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Limits the auto-sized label to the client width minus a matching right margin (for
            // example 614 - 2 * 12 = 590), so its text wraps; a height of 0 leaves the height
            // unlimited.
            lblHelp.MaximumSize = new Size(ClientSize.Width - 2 * lblHelp.Location.X, 0);
        }
        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShareRestConfigurationForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.ebQuery = new EditBox();
            this.lblHelp = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOK.Location = new System.Drawing.Point(422, 531);
            this.btnOK.Name = A.ha(-1439903950);
            this.btnOK.Size = new System.Drawing.Size(88, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = A.ha(-1439844090);
            this.btnOK.Click += new System.EventHandler(this.OnHelp);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(515, 531);
            this.btnCancel.Name = A.ha(-1439903993);
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = A.ha(-1439903977);
            // 
            // ebQuery
            // 
            this.ebQuery.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ebQuery.Font = new System.Drawing.Font(A.ha(-1439904081), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            this.ebQuery.Format = A.ha(-1439934423);
            this.ebQuery.Location = new System.Drawing.Point(11, 136);
            this.ebQuery.MinimumSize = new System.Drawing.Size(300, 150);
            this.ebQuery.Name = A.ha(-1439912697);
            this.ebQuery.ReadOnly = true;
            this.ebQuery.ShowFormat = true;
            this.ebQuery.Size = new System.Drawing.Size(592, 375);
            this.ebQuery.TabIndex = 0;
            // 
            // lblHelp
            // 
            this.lblHelp.AutoSize = true;
            this.lblHelp.BackColor = System.Drawing.SystemColors.Control;
            this.lblHelp.Location = new System.Drawing.Point(12, 10);
            this.lblHelp.MaximumSize = new System.Drawing.Size(600, 0);
            this.lblHelp.Name = A.ha(-1439898652);
            this.lblHelp.Size = new System.Drawing.Size(596, 104);
            this.lblHelp.TabIndex = 4;
            this.lblHelp.Tag = string.Empty;
            this.lblHelp.Text = resources.GetString(A.ha(-1439844078));
            // 
            // ShareRestConfigurationForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(614, 563);
            this.Controls.Add(this.lblHelp);
            this.Controls.Add(this.ebQuery);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font(A.ha(-1439904081), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(336, 336);
            this.Name = A.ha(-1439843986);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = A.ha(-1439844017);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
