namespace WelreRio.SqlServer.SSIS
{
    partial class RestActionTestForm
    {
        private System.ComponentModel.IContainer components = null;

        private WelreRio.SqlServer.SSIS.UI.Rest.ParametersUserControl parametersUserControl;
        private System.Windows.Forms.TextBox requestTextBox;
        private System.Windows.Forms.Button testButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label test_label;
        private EditBox jsonDataEditorBox;
        private System.Windows.Forms.Button logButton;
        private System.Windows.Forms.Panel labelPanel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabParameters;
        private System.Windows.Forms.TabPage tabJsonData;
        private System.Windows.Forms.TabPage tabResponse;
        private System.Windows.Forms.Label statusCodeLabel;
        private EditBox responseBodyEditorBox;
        private System.Windows.Forms.ComboBox contentTypeCombo;
        private System.Windows.Forms.ComboBox statusCodeCombo;
        private System.Windows.Forms.Label bodyLabel;
        private System.Windows.Forms.Label contentTypeLabel;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabRequest;
        private System.Windows.Forms.TabPage tabResult;
        private EditBox resultTextBox;
        private System.Windows.Forms.SplitContainer splitContainer1;

        protected override void Dispose(bool disposing)
        {
            eventLog?.Dispose();
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.requestTextBox = new System.Windows.Forms.TextBox();
            this.testButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.test_label = new System.Windows.Forms.Label();
            this.logButton = new System.Windows.Forms.Button();
            this.labelPanel = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabParameters = new System.Windows.Forms.TabPage();
            this.parametersUserControl = new WelreRio.SqlServer.SSIS.UI.Rest.ParametersUserControl();
            this.tabJsonData = new System.Windows.Forms.TabPage();
            this.jsonDataEditorBox = new EditBox();
            this.tabResponse = new System.Windows.Forms.TabPage();
            this.responseBodyEditorBox = new EditBox();
            this.contentTypeCombo = new System.Windows.Forms.ComboBox();
            this.statusCodeCombo = new System.Windows.Forms.ComboBox();
            this.bodyLabel = new System.Windows.Forms.Label();
            this.contentTypeLabel = new System.Windows.Forms.Label();
            this.statusCodeLabel = new System.Windows.Forms.Label();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabRequest = new System.Windows.Forms.TabPage();
            this.tabResult = new System.Windows.Forms.TabPage();
            this.resultTextBox = new EditBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.labelPanel.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabParameters.SuspendLayout();
            this.tabJsonData.SuspendLayout();
            this.tabResponse.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabRequest.SuspendLayout();
            this.tabResult.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // requestTextBox
            // 
            this.requestTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.requestTextBox.Location = new System.Drawing.Point(3, 3);
            this.requestTextBox.Multiline = true;
            this.requestTextBox.Name = "requestTextBox";
            this.requestTextBox.ReadOnly = true;
            this.requestTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.requestTextBox.Size = new System.Drawing.Size(789, 178);
            this.requestTextBox.TabIndex = 20;
            this.requestTextBox.Text = "[]";
            // 
            // testButton
            // 
            this.testButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.testButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.testButton.Location = new System.Drawing.Point(11, 575);
            this.testButton.Name = "testButton";
            this.testButton.Size = new System.Drawing.Size(88, 23);
            this.testButton.TabIndex = 1;
            this.testButton.Text = "&Test";
            this.testButton.Click += new System.EventHandler(this.TestButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cancelButton.Location = new System.Drawing.Point(726, 575);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(88, 23);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Close";
            // 
            // test_label
            // 
            this.test_label.AutoSize = true;
            this.test_label.BackColor = System.Drawing.SystemColors.Info;
            this.test_label.Location = new System.Drawing.Point(3, 3);
            this.test_label.Name = "test_label";
            this.test_label.Size = new System.Drawing.Size(48, 26);
            this.test_label.TabIndex = 23;
            this.test_label.Text = "Selected Configuration:";
            // 
            // logButton
            // 
            this.logButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.logButton.Enabled = false;
            this.logButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.logButton.Location = new System.Drawing.Point(105, 575);
            this.logButton.Name = "logButton";
            this.logButton.Size = new System.Drawing.Size(88, 23);
            this.logButton.TabIndex = 2;
            this.logButton.Text = "&Log...";
            this.logButton.Click += new System.EventHandler(this.LogButton_Click);
            // 
            // labelPanel
            // 
            this.labelPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPanel.AutoSize = true;
            this.labelPanel.BackColor = System.Drawing.SystemColors.Info;
            this.labelPanel.Controls.Add(this.test_label);
            this.labelPanel.Location = new System.Drawing.Point(12, 16);
            this.labelPanel.Name = "labelPanel";
            this.labelPanel.Size = new System.Drawing.Size(802, 33);
            this.labelPanel.TabIndex = 0;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabParameters);
            this.tabControl1.Controls.Add(this.tabJsonData);
            this.tabControl1.Controls.Add(this.tabResponse);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(803, 300);
            this.tabControl1.TabIndex = 0;
            // 
            // tabParameters
            // 
            this.tabParameters.Controls.Add(this.parametersUserControl);
            this.tabParameters.Location = new System.Drawing.Point(4, 22);
            this.tabParameters.Name = "tabParameters";
            this.tabParameters.Padding = new System.Windows.Forms.Padding(3);
            this.tabParameters.Size = new System.Drawing.Size(795, 274);
            this.tabParameters.TabIndex = 0;
            this.tabParameters.Text = "Parameters";
            this.tabParameters.UseVisualStyleBackColor = true;
            // 
            // parametersUserControl
            // 
            this.parametersUserControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parametersUserControl.Location = new System.Drawing.Point(3, 3);
            this.parametersUserControl.Name = "parametersUserControl";
            this.parametersUserControl.Size = new System.Drawing.Size(789, 268);
            this.parametersUserControl.TabIndex = 0;
            // 
            // tabJsonData
            // 
            this.tabJsonData.Controls.Add(this.jsonDataEditorBox);
            this.tabJsonData.Location = new System.Drawing.Point(4, 22);
            this.tabJsonData.Name = "tabJsonData";
            this.tabJsonData.Padding = new System.Windows.Forms.Padding(3);
            this.tabJsonData.Size = new System.Drawing.Size(795, 260);
            this.tabJsonData.TabIndex = 1;
            this.tabJsonData.Text = "JSON Data";
            this.tabJsonData.UseVisualStyleBackColor = true;
            // 
            // jsonDataEditorBox
            // 
            this.jsonDataEditorBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jsonDataEditorBox.Format = "json";
            this.jsonDataEditorBox.Location = new System.Drawing.Point(3, 3);
            this.jsonDataEditorBox.MinimumSize = new System.Drawing.Size(300, 100);
            this.jsonDataEditorBox.Name = "jsonDataEditorBox";
            this.jsonDataEditorBox.ShowFormat = false;
            this.jsonDataEditorBox.Size = new System.Drawing.Size(789, 254);
            this.jsonDataEditorBox.TabIndex = 24;
            // 
            // tabResponse
            // 
            this.tabResponse.Controls.Add(this.responseBodyEditorBox);
            this.tabResponse.Controls.Add(this.contentTypeCombo);
            this.tabResponse.Controls.Add(this.statusCodeCombo);
            this.tabResponse.Controls.Add(this.bodyLabel);
            this.tabResponse.Controls.Add(this.contentTypeLabel);
            this.tabResponse.Controls.Add(this.statusCodeLabel);
            this.tabResponse.Location = new System.Drawing.Point(4, 22);
            this.tabResponse.Name = "tabResponse";
            this.tabResponse.Padding = new System.Windows.Forms.Padding(3);
            this.tabResponse.Size = new System.Drawing.Size(795, 274);
            this.tabResponse.TabIndex = 2;
            this.tabResponse.Text = "Response";
            this.tabResponse.UseVisualStyleBackColor = true;
            // 
            // responseBodyEditorBox
            // 
            this.responseBodyEditorBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.responseBodyEditorBox.Format = "json";
            this.responseBodyEditorBox.Location = new System.Drawing.Point(90, 65);
            this.responseBodyEditorBox.MinimumSize = new System.Drawing.Size(300, 90);
            this.responseBodyEditorBox.Name = "responseBodyEditorBox";
            this.responseBodyEditorBox.ShowFormat = true;
            this.responseBodyEditorBox.Size = new System.Drawing.Size(699, 203);
            this.responseBodyEditorBox.TabIndex = 5;
            // 
            // contentTypeCombo
            // 
            this.contentTypeCombo.FormattingEnabled = true;
            this.contentTypeCombo.Items.AddRange(new object[] {
            "application/json",
            "application/xml",
            "text/xml",
            "text/plain",
            "text/html",
            "application/x-www-form-urlencoded"});
            this.contentTypeCombo.Location = new System.Drawing.Point(90, 37);
            this.contentTypeCombo.Name = "contentTypeCombo";
            this.contentTypeCombo.Size = new System.Drawing.Size(202, 21);
            this.contentTypeCombo.TabIndex = 3;
            // 
            // statusCodeCombo
            // 
            this.statusCodeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.statusCodeCombo.FormattingEnabled = true;
            this.statusCodeCombo.Location = new System.Drawing.Point(90, 9);
            this.statusCodeCombo.Name = "statusCodeCombo";
            this.statusCodeCombo.Size = new System.Drawing.Size(202, 21);
            this.statusCodeCombo.TabIndex = 1;
            // 
            // bodyLabel
            // 
            this.bodyLabel.AutoSize = true;
            this.bodyLabel.Location = new System.Drawing.Point(6, 67);
            this.bodyLabel.Name = "bodyLabel";
            this.bodyLabel.Size = new System.Drawing.Size(34, 13);
            this.bodyLabel.TabIndex = 4;
            this.bodyLabel.Text = "Body:";
            // 
            // contentTypeLabel
            // 
            this.contentTypeLabel.AutoSize = true;
            this.contentTypeLabel.Location = new System.Drawing.Point(6, 41);
            this.contentTypeLabel.Name = "contentTypeLabel";
            this.contentTypeLabel.Size = new System.Drawing.Size(74, 13);
            this.contentTypeLabel.TabIndex = 2;
            this.contentTypeLabel.Text = "Content Type:";
            // 
            // statusCodeLabel
            // 
            this.statusCodeLabel.AutoSize = true;
            this.statusCodeLabel.Location = new System.Drawing.Point(6, 13);
            this.statusCodeLabel.Name = "statusCodeLabel";
            this.statusCodeLabel.Size = new System.Drawing.Size(68, 13);
            this.statusCodeLabel.TabIndex = 0;
            this.statusCodeLabel.Text = "Status Code:";
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this.tabRequest);
            this.tabControl2.Controls.Add(this.tabResult);
            this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl2.Location = new System.Drawing.Point(0, 0);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(803, 210);
            this.tabControl2.TabIndex = 0;
            // 
            // tabRequest
            // 
            this.tabRequest.Controls.Add(this.requestTextBox);
            this.tabRequest.Location = new System.Drawing.Point(4, 22);
            this.tabRequest.Name = "tabRequest";
            this.tabRequest.Padding = new System.Windows.Forms.Padding(3);
            this.tabRequest.Size = new System.Drawing.Size(795, 184);
            this.tabRequest.TabIndex = 0;
            this.tabRequest.Text = "Request";
            this.tabRequest.UseVisualStyleBackColor = true;
            // 
            // tabResult
            // 
            this.tabResult.Controls.Add(this.resultTextBox);
            this.tabResult.Location = new System.Drawing.Point(4, 22);
            this.tabResult.Name = "tabResult";
            this.tabResult.Padding = new System.Windows.Forms.Padding(3);
            this.tabResult.Size = new System.Drawing.Size(795, 174);
            this.tabResult.TabIndex = 1;
            this.tabResult.Text = "Result";
            this.tabResult.UseVisualStyleBackColor = true;
            // 
            // resultTextBox
            // 
            this.resultTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resultTextBox.Format = "json";
            this.resultTextBox.Location = new System.Drawing.Point(3, 3);
            this.resultTextBox.MinimumSize = new System.Drawing.Size(300, 100);
            this.resultTextBox.Name = "resultTextBox";
            this.resultTextBox.ReadOnly = true;
            this.resultTextBox.ShowFormat = false;
            this.resultTextBox.Size = new System.Drawing.Size(789, 168);
            this.resultTextBox.TabIndex = 25;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(11, 55);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            this.splitContainer1.Panel1MinSize = 220;
            this.splitContainer1.Panel2.Controls.Add(this.tabControl2);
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
            this.Controls.Add(this.labelPanel);
            this.Controls.Add(this.logButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.testButton);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(550, 520);
            this.Name = "RestActionTestForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Test Configuration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TestForm_FormClosing);
            this.Load += new System.EventHandler(this.TestForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.TestForm_HelpRequested);
            this.labelPanel.ResumeLayout(false);
            this.labelPanel.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabParameters.ResumeLayout(false);
            this.tabJsonData.ResumeLayout(false);
            this.tabResponse.ResumeLayout(false);
            this.tabResponse.PerformLayout();
            this.tabControl2.ResumeLayout(false);
            this.tabRequest.ResumeLayout(false);
            this.tabRequest.PerformLayout();
            this.tabResult.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
