namespace WelreRio.SqlServer.SSIS
{
    partial class FieldPage
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblDocumentation;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.RichTextBox txtDocumentation;
        private System.Windows.Forms.ComboBox cmbTemplate;
        private System.Windows.Forms.Label lblTemplate;
        private System.Windows.Forms.CheckBox chkIsKey;
        private System.Windows.Forms.CheckBox chkReadOnly;
        private System.Windows.Forms.CheckBox chkArray;
        private System.Windows.Forms.CheckBox chkComposite;
        private System.Windows.Forms.Button btnXmlEdit;
        private System.Windows.Forms.Label lblDataType;
        private System.Windows.Forms.ComboBox cmbDataType;
        private System.Windows.Forms.Label lblLength;
        private System.Windows.Forms.TextBox txtLength;
        private System.Windows.Forms.GroupBox grpMethods;
        private System.Windows.Forms.Label lblSet;
        private System.Windows.Forms.Label lblGet;
        private System.Windows.Forms.LinkLabel lblSetLink;
        private ItemsListEditor txtChildren;
        private System.Windows.Forms.Button btnNewField;
        private System.Windows.Forms.LinkLabel lblGetLink;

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
            this.lblDocumentation = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.txtDocumentation = new System.Windows.Forms.RichTextBox();
            this.cmbTemplate = new System.Windows.Forms.ComboBox();
            this.lblTemplate = new System.Windows.Forms.Label();
            this.chkIsKey = new System.Windows.Forms.CheckBox();
            this.chkReadOnly = new System.Windows.Forms.CheckBox();
            this.chkArray = new System.Windows.Forms.CheckBox();
            this.chkComposite = new System.Windows.Forms.CheckBox();
            this.lblDataType = new System.Windows.Forms.Label();
            this.cmbDataType = new System.Windows.Forms.ComboBox();
            this.lblLength = new System.Windows.Forms.Label();
            this.txtLength = new System.Windows.Forms.TextBox();
            this.grpMethods = new System.Windows.Forms.GroupBox();
            this.lblGetLink = new System.Windows.Forms.LinkLabel();
            this.lblSetLink = new System.Windows.Forms.LinkLabel();
            this.lblSet = new System.Windows.Forms.Label();
            this.lblGet = new System.Windows.Forms.Label();
            this.txtChildren = new ItemsListEditor();
            this.btnNewField = new System.Windows.Forms.Button();
            this.btnXmlEdit = new System.Windows.Forms.Button();
            this.grpMethods.SuspendLayout();
            this.SuspendLayout();
            //
            // lblDocumentation
            //
            this.lblDocumentation.AutoSize = true;
            this.lblDocumentation.Location = new System.Drawing.Point(6, 245);
            this.lblDocumentation.Name = "lblDocumentation";
            this.lblDocumentation.Size = new System.Drawing.Size(29, 13);
            this.lblDocumentation.TabIndex = 17;
            this.lblDocumentation.Text = "&Help";
            //
            // txtName
            //
            this.txtName.Location = new System.Drawing.Point(83, 32);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(193, 20);
            this.txtName.TabIndex = 5;
            //
            // lblName
            //
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(6, 35);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(35, 13);
            this.lblName.TabIndex = 4;
            this.lblName.Text = "Name:";
            //
            // txtDocumentation
            //
            this.txtDocumentation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDocumentation.Location = new System.Drawing.Point(83, 243);
            this.txtDocumentation.Name = "txtDocumentation";
            this.txtDocumentation.Size = new System.Drawing.Size(507, 49);
            this.txtDocumentation.TabIndex = 18;
            this.txtDocumentation.Text = string.Empty;
            //
            // cmbTemplate
            //
            this.cmbTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTemplate.FormattingEnabled = true;
            this.cmbTemplate.Location = new System.Drawing.Point(83, 59);
            this.cmbTemplate.Name = "cmbTemplate";
            this.cmbTemplate.Size = new System.Drawing.Size(193, 21);
            this.cmbTemplate.TabIndex = 7;
            this.cmbTemplate.SelectedIndexChanged += new System.EventHandler(this.cmbTemplate_SelectedIndexChanged);
            //
            // lblTemplate
            //
            this.lblTemplate.AutoSize = true;
            this.lblTemplate.Location = new System.Drawing.Point(6, 62);
            this.lblTemplate.Name = "lblTemplate";
            this.lblTemplate.Size = new System.Drawing.Size(51, 13);
            this.lblTemplate.TabIndex = 6;
            this.lblTemplate.Text = "Template:";
            //
            // chkIsKey
            //
            this.chkIsKey.AutoSize = true;
            this.chkIsKey.Location = new System.Drawing.Point(229, 8);
            this.chkIsKey.Name = "chkIsKey";
            this.chkIsKey.Size = new System.Drawing.Size(44, 17);
            this.chkIsKey.TabIndex = 3;
            this.chkIsKey.Text = "Key";
            this.chkIsKey.UseVisualStyleBackColor = true;
            //
            // chkReadOnly
            //
            this.chkReadOnly.AutoSize = true;
            this.chkReadOnly.Location = new System.Drawing.Point(146, 8);
            this.chkReadOnly.Name = "chkReadOnly";
            this.chkReadOnly.Size = new System.Drawing.Size(73, 17);
            this.chkReadOnly.TabIndex = 2;
            this.chkReadOnly.Text = "Read only";
            this.chkReadOnly.UseVisualStyleBackColor = true;
            //
            // chkArray
            //
            this.chkArray.AutoSize = true;
            this.chkArray.Location = new System.Drawing.Point(9, 8);
            this.chkArray.Name = "chkArray";
            this.chkArray.Size = new System.Drawing.Size(50, 17);
            this.chkArray.TabIndex = 0;
            this.chkArray.Text = "Array";
            this.chkArray.UseVisualStyleBackColor = true;
            //
            // chkComposite
            //
            this.chkComposite.AutoSize = true;
            this.chkComposite.Location = new System.Drawing.Point(65, 8);
            this.chkComposite.Name = "chkComposite";
            this.chkComposite.Size = new System.Drawing.Size(75, 17);
            this.chkComposite.TabIndex = 1;
            this.chkComposite.Text = "Composite";
            this.chkComposite.UseVisualStyleBackColor = true;
            //
            // lblDataType
            //
            this.lblDataType.AutoSize = true;
            this.lblDataType.Location = new System.Drawing.Point(6, 91);
            this.lblDataType.Name = "lblDataType";
            this.lblDataType.Size = new System.Drawing.Size(57, 13);
            this.lblDataType.TabIndex = 8;
            this.lblDataType.Text = "Data type:";
            //
            // cmbDataType
            //
            this.cmbDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataType.FormattingEnabled = true;
            this.cmbDataType.Location = new System.Drawing.Point(83, 88);
            this.cmbDataType.Name = "cmbDataType";
            this.cmbDataType.Size = new System.Drawing.Size(106, 21);
            this.cmbDataType.TabIndex = 9;
            this.cmbDataType.SelectedIndexChanged += new System.EventHandler(this.cmbDataType_SelectedIndexChanged);
            //
            // lblLength
            //
            this.lblLength.AutoSize = true;
            this.lblLength.Location = new System.Drawing.Point(195, 91);
            this.lblLength.Name = "lblLength";
            this.lblLength.Size = new System.Drawing.Size(40, 13);
            this.lblLength.TabIndex = 10;
            this.lblLength.Text = "Length:";
            //
            // txtLength
            //
            this.txtLength.Location = new System.Drawing.Point(239, 88);
            this.txtLength.Name = "txtLength";
            this.txtLength.Size = new System.Drawing.Size(37, 20);
            this.txtLength.TabIndex = 11;
            //
            // grpMethods
            //
            this.grpMethods.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpMethods.Controls.Add(this.lblGetLink);
            this.grpMethods.Controls.Add(this.lblSetLink);
            this.grpMethods.Controls.Add(this.lblSet);
            this.grpMethods.Controls.Add(this.lblGet);
            this.grpMethods.Location = new System.Drawing.Point(3, 124);
            this.grpMethods.Name = "grpMethods";
            this.grpMethods.Size = new System.Drawing.Size(275, 79);
            this.grpMethods.TabIndex = 16;
            this.grpMethods.TabStop = false;
            this.grpMethods.Text = "Methods";
            //
            // lblGetLink
            //
            this.lblGetLink.AutoSize = true;
            this.lblGetLink.Location = new System.Drawing.Point(39, 25);
            this.lblGetLink.Name = "lblGetLink";
            this.lblGetLink.Size = new System.Drawing.Size(79, 13);
            this.lblGetLink.TabIndex = 1;
            this.lblGetLink.TabStop = true;
            this.lblGetLink.Text = "Click to edit";
            this.lblGetLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnGetEdit);
            //
            // lblSetLink
            //
            this.lblSetLink.AutoSize = true;
            this.lblSetLink.Location = new System.Drawing.Point(39, 50);
            this.lblSetLink.Name = "lblSetLink";
            this.lblSetLink.Size = new System.Drawing.Size(79, 13);
            this.lblSetLink.TabIndex = 3;
            this.lblSetLink.TabStop = true;
            this.lblSetLink.Text = "Click to edit";
            this.lblSetLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnSetEdit);
            //
            // lblSet
            //
            this.lblSet.AutoSize = true;
            this.lblSet.Location = new System.Drawing.Point(12, 50);
            this.lblSet.Name = "lblSet";
            this.lblSet.Size = new System.Drawing.Size(23, 13);
            this.lblSet.TabIndex = 2;
            this.lblSet.Text = "Set:";
            //
            // lblGet
            //
            this.lblGet.AutoSize = true;
            this.lblGet.Location = new System.Drawing.Point(12, 25);
            this.lblGet.Name = "lblGet";
            this.lblGet.Size = new System.Drawing.Size(24, 13);
            this.lblGet.TabIndex = 0;
            this.lblGet.Text = "Get:";
            //
            // txtChildren
            //
            this.txtChildren.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtChildren.ItemColumnHeaderText = "Fields";
            this.txtChildren.Location = new System.Drawing.Point(294, 8);
            this.txtChildren.Name = "txtChildren";
            this.txtChildren.Size = new System.Drawing.Size(296, 195);
            this.txtChildren.TabIndex = 15;
            this.txtChildren.ItemClicked += new ItemsListEditor.ItemClickedHandler(this.txtChildren_ItemClicked);
            this.txtChildren.ItemDeleted += new ItemsListEditor.ItemDeletedHandler(this.txtChildren_ItemDeleted);
            //
            // btnNewField
            //
            this.btnNewField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNewField.Location = new System.Drawing.Point(515, 209);
            this.btnNewField.Name = "btnNewField";
            this.btnNewField.Size = new System.Drawing.Size(75, 23);
            this.btnNewField.TabIndex = 14;
            this.btnNewField.Text = "New Field";
            this.btnNewField.UseVisualStyleBackColor = true;
            this.btnNewField.Click += new System.EventHandler(this.OnNewField);
            //
            // btnXmlEdit
            //
            this.btnXmlEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnXmlEdit.Image = ((System.Drawing.Image)(Properties.Resources.xml_16x16));
            this.btnXmlEdit.Location = new System.Drawing.Point(3, 287);
            this.btnXmlEdit.Name = "btnXmlEdit";
            this.btnXmlEdit.Size = new System.Drawing.Size(24, 24);
            this.btnXmlEdit.TabIndex = 19;
            this.btnXmlEdit.UseVisualStyleBackColor = true;
            this.btnXmlEdit.Click += new System.EventHandler(this.OnXmlEdit);
            //
            // FieldPage
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnNewField);
            this.Controls.Add(this.txtChildren);
            this.Controls.Add(this.grpMethods);
            this.Controls.Add(this.txtLength);
            this.Controls.Add(this.lblLength);
            this.Controls.Add(this.cmbDataType);
            this.Controls.Add(this.lblDataType);
            this.Controls.Add(this.btnXmlEdit);
            this.Controls.Add(this.chkArray);
            this.Controls.Add(this.chkComposite);
            this.Controls.Add(this.chkReadOnly);
            this.Controls.Add(this.chkIsKey);
            this.Controls.Add(this.cmbTemplate);
            this.Controls.Add(this.lblTemplate);
            this.Controls.Add(this.txtDocumentation);
            this.Controls.Add(this.lblDocumentation);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblName);
            this.Name = "FieldPage";
            this.Size = new System.Drawing.Size(602, 314);
            this.grpMethods.ResumeLayout(false);
            this.grpMethods.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
