namespace WelreRio.SqlServer.SSIS
{
    partial class PdfSourceGeneralPage
    {
        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.ComboBox connectionBox;
        private System.Windows.Forms.Label connectionLabel;
        private MenuButton browseConnectionsButton;
        private System.Windows.Forms.Panel connectionPanel;
        private System.Windows.Forms.Panel passwordPanel;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.TextBox passwordBox;
        private System.Windows.Forms.Panel findTablePanel;
        private System.Windows.Forms.NumericUpDown pageNumberBox;
        private System.Windows.Forms.Label findTableLabel;
        private System.Windows.Forms.CheckBox searchRemainingPagesCheck;
        private System.Windows.Forms.CheckBox useRegExCheck;
        private System.Windows.Forms.Panel skipBottomLinesPanel;
        private System.Windows.Forms.NumericUpDown skipBottomLinesBox;
        private System.Windows.Forms.Label skipBottomLinesLabel;
        private System.Windows.Forms.Panel skipIncompletePanel;
        private System.Windows.Forms.Label skipIncompleteLabel;
        private System.Windows.Forms.ComboBox skipIncompleteScopeBox;
        private System.Windows.Forms.TextBox criteriaBox;
        private System.Windows.Forms.Label textAboveLabel;
        private System.Windows.Forms.ComboBox findTableByBox;

