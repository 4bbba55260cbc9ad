namespace WelreRio.SqlServer.SSIS
{
	partial class ResourcePage
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.labelTemplate = new System.Windows.Forms.Label();
			this.textBoxProperties = new ExpressionTextBox();
			this.labelProperties = new System.Windows.Forms.Label();
			this.comboBoxTemplate = new System.Windows.Forms.ComboBox();
			this.richTextBoxDocumentation = new System.Windows.Forms.RichTextBox();
			this.labelDocumentation = new System.Windows.Forms.Label();
			this.groupBoxActions = new System.Windows.Forms.GroupBox();
			this.linkLabelUpsert = new System.Windows.Forms.LinkLabel();
			this.linkLabelDelete = new System.Windows.Forms.LinkLabel();
			this.linkLabelUpdate = new System.Windows.Forms.LinkLabel();
			this.linkLabelCreate = new System.Windows.Forms.LinkLabel();
			this.linkLabelRead = new System.Windows.Forms.LinkLabel();
			this.checkBoxUpsert = new System.Windows.Forms.CheckBox();
			this.checkBoxDelete = new System.Windows.Forms.CheckBox();
			this.checkBoxUpdate = new System.Windows.Forms.CheckBox();
			this.checkBoxCreate = new System.Windows.Forms.CheckBox();
			this.checkBoxRead = new System.Windows.Forms.CheckBox();
			this.linkLabelFields = new System.Windows.Forms.LinkLabel();
			this.labelFields = new System.Windows.Forms.Label();
			this.buttonXmlEdit = new System.Windows.Forms.Button();
			this.groupBoxActions.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxName
			// 
			this.textBoxName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.textBoxName.Location = new System.Drawing.Point(64, 6);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(497, 20);
			this.textBoxName.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 9);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(35, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Name:";
			// 
			// labelTemplate
			// 
			this.labelTemplate.AutoSize = true;
			this.labelTemplate.Location = new System.Drawing.Point(6, 37);
			this.labelTemplate.Name = "labelTemplate";
			this.labelTemplate.Size = new System.Drawing.Size(51, 13);
			this.labelTemplate.TabIndex = 2;
			this.labelTemplate.Text = "Template:";
			// 
			// textBoxProperties
			// 
			this.textBoxProperties.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.textBoxProperties.Location = new System.Drawing.Point(70, 211);
			this.textBoxProperties.Name = "textBoxProperties";
			this.textBoxProperties.Size = new System.Drawing.Size(494, 20);
			this.textBoxProperties.TabIndex = 7;
			// 
			// labelProperties
			// 
			this.labelProperties.AutoSize = true;
			this.labelProperties.Location = new System.Drawing.Point(6, 213);
			this.labelProperties.Name = "labelProperties";
			this.labelProperties.Size = new System.Drawing.Size(54, 13);
			this.labelProperties.TabIndex = 6;
			this.labelProperties.Text = "Properties:";
			// 
			// comboBoxTemplate
			// 
			this.comboBoxTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTemplate.FormattingEnabled = true;
			this.comboBoxTemplate.Location = new System.Drawing.Point(64, 34);
			this.comboBoxTemplate.Name = "comboBoxTemplate";
			this.comboBoxTemplate.Size = new System.Drawing.Size(163, 21);
			this.comboBoxTemplate.TabIndex = 3;
			// 
			// richTextBoxDocumentation
			// 
			this.richTextBoxDocumentation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.richTextBoxDocumentation.Location = new System.Drawing.Point(70, 239);
			this.richTextBoxDocumentation.Name = "richTextBoxDocumentation";
			this.richTextBoxDocumentation.Size = new System.Drawing.Size(494, 49);
			this.richTextBoxDocumentation.TabIndex = 9;
			this.richTextBoxDocumentation.Text = "";
			// 
			// labelDocumentation
			// 
			this.labelDocumentation.AutoSize = true;
			this.labelDocumentation.Location = new System.Drawing.Point(6, 239);
			this.labelDocumentation.Name = "labelDocumentation";
			this.labelDocumentation.Size = new System.Drawing.Size(29, 13);
			this.labelDocumentation.TabIndex = 8;
			this.labelDocumentation.Text = "Doc:";
			// 
			// groupBoxActions
			// 
			this.groupBoxActions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.groupBoxActions.Controls.Add(this.linkLabelUpsert);
			this.groupBoxActions.Controls.Add(this.linkLabelDelete);
			this.groupBoxActions.Controls.Add(this.linkLabelUpdate);
			this.groupBoxActions.Controls.Add(this.linkLabelCreate);
			this.groupBoxActions.Controls.Add(this.linkLabelRead);
			this.groupBoxActions.Controls.Add(this.checkBoxUpsert);
			this.groupBoxActions.Controls.Add(this.checkBoxDelete);
			this.groupBoxActions.Controls.Add(this.checkBoxUpdate);
			this.groupBoxActions.Controls.Add(this.checkBoxCreate);
			this.groupBoxActions.Controls.Add(this.checkBoxRead);
			this.groupBoxActions.Location = new System.Drawing.Point(3, 92);
			this.groupBoxActions.Name = "groupBoxActions";
			this.groupBoxActions.Size = new System.Drawing.Size(555, 111);
			this.groupBoxActions.TabIndex = 5;
			this.groupBoxActions.TabStop = false;
			this.groupBoxActions.Text = "Actions";
			// 
			// linkLabelUpsert
			// 
			this.linkLabelUpsert.AutoSize = true;
			this.linkLabelUpsert.Location = new System.Drawing.Point(244, 78);
			this.linkLabelUpsert.Name = "linkLabelUpsert";
			this.linkLabelUpsert.Size = new System.Drawing.Size(41, 13);
			this.linkLabelUpsert.TabIndex = 9;
			this.linkLabelUpsert.TabStop = true;
			this.linkLabelUpsert.Text = "(none)";
			this.linkLabelUpsert.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelUpsert_LinkClicked);
			// 
			// linkLabelDelete
			// 
			this.linkLabelDelete.AutoSize = true;
			this.linkLabelDelete.Location = new System.Drawing.Point(65, 77);
			this.linkLabelDelete.Name = "linkLabelDelete";
			this.linkLabelDelete.Size = new System.Drawing.Size(41, 13);
			this.linkLabelDelete.TabIndex = 7;
			this.linkLabelDelete.TabStop = true;
			this.linkLabelDelete.Text = "(none)";
			this.linkLabelDelete.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDelete_LinkClicked);
			// 
			// linkLabelUpdate
			// 
			this.linkLabelUpdate.AutoSize = true;
			this.linkLabelUpdate.Location = new System.Drawing.Point(243, 54);
			this.linkLabelUpdate.Name = "linkLabelUpdate";
			this.linkLabelUpdate.Size = new System.Drawing.Size(41, 13);
			this.linkLabelUpdate.TabIndex = 5;
			this.linkLabelUpdate.TabStop = true;
			this.linkLabelUpdate.Text = "(none)";
			this.linkLabelUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelUpdate_LinkClicked);
			// 
			// linkLabelCreate
			// 
			this.linkLabelCreate.AutoSize = true;
			this.linkLabelCreate.Location = new System.Drawing.Point(64, 54);
			this.linkLabelCreate.Name = "linkLabelCreate";
			this.linkLabelCreate.Size = new System.Drawing.Size(41, 13);
			this.linkLabelCreate.TabIndex = 3;
			this.linkLabelCreate.TabStop = true;
			this.linkLabelCreate.Text = "(none)";
			this.linkLabelCreate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelCreate_LinkClicked);
			// 
			// linkLabelRead
			// 
			this.linkLabelRead.AutoSize = true;
			this.linkLabelRead.Location = new System.Drawing.Point(62, 24);
			this.linkLabelRead.Name = "linkLabelRead";
			this.linkLabelRead.Size = new System.Drawing.Size(62, 13);
			this.linkLabelRead.TabIndex = 1;
			this.linkLabelRead.TabStop = true;
			this.linkLabelRead.Text = "Endpoints";
			this.linkLabelRead.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRead_LinkClicked);
			// 
			// checkBoxUpsert
			// 
			this.checkBoxUpsert.AutoSize = true;
			this.checkBoxUpsert.Location = new System.Drawing.Point(183, 77);
			this.checkBoxUpsert.Name = "checkBoxUpsert";
			this.checkBoxUpsert.Size = new System.Drawing.Size(57, 17);
			this.checkBoxUpsert.TabIndex = 8;
			this.checkBoxUpsert.Text = "Upsert";
			this.checkBoxUpsert.UseVisualStyleBackColor = true;
			// 
			// checkBoxDelete
			// 
			this.checkBoxDelete.AutoSize = true;
			this.checkBoxDelete.Location = new System.Drawing.Point(10, 77);
			this.checkBoxDelete.Name = "checkBoxDelete";
			this.checkBoxDelete.Size = new System.Drawing.Size(57, 17);
			this.checkBoxDelete.TabIndex = 6;
			this.checkBoxDelete.Text = "Delete";
			this.checkBoxDelete.UseVisualStyleBackColor = true;
			// 
			// checkBoxUpdate
			// 
			this.checkBoxUpdate.AutoSize = true;
			this.checkBoxUpdate.Location = new System.Drawing.Point(183, 54);
			this.checkBoxUpdate.Name = "checkBoxUpdate";
			this.checkBoxUpdate.Size = new System.Drawing.Size(61, 17);
			this.checkBoxUpdate.TabIndex = 4;
			this.checkBoxUpdate.Text = "Update";
			this.checkBoxUpdate.UseVisualStyleBackColor = true;
			// 
			// checkBoxCreate
			// 
			this.checkBoxCreate.AutoSize = true;
			this.checkBoxCreate.Location = new System.Drawing.Point(10, 54);
			this.checkBoxCreate.Name = "checkBoxCreate";
			this.checkBoxCreate.Size = new System.Drawing.Size(57, 17);
			this.checkBoxCreate.TabIndex = 2;
			this.checkBoxCreate.Text = "Create";
			this.checkBoxCreate.UseVisualStyleBackColor = true;
			// 
			// checkBoxRead
			// 
			this.checkBoxRead.AutoSize = true;
			this.checkBoxRead.Location = new System.Drawing.Point(10, 23);
			this.checkBoxRead.Name = "checkBoxRead";
			this.checkBoxRead.Size = new System.Drawing.Size(52, 17);
			this.checkBoxRead.TabIndex = 0;
			this.checkBoxRead.Text = "Read";
			this.checkBoxRead.UseVisualStyleBackColor = true;
			// 
			// linkLabelFields
			// 
			this.linkLabelFields.AutoSize = true;
			this.linkLabelFields.Location = new System.Drawing.Point(61, 64);
			this.linkLabelFields.Name = "linkLabelFields";
			this.linkLabelFields.Size = new System.Drawing.Size(29, 13);
			this.linkLabelFields.TabIndex = 1;
			this.linkLabelFields.TabStop = true;
			this.linkLabelFields.Text = "(none)";
			this.linkLabelFields.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelFields_LinkClicked);
			// 
			// labelFields
			// 
			this.labelFields.AutoSize = true;
			this.labelFields.Location = new System.Drawing.Point(6, 64);
			this.labelFields.Name = "labelFields";
			this.labelFields.Size = new System.Drawing.Size(34, 13);
			this.labelFields.TabIndex = 0;
			this.labelFields.Text = "Fields:";
			// 
			// buttonXmlEdit
			// 
			this.buttonXmlEdit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.buttonXmlEdit.Image = Properties.Resources.xml_16x16;
			this.buttonXmlEdit.Location = new System.Drawing.Point(6, 281);
			this.buttonXmlEdit.Name = "buttonXmlEdit";
			this.buttonXmlEdit.Size = new System.Drawing.Size(24, 24);
			this.buttonXmlEdit.TabIndex = 10;
			this.buttonXmlEdit.UseVisualStyleBackColor = true;
			this.buttonXmlEdit.Click += new System.EventHandler(this.buttonXmlEdit_Click);
			// 
			// ResourcePage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonXmlEdit);
			this.Controls.Add(this.groupBoxActions);
			this.Controls.Add(this.richTextBoxDocumentation);
			this.Controls.Add(this.comboBoxTemplate);
			this.Controls.Add(this.labelFields);
			this.Controls.Add(this.labelTemplate);
			this.Controls.Add(this.linkLabelFields);
			this.Controls.Add(this.labelDocumentation);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.labelProperties);
			this.Controls.Add(this.textBoxProperties);
			this.Name = "ResourcePage";
			this.Size = new System.Drawing.Size(572, 312);
			this.groupBoxActions.ResumeLayout(false);
			this.groupBoxActions.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelTemplate;
		private ExpressionTextBox textBoxProperties;
		private System.Windows.Forms.Label labelProperties;
		private System.Windows.Forms.ComboBox comboBoxTemplate;
		private System.Windows.Forms.RichTextBox richTextBoxDocumentation;
		private System.Windows.Forms.Label labelDocumentation;
		private System.Windows.Forms.GroupBox groupBoxActions;
		private System.Windows.Forms.CheckBox checkBoxRead;
		private System.Windows.Forms.CheckBox checkBoxUpsert;
		private System.Windows.Forms.CheckBox checkBoxDelete;
		private System.Windows.Forms.CheckBox checkBoxUpdate;
		private System.Windows.Forms.CheckBox checkBoxCreate;
		private System.Windows.Forms.LinkLabel linkLabelUpsert;
		private System.Windows.Forms.LinkLabel linkLabelDelete;
		private System.Windows.Forms.LinkLabel linkLabelUpdate;
		private System.Windows.Forms.LinkLabel linkLabelCreate;
		private System.Windows.Forms.LinkLabel linkLabelRead;
		private System.Windows.Forms.LinkLabel linkLabelFields;
		private System.Windows.Forms.Label labelFields;
		private System.Windows.Forms.Button buttonXmlEdit;
	}
}
