namespace WelreRio.SqlServer.SSIS
{
  partial class ScriptModulesListPage
  {
    private System.ComponentModel.IContainer components = null;

    private void InitializeComponent()
    {
      this.New = new System.Windows.Forms.Button();
      this.panel = new System.Windows.Forms.Panel();
      this.itemsListEditor = new ItemsListEditor();
      this.panel.SuspendLayout();
      this.SuspendLayout();
      // 
      // New
      // 
      this.New.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.New.Location = new System.Drawing.Point(215, 275);
      this.New.Name = "New";
      this.New.Size = new System.Drawing.Size(103, 23);
      this.New.TabIndex = 1;
      this.New.Text = "New";
      this.New.UseVisualStyleBackColor = true;
      this.New.Click += new System.EventHandler(this.New_Click);
      // 
      // panel
      // 
      this.panel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.panel.Controls.Add(this.itemsListEditor);
      this.panel.Location = new System.Drawing.Point(6, 4);
      this.panel.Name = "panel";
      this.panel.Size = new System.Drawing.Size(312, 265);
      this.panel.TabIndex = 3;
      // 
      // itemsListEditor
      // 
      this.itemsListEditor.Dock = System.Windows.Forms.DockStyle.Fill;
      this.itemsListEditor.ItemColumnHeaderText = "Module";
      this.itemsListEditor.Location = new System.Drawing.Point(0, 0);
      this.itemsListEditor.Name = "itemsListEditor";
      this.itemsListEditor.Size = new System.Drawing.Size(312, 265);
      this.itemsListEditor.TabIndex = 0;
      this.itemsListEditor.ItemClicked += new ItemsListEditor.ItemClickedHandler(this.itemsListEditor_ItemClicked);
      this.itemsListEditor.ItemDeleted += new ItemsListEditor.ItemDeletedHandler(this.itemsListEditor_ItemDeleted);
      // 
      // ScriptModulesListPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panel);
      this.Controls.Add(this.New);
      this.Name = "ScriptModulesListPage";
      this.Size = new System.Drawing.Size(324, 302);
      this.panel.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.Button New;
    private System.Windows.Forms.Panel panel;
    private ItemsListEditor itemsListEditor;
  }
}
