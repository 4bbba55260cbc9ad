namespace WelreRio.SqlServer.SSIS
{
    partial class QueryGeneralPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			this.lblSelTable = new System.Windows.Forms.Label();
			this.rbSql = new System.Windows.Forms.RadioButton();
			this.rbTable = new System.Windows.Forms.RadioButton();
			this.cbxConnections = new Microsoft.DataWarehouse.Controls.ComboBoxWithImages();
			this.btnNewConn = new System.Windows.Forms.Button();
			this.cbxTables = new Microsoft.DataTransformationServices.Design.ComboBoxWithTables();
			this.lblConnection = new System.Windows.Forms.Label();
			this.cbxConnectionType = new System.Windows.Forms.ComboBox();
			this.lblConnectionType = new System.Windows.Forms.Label();
			this.cbxStringDefaultsIsUnicode = new System.Windows.Forms.CheckBox();
			this.btnValidate = new System.Windows.Forms.Button();
			this.imgConnections = new System.Windows.Forms.ImageList(this.components);
			this.edSql = new WelreRio.SqlServer.SSIS.EditBox();
			this.SuspendLayout();
			// 
			// lblSelTable
			// 
			this.lblSelTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblSelTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblSelTable.Location = new System.Drawing.Point(0, 44);
			this.lblSelTable.Name = "lblSelTable";
			this.lblSelTable.Size = new System.Drawing.Size(349, 2);
			this.lblSelTable.TabIndex = 29;
			// 
			// rbSql
			// 
			this.rbSql.AutoSize = true;
			this.rbSql.Location = new System.Drawing.Point(0, 107);
			this.rbSql.Name = "rbSql";
			this.rbSql.Size = new System.Drawing.Size(77, 17);
			this.rbSql.TabIndex = 27;
			this.rbSql.Text = "SQL";
			this.rbSql.UseVisualStyleBackColor = true;
			this.rbSql.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
			// 
			// rbTable
			// 
			this.rbTable.AutoSize = true;
			this.rbTable.Checked = true;
			this.rbTable.Location = new System.Drawing.Point(0, 56);
			this.rbTable.Name = "rbTable";
			this.rbTable.Size = new System.Drawing.Size(83, 17);
			this.rbTable.TabIndex = 25;
			this.rbTable.TabStop = true;
			this.rbTable.Text = "Table";
			this.rbTable.UseVisualStyleBackColor = true;
			this.rbTable.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
			// 
			// cbxConnections
			// 
			this.cbxConnections.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbxConnections.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cbxConnections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxConnections.FormattingEnabled = true;
			this.cbxConnections.ImageList = this.imgConnections;
			this.cbxConnections.Location = new System.Drawing.Point(86, 16);
			this.cbxConnections.Name = "cbxConnections";
			this.cbxConnections.Size = new System.Drawing.Size(206, 21);
			this.cbxConnections.TabIndex = 23;
			this.cbxConnections.SelectedIndexChanged += new System.EventHandler(this.cbxConnections_SelectedIndexChanged);
			// 
			// btnNewConn
			// 
			this.btnNewConn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNewConn.Location = new System.Drawing.Point(295, 16);
			this.btnNewConn.Name = "btnNewConn";
			this.btnNewConn.Size = new System.Drawing.Size(53, 18);
			this.btnNewConn.TabIndex = 24;
			this.btnNewConn.Text = "New...";
			this.btnNewConn.UseVisualStyleBackColor = true;
			this.btnNewConn.Click += new System.EventHandler(this.btnNewConn_Click);
			// 
			// cbxTables
			// 
			this.cbxTables.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbxTables.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cbxTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxTables.Enabled = false;
			this.cbxTables.FormattingEnabled = true;
			this.cbxTables.ImageList = this.imgConnections;
			this.cbxTables.Location = new System.Drawing.Point(0, 79);
			this.cbxTables.Name = "cbxTables";
			this.cbxTables.Size = new System.Drawing.Size(348, 21);
			this.cbxTables.TabIndex = 26;
			this.cbxTables.UpdateTableOrViewCombo = true;
			this.cbxTables.DropDown += new System.EventHandler((a, b) => { if (cbxTables.UpdateTableOrViewCombo) GetTablesForCbxTables(); });
			// 
			// lblConnection
			// 
			this.lblConnection.AutoSize = true;
			this.lblConnection.Location = new System.Drawing.Point(58, 0);
			this.lblConnection.Name = "lblConnection";
			this.lblConnection.Size = new System.Drawing.Size(65, 13);
			this.lblConnection.TabIndex = 22;
			this.lblConnection.Text = "Connection";
			// 
			// cbxConnectionType
			// 
			this.cbxConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxConnectionType.FormattingEnabled = true;
			this.cbxConnectionType.Items.AddRange(new object[] {
            ConnectionsManager.ConnectionManagerType.OLEDB,
            ConnectionsManager.ConnectionManagerType.ODBC,
            Consts.AdoDotNet,
            ConnectionsManager.ConnectionManagerType.ADONET});
			this.cbxConnectionType.Location = new System.Drawing.Point(0, 16);
			this.cbxConnectionType.Name = "cbxConnectionType";
			this.cbxConnectionType.SelectedIndex = 0;
			this.cbxConnectionType.Size = new System.Drawing.Size(82, 21);
			this.cbxConnectionType.TabIndex = 21;
			this.cbxConnectionType.SelectedIndexChanged += new System.EventHandler(this.cbxConnectionType_SelectedIndexChanged);
			// 
			// lblConnectionType
			// 
			this.lblConnectionType.AutoSize = true;
			this.lblConnectionType.Location = new System.Drawing.Point(0, 0);
			this.lblConnectionType.Name = "lblConnectionType";
			this.lblConnectionType.Size = new System.Drawing.Size(35, 13);
			this.lblConnectionType.TabIndex = 20;
			this.lblConnectionType.Text = "Type";
			// 
			// cbxStringDefaultsIsUnicode
			// 
			this.cbxStringDefaultsIsUnicode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cbxStringDefaultsIsUnicode.AutoSize = true;
			this.cbxStringDefaultsIsUnicode.Location = new System.Drawing.Point(0, 261);
			this.cbxStringDefaultsIsUnicode.Name = "cbxStringDefaultsIsUnicode";
			this.cbxStringDefaultsIsUnicode.Size = new System.Drawing.Size(157, 17);
			this.cbxStringDefaultsIsUnicode.TabIndex = 31;
			this.cbxStringDefaultsIsUnicode.Text = "String Defaults Is Unicode";
			this.cbxStringDefaultsIsUnicode.UseVisualStyleBackColor = true;
			// 
			// btnValidate
			// 
			this.btnValidate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnValidate.Enabled = false;
			this.btnValidate.FlatAppearance.BorderSize = 0;
			this.btnValidate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnValidate.Image = Properties.Resources.Check.ToBitmap();
			this.btnValidate.Location = new System.Drawing.Point(0, 235);
			this.btnValidate.Name = "btnValidate";
			this.btnValidate.Size = new System.Drawing.Size(22, 22);
			this.btnValidate.TabIndex = 30;
			this.btnValidate.UseVisualStyleBackColor = true;
			this.btnValidate.Click += new System.EventHandler((a, b) =>
				{
					try
					{
						ValidateSql();
					}
					catch (System.Exception ex)
					{
						UtilsUI.ShowException(ex);
					}
				});
			// 
			// imgConnections
			// 
			this.imgConnections.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imgConnections.ImageSize = new System.Drawing.Size(16, 16);
			this.imgConnections.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// edSql
			// 
			this.edSql.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.edSql.Enabled = false;
			this.edSql.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.edSql.Format = "SQL";
			this.edSql.Location = new System.Drawing.Point(0, 133);
			this.edSql.MinimumSize = new System.Drawing.Size(300, 100);
			this.edSql.Name = "edSql";
			this.edSql.ShowFormat = false;
			this.edSql.Size = new System.Drawing.Size(348, 122);
			this.edSql.TabIndex = 28;
			// 
			// QueryGeneralPage
			// 
			this.Controls.Add(this.btnValidate);
			this.Controls.Add(this.cbxStringDefaultsIsUnicode);
			this.Controls.Add(this.lblSelTable);
			this.Controls.Add(this.edSql);
			this.Controls.Add(this.rbSql);
			this.Controls.Add(this.rbTable);
			this.Controls.Add(this.cbxConnections);
			this.Controls.Add(this.btnNewConn);
			this.Controls.Add(this.cbxTables);
			this.Controls.Add(this.lblConnection);
			this.Controls.Add(this.cbxConnectionType);
			this.Controls.Add(this.lblConnectionType);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "QueryGeneralPage";
			this.Size = new System.Drawing.Size(348, 278);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

        private System.Windows.Forms.Label lblSelTable;
        private EditBox edSql;
        private System.Windows.Forms.RadioButton rbSql;
        private System.Windows.Forms.RadioButton rbTable;
        private Microsoft.DataWarehouse.Controls.ComboBoxWithImages cbxConnections;
        private System.Windows.Forms.Button btnNewConn;
        private Microsoft.DataTransformationServices.Design.ComboBoxWithTables cbxTables;
        private System.Windows.Forms.Label lblConnection;
        private System.Windows.Forms.ComboBox cbxConnectionType;
        private System.Windows.Forms.Label lblConnectionType;
        private System.Windows.Forms.CheckBox cbxStringDefaultsIsUnicode;
        private System.Windows.Forms.Button btnValidate;
        private System.Windows.Forms.ImageList imgConnections;
        private System.Windows.Forms.ToolTip toolTip;

    }
}
