namespace WelreRio.SqlServer.SSIS {
partial class SharePointSourceGeneralPage {
	private System.Windows.Forms.Label lblConnection;
	private System.Windows.Forms.ComboBox cmbConnection;
	private System.Windows.Forms.Button btnNewConnection;
	private System.Windows.Forms.ComboBox cmbList;
	private System.Windows.Forms.Label lblList;
	private System.Windows.Forms.SplitContainer queryEditor;
	private CamlDesigner camlDesigner;
	private EditBox editBox1;
	private System.Windows.Forms.ComboBox cmbView;
	private System.Windows.Forms.Label lblView;
	private System.Windows.Forms.CheckBox chkIncludeHidden;
	private System.Windows.Forms.NumericUpDown numPageSize;
	private System.Windows.Forms.Label lblPageSize;
	private System.Windows.Forms.CheckBox chkCamlEditor;
	private System.Windows.Forms.ComboBox cmbDataSourceFilter;
	private System.Windows.Forms.Label lblDataSourceFilter;
	private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharePointSourceGeneralPage));
		this.lblConnection = new System.Windows.Forms.Label();
		this.cmbConnection = new System.Windows.Forms.ComboBox();
		this.btnNewConnection = new System.Windows.Forms.Button();
		this.cmbList = new System.Windows.Forms.ComboBox();
		this.lblList = new System.Windows.Forms.Label();
		this.queryEditor = new System.Windows.Forms.SplitContainer();
		this.camlDesigner = new CamlDesigner();
		this.editBox1 = new EditBox();
		this.cmbView = new System.Windows.Forms.ComboBox();
		this.lblView = new System.Windows.Forms.Label();
		this.chkIncludeHidden = new System.Windows.Forms.CheckBox();
		this.numPageSize = new System.Windows.Forms.NumericUpDown();
		this.lblPageSize = new System.Windows.Forms.Label();
		this.chkCamlEditor = new System.Windows.Forms.CheckBox();
		this.cmbDataSourceFilter = new System.Windows.Forms.ComboBox();
		this.lblDataSourceFilter = new System.Windows.Forms.Label();
		this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
		((System.ComponentModel.ISupportInitialize)(this.queryEditor)).BeginInit();
		this.queryEditor.Panel1.SuspendLayout();
		this.queryEditor.Panel2.SuspendLayout();
		this.queryEditor.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.numPageSize)).BeginInit();
		this.tableLayoutPanel1.SuspendLayout();
		this.SuspendLayout();
		// 
		// lblConnection
		// 
		this.lblConnection.AutoSize = true;
		this.lblConnection.Location = new System.Drawing.Point(0, 3);
		this.lblConnection.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
		this.lblConnection.Name = "lblConnection";
		this.lblConnection.Size = new System.Drawing.Size(55, 19);
		this.lblConnection.TabIndex = 1;
		this.lblConnection.Text = "Connection:";
		// 
		// cmbConnection
		// 
		this.cmbConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
		this.tableLayoutPanel1.SetColumnSpan(this.cmbConnection, 4);
		this.cmbConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cmbConnection.FormattingEnabled = true;
		this.cmbConnection.Location = new System.Drawing.Point(60, 0);
		this.cmbConnection.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
		this.cmbConnection.Name = "cmbConnection";
		this.cmbConnection.Size = new System.Drawing.Size(196, 21);
		this.cmbConnection.TabIndex = 2;
		this.cmbConnection.SelectedIndexChanged += new System.EventHandler(this.cmbConnection_SelectedIndexChanged);
		// 
		// btnNewConnection
		// 
		this.tableLayoutPanel1.SetColumnSpan(this.btnNewConnection, 2);
		this.btnNewConnection.Location = new System.Drawing.Point(266, 0);
		this.btnNewConnection.Margin = new System.Windows.Forms.Padding(0);
		this.btnNewConnection.Name = "btnNewConnection";
		this.btnNewConnection.Size = new System.Drawing.Size(60, 16);
		this.btnNewConnection.TabIndex = 3;
		this.btnNewConnection.Text = "New...";
		this.btnNewConnection.UseVisualStyleBackColor = true;
		this.btnNewConnection.Click += new System.EventHandler(this.btnNewConnection_Click);
		// 
		// cmbList
		// 
		this.cmbList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
		this.tableLayoutPanel1.SetColumnSpan(this.cmbList, 3);
		this.cmbList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cmbList.FormattingEnabled = true;
		this.cmbList.Location = new System.Drawing.Point(60, 22);
		this.cmbList.Margin = new System.Windows.Forms.Padding(0);
		this.cmbList.Name = "cmbList";
		this.cmbList.Size = new System.Drawing.Size(141, 21);
		this.cmbList.TabIndex = 5;
		this.cmbList.SelectedIndexChanged += new System.EventHandler(this.cmbList_SelectedIndexChanged);
		// 
		// lblList
		// 
		this.lblList.AutoSize = true;
		this.lblList.Location = new System.Drawing.Point(0, 25);
		this.lblList.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
		this.lblList.Name = "lblList";
		this.lblList.Size = new System.Drawing.Size(27, 13);
		this.lblList.TabIndex = 4;
		this.lblList.Text = "List:";
		// 
		// queryEditor
		// 
		this.queryEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
		this.tableLayoutPanel1.SetColumnSpan(this.queryEditor, 8);
		this.queryEditor.Location = new System.Drawing.Point(0, 66);
		this.queryEditor.Margin = new System.Windows.Forms.Padding(0, 0, 0, 6);
		this.queryEditor.Name = "queryEditor";
		this.queryEditor.Orientation = System.Windows.Forms.Orientation.Horizontal;
		// 
		// queryEditor.Panel1
		// 
		this.queryEditor.Panel1.Controls.Add(this.camlDesigner);
		// 
		// queryEditor.Panel2
		// 
		this.queryEditor.Panel2.Controls.Add(this.editBox1);
		this.queryEditor.Size = new System.Drawing.Size(407, 254);
		this.queryEditor.SplitterDistance = 144;
		this.queryEditor.TabIndex = 11;
		// 
		// camlDesigner
		// 
		this.camlDesigner.AutoScroll = true;
		this.camlDesigner.AutoScrollMinSize = new System.Drawing.Size(440, 73);
		this.camlDesigner.BackColor = System.Drawing.SystemColors.Window;
		this.camlDesigner.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.camlDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
		this.camlDesigner.Fields = ((System.Collections.ArrayList)(resources.GetObject("camlDesigner.Fields")));
		this.camlDesigner.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.camlDesigner.Location = new System.Drawing.Point(0, 0);
		this.camlDesigner.Name = "camlDesigner";
		this.camlDesigner.Query = "";
		this.camlDesigner.Size = new System.Drawing.Size(407, 144);
		this.camlDesigner.TabIndex = 12;
		this.camlDesigner.QueryChanged += new System.EventHandler(this.camlDesigner_QueryChanged);
		// 
		// editBox1
		// 
		this.editBox1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.editBox1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.editBox1.Format = "XML";
		this.editBox1.Location = new System.Drawing.Point(0, 0);
		this.editBox1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
		this.editBox1.MinimumSize = new System.Drawing.Size(100, 20);
		this.editBox1.Name = "editBox1";
		this.editBox1.ShowFormat = false;
		this.editBox1.ShowLineNumbers = false;
		this.editBox1.ShowToolbar = true;
		this.editBox1.Size = new System.Drawing.Size(407, 106);
		this.editBox1.TabIndex = 13;
		this.editBox1.LostFocus += new System.EventHandler(this.editBox1_LostFocus);
		// 
		// cmbView
		// 
		this.cmbView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
		this.tableLayoutPanel1.SetColumnSpan(this.cmbView, 3);
		this.cmbView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cmbView.FormattingEnabled = true;
		this.cmbView.Location = new System.Drawing.Point(267, 22);
		this.cmbView.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
		this.cmbView.Name = "cmbView";
		this.cmbView.Size = new System.Drawing.Size(140, 21);
		this.cmbView.TabIndex = 7;
		this.cmbView.SelectedIndexChanged += new System.EventHandler(this.cmbView_SelectedIndexChanged);
		// 
		// lblView
		// 
		this.lblView.AutoSize = true;
		this.lblView.Location = new System.Drawing.Point(211, 25);
		this.lblView.Margin = new System.Windows.Forms.Padding(10, 3, 0, 0);
		this.lblView.Name = "lblView";
		this.lblView.Size = new System.Drawing.Size(33, 13);
		this.lblView.TabIndex = 6;
		this.lblView.Text = "View:";
		// 
		// chkIncludeHidden
		// 
		this.chkIncludeHidden.AutoSize = true;
		this.tableLayoutPanel1.SetColumnSpan(this.chkIncludeHidden, 2);
		this.chkIncludeHidden.Location = new System.Drawing.Point(3, 329);
		this.chkIncludeHidden.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
		this.chkIncludeHidden.Name = "chkIncludeHidden";
		this.chkIncludeHidden.Size = new System.Drawing.Size(127, 17);
		this.chkIncludeHidden.TabIndex = 14;
		this.chkIncludeHidden.Text = "Include hidden";
		this.chkIncludeHidden.UseVisualStyleBackColor = true;
		this.chkIncludeHidden.CheckedChanged += new System.EventHandler(this.chkIncludeHidden_CheckedChanged);
		// 
		// numPageSize
		// 
		this.tableLayoutPanel1.SetColumnSpan(this.numPageSize, 2);
		this.numPageSize.Location = new System.Drawing.Point(267, 44);
		this.numPageSize.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
		this.numPageSize.Maximum = new decimal(new int[] {
		10000,
		0,
		0,
		0});
		this.numPageSize.Minimum = new decimal(new int[] {
		1,
		0,
		0,
		0});
		this.numPageSize.Name = "numPageSize";
		this.numPageSize.Size = new System.Drawing.Size(55, 21);
		this.numPageSize.TabIndex = 10;
		this.numPageSize.Value = new decimal(new int[] {
		1,
		0,
		0,
		0});
		// 
		// lblPageSize
		// 
		this.lblPageSize.AutoSize = true;
		this.lblPageSize.Location = new System.Drawing.Point(211, 47);
		this.lblPageSize.Margin = new System.Windows.Forms.Padding(10, 3, 0, 0);
		this.lblPageSize.Name = "lblPageSize";
		this.lblPageSize.Size = new System.Drawing.Size(37, 19);
		this.lblPageSize.TabIndex = 9;
		this.lblPageSize.Text = "Page size:";
		// 
		// chkCamlEditor
		// 
		this.chkCamlEditor.AutoSize = true;
		this.tableLayoutPanel1.SetColumnSpan(this.chkCamlEditor, 3);
		this.chkCamlEditor.Location = new System.Drawing.Point(3, 47);
		this.chkCamlEditor.Name = "chkCamlEditor";
		this.chkCamlEditor.Size = new System.Drawing.Size(80, 16);
		this.chkCamlEditor.TabIndex = 8;
		this.chkCamlEditor.Text = "Query";
		this.chkCamlEditor.UseVisualStyleBackColor = true;
		this.chkCamlEditor.CheckedChanged += new System.EventHandler(this.chkQueryEditor_CheckedChanged);
		// 
		// cmbDataSourceFilter
		// 
		this.cmbDataSourceFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
		this.tableLayoutPanel1.SetColumnSpan(this.cmbDataSourceFilter, 3);
		this.cmbDataSourceFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cmbDataSourceFilter.FormattingEnabled = true;
		this.cmbDataSourceFilter.Location = new System.Drawing.Point(267, 326);
		this.cmbDataSourceFilter.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
		this.cmbDataSourceFilter.Name = "cmbDataSourceFilter";
		this.cmbDataSourceFilter.Size = new System.Drawing.Size(140, 21);
		this.cmbDataSourceFilter.TabIndex = 16;
		this.cmbDataSourceFilter.SelectedIndexChanged += new System.EventHandler(this.cmbDataSourceFilter_SelectedIndexChanged);
		// 
		// lblDataSourceFilter
		// 
		this.lblDataSourceFilter.AutoSize = true;
		this.tableLayoutPanel1.SetColumnSpan(this.lblDataSourceFilter, 2);
		this.lblDataSourceFilter.Location = new System.Drawing.Point(186, 329);
		this.lblDataSourceFilter.Margin = new System.Windows.Forms.Padding(5, 3, 0, 0);
		this.lblDataSourceFilter.Name = "lblDataSourceFilter";
		this.lblDataSourceFilter.Size = new System.Drawing.Size(58, 19);
		this.lblDataSourceFilter.TabIndex = 15;
		this.lblDataSourceFilter.Text = "Filter:";
		// 
		// tableLayoutPanel1
		// 
		this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
		this.tableLayoutPanel1.ColumnCount = 8;
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 65F));
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.tableLayoutPanel1.Controls.Add(this.lblList, 0, 1);
		this.tableLayoutPanel1.Controls.Add(this.chkIncludeHidden, 0, 4);
		this.tableLayoutPanel1.Controls.Add(this.cmbDataSourceFilter, 5, 4);
		this.tableLayoutPanel1.Controls.Add(this.cmbList, 1, 1);
		this.tableLayoutPanel1.Controls.Add(this.lblDataSourceFilter, 3, 4);
		this.tableLayoutPanel1.Controls.Add(this.lblView, 4, 1);
		this.tableLayoutPanel1.Controls.Add(this.numPageSize, 5, 2);
		this.tableLayoutPanel1.Controls.Add(this.queryEditor, 0, 3);
		this.tableLayoutPanel1.Controls.Add(this.chkCamlEditor, 0, 2);
		this.tableLayoutPanel1.Controls.Add(this.lblPageSize, 4, 2);
		this.tableLayoutPanel1.Controls.Add(this.cmbView, 5, 1);
		this.tableLayoutPanel1.Controls.Add(this.lblConnection, 0, 0);
		this.tableLayoutPanel1.Controls.Add(this.cmbConnection, 1, 0);
		this.tableLayoutPanel1.Controls.Add(this.btnNewConnection, 5, 0);
		this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 1);
		this.tableLayoutPanel1.Name = "tableLayoutPanel1";
		this.tableLayoutPanel1.RowCount = 5;
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
		this.tableLayoutPanel1.Size = new System.Drawing.Size(407, 348);
		this.tableLayoutPanel1.TabIndex = 22;
		// 
		// SharePointSourceGeneralPage
		// 
		this.Controls.Add(this.tableLayoutPanel1);
		this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.Name = "SharePointSourceGeneralPage";
		this.Size = new System.Drawing.Size(410, 350);
		this.queryEditor.Panel1.ResumeLayout(false);
		this.queryEditor.Panel2.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.queryEditor)).EndInit();
		this.queryEditor.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.numPageSize)).EndInit();
		this.tableLayoutPanel1.ResumeLayout(false);
		this.tableLayoutPanel1.PerformLayout();
		this.ResumeLayout(false);
	}
}
}
