namespace WelreRio.SqlServer.SSIS
{
    internal sealed partial class CDCSourcePlusGeneralPage
    {
        private System.Windows.Forms.ComboBox comboDatabase;
        private System.Windows.Forms.Label labelDatabase;
        private MenuButton menuButtonNew;
        private System.Windows.Forms.ComboBox comboTable;
        private System.Windows.Forms.Label labelTable;
        private System.Windows.Forms.TextBox textBoxCaptureInstance;
        private System.Windows.Forms.Label labelCaptureInstance;
        private System.Windows.Forms.ComboBox comboBoxProcessMode;
        private System.Windows.Forms.Label labelProcessMode;
        private System.Windows.Forms.ComboBox comboBoxReplicationSlot;
        private System.Windows.Forms.Label labelReplicationSlot;
        private System.Windows.Forms.ComboBox comboBoxStateVariable;
        private System.Windows.Forms.Label labelStateVariable;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.comboDatabase = new System.Windows.Forms.ComboBox();
            this.labelDatabase = new System.Windows.Forms.Label();
            this.menuButtonNew = new MenuButton();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.labelTable = new System.Windows.Forms.Label();
            this.comboTable = new System.Windows.Forms.ComboBox();
            this.labelCaptureInstance = new System.Windows.Forms.Label();
            this.textBoxCaptureInstance = new System.Windows.Forms.TextBox();
            this.labelProcessMode = new System.Windows.Forms.Label();
            this.comboBoxProcessMode = new System.Windows.Forms.ComboBox();
            this.labelReplicationSlot = new System.Windows.Forms.Label();
            this.comboBoxReplicationSlot = new System.Windows.Forms.ComboBox();
            this.labelStateVariable = new System.Windows.Forms.Label();
            this.comboBoxStateVariable = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // comboDatabase
            // 
            this.comboDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDatabase.FormattingEnabled = true;
            this.comboDatabase.Location = new System.Drawing.Point(85, 1);
            this.comboDatabase.Name = "comboDatabase";
            this.comboDatabase.Size = new System.Drawing.Size(195, 21);
            this.comboDatabase.TabIndex = 2;
            this.comboDatabase.SelectedIndexChanged += new System.EventHandler(this.comboDatabase_SelectedIndexChanged);
            // 
            // labelDatabase
            // 
            this.labelDatabase.AutoSize = true;
            this.labelDatabase.Location = new System.Drawing.Point(0, 4);
            this.labelDatabase.Name = "label1";
            this.labelDatabase.Size = new System.Drawing.Size(65, 13);
            this.labelDatabase.TabIndex = 1;
            this.labelDatabase.Text = "Connection:";
            // 
            // menuButtonNew
            // 
            this.menuButtonNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.menuButtonNew.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.menuButtonNew.Location = new System.Drawing.Point(288, 0);
            this.menuButtonNew.Menu = this.contextMenuStrip1;
            this.menuButtonNew.Name = "menuButtonNew";
            this.menuButtonNew.Size = new System.Drawing.Size(60, 18);
            this.menuButtonNew.TabIndex = 3;
            this.menuButtonNew.Text = "New";
            this.menuButtonNew.UseVisualStyleBackColor = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // comboTable
            // 
            this.comboTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboTable.Enabled = false;
            this.comboTable.FormattingEnabled = true;
            this.comboTable.Location = new System.Drawing.Point(85, 31);
            this.comboTable.Name = "comboTable";
            this.comboTable.Size = new System.Drawing.Size(195, 21);
            this.comboTable.TabIndex = 5;
            this.comboTable.SelectedIndexChanged += new System.EventHandler(this.comboTable_SelectedIndexChanged);
            // 
            // labelTable
            // 
            this.labelTable.AutoSize = true;
            this.labelTable.Location = new System.Drawing.Point(0, 34);
            this.labelTable.Name = "label1";
            this.labelTable.Size = new System.Drawing.Size(65, 13);
            this.labelTable.TabIndex = 4;
            this.labelTable.Text = "Table:";
            // 
            // labelCaptureInstance
            // 
            this.labelCaptureInstance.AutoSize = true;
            this.labelCaptureInstance.Location = new System.Drawing.Point(0, 64);
            this.labelCaptureInstance.Name = "labelCaptureInstance";
            this.labelCaptureInstance.Size = new System.Drawing.Size(65, 13);
            this.labelCaptureInstance.TabIndex = 6;
            this.labelCaptureInstance.Text = Res.CDCSourcePlus.CaptureInstance;
            // 
            // textBoxCaptureInstance
            // 
            this.textBoxCaptureInstance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCaptureInstance.Location = new System.Drawing.Point(85, 61);
            this.textBoxCaptureInstance.Name = "textBoxCaptureInstance";
            this.textBoxCaptureInstance.Size = new System.Drawing.Size(195, 27);
            this.textBoxCaptureInstance.TabIndex = 7;
            this.textBoxCaptureInstance.ReadOnly = true;
            // 
            // comboBoxProcessMode
            // 
            this.comboBoxProcessMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxProcessMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProcessMode.FormattingEnabled = true;
            this.comboBoxProcessMode.Location = new System.Drawing.Point(85, 91);
            this.comboBoxProcessMode.Name = "comboBoxProcessMode";
            this.comboBoxProcessMode.Size = new System.Drawing.Size(195, 21);
            this.comboBoxProcessMode.TabIndex = 9;
            // 
            // labelProcessMode
            // 
            this.labelProcessMode.AutoSize = true;
            this.labelProcessMode.Location = new System.Drawing.Point(0, 94);
            this.labelProcessMode.Name = "label3";
            this.labelProcessMode.Size = new System.Drawing.Size(65, 13);
            this.labelProcessMode.TabIndex = 8;
            this.labelProcessMode.Text = "Process mode:";
            // 
            // comboBoxReplicationSlot
            // 
            this.comboBoxReplicationSlot.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxReplicationSlot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxReplicationSlot.FormattingEnabled = true;
            this.comboBoxReplicationSlot.Location = new System.Drawing.Point(85, 91);
            this.comboBoxReplicationSlot.Name = "comboBoxReplicationSlot";
            this.comboBoxReplicationSlot.Size = new System.Drawing.Size(195, 21);
            this.comboBoxReplicationSlot.TabIndex = 9;
            // 
            // labelReplicationSlot
            // 
            this.labelReplicationSlot.AutoSize = true;
            this.labelReplicationSlot.Location = new System.Drawing.Point(0, 94);
            this.labelReplicationSlot.Name = "labelReplicationSlot";
            this.labelReplicationSlot.Size = new System.Drawing.Size(65, 13);
            this.labelReplicationSlot.TabIndex = 8;
            this.labelReplicationSlot.Text = "Replication slot:";
            // 
            // comboBoxStateVariable
            // 
            this.comboBoxStateVariable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxStateVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStateVariable.FormattingEnabled = true;
            this.comboBoxStateVariable.Location = new System.Drawing.Point(85, 121);
            this.comboBoxStateVariable.Name = "comboBoxStateVariable";
            this.comboBoxStateVariable.Size = new System.Drawing.Size(195, 21);
            this.comboBoxStateVariable.TabIndex = 11;
            this.comboBoxStateVariable.SelectedIndexChanged += new System.EventHandler(this.comboBoxStateVariable_SelectedIndexChanged);
            // 
            // labelStateVariable
            // 
            this.labelStateVariable.AutoSize = true;
            this.labelStateVariable.Location = new System.Drawing.Point(0, 124);
            this.labelStateVariable.Name = "label3";
            this.labelStateVariable.Size = new System.Drawing.Size(65, 13);
            this.labelStateVariable.TabIndex = 10;
            this.labelStateVariable.Text = "State variable:";
            // 
            // CDCSourcePlusGeneralPage
            // 
            this.Controls.Add(this.comboDatabase);
            this.Controls.Add(this.labelDatabase);
            this.Controls.Add(this.menuButtonNew);
            this.Controls.Add(this.comboTable);
            this.Controls.Add(this.labelTable);
            this.Controls.Add(this.labelCaptureInstance);
            this.Controls.Add(this.textBoxCaptureInstance);
            this.Controls.Add(this.labelProcessMode);
            this.Controls.Add(this.comboBoxProcessMode);
            this.Controls.Add(this.labelReplicationSlot);
            this.Controls.Add(this.comboBoxReplicationSlot);
            this.Controls.Add(this.labelStateVariable);
            this.Controls.Add(this.comboBoxStateVariable);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CDCSourcePlusGeneralPage";
            this.Size = new System.Drawing.Size(370, 278);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
