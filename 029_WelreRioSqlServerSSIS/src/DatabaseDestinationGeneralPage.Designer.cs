namespace WelreRio.SqlServer.SSIS
{
    partial class DatabaseDestinationGeneralPage
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cbConnection = new ConnectionSelector();
            this.lblConnection = new System.Windows.Forms.Label();
            this.btnNewConnection = new MenuButton();
            this.cmsNewConnection = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cbTables = new System.Windows.Forms.ComboBox();
            this.cbAction = new System.Windows.Forms.ComboBox();
            this.lblAction = new System.Windows.Forms.Label();
            this.lblTable = new System.Windows.Forms.Label();
            this.nudRowsPerBatch = new System.Windows.Forms.NumericUpDown();
            this.lblRowsPerBatch = new System.Windows.Forms.Label();
            this.pgGeneral = new System.Windows.Forms.PropertyGrid();
            this.cbDisableIdentity = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.nudRowsPerBatch)).BeginInit();
            this.SuspendLayout();
            // 
            // cbConnection
            // 
            this.cbConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbConnection.FormattingEnabled = true;
            this.cbConnection.Location = new System.Drawing.Point(85, 1);
            this.cbConnection.Name = LKS.lk.sed.cer.L.tj(-1031299682);
            this.cbConnection.Size = new System.Drawing.Size(234, 21);
            this.cbConnection.TabIndex = 2;
            this.cbConnection.SelectedIndexChanged += new System.EventHandler(this.cbConnection_SelectedIndexChanged);
            // 
            // lblConnection
            // 
            this.lblConnection.AutoSize = true;
            this.lblConnection.Location = new System.Drawing.Point(0, 4);
            this.lblConnection.Name = LKS.lk.sed.cer.L.tj(-1031299656);
            this.lblConnection.Size = new System.Drawing.Size(65, 13);
            this.lblConnection.TabIndex = 1;
            this.lblConnection.Text = LKS.lk.sed.cer.L.tj(-1031293703);
            // 
            // btnNewConnection
            // 
            this.btnNewConnection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnNewConnection.Location = new System.Drawing.Point(325, 0);
            this.btnNewConnection.Menu = this.cmsNewConnection;
            this.btnNewConnection.Name = LKS.lk.sed.cer.L.tj(-1031299741);
            this.btnNewConnection.ShowMenuUnderCursor = false;
            this.btnNewConnection.Size = new System.Drawing.Size(55, 18);
            this.btnNewConnection.TabIndex = 3;
            this.btnNewConnection.Text = LKS.lk.sed.cer.L.tj(-1031299716);
            this.btnNewConnection.UseVisualStyleBackColor = true;
            // 
            // cmsNewConnection
            // 
            this.cmsNewConnection.Name = LKS.lk.sed.cer.L.tj(-1031293048);
            this.cmsNewConnection.Size = new System.Drawing.Size(61, 4);
            // 
            // cbTables
            // 
            this.cbTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTables.Enabled = false;
            this.cbTables.FormattingEnabled = true;
            this.cbTables.Location = new System.Drawing.Point(85, 45);
            this.cbTables.Name = LKS.lk.sed.cer.L.tj(-1031297212);
            this.cbTables.Size = new System.Drawing.Size(234, 21);
            this.cbTables.TabIndex = 9;
            this.cbTables.SelectedIndexChanged += new System.EventHandler(this.cbCatalog_SelectedIndexChanged);
            // 
            // cbAction
            // 
            this.cbAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAction.FormattingEnabled = true;
            this.cbAction.Items.AddRange(new object[] {
                LKS.lk.sed.cer.L.tj(-1031334811),
                LKS.lk.sed.cer.L.tj(-1031278420),
                LKS.lk.sed.cer.L.tj(-1031278409),
                LKS.lk.sed.cer.L.tj(-1031278526)});
            this.cbAction.Location = new System.Drawing.Point(85, 23);
            this.cbAction.Name = LKS.lk.sed.cer.L.tj(-1031278515);
            this.cbAction.Size = new System.Drawing.Size(55, 21);
            this.cbAction.TabIndex = 5;
            this.cbAction.SelectedIndexChanged += new System.EventHandler(this.cbAction_SelectedIndexChanged);
            // 
            // lblAction
            // 
            this.lblAction.AutoSize = true;
            this.lblAction.Location = new System.Drawing.Point(0, 26);
            this.lblAction.Name = LKS.lk.sed.cer.L.tj(-1031333937);
            this.lblAction.Size = new System.Drawing.Size(41, 13);
            this.lblAction.TabIndex = 4;
            this.lblAction.Text = LKS.lk.sed.cer.L.tj(-1031278449);
            // 
            // lblTable
            // 
            this.lblTable.AutoSize = true;
            this.lblTable.Location = new System.Drawing.Point(0, 48);
            this.lblTable.Name = LKS.lk.sed.cer.L.tj(-1031333923);
            this.lblTable.Size = new System.Drawing.Size(94, 13);
            this.lblTable.TabIndex = 8;
            this.lblTable.Text = LKS.lk.sed.cer.L.tj(-1031333900);
            // 
            // nudRowsPerBatch
            // 
            this.nudRowsPerBatch.Location = new System.Drawing.Point(85, 67);
            this.nudRowsPerBatch.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.nudRowsPerBatch.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudRowsPerBatch.Name = LKS.lk.sed.cer.L.tj(-1031278280);
            this.nudRowsPerBatch.Size = new System.Drawing.Size(55, 21);
            this.nudRowsPerBatch.TabIndex = 16;
            this.nudRowsPerBatch.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudRowsPerBatch.ValueChanged += new System.EventHandler(this.nudRowsPerBatch_ValueChanged);
            // 
            // lblRowsPerBatch
            // 
            this.lblRowsPerBatch.AutoSize = true;
            this.lblRowsPerBatch.Location = new System.Drawing.Point(0, 70);
            this.lblRowsPerBatch.Name = LKS.lk.sed.cer.L.tj(-1031334005);
            this.lblRowsPerBatch.Size = new System.Drawing.Size(59, 13);
            this.lblRowsPerBatch.TabIndex = 15;
            this.lblRowsPerBatch.Text = LKS.lk.sed.cer.L.tj(-1031278395);
            // 
            // pgGeneral
            // 
            this.pgGeneral.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pgGeneral.Location = new System.Drawing.Point(0, 97);
            this.pgGeneral.Name = LKS.lk.sed.cer.L.tj(-1031333986);
            this.pgGeneral.Size = new System.Drawing.Size(370, 180);
            this.pgGeneral.TabIndex = 19;
            this.pgGeneral.ToolbarVisible = false;
            // 
            // cbDisableIdentity
            // 
            this.cbDisableIdentity.AutoSize = true;
            this.cbDisableIdentity.Location = new System.Drawing.Point(162, 26);
            this.cbDisableIdentity.Name = LKS.lk.sed.cer.L.tj(-1031333957);
            this.cbDisableIdentity.Size = new System.Drawing.Size(96, 17);
            this.cbDisableIdentity.TabIndex = 6;
            this.cbDisableIdentity.Text = LKS.lk.sed.cer.L.tj(-1031334060);
            this.cbDisableIdentity.UseVisualStyleBackColor = true;
            this.cbDisableIdentity.CheckedChanged += new System.EventHandler(this.cbDisableIdentity_CheckedChanged);
            // 
            // DatabaseDestinationGeneralPage
            // 
            this.Controls.Add(this.cbDisableIdentity);
            this.Controls.Add(this.pgGeneral);
            this.Controls.Add(this.cbConnection);
            this.Controls.Add(this.lblConnection);
            this.Controls.Add(this.btnNewConnection);
            this.Controls.Add(this.cbTables);
            this.Controls.Add(this.cbAction);
            this.Controls.Add(this.lblAction);
            this.Controls.Add(this.lblTable);
            this.Controls.Add(this.nudRowsPerBatch);
            this.Controls.Add(this.lblRowsPerBatch);
            this.Font = new System.Drawing.Font(LKS.lk.sed.cer.L.tj(-1031299635), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = LKS.lk.sed.cer.L.tj(-1031334042);
            this.Size = new System.Drawing.Size(370, 278);
            ((System.ComponentModel.ISupportInitialize)(this.nudRowsPerBatch)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ConnectionSelector cbConnection;
        private System.Windows.Forms.Label lblConnection;
        private System.Windows.Forms.ComboBox cbTables;
        private System.Windows.Forms.ComboBox cbAction;
        private System.Windows.Forms.Label lblAction;
        private System.Windows.Forms.Label lblTable;
        private MenuButton btnNewConnection;
        private System.Windows.Forms.NumericUpDown nudRowsPerBatch;
        private System.Windows.Forms.Label lblRowsPerBatch;
        private System.Windows.Forms.ContextMenuStrip cmsNewConnection;
        private System.Windows.Forms.PropertyGrid pgGeneral;
        private System.Windows.Forms.CheckBox cbDisableIdentity;
    }
}