        private void InitializeComponent()
        {
            this.connectionBox = new System.Windows.Forms.ComboBox();
            this.connectionLabel = new System.Windows.Forms.Label();
            this.browseConnectionsButton = new MenuButton();
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.connectionPanel = new System.Windows.Forms.Panel();
            this.passwordPanel = new System.Windows.Forms.Panel();
            this.passwordBox = new System.Windows.Forms.TextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.searchRemainingPagesCheck = new System.Windows.Forms.CheckBox();
            this.findTablePanel = new System.Windows.Forms.Panel();
            this.findTableByBox = new System.Windows.Forms.ComboBox();
            this.criteriaBox = new System.Windows.Forms.TextBox();
            this.textAboveLabel = new System.Windows.Forms.Label();
            this.pageNumberBox = new System.Windows.Forms.NumericUpDown();
            this.findTableLabel = new System.Windows.Forms.Label();
            this.useRegExCheck = new System.Windows.Forms.CheckBox();
            this.skipIncompletePanel = new System.Windows.Forms.Panel();
            this.skipIncompleteScopeBox = new System.Windows.Forms.ComboBox();
            this.skipIncompleteLabel = new System.Windows.Forms.Label();
            this.skipBottomLinesPanel = new System.Windows.Forms.Panel();
            this.skipBottomLinesBox = new System.Windows.Forms.NumericUpDown();
            this.skipBottomLinesLabel = new System.Windows.Forms.Label();
            this.mainLayout.SuspendLayout();
            this.connectionPanel.SuspendLayout();
            this.passwordPanel.SuspendLayout();
            this.findTablePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pageNumberBox)).BeginInit();
            this.skipIncompletePanel.SuspendLayout();
            this.skipBottomLinesPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.skipBottomLinesBox)).BeginInit();
            this.SuspendLayout();
            // 
            // connectionBox
            // 
            this.connectionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.connectionBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.connectionBox.FormattingEnabled = true;
            this.connectionBox.Location = new System.Drawing.Point(108, 0);
            this.connectionBox.Name = "connectionBox";
            this.connectionBox.Size = new System.Drawing.Size(211, 21);
            this.connectionBox.TabIndex = 0;
            this.connectionBox.SelectedIndexChanged += new System.EventHandler(this.connectionBox_SelectedIndexChanged);
            // 
            // connectionLabel
            // 
            this.connectionLabel.AutoSize = true;
            this.connectionLabel.Location = new System.Drawing.Point(3, 3);
            this.connectionLabel.Name = "connectionLabel";
            this.connectionLabel.Size = new System.Drawing.Size(102, 13);
            this.connectionLabel.TabIndex = 4;
            this.connectionLabel.Text = "PDF connection:";
            // 
            // browseConnectionsButton
            // 
            this.browseConnectionsButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browseConnectionsButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.browseConnectionsButton.Location = new System.Drawing.Point(325, -1);
            this.browseConnectionsButton.Menu = null;
            this.browseConnectionsButton.Name = "browseConnectionsButton";
            this.browseConnectionsButton.ShowMenuUnderCursor = false;
            this.browseConnectionsButton.Size = new System.Drawing.Size(50, 21);
            this.browseConnectionsButton.TabIndex = 1;
            this.browseConnectionsButton.Text = "New...";
            this.browseConnectionsButton.UseVisualStyleBackColor = true;
            this.browseConnectionsButton.Click += new System.EventHandler(this.actBrowseConnections_Click);
            // 
            // mainLayout
            // 
            this.mainLayout.ColumnCount = 1;
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mainLayout.Controls.Add(this.connectionPanel, 0, 0);
            this.mainLayout.Controls.Add(this.passwordPanel, 0, 1);
            this.mainLayout.Controls.Add(this.searchRemainingPagesCheck, 0, 2);
            this.mainLayout.Controls.Add(this.findTablePanel, 0, 3);
            this.mainLayout.Controls.Add(this.useRegExCheck, 0, 4);
            this.mainLayout.Controls.Add(this.skipIncompletePanel, 0, 5);
            this.mainLayout.Controls.Add(this.skipBottomLinesPanel, 0, 6);
            this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayout.Location = new System.Drawing.Point(0, 0);
            this.mainLayout.Margin = new System.Windows.Forms.Padding(0);
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 7;
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.mainLayout.Size = new System.Drawing.Size(470, 277);
            this.mainLayout.TabIndex = 0;
            // 
            // connectionPanel
            // 
            this.connectionPanel.Controls.Add(this.connectionBox);
            this.connectionPanel.Controls.Add(this.connectionLabel);
            this.connectionPanel.Controls.Add(this.browseConnectionsButton);
            this.connectionPanel.Location = new System.Drawing.Point(0, 0);
            this.connectionPanel.Margin = new System.Windows.Forms.Padding(0);
            this.connectionPanel.Name = "connectionPanel";
            this.connectionPanel.Size = new System.Drawing.Size(405, 21);
            this.connectionPanel.TabIndex = 1;
            // 
            // passwordPanel
            // 
            this.passwordPanel.Controls.Add(this.passwordBox);
            this.passwordPanel.Controls.Add(this.passwordLabel);
            this.passwordPanel.Location = new System.Drawing.Point(0, 21);
            this.passwordPanel.Margin = new System.Windows.Forms.Padding(0);
            this.passwordPanel.Name = "passwordPanel";
            this.passwordPanel.Size = new System.Drawing.Size(405, 21);
            this.passwordPanel.TabIndex = 2;
            // 
            // passwordBox
            // 
            this.passwordBox.Location = new System.Drawing.Point(108, 0);
            this.passwordBox.Name = "passwordBox";
            this.passwordBox.Size = new System.Drawing.Size(211, 21);
            this.passwordBox.TabIndex = 2;
            this.passwordBox.UseSystemPasswordChar = true;
            // 
            // passwordLabel
            // 
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Location = new System.Drawing.Point(3, 3);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(96, 13);
            this.passwordLabel.TabIndex = 7;
            this.passwordLabel.Text = "PDF password:";
            // 
            // searchRemainingPagesCheck
            // 
            this.searchRemainingPagesCheck.AutoSize = true;
            this.searchRemainingPagesCheck.Location = new System.Drawing.Point(6, 45);
            this.searchRemainingPagesCheck.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.searchRemainingPagesCheck.Name = "searchRemainingPagesCheck";
            this.searchRemainingPagesCheck.Size = new System.Drawing.Size(292, 17);
            this.searchRemainingPagesCheck.TabIndex = 3;
            this.searchRemainingPagesCheck.Text = "Search for the table in the remaining pages";
            this.searchRemainingPagesCheck.UseVisualStyleBackColor = true;
            // 
            // findTablePanel
            // 
            this.findTablePanel.Controls.Add(this.findTableByBox);
            this.findTablePanel.Controls.Add(this.criteriaBox);
            this.findTablePanel.Controls.Add(this.textAboveLabel);
            this.findTablePanel.Controls.Add(this.pageNumberBox);
            this.findTablePanel.Controls.Add(this.findTableLabel);
            this.findTablePanel.Location = new System.Drawing.Point(0, 65);
            this.findTablePanel.Margin = new System.Windows.Forms.Padding(0);
            this.findTablePanel.Name = "findTablePanel";
            this.findTablePanel.Size = new System.Drawing.Size(470, 20);
            this.findTablePanel.TabIndex = 3;
            // 
            // findTableByBox
            // 
            this.findTableByBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.findTableByBox.FormattingEnabled = true;
            this.findTableByBox.Items.AddRange(new object[] {
            "Row number",
            "Using first row",
            "Text above"});
            this.findTableByBox.Location = new System.Drawing.Point(59, 0);
            this.findTableByBox.Name = "findTableByBox";
            this.findTableByBox.Size = new System.Drawing.Size(132, 21);
            this.findTableByBox.TabIndex = 0;
            this.findTableByBox.SelectedIndexChanged += new System.EventHandler(this.findTableingCriteriaBoxSelectedIndexChanged);
            // 
            // criteriaBox
            // 
            this.criteriaBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.criteriaBox.Location = new System.Drawing.Point(310, 0);
            this.criteriaBox.Name = "criteriaBox";
            this.criteriaBox.Size = new System.Drawing.Size(95, 21);
            this.criteriaBox.TabIndex = 5;
            // 
            // textAboveLabel
            // 
            this.textAboveLabel.AutoSize = true;
            this.textAboveLabel.Location = new System.Drawing.Point(233, 4);
            this.textAboveLabel.Name = "textAboveLabel";
            this.textAboveLabel.Size = new System.Drawing.Size(76, 13);
            this.textAboveLabel.TabIndex = 11;
            this.textAboveLabel.Text = "Text above:";
            // 
            // pageNumberBox
            // 
            this.pageNumberBox.Location = new System.Drawing.Point(198, 0);
            this.pageNumberBox.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.pageNumberBox.Name = "pageNumberBox";
            this.pageNumberBox.Size = new System.Drawing.Size(32, 21);
            this.pageNumberBox.TabIndex = 4;
            // 
            // findTableLabel
            // 
            this.findTableLabel.AutoSize = true;
            this.findTableLabel.Location = new System.Drawing.Point(3, 3);
            this.findTableLabel.Name = "findTableLabel";
            this.findTableLabel.Size = new System.Drawing.Size(71, 13);
            this.findTableLabel.TabIndex = 9;
            this.findTableLabel.Text = "Find table:";
            // 
            // useRegExCheck
            // 
            this.useRegExCheck.AutoSize = true;
            this.useRegExCheck.Location = new System.Drawing.Point(6, 93);
            this.useRegExCheck.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.useRegExCheck.Name = "useRegExCheck";
            this.useRegExCheck.Size = new System.Drawing.Size(202, 17);
            this.useRegExCheck.TabIndex = 6;
            this.useRegExCheck.Text = "Use regular expression";
            this.useRegExCheck.UseVisualStyleBackColor = true;
            // 
            // skipIncompletePanel
            // 
            this.skipIncompletePanel.Controls.Add(this.skipIncompleteScopeBox);
            this.skipIncompletePanel.Controls.Add(this.skipIncompleteLabel);
            this.skipIncompletePanel.Location = new System.Drawing.Point(3, 116);
            this.skipIncompletePanel.Name = "skipIncompletePanel";
            this.skipIncompletePanel.Size = new System.Drawing.Size(402, 20);
            this.skipIncompletePanel.TabIndex = 7;
            // 
            // skipIncompleteScopeBox
            // 
            this.skipIncompleteScopeBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.skipIncompleteScopeBox.FormattingEnabled = true;
            this.skipIncompleteScopeBox.Items.AddRange(new object[] {
            "None",
            "Page",
            "Table"});
            this.skipIncompleteScopeBox.Location = new System.Drawing.Point(105, 1);
            this.skipIncompleteScopeBox.Name = "skipIncompleteScopeBox";
            this.skipIncompleteScopeBox.Size = new System.Drawing.Size(83, 21);
            this.skipIncompleteScopeBox.TabIndex = 7;
            // 
            // skipIncompleteLabel
            // 
            this.skipIncompleteLabel.AutoSize = true;
            this.skipIncompleteLabel.Location = new System.Drawing.Point(0, 5);
            this.skipIncompleteLabel.Name = "skipIncompleteLabel";
            this.skipIncompleteLabel.Size = new System.Drawing.Size(135, 13);
            this.skipIncompleteLabel.TabIndex = 10;
            this.skipIncompleteLabel.Text = "Skip incomplete rows:";
            // 
            // skipBottomLinesPanel
            // 
            this.skipBottomLinesPanel.Controls.Add(this.skipBottomLinesBox);
            this.skipBottomLinesPanel.Controls.Add(this.skipBottomLinesLabel);
            this.skipBottomLinesPanel.Location = new System.Drawing.Point(0, 139);
            this.skipBottomLinesPanel.Margin = new System.Windows.Forms.Padding(0);
            this.skipBottomLinesPanel.Name = "skipBottomLinesPanel";
            this.skipBottomLinesPanel.Size = new System.Drawing.Size(405, 20);
            this.skipBottomLinesPanel.TabIndex = 9;
            // 
            // skipBottomLinesBox
            // 
            this.skipBottomLinesBox.Location = new System.Drawing.Point(108, 1);
            this.skipBottomLinesBox.Name = "skipBottomLinesBox";
            this.skipBottomLinesBox.Size = new System.Drawing.Size(32, 21);
            this.skipBottomLinesBox.TabIndex = 10;
            // 
            // skipBottomLinesLabel
            // 
            this.skipBottomLinesLabel.AutoSize = true;
            this.skipBottomLinesLabel.Location = new System.Drawing.Point(3, 3);
            this.skipBottomLinesLabel.Name = "skipBottomLinesLabel";
            this.skipBottomLinesLabel.Size = new System.Drawing.Size(86, 13);
            this.skipBottomLinesLabel.TabIndex = 9;
            this.skipBottomLinesLabel.Text = "Skip bottom lines:";
            // 
            // PdfSourceGeneralPage
            // 
            this.Controls.Add(this.mainLayout);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "PdfSourceGeneralPage";
            this.Size = new System.Drawing.Size(470, 277);
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.connectionPanel.ResumeLayout(false);
            this.connectionPanel.PerformLayout();
            this.passwordPanel.ResumeLayout(false);
            this.passwordPanel.PerformLayout();
            this.findTablePanel.ResumeLayout(false);
            this.findTablePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pageNumberBox)).EndInit();
            this.skipIncompletePanel.ResumeLayout(false);
            this.skipIncompletePanel.PerformLayout();
            this.skipBottomLinesPanel.ResumeLayout(false);
            this.skipBottomLinesPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.skipBottomLinesBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
