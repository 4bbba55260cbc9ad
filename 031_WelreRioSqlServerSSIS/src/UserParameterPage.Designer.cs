namespace WelreRio.SqlServer.SSIS
{
    partial class UserParameterPage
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
            this.labelDocumentation = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelName = new System.Windows.Forms.Label();
            this.labelDefault = new System.Windows.Forms.Label();
            this.comboBoxType = new System.Windows.Forms.ComboBox();
            this.labelType = new System.Windows.Forms.Label();
            this.textBoxDefault = new System.Windows.Forms.TextBox();
            this.labelEnumerable = new System.Windows.Forms.Label();
            this.textBoxDocumentation = new System.Windows.Forms.RichTextBox();
            this.comboBoxEnumerable = new System.Windows.Forms.ComboBox();
            this.buttonEditXml = new System.Windows.Forms.Button();
            this.labelEditor = new System.Windows.Forms.Label();
            this.expressionTextBoxEditor = new ExpressionTextBox();
            this.SuspendLayout();
            // 
            // labelDocumentation
            // 
            this.labelDocumentation.AutoSize = true;
            this.labelDocumentation.Location = new System.Drawing.Point(6, 148);
            this.labelDocumentation.Name = _S.A.ha(-1439904879);
            this.labelDocumentation.Size = new System.Drawing.Size(29, 13);
            this.labelDocumentation.TabIndex = 30;
            this.labelDocumentation.Text = _S.A.ha(-1439904865);
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxName.Location = new System.Drawing.Point(92, 6);
            this.textBoxName.Name = _S.A.ha(-1439900878);
            this.textBoxName.Size = new System.Drawing.Size(496, 20);
            this.textBoxName.TabIndex = 0;
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(6, 9);
            this.labelName.Name = _S.A.ha(-1439900892);
            this.labelName.Size = new System.Drawing.Size(35, 13);
            this.labelName.TabIndex = 25;
            this.labelName.Text = _S.A.ha(-1439907024);
            // 
            // labelDefault
            // 
            this.labelDefault.AutoSize = true;
            this.labelDefault.Location = new System.Drawing.Point(6, 62);
            this.labelDefault.Name = _S.A.ha(-1439853622);
            this.labelDefault.Size = new System.Drawing.Size(71, 13);
            this.labelDefault.TabIndex = 32;
            this.labelDefault.Text = _S.A.ha(-1439853792);
            // 
            // comboBoxType
            // 
            this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxType.FormattingEnabled = true;
            this.comboBoxType.ItemHeight = 13;
            this.comboBoxType.Location = new System.Drawing.Point(92, 32);
            this.comboBoxType.Name = _S.A.ha(-1439943872);
            this.comboBoxType.Size = new System.Drawing.Size(98, 21);
            this.comboBoxType.TabIndex = 1;
            // 
            // labelType
            // 
            this.labelType.AutoSize = true;
            this.labelType.Location = new System.Drawing.Point(6, 35);
            this.labelType.Name = _S.A.ha(-1439853772);
            this.labelType.Size = new System.Drawing.Size(31, 13);
            this.labelType.TabIndex = 37;
            this.labelType.Text = _S.A.ha(-1439911962);
            // 
            // textBoxDefault
            // 
            this.textBoxDefault.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxDefault.Location = new System.Drawing.Point(92, 59);
            this.textBoxDefault.Name = _S.A.ha(-1439853822);
            this.textBoxDefault.Size = new System.Drawing.Size(496, 20);
            this.textBoxDefault.TabIndex = 2;
            // 
            // labelEnumerable
            // 
            this.labelEnumerable.AutoSize = true;
            this.labelEnumerable.Location = new System.Drawing.Point(6, 88);
            this.labelEnumerable.Name = _S.A.ha(-1439869627);
            this.labelEnumerable.Size = new System.Drawing.Size(63, 13);
            this.labelEnumerable.TabIndex = 38;
            this.labelEnumerable.Text = _S.A.ha(-1439869607);
            // 
            // textBoxDocumentation
            // 
            this.textBoxDocumentation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxDocumentation.Location = new System.Drawing.Point(92, 148);
            this.textBoxDocumentation.Name = _S.A.ha(-1439905588);
            this.textBoxDocumentation.Size = new System.Drawing.Size(496, 49);
            this.textBoxDocumentation.TabIndex = 3;
            this.textBoxDocumentation.Text = string.Empty;
            // 
            // comboBoxEnumerable
            // 
            this.comboBoxEnumerable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEnumerable.FormattingEnabled = true;
            this.comboBoxEnumerable.ItemHeight = 13;
            this.comboBoxEnumerable.Location = new System.Drawing.Point(92, 85);
            this.comboBoxEnumerable.Name = _S.A.ha(-1439870294);
            this.comboBoxEnumerable.Size = new System.Drawing.Size(98, 21);
            this.comboBoxEnumerable.TabIndex = 4;
            // 
            // buttonEditXml
            // 
            this.buttonEditXml.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.buttonEditXml.Image = Properties.Resources.xml_16x16;
            this.buttonEditXml.Location = new System.Drawing.Point(6, 203);
            this.buttonEditXml.Name = _S.A.ha(-1439905309);
            this.buttonEditXml.Size = new System.Drawing.Size(24, 24);
            this.buttonEditXml.TabIndex = 5;
            this.buttonEditXml.UseVisualStyleBackColor = true;
            this.buttonEditXml.Click += new System.EventHandler(this.buttonEditXml_Click);
            // 
            // labelEditor
            // 
            this.labelEditor.AutoSize = true;
            this.labelEditor.Location = new System.Drawing.Point(6, 115);
            this.labelEditor.Name = _S.A.ha(-1439870336);
            this.labelEditor.Size = new System.Drawing.Size(34, 13);
            this.labelEditor.TabIndex = 39;
            this.labelEditor.Text = _S.A.ha(-1439870320);
            // 
            // expressionTextBoxEditor
            // 
            this.expressionTextBoxEditor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.expressionTextBoxEditor.Fields = null;
            this.expressionTextBoxEditor.Location = new System.Drawing.Point(92, 112);
            this.expressionTextBoxEditor.Name = _S.A.ha(-1439870307);
            this.expressionTextBoxEditor.Size = new System.Drawing.Size(496, 20);
            this.expressionTextBoxEditor.TabIndex = 40;
            // 
            // UserParameterPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.expressionTextBoxEditor);
            this.Controls.Add(this.labelEditor);
            this.Controls.Add(this.buttonEditXml);
            this.Controls.Add(this.comboBoxEnumerable);
            this.Controls.Add(this.textBoxDocumentation);
            this.Controls.Add(this.labelEnumerable);
            this.Controls.Add(this.textBoxDefault);
            this.Controls.Add(this.comboBoxType);
            this.Controls.Add(this.labelType);
            this.Controls.Add(this.labelDefault);
            this.Controls.Add(this.labelDocumentation);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelName);
            this.Name = _S.A.ha(-1439870227);
            this.Size = new System.Drawing.Size(600, 230);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labelDocumentation;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelDefault;
        private System.Windows.Forms.ComboBox comboBoxType;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.TextBox textBoxDefault;
        private System.Windows.Forms.Label labelEnumerable;
        private System.Windows.Forms.RichTextBox textBoxDocumentation;
        private System.Windows.Forms.ComboBox comboBoxEnumerable;
        private System.Windows.Forms.Button buttonEditXml;
        private System.Windows.Forms.Label labelEditor;
        private ExpressionTextBox expressionTextBoxEditor;
    }
}
