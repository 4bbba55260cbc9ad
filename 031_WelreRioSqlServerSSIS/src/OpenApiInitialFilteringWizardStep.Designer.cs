namespace WelreRio.SqlServer.SSIS
{
    sealed partial class OpenApiInitialFilteringWizardStep
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.pbInfoMessage = new System.Windows.Forms.PictureBox();
            this.lIinformationMessage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbInfoMessage)).BeginInit();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpMain.AutoScroll = true;
            this.tlpMain.ColumnCount = 2;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMain.Location = new System.Drawing.Point(41, 63);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 1;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.Size = new System.Drawing.Size(746, 527);
            this.tlpMain.TabIndex = 0;
            // 
            // pbInfoMessage
            // 
            this.pbInfoMessage.ErrorImage = null;
            this.pbInfoMessage.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.info_20x20;
            this.pbInfoMessage.Location = new System.Drawing.Point(10, 20);
            this.pbInfoMessage.Name = "pbInfoMessage";
            this.pbInfoMessage.Size = new System.Drawing.Size(22, 25);
            this.pbInfoMessage.TabIndex = 14;
            this.pbInfoMessage.TabStop = false;
            // 
            // lIinformationMessage
            // 
            this.lIinformationMessage.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lIinformationMessage.Location = new System.Drawing.Point(38, 20);
            this.lIinformationMessage.Name = "lIinformationMessage";
            this.lIinformationMessage.Size = new System.Drawing.Size(699, 40);
            this.lIinformationMessage.TabIndex = 15;
            this.lIinformationMessage.Text = "Please uncheck unwanted endpoints. Imported types cannot be changed later.";
            // 
            // OpenApiInitialFilteringWizardStep
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.lIinformationMessage);
            this.Controls.Add(this.pbInfoMessage);
            this.Controls.Add(this.tlpMain);
            this.Name = "OpenApiInitialFilteringWizardStep";
            this.Size = new System.Drawing.Size(800, 600);
            ((System.ComponentModel.ISupportInitialize)(this.pbInfoMessage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        System.Windows.Forms.TableLayoutPanel tlpMain;
        System.Windows.Forms.PictureBox pbInfoMessage;
        System.Windows.Forms.Label lIinformationMessage;
    }
}
