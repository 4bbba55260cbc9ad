namespace WelreRio.SqlServer.SSIS
{
    partial class WsdlTypeMapWizardStep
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
        /// Code to manage the designer
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle33 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle34 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle35 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WsdlTypeMapWizardStep));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle36 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle37 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle38 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle39 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataViewMap = new System.Windows.Forms.DataGridView();
            this.lblTypeRemaping = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.typeNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.exportInColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataViewMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataViewMap
            // 
            this.dataViewMap.AllowUserToAddRows = false;
            this.dataViewMap.AllowUserToDeleteRows = false;
            this.dataViewMap.AllowUserToResizeColumns = false;
            this.dataViewMap.AllowUserToResizeRows = false;
            this.dataViewMap.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dataViewMap.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataViewMap.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.dataViewMap.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle33.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle33.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle33.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle33.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle33.SelectionBackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle33.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle33.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataViewMap.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle33;
            this.dataViewMap.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataViewMap.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.typeNameColumn,
            this.exportInColumn});
            this.dataViewMap.GridColor = System.Drawing.SystemColors.ControlLightLight;
            this.dataViewMap.Location = new System.Drawing.Point(10, 112);
            this.dataViewMap.MultiSelect = false;
            this.dataViewMap.Name = "dataViewMap";
            dataGridViewCellStyle34.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle34.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle34.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle34.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this.dataViewMap.RowHeadersDefaultCellStyle = dataGridViewCellStyle34;
            this.dataViewMap.RowHeadersVisible = false;
            dataGridViewCellStyle35.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dataViewMap.RowsDefaultCellStyle = dataGridViewCellStyle35;
            this.dataViewMap.RowTemplate.Height = 23;
            this.dataViewMap.Size = new System.Drawing.Size(773, 472);
            this.dataViewMap.TabIndex = 11;
            this.dataViewMap.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataViewMap_CellValueChanged);
            this.dataViewMap.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.DataViewMap_DataBindingComplete);
            this.dataViewMap.SelectionChanged += new System.EventHandler((sender, e) => this.dataViewMap.ClearSelection());
            // 
            // lblTypeRemaping
            // 
            this.lblTypeRemaping.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lblTypeRemaping.Location = new System.Drawing.Point(38, 20);
            this.lblTypeRemaping.Name = "lblTypeRemaping";
            this.lblTypeRemaping.Size = new System.Drawing.Size(699, 89);
            this.lblTypeRemaping.TabIndex = 12;
            this.lblTypeRemaping.Text = resources.GetString("lblTypeRemaping.Text");
            // 
            // pictureBox1
            // 
            this.pictureBox1.ErrorImage = null;
            this.pictureBox1.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.info_20x20;
            this.pictureBox1.Location = new System.Drawing.Point(10, 20);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(22, 25);
            this.pictureBox1.TabIndex = 13;
            this.pictureBox1.TabStop = false;
            // 
            // typeNameColumn
            // 
            dataGridViewCellStyle36.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.typeNameColumn.DefaultCellStyle = dataGridViewCellStyle36;
            this.typeNameColumn.HeaderText = "Data Type";
            this.typeNameColumn.MinimumWidth = 100;
            this.typeNameColumn.Name = "typeNameColumn";
            this.typeNameColumn.ReadOnly = true;
            this.typeNameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.typeNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.typeNameColumn.Width = 120;
            // 
            // exportInColumn
            // 
            dataGridViewCellStyle37.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.exportInColumn.DefaultCellStyle = dataGridViewCellStyle37;
            this.exportInColumn.HeaderText = "Export in";
            this.exportInColumn.Name = "exportInColumn";
            this.exportInColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.exportInColumn.Width = 150;
            // 
            // WsdlTypeMapWizardStep
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblTypeRemaping);
            this.Controls.Add(this.dataViewMap);
            this.Name = "WsdlTypeMapWizardStep";
            this.Size = new System.Drawing.Size(800, 600);
            ((System.ComponentModel.ISupportInitialize)(this.dataViewMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.DataGridView dataViewMap;
        private System.Windows.Forms.Label lblTypeRemaping;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.DataGridViewTextBoxColumn typeNameColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn exportInColumn;
    }
}
