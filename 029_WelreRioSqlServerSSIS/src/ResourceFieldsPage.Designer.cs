namespace WelreRio.SqlServer.SSIS
{
	partial class ResourceFieldsPage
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

		private void InitializeComponent()
		{
			txtDocumentation = new System.Windows.Forms.RichTextBox();
			lblDocumentation = new System.Windows.Forms.Label();
			btnManageAsXml = new System.Windows.Forms.Button();
			ddlFieldTemplate = new System.Windows.Forms.ComboBox();
			lblFieldTemplate = new System.Windows.Forms.Label();
			itemsEditor = new ItemsListEditor();
			btnAdd = new System.Windows.Forms.Button();
			btnClose = new System.Windows.Forms.Button();
			btnFromJson = new System.Windows.Forms.Button();
			btnGenerateJsonSample = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// txtDocumentation
			//
			txtDocumentation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			txtDocumentation.Location = new System.Drawing.Point(68, 265);
			txtDocumentation.Name = "txtDocumentation";
			txtDocumentation.Size = new System.Drawing.Size(552, 49);
			txtDocumentation.TabIndex = 6;
			txtDocumentation.Text = "";
			//
			// lblDocumentation
			//
			lblDocumentation.AutoSize = true;
			lblDocumentation.Location = new System.Drawing.Point(6, 270);
			lblDocumentation.Name = "lblDocumentation";
			lblDocumentation.Size = new System.Drawing.Size(29, 13);
			lblDocumentation.TabIndex = 6;
			lblDocumentation.Text = "Doc.:";
			//
			// btnManageAsXml
			//
			btnManageAsXml.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			btnManageAsXml.Image = Properties.Resources.xml_16x16;
			btnManageAsXml.Location = new System.Drawing.Point(6, 313);
			btnManageAsXml.Name = "btnManageAsXml";
			btnManageAsXml.Size = new System.Drawing.Size(24, 24);
			btnManageAsXml.TabIndex = 7;
			btnManageAsXml.UseVisualStyleBackColor = true;
			btnManageAsXml.Click += new System.EventHandler(btnManageAsXml_Click);
			//
			// ddlFieldTemplate
			//
			ddlFieldTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			ddlFieldTemplate.FormattingEnabled = true;
			ddlFieldTemplate.Location = new System.Drawing.Point(142, 7);
			ddlFieldTemplate.Name = "ddlFieldTemplate";
			ddlFieldTemplate.Size = new System.Drawing.Size(262, 21);
			ddlFieldTemplate.TabIndex = 0;
			//
			// lblFieldTemplate
			//
			lblFieldTemplate.AutoSize = true;
			lblFieldTemplate.Location = new System.Drawing.Point(6, 10);
			lblFieldTemplate.Name = "lblFieldTemplate";
			lblFieldTemplate.Size = new System.Drawing.Size(130, 13);
			lblFieldTemplate.TabIndex = 1;
			lblFieldTemplate.Text = "Field selection template:";
			//
			// itemsEditor
			//
			itemsEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			itemsEditor.ItemColumnHeaderText = "Fields";
			itemsEditor.Location = new System.Drawing.Point(9, 38);
			itemsEditor.Name = "itemsEditor";
			itemsEditor.Size = new System.Drawing.Size(611, 191);
			itemsEditor.TabIndex = 1;
			itemsEditor.ItemClicked += new ItemsListEditor.ItemClickedHandler(itemsEditor_ItemClicked);
			itemsEditor.ItemDeleted += new ItemsListEditor.ItemDeletedHandler(itemsEditor_ItemDeleted);
			//
			// btnAdd
			//
			btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			btnAdd.Location = new System.Drawing.Point(545, 235);
			btnAdd.Name = "btnAdd";
			btnAdd.Size = new System.Drawing.Size(75, 23);
			btnAdd.TabIndex = 5;
			btnAdd.Text = "Add";
			btnAdd.UseVisualStyleBackColor = true;
			btnAdd.Click += new System.EventHandler(btnAdd_Click);
			//
			// btnClose
			//
			btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			btnClose.Image = Properties.Resources.erase_16x16;
			btnClose.Location = new System.Drawing.Point(36, 313);
			btnClose.Name = "btnClose";
			btnClose.Size = new System.Drawing.Size(24, 24);
			btnClose.TabIndex = 9;
			btnClose.UseVisualStyleBackColor = true;
			btnClose.Click += new System.EventHandler(btnClose_Click);
			//
			// btnFromJson
			//
			btnFromJson.Location = new System.Drawing.Point(122, 235);
			btnFromJson.Name = "btnFromJson";
			btnFromJson.Size = new System.Drawing.Size(89, 23);
			btnFromJson.TabIndex = 4;
			btnFromJson.Text = "From Json";
			btnFromJson.UseVisualStyleBackColor = true;
			btnFromJson.Click += new System.EventHandler(btnFromJson_Click);
			//
			// btnGenerateJsonSample
			//
			btnGenerateJsonSample.Location = new System.Drawing.Point(6, 235);
			btnGenerateJsonSample.Name = "btnGenerateJsonSample";
			btnGenerateJsonSample.Size = new System.Drawing.Size(110, 23);
			btnGenerateJsonSample.TabIndex = 3;
			btnGenerateJsonSample.Text = "Generate Json Sample";
			btnGenerateJsonSample.UseVisualStyleBackColor = true;
			btnGenerateJsonSample.Click += new System.EventHandler(btnGenerateJsonSample_Click);
			//
			// ResourceFieldsPage
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(btnGenerateJsonSample);
			Controls.Add(btnFromJson);
			Controls.Add(btnClose);
			Controls.Add(btnAdd);
			Controls.Add(itemsEditor);
			Controls.Add(btnManageAsXml);
			Controls.Add(txtDocumentation);
			Controls.Add(ddlFieldTemplate);
			Controls.Add(lblDocumentation);
			Controls.Add(lblFieldTemplate);
			Name = "ResourceFieldsPage";
			Size = new System.Drawing.Size(631, 344);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		private System.Windows.Forms.RichTextBox txtDocumentation;
		private System.Windows.Forms.Label lblDocumentation;
		private System.Windows.Forms.Button btnManageAsXml;
		private System.Windows.Forms.ComboBox ddlFieldTemplate;
		private System.Windows.Forms.Label lblFieldTemplate;
		private ItemsListEditor itemsEditor;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnFromJson;
		private System.Windows.Forms.Button btnGenerateJsonSample;
	}
}
