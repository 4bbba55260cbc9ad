namespace WelreRio.SqlServer.SSIS
{
    partial class RefreshColsDlg
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RefreshColsDlg));
            this.button_Refresh = new System.Windows.Forms.Button();
            this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.labelInfo = new System.Windows.Forms.Label();
            this.labelSelect = new System.Windows.Forms.Label();
            this.radioButton_Smart = new System.Windows.Forms.RadioButton();
            this.radioButton_Full = new System.Windows.Forms.RadioButton();
            this.richTextBoxChanges = new System.Windows.Forms.RichTextBox();
            this.labelChanges = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // button_Refresh
            // 
            this.button_Refresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Refresh.AutoSize = true;
            this.button_Refresh.Location = new System.Drawing.Point(358, 378);
            this.button_Refresh.Name = "button_Refresh";
            this.button_Refresh.Size = new System.Drawing.Size(90, 23);
            this.button_Refresh.TabIndex = 1;
            this.button_Refresh.Text = "OK";
            this.button_Refresh.UseVisualStyleBackColor = true;
            this.button_Refresh.Click += new System.EventHandler(this.button_Refresh_Click);
            // 
            // pictureBoxIcon
            // 
            this.pictureBoxIcon.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon.Image")));
            this.pictureBoxIcon.Location = new System.Drawing.Point(12, 55);
            this.pictureBoxIcon.Name = "pictureBoxIcon";
            this.pictureBoxIcon.Size = new System.Drawing.Size(48, 48);
            this.pictureBoxIcon.TabIndex = 2;
            this.pictureBoxIcon.TabStop = false;
            // 
            // button_Cancel
            // 
            this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Cancel.AutoSize = true;
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(455, 378);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(90, 23);
            this.button_Cancel.TabIndex = 2;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.Location = new System.Drawing.Point(9, 21);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(532, 13);
            this.labelInfo.TabIndex = 3;
            this.labelInfo.Tag = "";
            this.labelInfo.Text = "The external metadata columns differ from the columns available in the data source.";
            // 
            // labelSelect
            // 
            this.labelSelect.AutoSize = true;
            this.labelSelect.Location = new System.Drawing.Point(76, 44);
            this.labelSelect.Name = "labelSelect";
            this.labelSelect.Size = new System.Drawing.Size(208, 13);
            this.labelSelect.TabIndex = 4;
            this.labelSelect.Tag = "";
            this.labelSelect.Text = "Select how the columns should be refreshed:";
            // 
            // radioButton_Smart
            // 
            this.radioButton_Smart.AutoSize = true;
            this.radioButton_Smart.Checked = true;
            this.radioButton_Smart.Location = new System.Drawing.Point(78, 63);
            this.radioButton_Smart.Name = "radioButton_Smart";
            this.radioButton_Smart.Size = new System.Drawing.Size(421, 17);
            this.radioButton_Smart.TabIndex = 5;
            this.radioButton_Smart.TabStop = true;
            this.radioButton_Smart.Text = "Smart refresh - keep the existing columns and apply only the detected changes";
            this.radioButton_Smart.UseVisualStyleBackColor = true;
            // 
            // radioButton_Full
            // 
            this.radioButton_Full.AutoSize = true;
            this.radioButton_Full.Location = new System.Drawing.Point(78, 86);
            this.radioButton_Full.Name = "radioButton_Full";
            this.radioButton_Full.Size = new System.Drawing.Size(417, 17);
            this.radioButton_Full.TabIndex = 6;
            this.radioButton_Full.Text = "Full refresh - remove the existing columns and recreate them from the source";
            this.radioButton_Full.UseVisualStyleBackColor = true;
            // 
            // richTextBoxChanges
            // 
            this.richTextBoxChanges.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBoxChanges.BackColor = System.Drawing.Color.White;
            this.richTextBoxChanges.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxChanges.Location = new System.Drawing.Point(12, 143);
            this.richTextBoxChanges.Name = "richTextBoxChanges";
            this.richTextBoxChanges.ReadOnly = true;
            this.richTextBoxChanges.Size = new System.Drawing.Size(529, 224);
            this.richTextBoxChanges.TabIndex = 7;
            this.richTextBoxChanges.Text = "";
            this.richTextBoxChanges.WordWrap = false;
            // 
            // labelChanges
            // 
            this.labelChanges.AutoSize = true;
            this.labelChanges.Location = new System.Drawing.Point(13, 120);
            this.labelChanges.Name = "labelChanges";
            this.labelChanges.Size = new System.Drawing.Size(145, 13);
            this.labelChanges.TabIndex = 8;
            this.labelChanges.Tag = "";
            this.labelChanges.Text = "Detected column changes:";
            // 
            // RefreshColsDlg
            // 
            this.AcceptButton = this.button_Refresh;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(557, 413);
            this.Controls.Add(this.labelChanges);
            this.Controls.Add(this.richTextBoxChanges);
            this.Controls.Add(this.radioButton_Full);
            this.Controls.Add(this.radioButton_Smart);
            this.Controls.Add(this.labelSelect);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.pictureBoxIcon);
            this.Controls.Add(this.button_Refresh);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(560, 300);
            this.Name = "RefreshColsDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Refresh Columns";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button button_Refresh;
        private System.Windows.Forms.PictureBox pictureBoxIcon;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.Label labelSelect;
        private System.Windows.Forms.RadioButton radioButton_Smart;
        private System.Windows.Forms.RadioButton radioButton_Full;
        private System.Windows.Forms.RichTextBox richTextBoxChanges;
        private System.Windows.Forms.Label labelChanges;
    }
}
