namespace WelreRio.SqlServer.SSIS
{
    partial class UpdateFieldsFromJsonForm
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
            this.editBoxInput = new EditBox();
            this.labelInput = new System.Windows.Forms.Label();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonAccept = new System.Windows.Forms.Button();
            this.labelOutput = new System.Windows.Forms.Label();
            this.buttonAnalyze = new System.Windows.Forms.Button();
            this.editBoxOutput = new EditBox();
            this.editBoxResult = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // editBoxInput
            // 
            this.editBoxInput.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.editBoxInput.Format = _S.A.ha(-1439904068);
            this.editBoxInput.Location = new System.Drawing.Point(12, 32);
            this.editBoxInput.MinimumSize = new System.Drawing.Size(300, 150);
            this.editBoxInput.Name = _S.A.ha(-1439869930);
            this.editBoxInput.ShowFormat = false;
            this.editBoxInput.Size = new System.Drawing.Size(776, 214);
            this.editBoxInput.TabIndex = 2;
            // 
            // labelInput
            // 
            this.labelInput.AutoSize = true;
            this.labelInput.Location = new System.Drawing.Point(12, 14);
            this.labelInput.Name = _S.A.ha(-1439869852);
            this.labelInput.Size = new System.Drawing.Size(38, 13);
            this.labelInput.TabIndex = 10;
            this.labelInput.Text = _S.A.ha(-1439950854);
            // 
            // buttonHelp
            // 
            this.buttonHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.buttonHelp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonHelp.Location = new System.Drawing.Point(12, 528);
            this.buttonHelp.Name = _S.A.ha(-1439906406);
            this.buttonHelp.Size = new System.Drawing.Size(88, 23);
            this.buttonHelp.TabIndex = 11;
            this.buttonHelp.Text = _S.A.ha(-1439925565);
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonCancel.Location = new System.Drawing.Point(696, 528);
            this.buttonCancel.Name = _S.A.ha(-1439903993);
            this.buttonCancel.Size = new System.Drawing.Size(88, 23);
            this.buttonCancel.TabIndex = 13;
            this.buttonCancel.Text = _S.A.ha(-1439903977);
            // 
            // buttonAccept
            // 
            this.buttonAccept.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonAccept.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonAccept.Location = new System.Drawing.Point(602, 528);
            this.buttonAccept.Name = _S.A.ha(-1439903950);
            this.buttonAccept.Size = new System.Drawing.Size(88, 23);
            this.buttonAccept.TabIndex = 12;
            this.buttonAccept.Text = _S.A.ha(-1439903938);
            this.buttonAccept.Visible = false;
            this.buttonAccept.Click += new System.EventHandler(this.buttonAccept_Click);
            // 
            // labelOutput
            // 
            this.labelOutput.AutoSize = true;
            this.labelOutput.Location = new System.Drawing.Point(10, 274);
            this.labelOutput.Name = _S.A.ha(-1439869838);
            this.labelOutput.Size = new System.Drawing.Size(45, 13);
            this.labelOutput.TabIndex = 14;
            this.labelOutput.Text = _S.A.ha(-1439869885);
            // 
            // buttonAnalyze
            // 
            this.buttonAnalyze.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonAnalyze.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonAnalyze.Location = new System.Drawing.Point(696, 255);
            this.buttonAnalyze.Name = _S.A.ha(-1439857155);
            this.buttonAnalyze.Size = new System.Drawing.Size(88, 23);
            this.buttonAnalyze.TabIndex = 15;
            this.buttonAnalyze.Text = _S.A.ha(-1439857202);
            this.buttonAnalyze.Click += new System.EventHandler(this.buttonAnalyze_Click);
            // 
            // editBoxOutput
            // 
            this.editBoxOutput.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.editBoxOutput.Format = _S.A.ha(-1439913337);
            this.editBoxOutput.Location = new System.Drawing.Point(314, 295);
            this.editBoxOutput.MinimumSize = new System.Drawing.Size(300, 100);
            this.editBoxOutput.Name = _S.A.ha(-1439869870);
            this.editBoxOutput.ReadOnly = true;
            this.editBoxOutput.ShowFormat = false;
            this.editBoxOutput.Size = new System.Drawing.Size(470, 227);
            this.editBoxOutput.TabIndex = 16;
            // 
            // editBoxResult
            // 
            this.editBoxResult.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.editBoxResult.Location = new System.Drawing.Point(12, 295);
            this.editBoxResult.Multiline = true;
            this.editBoxResult.Name = _S.A.ha(-1439869530);
            this.editBoxResult.ReadOnly = true;
            this.editBoxResult.Size = new System.Drawing.Size(296, 227);
            this.editBoxResult.TabIndex = 17;
            this.editBoxResult.Text = _S.A.ha(-1439869506);
            // 
            // UpdateFieldsFromJsonForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 563);
            this.Controls.Add(this.editBoxResult);
            this.Controls.Add(this.editBoxOutput);
            this.Controls.Add(this.buttonAnalyze);
            this.Controls.Add(this.labelOutput);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonAccept);
            this.Controls.Add(this.labelInput);
            this.Controls.Add(this.editBoxInput);
            this.Font = new System.Drawing.Font(_S.A.ha(-1439904081), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(660, 500);
            this.Name = _S.A.ha(-1439869477);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = _S.A.ha(-1439869638);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private EditBox editBoxInput;
        private System.Windows.Forms.Label labelInput;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonAccept;
        private System.Windows.Forms.Label labelOutput;
        private System.Windows.Forms.Button buttonAnalyze;
        private EditBox editBoxOutput;
        private System.Windows.Forms.TextBox editBoxResult;
    }
}
