namespace WelreRio.SqlServer.SSIS
{
    partial class AuthenticationListPage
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
            this.cbCreateNew = new System.Windows.Forms.ComboBox();
            this.panelDevice = new System.Windows.Forms.Panel();
            this.authenticationsEditor = new WelreRio.SqlServer.SSIS.ItemsListEditor();
            this.lblNewAuthentication = new System.Windows.Forms.Label();
            this._btnXml = new System.Windows.Forms.Button();
            this.panelDevice.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbCreateNew
            // 
            this.cbCreateNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCreateNew.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCreateNew.FormattingEnabled = true;
            this.cbCreateNew.ItemHeight = 13;
            this.cbCreateNew.Items.AddRange(new object[] {
            "-select-",
            "Amazon",
            "Google",
            "Microsoft",
            "Workday",
            "Salesforce",
            "Exact Javascript",
            "Exact Json",
            "NetSuite REST",
            "NetSuite RESTlet",
            "Salesforce Marketing Cloud (ExactTarget)"});
            this.cbCreateNew.Location = new System.Drawing.Point(297, 276);
            this.cbCreateNew.Name = "cbCreateNew";
            this.cbCreateNew.Size = new System.Drawing.Size(141, 21);
            this.cbCreateNew.TabIndex = 2;
            this.cbCreateNew.SelectionChangeCommitted += new System.EventHandler(this.cbCreateNew_SelectionChangeCommitted);
            // 
            // panelDevice
            // 
            this.panelDevice.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelDevice.Controls.Add(this.authenticationsEditor);
            this.panelDevice.Location = new System.Drawing.Point(6, 4);
            this.panelDevice.Name = "panelDevice";
            this.panelDevice.Size = new System.Drawing.Size(432, 265);
            this.panelDevice.TabIndex = 3;
            // 
            // authenticationsEditor
            // 
            this.authenticationsEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.authenticationsEditor.ItemColumnHeaderText = "Authentication";
            this.authenticationsEditor.Location = new System.Drawing.Point(0, 0);
            this.authenticationsEditor.Name = "authenticationsEditor";
            this.authenticationsEditor.Size = new System.Drawing.Size(432, 265);
            this.authenticationsEditor.TabIndex = 0;
            this.authenticationsEditor.ItemClicked += new WelreRio.SqlServer.SSIS.ItemsListEditor.ItemClickedHandler(this.authenticationsEditor_ItemClicked);
            this.authenticationsEditor.ItemDeleted += new WelreRio.SqlServer.SSIS.ItemsListEditor.ItemDeletedHandler(this.authenticationsEditor_ItemDeleted);
            // 
            // lblNewAuthentication
            // 
            this.lblNewAuthentication.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNewAuthentication.AutoSize = true;
            this.lblNewAuthentication.Location = new System.Drawing.Point(80, 281);
            this.lblNewAuthentication.Name = "lblNewAuthentication";
            this.lblNewAuthentication.Size = new System.Drawing.Size(214, 13);
            this.lblNewAuthentication.TabIndex = 4;
            this.lblNewAuthentication.Text = "New Authentication To Add From Template:";
            // 
            // _btnXml
            // 
            this._btnXml.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnXml.Image = global::WelreRio.SSISPlus.Properties.Resources.xml_16x16;
            this._btnXml.Location = new System.Drawing.Point(6, 275);
            this._btnXml.Name = "_btnXml";
            this._btnXml.Size = new System.Drawing.Size(24, 24);
            this._btnXml.TabIndex = 1;
            this._btnXml.UseVisualStyleBackColor = true;
            this._btnXml.Click += new System.EventHandler(this._btnXml_Click);
            // 
            // AuthenticationListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btnXml);
            this.Controls.Add(this.lblNewAuthentication);
            this.Controls.Add(this.panelDevice);
            this.Controls.Add(this.cbCreateNew);
            this.Name = "AuthenticationListPage";
            this.Size = new System.Drawing.Size(443, 302);
            this.panelDevice.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cbCreateNew;
        private System.Windows.Forms.Panel panelDevice;
        private ItemsListEditor authenticationsEditor;
        private System.Windows.Forms.Label lblNewAuthentication;
        private System.Windows.Forms.Button _btnXml;
    }
}
