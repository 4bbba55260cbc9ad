namespace WelreRio.SqlServer.SSIS
{
    partial class RefreshDestinationDlg
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RefreshDestinationDlg));
            this.button_OK = new System.Windows.Forms.Button();
            this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.labelInfo = new System.Windows.Forms.Label();
            this.labelSelect = new System.Windows.Forms.Label();
            this.rbSmart = new System.Windows.Forms.RadioButton();
            this.rbFull = new System.Windows.Forms.RadioButton();
            this.flexListView = new System.Windows.Forms.ListView();
            this.dataGridViewMappings = new System.Windows.Forms.DataGridView();
            this.labelInputs = new System.Windows.Forms.Label();
            this.labelMappings = new System.Windows.Forms.Label();
            this.panelInputs = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMappings)).BeginInit();
            this.panelInputs.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_OK
            // 
            this.button_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_OK.AutoSize = true;
            this.button_OK.Location = new System.Drawing.Point(493, 430);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(90, 23);
            this.button_OK.TabIndex = 1;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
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
            this.button_Cancel.Location = new System.Drawing.Point(590, 430);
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
            this.labelInfo.Size = new System.Drawing.Size(428, 13);
            this.labelInfo.TabIndex = 3;
            this.labelInfo.Tag = "";
            this.labelInfo.Text = "The destination metadata has changed. Review the column mappings below.";
            // 
            // labelSelect
            // 
            this.labelSelect.AutoSize = true;
            this.labelSelect.Location = new System.Drawing.Point(76, 44);
            this.labelSelect.Name = "labelSelect";
            this.labelSelect.Size = new System.Drawing.Size(265, 13);
            this.labelSelect.TabIndex = 4;
            this.labelSelect.Tag = "";
            this.labelSelect.Text = "Select how the destination should be refreshed:";
            // 
            // rbSmart
            // 
            this.rbSmart.AutoSize = true;
            this.rbSmart.Checked = true;
            this.rbSmart.Location = new System.Drawing.Point(78, 63);
            this.rbSmart.Name = "rbSmart";
            this.rbSmart.Size = new System.Drawing.Size(267, 17);
            this.rbSmart.TabIndex = 5;
            this.rbSmart.TabStop = true;
            this.rbSmart.Text = "Smart refresh - keep the existing column mappings";
            this.rbSmart.UseVisualStyleBackColor = true;
            // 
            // rbFull
            // 
            this.rbFull.AutoSize = true;
            this.rbFull.Location = new System.Drawing.Point(78, 86);
            this.rbFull.Name = "rbFull";
            this.rbFull.Size = new System.Drawing.Size(405, 17);
            this.rbFull.TabIndex = 6;
            this.rbFull.Text = "Full refresh - remove the existing column mappings and recreate them";
            this.rbFull.UseVisualStyleBackColor = true;
            // 
            // flexListView
            // 
            this.flexListView.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.flexListView.AutoArrange = false;
            this.flexListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.flexListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flexListView.HideSelection = false;
            this.flexListView.Location = new System.Drawing.Point(4, 1);
            this.flexListView.Name = "flexListView";
            this.flexListView.Size = new System.Drawing.Size(159, 247);
            this.flexListView.TabIndex = 7;
            this.flexListView.UseCompatibleStateImageBehavior = false;
            this.flexListView.View = System.Windows.Forms.View.List;
            this.flexListView.SelectedIndexChanged += new System.EventHandler(this.flexListView_SelectedIndexChanged);
            // 
            // dataGridViewMappings
            // 
            this.dataGridViewMappings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewMappings.Location = new System.Drawing.Point(187, 152);
            this.dataGridViewMappings.Name = "dataGridViewMappings";
            this.dataGridViewMappings.Size = new System.Drawing.Size(493, 251);
            this.dataGridViewMappings.TabIndex = 8;
            // 
            // labelInputs
            // 
            this.labelInputs.AutoSize = true;
            this.labelInputs.Location = new System.Drawing.Point(13, 133);
            this.labelInputs.Name = "labelInputs";
            this.labelInputs.Size = new System.Drawing.Size(37, 13);
            this.labelInputs.TabIndex = 9;
            this.labelInputs.Text = "Inputs:";
            // 
            // labelMappings
            // 
            this.labelMappings.AutoSize = true;
            this.labelMappings.Location = new System.Drawing.Point(187, 132);
            this.labelMappings.Name = "labelMappings";
            this.labelMappings.Size = new System.Drawing.Size(135, 13);
            this.labelMappings.TabIndex = 10;
            this.labelMappings.Text = "Column mappings:";
            // 
            // panelInputs
            // 
            this.panelInputs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panelInputs.BackColor = System.Drawing.SystemColors.Window;
            this.panelInputs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelInputs.Controls.Add(this.flexListView);
            this.panelInputs.Location = new System.Drawing.Point(12, 152);
            this.panelInputs.Name = "panelInputs";
            this.panelInputs.Padding = new System.Windows.Forms.Padding(4, 1, 4, 1);
            this.panelInputs.Size = new System.Drawing.Size(169, 251);
            this.panelInputs.TabIndex = 11;
            // 
            // RefreshDestinationDlg
            // 
            this.AcceptButton = this.button_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(692, 465);
            this.Controls.Add(this.panelInputs);
            this.Controls.Add(this.labelMappings);
            this.Controls.Add(this.labelInputs);
            this.Controls.Add(this.dataGridViewMappings);
            this.Controls.Add(this.rbFull);
            this.Controls.Add(this.rbSmart);
            this.Controls.Add(this.labelSelect);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.pictureBoxIcon);
            this.Controls.Add(this.button_OK);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RefreshDestinationDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Refresh Destination";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMappings)).EndInit();
            this.panelInputs.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.PictureBox pictureBoxIcon;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.Label labelSelect;
        private System.Windows.Forms.RadioButton rbSmart;
        private System.Windows.Forms.RadioButton rbFull;
        private System.Windows.Forms.ListView flexListView;
        private System.Windows.Forms.DataGridView dataGridViewMappings;
        private System.Windows.Forms.Label labelInputs;
        private System.Windows.Forms.Label labelMappings;
        private System.Windows.Forms.Panel panelInputs;
    }
}
