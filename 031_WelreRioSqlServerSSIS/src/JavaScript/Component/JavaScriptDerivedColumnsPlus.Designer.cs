namespace JavaScript.Component
{
    partial class JavaScriptDerivedColumnsPlus
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.btnRemoveColumn = new System.Windows.Forms.Button();
            this.btnAddColumn = new System.Windows.Forms.Button();
            this._columns = new System.Windows.Forms.DataGridView();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.numCodePage = new System.Windows.Forms.NumericUpDown();
            this.numScale = new System.Windows.Forms.NumericUpDown();
            this.numPrecision = new System.Windows.Forms.NumericUpDown();
            this.numLength = new System.Windows.Forms.NumericUpDown();
            this._data_type = new System.Windows.Forms.ComboBox();
            this._inputColumnName = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.ColumnName_ID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnName_Name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._jsEditor = new WelreRio.SqlServer.SSIS.JavaScriptEditor();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._columns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCodePage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPrecision)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLength)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._jsEditor);
            this.splitContainer1.Size = new System.Drawing.Size(912, 528);
            this.splitContainer1.SplitterDistance = 223;
            this.splitContainer1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.splitContainer2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(1);
            this.panel1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.btnRemoveColumn);
            this.splitContainer2.Panel1.Controls.Add(this.btnAddColumn);
            this.splitContainer2.Panel1.Controls.Add(this._columns);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.numCodePage);
            this.splitContainer2.Panel2.Controls.Add(this.numScale);
            this.splitContainer2.Panel2.Controls.Add(this.numPrecision);
            this.splitContainer2.Panel2.Controls.Add(this.numLength);
            this.splitContainer2.Panel2.Controls.Add(this._data_type);
            this.splitContainer2.Panel2.Controls.Add(this._inputColumnName);
            this.splitContainer2.Panel2.Controls.Add(this.label5);
            this.splitContainer2.Panel2.Controls.Add(this.label4);
            this.splitContainer2.Panel2.Controls.Add(this.label3);
            this.splitContainer2.Panel2.Controls.Add(this.label2);
            this.splitContainer2.Panel2.Controls.Add(this.label1);
            this.splitContainer2.Panel2.Controls.Add(this.label9);
            this.splitContainer2.Size = new System.Drawing.Size(221, 526);
            this.splitContainer2.SplitterDistance = 315;
            this.splitContainer2.SplitterWidth = 1;
            this.splitContainer2.TabIndex = 0;
            // 
            // btnRemoveColumn
            // 
            this.btnRemoveColumn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemoveColumn.Location = new System.Drawing.Point(83, 283);
            this.btnRemoveColumn.Name = "btnMoveDown";
            this.btnRemoveColumn.Size = new System.Drawing.Size(75, 30);
            this.btnRemoveColumn.TabIndex = 2;
            this.btnRemoveColumn.Text = "Down";
            this.btnRemoveColumn.UseVisualStyleBackColor = true;
            this.btnRemoveColumn.Click += new System.EventHandler(this.btn_remove_Click);
            // 
            // btnAddColumn
            // 
            this.btnAddColumn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddColumn.Location = new System.Drawing.Point(2, 283);
            this.btnAddColumn.Name = "btnMoveUp";
            this.btnAddColumn.Size = new System.Drawing.Size(75, 30);
            this.btnAddColumn.TabIndex = 1;
            this.btnAddColumn.Text = "Up";
            this.btnAddColumn.UseVisualStyleBackColor = true;
            this.btnAddColumn.Click += new System.EventHandler(this.btn_add_Click);
            // 
            // _columns
            // 
            this._columns.AllowUserToAddRows = false;
            this._columns.AllowUserToDeleteRows = false;
            this._columns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._columns.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Desktop;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._columns.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this._columns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._columns.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnName});
            this._columns.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnF2;
            this._columns.Location = new System.Drawing.Point(1, 1);
            this._columns.MultiSelect = false;
            this._columns.Name = "_columns";
            this._columns.RowHeadersVisible = false;
            this._columns.RowHeadersWidth = 51;
            this._columns.RowTemplate.Height = 24;
            this._columns.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this._columns.Size = new System.Drawing.Size(219, 275);
            this._columns.TabIndex = 0;
            this._columns.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.Columns_CellEndEdit);
            this._columns.SelectionChanged += new System.EventHandler(this.Columns_SelectionChanged);
            // 
            // ColumnName
            // 
            this.ColumnName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnName.HeaderText = "Column Name";
            this.ColumnName.MinimumWidth = 6;
            this.ColumnName.Name = "ColumnName";
            // 
            // numCodePage
            // 
            this.numCodePage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numCodePage.Location = new System.Drawing.Point(116, 162);
            this.numCodePage.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numCodePage.Name = "numCodePage";
            this.numCodePage.Size = new System.Drawing.Size(101, 22);
            this.numCodePage.TabIndex = 12;
            this.numCodePage.ValueChanged += new System.EventHandler(this.numCodePage_ValueChanged);
            // 
            // numScale
            // 
            this.numScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numScale.Location = new System.Drawing.Point(116, 132);
            this.numScale.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numScale.Name = "numScale";
            this.numScale.Size = new System.Drawing.Size(101, 22);
            this.numScale.TabIndex = 11;
            this.numScale.ValueChanged += new System.EventHandler(this.numScale_ValueChanged);
            // 
            // numPrecision
            // 
            this.numPrecision.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numPrecision.Location = new System.Drawing.Point(116, 101);
            this.numPrecision.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numPrecision.Name = "numPrecision";
            this.numPrecision.Size = new System.Drawing.Size(101, 22);
            this.numPrecision.TabIndex = 10;
            this.numPrecision.ValueChanged += new System.EventHandler(this.numPrecision_ValueChanged);
            // 
            // numLength
            // 
            this.numLength.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numLength.Location = new System.Drawing.Point(116, 70);
            this.numLength.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numLength.Name = "numLength";
            this.numLength.Size = new System.Drawing.Size(101, 22);
            this.numLength.TabIndex = 9;
            this.numLength.ValueChanged += new System.EventHandler(this.numLength_ValueChanged);
            // 
            // _data_type
            // 
            this._data_type.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._data_type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._data_type.DataSource = _TypeChoices;
            this._data_type.FormattingEnabled = true;
            this._data_type.Location = new System.Drawing.Point(116, 38);
            this._data_type.Name = "_data_type";
            this._data_type.Size = new System.Drawing.Size(101, 24);
            this._data_type.TabIndex = 7;
            this._data_type.SelectedIndexChanged += new System.EventHandler(this._columnDataType_SelectedIndexChanged);
            // 
            // _inputColumnName
            // 
            this._inputColumnName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._inputColumnName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._inputColumnName.FormattingEnabled = true;
            this._inputColumnName.Location = new System.Drawing.Point(116, 7);
            this._inputColumnName.Name = "_inputColumnName";
            this._inputColumnName.Size = new System.Drawing.Size(101, 24);
            this._inputColumnName.TabIndex = 6;
            this._inputColumnName.SelectedIndexChanged += new System.EventHandler(this._inputColumnName_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 104);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(66, 17);
            this.label5.TabIndex = 5;
            this.label5.Text = "Precision";
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 135);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(43, 17);
            this.label4.TabIndex = 4;
            this.label4.Text = "Scale";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 165);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(78, 17);
            this.label3.TabIndex = 3;
            this.label3.Text = "Code Page";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 73);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 17);
            this.label2.TabIndex = 2;
            this.label2.Text = "Length";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "Result Type";
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 11);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(108, 17);
            this.label9.TabIndex = 0;
            this.label9.Text = "Column Type";
            // 
            // ColumnName_ID
            // 
            this.ColumnName_ID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnName_ID.HeaderText = "Column Name";
            this.ColumnName_ID.MinimumWidth = 6;
            this.ColumnName_ID.Name = "ColumnName_ID";
            this.ColumnName_ID.ReadOnly = true;
            this.ColumnName_ID.Visible = false;
            // 
            // ColumnName_Name
            // 
            this.ColumnName_Name.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColumnName_Name.DefaultCellStyle = dataGridViewCellStyle2;
            this.ColumnName_Name.HeaderText = "Column Name";
            this.ColumnName_Name.MinimumWidth = 6;
            this.ColumnName_Name.Name = "ColumnName_Name";
            this.ColumnName_Name.ReadOnly = true;
            this.ColumnName_Name.ToolTipText = "Double click on the column name to change it";
            // 
            // _jsEditor
            // 
            this._jsEditor.ColumnDataType = null;
            this._jsEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._jsEditor.Input = null;
            this._jsEditor.Location = new System.Drawing.Point(0, 0);
            this._jsEditor.Mode = null;
            this._jsEditor.Name = "_jsEditor";
            this._jsEditor.Size = new System.Drawing.Size(683, 526);
            this._jsEditor.TabIndex = 0;
            this._jsEditor.TaskHost = null;
            this._jsEditor.VirtualColumns = null;
            // 
            // JavaScriptDerivedColumnsPlus
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.splitContainer1);
            this.Name = "JavaScriptDerivedColumnsPlus";
            this.Size = new System.Drawing.Size(912, 528);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._columns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCodePage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPrecision)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLength)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.DataGridView _columns;
        private System.Windows.Forms.Button btnAddColumn;
        private System.Windows.Forms.Button btnRemoveColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName_ID;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName_Name;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox _inputColumnName;
        private System.Windows.Forms.ComboBox _data_type;
        private System.Windows.Forms.NumericUpDown numLength;
        private System.Windows.Forms.NumericUpDown numPrecision;
        private System.Windows.Forms.NumericUpDown numCodePage;
        private System.Windows.Forms.NumericUpDown numScale;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
        private WelreRio.SqlServer.SSIS.JavaScriptEditor _jsEditor;
        private System.Windows.Forms.Panel panel1;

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
    }
}
