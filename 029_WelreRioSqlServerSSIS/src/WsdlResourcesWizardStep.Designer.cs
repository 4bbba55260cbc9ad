using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    partial class WsdlResourcesWizardStep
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
            System.Windows.Forms.DataGridViewCellStyle descriptionProp = new System.Windows.Forms.DataGridViewCellStyle();
            this.resourcesDataGridView = new System.Windows.Forms.DataGridView();
            this.methodColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.resourceName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.templateResourceComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.descriptionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.resourcesDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // resourcesDataGridView
            // 
            this.resourcesDataGridView.AllowUserToAddRows = false;
            this.resourcesDataGridView.AllowUserToDeleteRows = false;
            this.resourcesDataGridView.AllowUserToResizeColumns = false;
            this.resourcesDataGridView.AllowUserToResizeRows = false;
            this.resourcesDataGridView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                        | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.resourcesDataGridView.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.resourcesDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.resourcesDataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            descriptionProp.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            descriptionProp.BackColor = System.Drawing.SystemColors.ControlDark;
            descriptionProp.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            descriptionProp.ForeColor = System.Drawing.SystemColors.WindowText;
            descriptionProp.SelectionBackColor = System.Drawing.SystemColors.ControlDark;
            descriptionProp.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            descriptionProp.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.resourcesDataGridView.ColumnHeadersDefaultCellStyle = descriptionProp;
            this.resourcesDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.resourcesDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameColumn,
            this.descriptionColumn});
            this.resourcesDataGridView.GridColor = System.Drawing.SystemColors.ControlLightLight;
            this.resourcesDataGridView.Location = new System.Drawing.Point(12, 60);
            this.resourcesDataGridView.MultiSelect = false;
            this.resourcesDataGridView.Name = "resourcesDataGridView";
            this.resourcesDataGridView.RowHeadersVisible = false;
            this.resourcesDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.resourcesDataGridView.Size = new System.Drawing.Size(773, 530);
            this.resourcesDataGridView.TabIndex = 11;
            this.resourcesDataGridView.CellValueChanged += new DataGridViewCellEventHandler(this.resourcesDataGridView_CellValueChanged);
            // 
            // methodColumn
            // 
            this.methodColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.methodColumn.HeaderText = "Method";
            this.methodColumn.Name = "methodColumn";
            this.methodColumn.ReadOnly = true;
            this.methodColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.methodColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // nameColumn
            // 
            this.nameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.nameColumn.HeaderText = "Endpoint";
            this.nameColumn.Name = "nameColumn";
            this.nameColumn.ReadOnly = true;
            this.nameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.nameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // resourceName
            // 
            this.resourceName.HeaderText = "OriginalResourceName";
            this.resourceName.Name = "resourceName";
            this.resourceName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.resourceName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.resourceName.Width = 200;
            // 
            // descriptionColumn
            // 
            this.descriptionColumn.HeaderText = "Resource";
            this.descriptionColumn.Name = "descriptionColumn";
            this.descriptionColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.descriptionColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.descriptionColumn.Width = 200;
            // 
            // templateResourceComboBox
            // 
            this.templateResourceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.templateResourceComboBox.FormattingEnabled = true;
            this.templateResourceComboBox.Location = new System.Drawing.Point(269, 20);
            this.templateResourceComboBox.Name = "comboBox1";
            this.templateResourceComboBox.Size = new System.Drawing.Size(121, 21);
            this.templateResourceComboBox.TabIndex = 12;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(251, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Select the template resource for the new connection:";
            // 
            // WsdlResourcesWizardStep
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.templateResourceComboBox);
            this.Controls.Add(this.resourcesDataGridView);
            this.Name = "WsdlResourcesWizardStep";
            this.Size = new System.Drawing.Size(800, 600);
            ((System.ComponentModel.ISupportInitialize)(this.resourcesDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private DataGridView resourcesDataGridView;
        private DataGridViewTextBoxColumn methodColumn;
        private DataGridViewTextBoxColumn nameColumn;
        private DataGridViewTextBoxColumn descriptionColumn;
        private ComboBox templateResourceComboBox;
        private Label label2;
        private DataGridViewTextBoxColumn resourceName;
    }
}
