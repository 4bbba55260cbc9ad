namespace WelreRio.SqlServer.SSIS
{
    partial class UserParametersListPage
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
            this.buttonNew = new System.Windows.Forms.Button();
            this.panelUserParameters = new System.Windows.Forms.Panel();
            this.itemsListEditorUserParameters = new ItemsListEditor();
            this.buttonEditXml = new System.Windows.Forms.Button();
            this.panelUserParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonNew
            // 
            this.buttonNew.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonNew.Location = new System.Drawing.Point(188, 274);
            this.buttonNew.Name = _S.A.ha(-1439854417);
            this.buttonNew.Size = new System.Drawing.Size(130, 23);
            this.buttonNew.TabIndex = 2;
            this.buttonNew.Text = _S.A.ha(-1439870432);
            this.buttonNew.UseVisualStyleBackColor = true;
            this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
            // 
            // panelUserParameters
            // 
            this.panelUserParameters.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panelUserParameters.Controls.Add(this.itemsListEditorUserParameters);
            this.panelUserParameters.Location = new System.Drawing.Point(6, 4);
            this.panelUserParameters.Name = _S.A.ha(-1439901124);
            this.panelUserParameters.Size = new System.Drawing.Size(312, 264);
            this.panelUserParameters.TabIndex = 3;
            // 
            // itemsListEditorUserParameters
            // 
            this.itemsListEditorUserParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.itemsListEditorUserParameters.ItemColumnHeaderText = _S.A.ha(-1439869584);
            this.itemsListEditorUserParameters.Location = new System.Drawing.Point(0, 0);
            this.itemsListEditorUserParameters.Name = _S.A.ha(-1439870406);
            this.itemsListEditorUserParameters.Size = new System.Drawing.Size(312, 264);
            this.itemsListEditorUserParameters.TabIndex = 0;
            this.itemsListEditorUserParameters.ItemClicked += new ItemsListEditor.ItemClickedHandler(this.itemsListEditorUserParameters_ItemClicked);
            this.itemsListEditorUserParameters.ItemDeleted += new ItemsListEditor.ItemDeletedHandler(this.itemsListEditorUserParameters_ItemDeleted);
            // 
            // buttonEditXml
            // 
            this.buttonEditXml.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.buttonEditXml.Image = Properties.Resources.xml_16x16;
            this.buttonEditXml.Location = new System.Drawing.Point(6, 274);
            this.buttonEditXml.Name = _S.A.ha(-1439905309);
            this.buttonEditXml.Size = new System.Drawing.Size(24, 24);
            this.buttonEditXml.TabIndex = 1;
            this.buttonEditXml.UseVisualStyleBackColor = true;
            this.buttonEditXml.Click += new System.EventHandler(this.buttonEditXml_Click);
            // 
            // UserParametersListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonEditXml);
            this.Controls.Add(this.panelUserParameters);
            this.Controls.Add(this.buttonNew);
            this.Name = _S.A.ha(-1439870445);
            this.Size = new System.Drawing.Size(324, 302);
            this.panelUserParameters.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button buttonNew;
        private System.Windows.Forms.Panel panelUserParameters;
        private ItemsListEditor itemsListEditorUserParameters;
        private System.Windows.Forms.Button buttonEditXml;
    }
}
