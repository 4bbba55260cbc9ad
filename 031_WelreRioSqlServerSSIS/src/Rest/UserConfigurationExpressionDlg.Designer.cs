namespace WelreRio.Rest
{
	partial class UserConfigurationExpressionDlg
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

		private void InitializeComponent()
		{
			this.listParameters = new System.Windows.Forms.CheckedListBox();
			this.txtExpr = new WelreRio.SqlServer.SSIS.EditBox();
			this.lblParameters = new System.Windows.Forms.Label();
			this.radioParent = new System.Windows.Forms.RadioButton();
			this.radioProject = new System.Windows.Forms.RadioButton();
			this.btnApply = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblExposeAs = new System.Windows.Forms.Label();
			this.chkExposeParams = new System.Windows.Forms.CheckBox();
			this.btnSwitch = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listParameters
			// 
			this.listParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.listParameters.FormattingEnabled = true;
			this.listParameters.Location = new System.Drawing.Point(7, 39);
			this.listParameters.Name = "listParameters";
			this.listParameters.Size = new System.Drawing.Size(212, 184);
			this.listParameters.TabIndex = 0;
			this.listParameters.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listParameters_ItemCheck);
			this.listParameters.IntegralHeight = false;
			// 
			// txtExpr
			// 
			this.txtExpr.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtExpr.Format = "Expression";
			this.txtExpr.Location = new System.Drawing.Point(225, 39);
			this.txtExpr.MinimumSize = new System.Drawing.Size(300, 100);
			this.txtExpr.Name = "txtExpr";
			this.txtExpr.ReadOnly = true;
			this.txtExpr.ShowFormat = false;
			this.txtExpr.ShowLineNumbers = false;
			this.txtExpr.ShowToolbar = false;
			this.txtExpr.Size = new System.Drawing.Size(481, 185);
			this.txtExpr.TabIndex = 1;
			// 
			// lblParameters
			// 
			this.lblParameters.AutoSize = true;
			this.lblParameters.Location = new System.Drawing.Point(4, 15);
			this.lblParameters.Name = "lblParameters";
			this.lblParameters.Size = new System.Drawing.Size(201, 13);
			this.lblParameters.TabIndex = 2;
			this.lblParameters.Text = "Authentication parameters:";
			// 
			// radioParent
			// 
			this.radioParent.AutoSize = true;
			this.radioParent.Location = new System.Drawing.Point(369, 14);
			this.radioParent.Name = "radioParent";
			this.radioParent.Size = new System.Drawing.Size(68, 17);
			this.radioParent.TabIndex = 3;
			this.radioParent.Text = "Variables";
			this.radioParent.UseVisualStyleBackColor = true;
			this.radioParent.CheckedChanged += new System.EventHandler((sender, e) =>
			{
				if (started) return;
				RebuildExpression();
			});
			// 
			// radioProject
			// 
			this.radioProject.AutoSize = true;
			this.radioProject.Checked = true;
			this.radioProject.Location = new System.Drawing.Point(443, 14);
			this.radioProject.Name = "radioProject";
			this.radioProject.Size = new System.Drawing.Size(200, 17);
			this.radioProject.TabIndex = 4;
			this.radioProject.TabStop = true;
			this.radioProject.Text = "Package parameters";
			this.radioProject.UseVisualStyleBackColor = true;
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Location = new System.Drawing.Point(550, 229);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(75, 23);
			this.btnApply.TabIndex = 5;
			this.btnApply.Text = "Apply";
			this.btnApply.UseVisualStyleBackColor = true;
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(631, 229);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler((sender, e) => Close());
			// 
			// lblExposeAs
			// 
			this.lblExposeAs.AutoSize = true;
			this.lblExposeAs.Location = new System.Drawing.Point(226, 16);
			this.lblExposeAs.Name = "lblExposeAs";
			this.lblExposeAs.Size = new System.Drawing.Size(139, 13);
			this.lblExposeAs.TabIndex = 7;
			this.lblExposeAs.Text = "Expose parameters as:";
			// 
			// chkExposeParams
			// 
			this.chkExposeParams.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chkExposeParams.AutoSize = true;
			this.chkExposeParams.Checked = true;
			this.chkExposeParams.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkExposeParams.Location = new System.Drawing.Point(225, 233);
			this.chkExposeParams.Name = "chkExposeParams";
			this.chkExposeParams.Size = new System.Drawing.Size(305, 17);
			this.chkExposeParams.TabIndex = 8;
			this.chkExposeParams.Text = "Expose the selected parameters in the package";
			this.chkExposeParams.UseVisualStyleBackColor = true;
			// 
			// btnSwitch
			// 
			this.btnSwitch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSwitch.Location = new System.Drawing.Point(7, 229);
			this.btnSwitch.Name = "btnSwitch";
			this.btnSwitch.Size = new System.Drawing.Size(75, 23);
			this.btnSwitch.TabIndex = 9;
			this.btnSwitch.Text = "Edit";
			this.btnSwitch.UseVisualStyleBackColor = true;
			this.btnSwitch.Click += new System.EventHandler((sender, e) =>
			{
				SetState(true);
				txtExpr.Focus();
				EndOfRowScroll();
			});
			// 
			// UserConfigurationExpressionDlg
			// 
			this.AcceptButton = this.btnApply;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(718, 263);
			this.Controls.Add(this.btnSwitch);
			this.Controls.Add(this.chkExposeParams);
			this.Controls.Add(this.lblExposeAs);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.radioProject);
			this.Controls.Add(this.radioParent);
			this.Controls.Add(this.lblParameters);
			this.Controls.Add(this.txtExpr);
			this.Controls.Add(this.listParameters);
			this.Name = "UserConfigurationExpressionDlg";
			this.MinimumSize = new System.Drawing.Size(718, 240);
			this.ShowIcon = false;
			this.Text = "Authentication Parameters Configuration";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.CheckedListBox listParameters;
		private WelreRio.SqlServer.SSIS.EditBox txtExpr;
		private System.Windows.Forms.Label lblParameters;
		private System.Windows.Forms.RadioButton radioParent;
		private System.Windows.Forms.RadioButton radioProject;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblExposeAs;
		private System.Windows.Forms.CheckBox chkExposeParams;
		private System.Windows.Forms.Button btnSwitch;
	}
}
