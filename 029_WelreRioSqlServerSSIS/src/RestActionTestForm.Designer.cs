namespace WelreRio.SqlServer.SSIS
{
	partial class RestActionTestForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private WelreRio.SqlServer.SSIS.UI.Rest.ParametersUserControl parametersUserControl;
		private System.Windows.Forms.TextBox textRequestInfo;
		private System.Windows.Forms.Button btnGo;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label label1;
		private EditBox textRequestBody;
		private System.Windows.Forms.Button btnViewRqRs;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TabControl tabControlQuery;
		private System.Windows.Forms.TabPage tabPageQueryOptions;
		private System.Windows.Forms.TabPage tabPageInput;
		private System.Windows.Forms.TabPage tabPageOuput;
		private System.Windows.Forms.Label label4;
		private EditBox textResponseBody;
		private System.Windows.Forms.ComboBox comboBoxResponseContentType;
		private System.Windows.Forms.ComboBox comboBoxStatusCode;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TabControl tabControlDataOutput;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private EditBox textBoxData;
		private System.Windows.Forms.SplitContainer splitContainer1;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			EventLogPage?.Dispose();

			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textRequestInfo = new System.Windows.Forms.TextBox();
			this.btnGo = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.btnViewRqRs = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tabControlQuery = new System.Windows.Forms.TabControl();
			this.tabPageQueryOptions = new System.Windows.Forms.TabPage();
			this.parametersUserControl = new WelreRio.SqlServer.SSIS.UI.Rest.ParametersUserControl();
			this.tabPageInput = new System.Windows.Forms.TabPage();
			this.textRequestBody = new WelreRio.SqlServer.SSIS.EditBox();
			this.tabPageOuput = new System.Windows.Forms.TabPage();
			this.textResponseBody = new WelreRio.SqlServer.SSIS.EditBox();
			this.comboBoxResponseContentType = new System.Windows.Forms.ComboBox();
			this.comboBoxStatusCode = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.tabControlDataOutput = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.textBoxData = new WelreRio.SqlServer.SSIS.EditBox();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.panel1.SuspendLayout();
			this.tabControlQuery.SuspendLayout();
			this.tabPageQueryOptions.SuspendLayout();
			this.tabPageInput.SuspendLayout();
			this.tabPageOuput.SuspendLayout();
			this.tabControlDataOutput.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// textRequestInfo
			// 
			this.textRequestInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textRequestInfo.Location = new System.Drawing.Point(3, 3);
			this.textRequestInfo.Multiline = true;
			this.textRequestInfo.Name = "textRequestInfo";
			this.textRequestInfo.ReadOnly = true;
			this.textRequestInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textRequestInfo.Size = new System.Drawing.Size(789, 178);
			this.textRequestInfo.TabIndex = 20;
			this.textRequestInfo.Text = "";
			// 
			// btnGo
			// 
			this.btnGo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnGo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnGo.Location = new System.Drawing.Point(11, 575);
			this.btnGo.Name = "btnGo";
			this.btnGo.Size = new System.Drawing.Size(88, 23);
			this.btnGo.TabIndex = 1;
			this.btnGo.Text = "Go";
			this.btnGo.Click += new System.EventHandler(this.BtnGo_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnClose.Location = new System.Drawing.Point(726, 575);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(88, 23);
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "Close";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.SystemColors.Info;
			this.label1.Location = new System.Drawing.Point(3, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 26);
			this.label1.TabIndex = 23;
			this.label1.Text = "label1";
			// 
			// btnViewRqRs
			// 
			this.btnViewRqRs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnViewRqRs.Enabled = false;
			this.btnViewRqRs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnViewRqRs.Location = new System.Drawing.Point(105, 575);
			this.btnViewRqRs.Name = "btnViewRqRs";
			this.btnViewRqRs.Size = new System.Drawing.Size(88, 23);
			this.btnViewRqRs.TabIndex = 2;
			this.btnViewRqRs.Text = "Request &log";
			this.btnViewRqRs.Click += new System.EventHandler(this.BtnViewRqRs_Click);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.AutoSize = true;
			this.panel1.BackColor = System.Drawing.SystemColors.Info;
			this.panel1.Controls.Add(this.label1);
			this.panel1.Location = new System.Drawing.Point(12, 16);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(802, 33);
			this.panel1.TabIndex = 0;
			// 
			// tabControlQuery
			// 
			this.tabControlQuery.Controls.Add(this.tabPageQueryOptions);
			this.tabControlQuery.Controls.Add(this.tabPageInput);
			this.tabControlQuery.Controls.Add(this.tabPageOuput);
			this.tabControlQuery.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlQuery.Location = new System.Drawing.Point(0, 0);
			this.tabControlQuery.Name = "tabControlQuery";
			this.tabControlQuery.SelectedIndex = 0;
			this.tabControlQuery.Size = new System.Drawing.Size(803, 300);
			this.tabControlQuery.TabIndex = 0;
			// 
			// tabPageQueryOptions
			// 
			this.tabPageQueryOptions.Controls.Add(this.parametersUserControl);
			this.tabPageQueryOptions.Location = new System.Drawing.Point(4, 22);
			this.tabPageQueryOptions.Name = "tabPageQueryOptions";
			this.tabPageQueryOptions.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageQueryOptions.Size = new System.Drawing.Size(795, 274);
			this.tabPageQueryOptions.TabIndex = 0;
			this.tabPageQueryOptions.Text = "Parameters";
			this.tabPageQueryOptions.UseVisualStyleBackColor = true;
			// 
			// parametersUserControl
			// 
			this.parametersUserControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.parametersUserControl.Location = new System.Drawing.Point(3, 3);
			this.parametersUserControl.Name = "parametersUserControl";
			this.parametersUserControl.Size = new System.Drawing.Size(789, 268);
			this.parametersUserControl.TabIndex = 0;
			// 
			// tabPageInput
			// 
			this.tabPageInput.Controls.Add(this.textRequestBody);
			this.tabPageInput.Location = new System.Drawing.Point(4, 22);
			this.tabPageInput.Name = "tabPageInput";
			this.tabPageInput.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageInput.Size = new System.Drawing.Size(795, 260);
			this.tabPageInput.TabIndex = 1;
			this.tabPageInput.Text = "Input (Maps)";
			this.tabPageInput.UseVisualStyleBackColor = true;
			// 
			// textRequestBody
			// 
			this.textRequestBody.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textRequestBody.Format = "JSONC";
			this.textRequestBody.Location = new System.Drawing.Point(3, 3);
			this.textRequestBody.MinimumSize = new System.Drawing.Size(300, 100);
			this.textRequestBody.Name = "textRequestBody";
			this.textRequestBody.ShowFormat = false;
			this.textRequestBody.Size = new System.Drawing.Size(789, 254);
			this.textRequestBody.TabIndex = 24;
			// 
			// tabPageOuput
			// 
			this.tabPageOuput.Controls.Add(this.textResponseBody);
			this.tabPageOuput.Controls.Add(this.comboBoxResponseContentType);
			this.tabPageOuput.Controls.Add(this.comboBoxStatusCode);
			this.tabPageOuput.Controls.Add(this.label4);
			this.tabPageOuput.Controls.Add(this.label3);
			this.tabPageOuput.Controls.Add(this.label2);
			this.tabPageOuput.Location = new System.Drawing.Point(4, 22);
			this.tabPageOuput.Name = "tabPageOuput";
			this.tabPageOuput.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageOuput.Size = new System.Drawing.Size(795, 274);
			this.tabPageOuput.TabIndex = 2;
			this.tabPageOuput.Text = "Output (Stub)";
			this.tabPageOuput.UseVisualStyleBackColor = true;
			// 
			// textResponseBody
			// 
			this.textResponseBody.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textResponseBody.Format = "JSONC";
			this.textResponseBody.Location = new System.Drawing.Point(90, 65);
			this.textResponseBody.MinimumSize = new System.Drawing.Size(300, 90);
			this.textResponseBody.Name = "textResponseBody";
			this.textResponseBody.ShowFormat = true;
			this.textResponseBody.Size = new System.Drawing.Size(699, 203);
			this.textResponseBody.TabIndex = 5;
			// 
			// comboBoxResponseContentType
			// 
			this.comboBoxResponseContentType.FormattingEnabled = true;
			this.comboBoxResponseContentType.Items.AddRange(new object[] {
            "application/json",
            "application/json;charset=utf-8",
            "application/xml",
            "application/xml;charset=utf-8",
            "text/html",
            "text/plain;charset=utf-8"});
			this.comboBoxResponseContentType.Location = new System.Drawing.Point(90, 37);
			this.comboBoxResponseContentType.Name = "comboBoxResponseContentType";
			this.comboBoxResponseContentType.Size = new System.Drawing.Size(202, 21);
			this.comboBoxResponseContentType.TabIndex = 3;
			// 
			// comboBoxStatusCode
			// 
			this.comboBoxStatusCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxStatusCode.FormattingEnabled = true;
			this.comboBoxStatusCode.Location = new System.Drawing.Point(90, 9);
			this.comboBoxStatusCode.Name = "comboBoxStatusCode";
			this.comboBoxStatusCode.Size = new System.Drawing.Size(202, 21);
			this.comboBoxStatusCode.TabIndex = 1;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 67);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(34, 13);
			this.label4.TabIndex = 4;
			this.label4.Text = "Body";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 41);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(74, 13);
			this.label3.TabIndex = 2;
			this.label3.Text = "Content-Type";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 13);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(68, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Status-Code";
			// 
			// tabControlDataOutput
			// 
			this.tabControlDataOutput.Controls.Add(this.tabPage1);
			this.tabControlDataOutput.Controls.Add(this.tabPage2);
			this.tabControlDataOutput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlDataOutput.Location = new System.Drawing.Point(0, 0);
			this.tabControlDataOutput.Name = "tabControlDataOutput";
			this.tabControlDataOutput.SelectedIndex = 0;
			this.tabControlDataOutput.Size = new System.Drawing.Size(803, 210);
			this.tabControlDataOutput.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.textRequestInfo);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(795, 184);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Request Info";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.textBoxData);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(795, 174);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Output (Data)";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// textBoxData
			// 
			this.textBoxData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxData.Format = "JSONC";
			this.textBoxData.Location = new System.Drawing.Point(3, 3);
			this.textBoxData.MinimumSize = new System.Drawing.Size(300, 100);
			this.textBoxData.Name = "textBoxData";
			this.textBoxData.ReadOnly = true;
			this.textBoxData.ShowFormat = false;
			this.textBoxData.Size = new System.Drawing.Size(789, 168);
			this.textBoxData.TabIndex = 25;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.splitContainer1.Location = new System.Drawing.Point(11, 55);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.tabControlQuery);
			this.splitContainer1.Panel1MinSize = 220;
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.tabControlDataOutput);
			this.splitContainer1.Panel2MinSize = 150;
			this.splitContainer1.Size = new System.Drawing.Size(803, 514);
			this.splitContainer1.SplitterDistance = 300;
			this.splitContainer1.TabIndex = 30;
			// 
			// RestActionTestForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(827, 610);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.btnViewRqRs);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnGo);
			this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(550, 520);
			this.Name = "RestActionTestForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Rest Test Form";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RestActionTestForm_FormClosing);
			this.Load += new System.EventHandler(this.RestActionTestForm_Load);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.RestActionTestForm_HelpRequested);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.tabControlQuery.ResumeLayout(false);
			this.tabPageQueryOptions.ResumeLayout(false);
			this.tabPageInput.ResumeLayout(false);
			this.tabPageOuput.ResumeLayout(false);
			this.tabPageOuput.PerformLayout();
			this.tabControlDataOutput.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.tabPage2.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
