namespace WelreRio.SqlServer.SSIS
{
    partial class ReferenceDlg
    {
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboConnectionsType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboKeyCols;
        private System.Windows.Forms.ComboBox comboValueCols;
        private System.Windows.Forms.Label label5;
        private Microsoft.DataTransformationServices.Design.ComboBoxWithTables comboTables;
        private System.Windows.Forms.Button btnNewConn;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList;
        private Microsoft.DataWarehouse.Controls.ComboBoxWithImages comboConnections;
        private System.Windows.Forms.RadioButton rbTable;
        private System.Windows.Forms.RadioButton rbSql;
        private WelreRio.SqlServer.SSIS.EditBox editSql;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton rbVariable;
        private System.Windows.Forms.ComboBox comboVariables;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnBuilder;
        private System.Windows.Forms.Button btnValidate;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.comboConnectionsType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.comboKeyCols = new System.Windows.Forms.ComboBox();
            this.comboValueCols = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.comboTables = new Microsoft.DataTransformationServices.Design.ComboBoxWithTables();
            this.btnNewConn = new System.Windows.Forms.Button();
            this.comboConnections = new Microsoft.DataWarehouse.Controls.ComboBoxWithImages();
            this.rbTable = new System.Windows.Forms.RadioButton();
            this.rbSql = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.rbVariable = new System.Windows.Forms.RadioButton();
            this.comboVariables = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.editSql = new WelreRio.SqlServer.SSIS.EditBox();
            this.btnBuilder = new System.Windows.Forms.Button();
            this.btnValidate = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(276, 377);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 17;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(357, 377);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 18;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnHelp.Location = new System.Drawing.Point(12, 377);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 16;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Type:";
            // 
            // comboConnectionsType
            // 
            this.comboConnectionsType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboConnectionsType.FormattingEnabled = true;
            this.comboConnectionsType.Items.AddRange(new object[] {
            "OLEDB",
            "ADO",
            "ADO.NET",
            "CACHE+"});
            this.comboConnectionsType.Location = new System.Drawing.Point(12, 25);
            this.comboConnectionsType.Name = "comboConnectionsType";
            this.comboConnectionsType.Size = new System.Drawing.Size(70, 21);
            this.comboConnectionsType.TabIndex = 1;
            this.comboConnectionsType.SelectedIndexChanged += new System.EventHandler(this.comboConnectionsType_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(85, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Connection:";
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 325);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(67, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "Key Column:";
            // 
            // comboKeyCols
            // 
            this.comboKeyCols.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.comboKeyCols.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboKeyCols.Enabled = false;
            this.comboKeyCols.FormattingEnabled = true;
            this.comboKeyCols.Location = new System.Drawing.Point(12, 341);
            this.comboKeyCols.Name = "comboKeyCols";
            this.comboKeyCols.Size = new System.Drawing.Size(200, 21);
            this.comboKeyCols.TabIndex = 13;
            this.comboKeyCols.SelectedIndexChanged += new System.EventHandler(this.comboKeyCols_SelectedIndexChanged);
            // 
            // comboValueCols
            // 
            this.comboValueCols.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.comboValueCols.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboValueCols.Enabled = false;
            this.comboValueCols.FormattingEnabled = true;
            this.comboValueCols.Location = new System.Drawing.Point(232, 341);
            this.comboValueCols.Name = "comboValueCols";
            this.comboValueCols.Size = new System.Drawing.Size(200, 21);
            this.comboValueCols.TabIndex = 15;
            this.comboValueCols.SelectedIndexChanged += new System.EventHandler(this.comboValueCols_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(229, 325);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(75, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "Value Column:";
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // comboTables
            // 
            this.comboTables.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboTables.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboTables.Enabled = false;
            this.comboTables.FormattingEnabled = true;
            this.comboTables.ImageList = this.imageList;
            this.comboTables.Location = new System.Drawing.Point(12, 88);
            this.comboTables.Name = "comboTables";
            this.comboTables.Size = new System.Drawing.Size(420, 22);
            this.comboTables.TabIndex = 6;
            this.comboTables.UpdateTableOrViewCombo = true;
            this.comboTables.SelectedIndexChanged += new System.EventHandler(this.comboTables_SelectedIndexChanged);
            this.comboTables.DropDown += new System.EventHandler(this.comboTables_DropDown);
            // 
            // btnNewConn
            // 
            this.btnNewConn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNewConn.Location = new System.Drawing.Point(357, 25);
            this.btnNewConn.Name = "btnNewConn";
            this.btnNewConn.Size = new System.Drawing.Size(75, 23);
            this.btnNewConn.TabIndex = 4;
            this.btnNewConn.Text = "&New";
            this.btnNewConn.UseVisualStyleBackColor = true;
            this.btnNewConn.Click += new System.EventHandler(this.btnNewConn_Click);
            // 
            // comboConnections
            // 
            this.comboConnections.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboConnections.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboConnections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboConnections.FormattingEnabled = true;
            this.comboConnections.ImageList = this.imageList;
            this.comboConnections.Location = new System.Drawing.Point(88, 25);
            this.comboConnections.Name = "comboConnections";
            this.comboConnections.Size = new System.Drawing.Size(263, 22);
            this.comboConnections.TabIndex = 3;
            this.comboConnections.SelectedIndexChanged += new System.EventHandler(this.comboConnections_SelectedIndexChanged);
            // 
            // rbTable
            // 
            this.rbTable.AutoSize = true;
            this.rbTable.Checked = true;
            this.rbTable.Location = new System.Drawing.Point(12, 65);
            this.rbTable.Name = "rbTable";
            this.rbTable.Size = new System.Drawing.Size(83, 17);
            this.rbTable.TabIndex = 5;
            this.rbTable.TabStop = true;
            this.rbTable.Text = "Table / View";
            this.rbTable.UseVisualStyleBackColor = true;
            this.rbTable.CheckedChanged += new System.EventHandler(this.rbTable_CheckedChanged);
            // 
            // rbSql
            // 
            this.rbSql.AutoSize = true;
            this.rbSql.Location = new System.Drawing.Point(12, 116);
            this.rbSql.Name = "rbSql";
            this.rbSql.Size = new System.Drawing.Size(77, 17);
            this.rbSql.TabIndex = 7;
            this.rbSql.Text = "SQL Query";
            this.rbSql.UseVisualStyleBackColor = true;
            this.rbSql.CheckedChanged += new System.EventHandler(this.rbSql_CheckedChanged);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Location = new System.Drawing.Point(12, 318);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(420, 2);
            this.label3.TabIndex = 11;
            // 
            // rbVariable
            // 
            this.rbVariable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rbVariable.AutoSize = true;
            this.rbVariable.Location = new System.Drawing.Point(12, 262);
            this.rbVariable.Name = "rbVariable";
            this.rbVariable.Size = new System.Drawing.Size(90, 17);
            this.rbVariable.TabIndex = 9;
            this.rbVariable.TabStop = true;
            this.rbVariable.Text = "From Variable";
            this.rbVariable.UseVisualStyleBackColor = true;
            this.rbVariable.CheckedChanged += new System.EventHandler(this.rbVariable_CheckedChanged);
            // 
            // comboVariables
            // 
            this.comboVariables.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.comboVariables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboVariables.FormattingEnabled = true;
            this.comboVariables.Location = new System.Drawing.Point(12, 285);
            this.comboVariables.Name = "comboVariables";
            this.comboVariables.Size = new System.Drawing.Size(200, 21);
            this.comboVariables.TabIndex = 10;
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label6.Location = new System.Drawing.Point(12, 58);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(420, 2);
            this.label6.TabIndex = 19;
            // 
            // editSql
            // 
            this.editSql.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.editSql.Enabled = false;
            this.editSql.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editSql.Format = "sql";
            this.editSql.Location = new System.Drawing.Point(12, 131);
            this.editSql.MinimumSize = new System.Drawing.Size(300, 100);
            this.editSql.Name = "editSql";
            this.editSql.ShowFormat = false;
            this.editSql.Size = new System.Drawing.Size(420, 125);
            this.editSql.TabIndex = 8;
            this.editSql.Leave += new System.EventHandler(this.editSql_Leave);
            // 
            // btnBuilder
            // 
            this.btnBuilder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBuilder.FlatAppearance.BorderSize = 0;
            this.btnBuilder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBuilder.Image = Res.Common.EditorIcon.ToBitmap();
            this.btnBuilder.Location = new System.Drawing.Point(12, 212);
            this.btnBuilder.Name = "btnBuilder";
            this.btnBuilder.Size = new System.Drawing.Size(22, 22);
            this.btnBuilder.TabIndex = 20;
            this.btnBuilder.UseVisualStyleBackColor = true;
            this.btnBuilder.Click += new System.EventHandler(this.btnBuilder_Click);
            // 
            // btnValidate
            // 
            this.btnValidate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnValidate.FlatAppearance.BorderSize = 0;
            this.btnValidate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnValidate.Image = Res.Common.CheckIcon.ToBitmap();
            this.btnValidate.Location = new System.Drawing.Point(12, 234);
            this.btnValidate.Name = "btnValidate";
            this.btnValidate.Size = new System.Drawing.Size(22, 22);
            this.btnValidate.TabIndex = 21;
            this.btnValidate.UseVisualStyleBackColor = true;
            this.btnValidate.Click += new System.EventHandler(this.btnValidate_Click);
            // 
            // ReferenceDlg
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(444, 409);
            this.Controls.Add(this.btnValidate);
            this.Controls.Add(this.btnBuilder);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.comboVariables);
            this.Controls.Add(this.rbVariable);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.editSql);
            this.Controls.Add(this.rbSql);
            this.Controls.Add(this.rbTable);
            this.Controls.Add(this.comboConnections);
            this.Controls.Add(this.btnNewConn);
            this.Controls.Add(this.comboTables);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboValueCols);
            this.Controls.Add(this.comboKeyCols);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboConnectionsType);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(460, 445);
            this.Name = "ReferenceDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Reference Setup";
            this.Load += new System.EventHandler(this.ReferenceDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
