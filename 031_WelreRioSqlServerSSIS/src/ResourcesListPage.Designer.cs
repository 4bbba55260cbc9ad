namespace WelreRio.SqlServer.SSIS
{
	partial class ResourcesListPage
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
			this.button2 = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.itemsListEditor1 = new ItemsListEditor();
			this.buttonXmlEdit = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// button2
			// 
			this.button2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.button2.Location = new System.Drawing.Point(209, 274);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(109, 23);
			this.button2.TabIndex = 2;
			this.button2.Text = "New Resource";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// panel1
			// 
			this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panel1.Controls.Add(this.itemsListEditor1);
			this.panel1.Location = new System.Drawing.Point(6, 4);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(312, 264);
			this.panel1.TabIndex = 3;
			// 
			// itemsListEditor1
			// 
			this.itemsListEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.itemsListEditor1.ItemColumnHeaderText = "Resource";
			this.itemsListEditor1.Location = new System.Drawing.Point(0, 0);
			this.itemsListEditor1.Name = "itemsListEditor1";
			this.itemsListEditor1.Size = new System.Drawing.Size(312, 264);
			this.itemsListEditor1.TabIndex = 0;
			this.itemsListEditor1.ItemClicked += new ItemsListEditor.ItemClickedHandler(this.itemsListEditor1_ItemClicked);
			this.itemsListEditor1.ItemDeleted += new ItemsListEditor.ItemDeletedHandler(this.itemsListEditor1_ItemDeleted);
			// 
			// buttonXmlEdit
			// 
			this.buttonXmlEdit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.buttonXmlEdit.Image = Properties.Resources.xml_16x16;
			this.buttonXmlEdit.Location = new System.Drawing.Point(6, 274);
			this.buttonXmlEdit.Name = "buttonXmlEdit";
			this.buttonXmlEdit.Size = new System.Drawing.Size(24, 24);
			this.buttonXmlEdit.TabIndex = 1;
			this.buttonXmlEdit.UseVisualStyleBackColor = true;
			this.buttonXmlEdit.Click += new System.EventHandler(this.buttonXmlEdit_Click);
			// 
			// ResourcesListPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonXmlEdit);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.button2);
			this.Name = "ResourcesListPage";
			this.Size = new System.Drawing.Size(324, 302);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Panel panel1;
		private ItemsListEditor itemsListEditor1;
		private System.Windows.Forms.Button buttonXmlEdit;
	}
}
