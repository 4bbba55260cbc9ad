namespace WelreRio.SqlServer.SSIS
{
    partial class AuthenticationPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.linkLabelLinkedScript = new System.Windows.Forms.LinkLabel();
            this.label10 = new System.Windows.Forms.Label();
            this.linkUserParameters = new System.Windows.Forms.LinkLabel();
            this.label6 = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.checkBoxIsCached = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.expressionTextBoxURL = new ExpressionTextBox();
            this.linkRestParameters = new System.Windows.Forms.LinkLabel();
            this.label12 = new System.Windows.Forms.Label();
            this.linkLabelToken = new System.Windows.Forms.LinkLabel();
            this.label15 = new System.Windows.Forms.Label();
            this.groupBoxTest = new System.Windows.Forms.GroupBox();
            this.cbMethod = new System.Windows.Forms.ComboBox();
            this.label17 = new System.Windows.Forms.Label();
            this.buttonXml = new System.Windows.Forms.Button();
            this.testRichTextBoxDocumentation = new System.Windows.Forms.RichTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBoxTest.SuspendLayout();
            this.SuspendLayout();
            // 
            // linkLabelLinkedScript
            // 
            this.linkLabelLinkedScript.AutoSize = true;
            this.linkLabelLinkedScript.Location = new System.Drawing.Point(98, 81);
            this.linkLabelLinkedScript.Name = "linkLabelLinkedScript";
            this.linkLabelLinkedScript.Size = new System.Drawing.Size(41, 13);
            this.linkLabelLinkedScript.TabIndex = 3;
            this.linkLabelLinkedScript.TabStop = true;
            this.linkLabelLinkedScript.Text = "Edit...";
            this.linkLabelLinkedScript.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelLinkedScript_LinkClicked);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 81);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(34, 13);
            this.label10.TabIndex = 8;
            this.label10.Text = "Script";
            // 
            // linkUserParameters
            // 
            this.linkUserParameters.AutoSize = true;
            this.linkUserParameters.Location = new System.Drawing.Point(97, 38);
            this.linkUserParameters.Name = "linkUserParameters";
            this.linkUserParameters.Size = new System.Drawing.Size(41, 13);
            this.linkUserParameters.TabIndex = 1;
            this.linkUserParameters.TabStop = true;
            this.linkUserParameters.Text = "Edit...";
            this.linkUserParameters.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkUserParameters_LinkClicked);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 38);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(85, 13);
            this.label6.TabIndex = 7;
            this.label6.Text = "User Parameters";
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(6, 15);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(35, 13);
            this.labelName.TabIndex = 6;
            this.labelName.Text = "Name";
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxName.Location = new System.Drawing.Point(100, 12);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(432, 20);
            this.textBoxName.TabIndex = 0;
            // 
            // checkBoxIsCached
            // 
            this.checkBoxIsCached.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxIsCached.AutoSize = true;
            this.checkBoxIsCached.Location = new System.Drawing.Point(342, 99);
            this.checkBoxIsCached.Name = "checkBoxIsCached";
            this.checkBoxIsCached.Size = new System.Drawing.Size(199, 17);
            this.checkBoxIsCached.TabIndex = 5;
            this.checkBoxIsCached.Text = "Use cached authentication if available";
            this.checkBoxIsCached.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 55);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "URL";
            // 
            // expressionTextBoxURL
            // 
            this.expressionTextBoxURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.expressionTextBoxURL.Location = new System.Drawing.Point(88, 52);
            this.expressionTextBoxURL.Name = "expressionTextBoxURL";
            this.expressionTextBoxURL.Size = new System.Drawing.Size(432, 20);
            this.expressionTextBoxURL.TabIndex = 2;
            // 
            // linkRestParameters
            // 
            this.linkRestParameters.AutoSize = true;
            this.linkRestParameters.Location = new System.Drawing.Point(98, 60);
            this.linkRestParameters.Name = "linkRestParameters";
            this.linkRestParameters.Size = new System.Drawing.Size(41, 13);
            this.linkRestParameters.TabIndex = 2;
            this.linkRestParameters.TabStop = true;
            this.linkRestParameters.Text = "Edit...";
            this.linkRestParameters.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRestParameters_LinkClicked);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(6, 60);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(60, 13);
            this.label12.TabIndex = 0;
            this.label12.Text = "Parameters";
            // 
            // linkLabelToken
            // 
            this.linkLabelToken.AutoSize = true;
            this.linkLabelToken.Location = new System.Drawing.Point(98, 101);
            this.linkLabelToken.Name = "linkLabelToken";
            this.linkLabelToken.Size = new System.Drawing.Size(41, 13);
            this.linkLabelToken.TabIndex = 4;
            this.linkLabelToken.TabStop = true;
            this.linkLabelToken.Text = "Edit...";
            this.linkLabelToken.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelToken_LinkClicked);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(6, 101);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(38, 13);
            this.label15.TabIndex = 10;
            this.label15.Text = "Refresh Token";
            // 
            // groupBoxTest
            // 
            this.groupBoxTest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTest.Controls.Add(this.cbMethod);
            this.groupBoxTest.Controls.Add(this.label17);
            this.groupBoxTest.Controls.Add(this.expressionTextBoxURL);
            this.groupBoxTest.Controls.Add(this.label1);
            this.groupBoxTest.Location = new System.Drawing.Point(6, 177);
            this.groupBoxTest.Name = "groupBoxTest";
            this.groupBoxTest.Size = new System.Drawing.Size(526, 83);
            this.groupBoxTest.TabIndex = 7;
            this.groupBoxTest.TabStop = false;
            this.groupBoxTest.Text = "Test Request";
            // 
            // cbMethod
            // 
            this.cbMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMethod.FormattingEnabled = true;
            this.cbMethod.ItemHeight = 13;
            this.cbMethod.Location = new System.Drawing.Point(88, 23);
            this.cbMethod.Name = "cbMethod";
            this.cbMethod.Size = new System.Drawing.Size(76, 21);
            this.cbMethod.TabIndex = 1;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(12, 27);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(43, 13);
            this.label17.TabIndex = 6;
            this.label17.Text = "Method";
            // 
            // buttonXml
            // 
            this.buttonXml.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonXml.Image = global::WelreRio.SSISPlus.Properties.Resources.xml_16x16;
            this.buttonXml.Location = new System.Drawing.Point(6, 275);
            this.buttonXml.Name = "buttonXml";
            this.buttonXml.Size = new System.Drawing.Size(24, 24);
            this.buttonXml.TabIndex = 46;
            this.buttonXml.UseVisualStyleBackColor = true;
            this.buttonXml.Click += new System.EventHandler(this.buttonXml_Click);
            // 
            // testRichTextBoxDocumentation
            // 
            this.testRichTextBoxDocumentation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.testRichTextBoxDocumentation.Location = new System.Drawing.Point(94, 122);
            this.testRichTextBoxDocumentation.Name = "testRichTextBoxDocumentation";
            this.testRichTextBoxDocumentation.Size = new System.Drawing.Size(438, 49);
            this.testRichTextBoxDocumentation.TabIndex = 6;
            this.testRichTextBoxDocumentation.Text = "";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 125);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(29, 13);
            this.label4.TabIndex = 47;
            this.label4.Text = "Documentation";
            // 
            // AuthenticationPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.testRichTextBoxDocumentation);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.buttonXml);
            this.Controls.Add(this.groupBoxTest);
            this.Controls.Add(this.linkLabelToken);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.linkLabelLinkedScript);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.linkUserParameters);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.linkRestParameters);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.checkBoxIsCached);
            this.Name = "AuthenticationPage";
            this.Size = new System.Drawing.Size(541, 302);
            this.groupBoxTest.ResumeLayout(false);
            this.groupBoxTest.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.LinkLabel linkLabelToken;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.LinkLabel linkUserParameters;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.CheckBox checkBoxIsCached;
        private System.Windows.Forms.Label label1;
        private ExpressionTextBox expressionTextBoxURL;
        private System.Windows.Forms.LinkLabel linkRestParameters;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.LinkLabel linkLabelLinkedScript;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.GroupBox groupBoxTest;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.ComboBox cbMethod;
        private System.Windows.Forms.Button buttonXml;
        private System.Windows.Forms.RichTextBox testRichTextBoxDocumentation;
        private System.Windows.Forms.Label label4;
    }
}
