namespace WelreRio.SqlServer.SSIS
{
    partial class WsdlResourcesWizardStep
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
            this.operationsDataGridView = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.resourcesComboBox = new System.Windows.Forms.ComboBox();
            this.templateResourceLabel = new System.Windows.Forms.Label();
            this.actionNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.resourceNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.operationsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // operationsDataGridView
            // 
            this.operationsDataGridView.AllowUserToAddRows = false;
            this.operationsDataGridView.AllowUserToDeleteRows = false;
            this.operationsDataGridView.AllowUserToResizeColumns = false;
            this.operationsDataGridView.AllowUserToResizeRows = false;
            this.operationsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.operationsDataGridView.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.operationsDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.operationsDataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.operationsDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.operationsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.operationsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.actionNameColumn,
            this.resourceNameColumn});
            this.operationsDataGridView.GridColor = System.Drawing.SystemColors.ControlLightLight;
            this.operationsDataGridView.Location = new System.Drawing.Point(12, 60);
            this.operationsDataGridView.MultiSelect = false;
            this.operationsDataGridView.Name = "operationsDataGridView";
            this.operationsDataGridView.RowHeadersVisible = false;
            this.operationsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.operationsDataGridView.Size = new System.Drawing.Size(773, 530);
            this.operationsDataGridView.TabIndex = 11;
            this.operationsDataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewCellEventHandler);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.HeaderText = "Action";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Path";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.Width = 200;
            // 
            // resourcesComboBox
            // 
            this.resourcesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.resourcesComboBox.FormattingEnabled = true;
            this.resourcesComboBox.Location = new System.Drawing.Point(269, 20);
            this.resourcesComboBox.Name = "resourcesComboBox";
            this.resourcesComboBox.Size = new System.Drawing.Size(121, 21);
            this.resourcesComboBox.TabIndex = 12;
            // 
            // templateResourceLabel
            // 
            this.templateResourceLabel.AutoSize = true;
            this.templateResourceLabel.Location = new System.Drawing.Point(12, 23);
            this.templateResourceLabel.Name = "templateResourceLabel";
            this.templateResourceLabel.Size = new System.Drawing.Size(251, 13);
            this.templateResourceLabel.TabIndex = 13;
            this.templateResourceLabel.Text = "Template resource for the imported resources:";
            // 
            // actionNameColumn
            // 
            this.actionNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.actionNameColumn.HeaderText = "Action";
            this.actionNameColumn.Name = "ActionName";
            this.actionNameColumn.ReadOnly = true;
            this.actionNameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.actionNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // resourceNameColumn
            // 
            this.resourceNameColumn.HeaderText = "Resource";
            this.resourceNameColumn.Name = "ResourceName";
            this.resourceNameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.resourceNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.resourceNameColumn.Width = 200;
            // 
            // WsdlResourcesWizardStep
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.templateResourceLabel);
            this.Controls.Add(this.resourcesComboBox);
            this.Controls.Add(this.operationsDataGridView);
            this.Name = "WsdlResourcesWizardStep";
            this.Size = new System.Drawing.Size(800, 600);
            ((System.ComponentModel.ISupportInitialize)(this.operationsDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.DataGridView operationsDataGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.ComboBox resourcesComboBox;
        private System.Windows.Forms.Label templateResourceLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn actionNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn resourceNameColumn;
    }
}
