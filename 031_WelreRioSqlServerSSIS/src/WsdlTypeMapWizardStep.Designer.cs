namespace WelreRio.SqlServer.SSIS
{
    partial class WsdlTypeMapWizardStep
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.elementsGridView = new System.Windows.Forms.DataGridView();
            this.infoLabel = new System.Windows.Forms.Label();
            this.infoPictureBox = new System.Windows.Forms.PictureBox();
            this.propertyNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mapToColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.elementsGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.infoPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // elementsGridView
            // 
            this.elementsGridView.AllowUserToAddRows = false;
            this.elementsGridView.AllowUserToDeleteRows = false;
            this.elementsGridView.AllowUserToResizeColumns = false;
            this.elementsGridView.AllowUserToResizeRows = false;
            this.elementsGridView.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.elementsGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.elementsGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.elementsGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.elementsGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.elementsGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.elementsGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.propertyNameColumn,
            this.mapToColumn});
            this.elementsGridView.GridColor = System.Drawing.SystemColors.ControlLightLight;
            this.elementsGridView.Location = new System.Drawing.Point(10, 112);
            this.elementsGridView.MultiSelect = false;
            this.elementsGridView.Name = "elementsGridView";
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this.elementsGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.elementsGridView.RowHeadersVisible = false;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.elementsGridView.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.elementsGridView.RowTemplate.Height = 23;
            this.elementsGridView.Size = new System.Drawing.Size(773, 472);
            this.elementsGridView.TabIndex = 11;
            this.elementsGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.CellValueChangedHandler);
            this.elementsGridView.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dataGridView1_DataBindingComplete);
            this.elementsGridView.SelectionChanged += new System.EventHandler(this.SelectionChangedHandler);
            // 
            // infoLabel
            // 
            this.infoLabel.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.infoLabel.Location = new System.Drawing.Point(38, 20);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(699, 89);
            this.infoLabel.TabIndex = 12;
            this.infoLabel.Text = "Review the data types assigned to the elements found in the service description. Select a different data type in the Map To column where needed.";
            // 
            // infoPictureBox
            // 
            this.infoPictureBox.ErrorImage = null;
            this.infoPictureBox.Image = Properties.Resources.info_20x20;
            this.infoPictureBox.Location = new System.Drawing.Point(10, 20);
            this.infoPictureBox.Name = "infoPictureBox";
            this.infoPictureBox.Size = new System.Drawing.Size(22, 25);
            this.infoPictureBox.TabIndex = 13;
            this.infoPictureBox.TabStop = false;
            // 
            // propertyNameColumn
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.propertyNameColumn.DefaultCellStyle = dataGridViewCellStyle4;
            this.propertyNameColumn.HeaderText = "Element";
            this.propertyNameColumn.MinimumWidth = 100;
            this.propertyNameColumn.Name = "propertyNameColumn";
            this.propertyNameColumn.ReadOnly = true;
            this.propertyNameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.propertyNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.propertyNameColumn.Width = 120;
            // 
            // mapToColumn
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.mapToColumn.DefaultCellStyle = dataGridViewCellStyle5;
            this.mapToColumn.HeaderText = "Map To";
            this.mapToColumn.Name = "mapToColumn";
            this.mapToColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.mapToColumn.Width = 150;
            // 
            // WsdlTypeMapWizardStep
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.infoPictureBox);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.elementsGridView);
            this.Name = "WsdlTypeMapWizardStep";
            this.Size = new System.Drawing.Size(800, 600);
            ((System.ComponentModel.ISupportInitialize)(this.elementsGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.infoPictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.DataGridView elementsGridView;
        private System.Windows.Forms.Label infoLabel;
        private System.Windows.Forms.PictureBox infoPictureBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn propertyNameColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn mapToColumn;
    }
}
