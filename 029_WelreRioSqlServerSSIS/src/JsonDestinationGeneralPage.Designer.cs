using System.Drawing;
using System.Windows.Forms;

using Welrerio.CRMControls;

namespace WelreRio.SqlServer.SSIS
{
    partial class JsonDestinationGeneralPage
    {
        private TableLayoutPanel tableLayoutPanel;
        private Panel pnlSchema;
        private EditBox txtSchema;
        private Label lblSchema;
        private Panel pnlTop;
        private ComboBox cbxConnections;
        private Label lblConnection;
        private ComboBox cbxOutputType;
        private Label lblOutputType;
        private Label lblOutputVariable;
        private ComboBox cbxVariables;
        private Button btnNewConnection;
        private ComboBox cbxOutputFormat;
        private Label lblOutputFormat;
        private Button btnExampleLoad;
        private ToolTip toolTip;
        private Button btnHelp;

        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.lblOutputVariable = new Label();
            this.cbxVariables = new ComboBox();
            this.cbxOutputType = new ComboBox();
            this.lblOutputType = new Label();
            this.pnlSchema = new Panel();
            this.txtSchema = new EditBox();
            this.lblSchema = new Label();
            this.pnlTop = new Panel();
            this.btnNewConnection = new Button();
            this.cbxConnections = new ComboBox();
            this.lblConnection = new Label();
            this.lblOutputFormat = new Label();
            this.cbxOutputFormat = new ComboBox();
            this.btnExampleLoad = new Button();
            this.btnHelp = new Button();
            this.tableLayoutPanel.SuspendLayout();
            this.pnlSchema.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.pnlTop, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.pnlSchema, 0, 1);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new Point(0, 0);
            this.tableLayoutPanel.Margin = new Padding(0);
            this.tableLayoutPanel.MinimumSize = new Size(300, 340);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new Size(440, 340);
            this.tableLayoutPanel.TabIndex = 1;
            // 
            // lblOutputVariable
            // 
            this.lblOutputVariable.AutoSize = true;
            this.lblOutputVariable.Location = new Point(3, 30);
            this.lblOutputVariable.Name = "lblOutputVariable";
            this.lblOutputVariable.Size = new Size(49, 13);
            this.lblOutputVariable.TabIndex = 8;
            this.lblOutputVariable.Text = "Variable:";
            // 
            // cbxVariables
            // 
            this.cbxVariables.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxVariables.FormattingEnabled = true;
            this.cbxVariables.Location = new Point(70, 27);
            this.cbxVariables.Name = "cbxVariables";
            this.cbxVariables.Size = new Size(210, 21);
            this.cbxVariables.TabIndex = 9;
            this.cbxVariables.SelectedIndexChanged += new System.EventHandler(this.cbxVariables_SelectedIndexChanged);
            // 
            // cbxOutputType
            // 
            this.cbxOutputType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxOutputType.FormattingEnabled = true;
            this.cbxOutputType.Location = new Point(70, 5);
            this.cbxOutputType.Name = "cbxOutputType";
            this.cbxOutputType.Size = new Size(70, 21);
            this.cbxOutputType.TabIndex = 4;
            this.cbxOutputType.SelectedIndexChanged += new System.EventHandler(this.cbxOutputType_SelectedIndexChanged);
            // 
            // lblOutputType
            // 
            this.lblOutputType.AutoSize = true;
            this.lblOutputType.Location = new Point(3, 8);
            this.lblOutputType.Name = "lblOutputType";
            this.lblOutputType.Size = new Size(65, 13);
            this.lblOutputType.TabIndex = 3;
            this.lblOutputType.Text = "Output type:";
            // 
            // pnlSchema
            // 
            this.pnlSchema.Controls.Add(this.txtSchema);
            this.pnlSchema.Controls.Add(this.lblSchema);
            this.pnlSchema.Controls.Add(this.btnHelp);
            this.pnlSchema.Controls.Add(this.btnExampleLoad);
            this.pnlSchema.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlSchema.Location = new Point(0, 0);
            this.pnlSchema.Margin = new Padding(0);
            this.pnlSchema.Name = "pnlSchema";
            this.pnlSchema.Size = new Size(440, 257);
            this.pnlSchema.TabIndex = 12;
            this.btnExampleLoad.BringToFront();
            // 
            // txtSchema
            // 
            this.txtSchema.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtSchema.Font = new Font(FontFamily.GenericMonospace, 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtSchema.Format = "HTML";
            this.txtSchema.ImeMode = ImeMode.NoControl;
            this.txtSchema.Location = new Point(70, 0);
            this.txtSchema.Margin = new Padding(0);
            this.txtSchema.MinimumSize = new Size(200, 100);
            this.txtSchema.Name = "txtSchema";
            this.txtSchema.ShowFormat = false;
            this.txtSchema.ShowToolbar = false;
            this.txtSchema.ShowLineNumbers = false;
            this.txtSchema.Size = new Size(348, 255);
            this.txtSchema.TabIndex = 15;
            // 
            // lblSchema
            // 
            this.lblSchema.Location = new Point(3, 2);
            this.lblSchema.Name = "lblSchema";
            this.lblSchema.Size = new Size(49, 26);
            this.lblSchema.AutoSize = true;
            this.lblSchema.TabIndex = 13;
            this.lblSchema.Text = "Schema:";
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.FlatStyle = FlatStyle.Flat;
            this.btnHelp.BackgroundImage = Properties.Resources.help;
            this.btnHelp.BackgroundImageLayout = ImageLayout.Zoom;
            this.btnHelp.Location = new Point(47, 2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(13, 13);
            this.btnHelp.TabIndex = 14;
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            var helpToolTip = new ToolTip();
            helpToolTip.SetToolTip(this.btnHelp, "Schema documentation");
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.cbxOutputType);
            this.pnlTop.Controls.Add(this.lblOutputType);
            this.pnlTop.Controls.Add(this.btnNewConnection);
            this.pnlTop.Controls.Add(this.cbxConnections);
            this.pnlTop.Controls.Add(this.lblConnection);
            this.pnlTop.Controls.Add(this.lblOutputVariable);
            this.pnlTop.Controls.Add(this.cbxVariables);
            this.pnlTop.Controls.Add(this.lblOutputFormat);
            this.pnlTop.Controls.Add(this.cbxOutputFormat);
            this.pnlTop.Location = new Point(0, 0);
            this.pnlTop.Margin = new Padding(0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new Size(440, 70);
            this.pnlTop.TabIndex = 2;
            // 
            // btnNewConnection
            // 
            this.btnNewConnection.Location = new Point(290, 26);
            this.btnNewConnection.Name = "btnNewConnection";
            this.btnNewConnection.Size = new Size(70, 19);
            this.btnNewConnection.TabIndex = 7;
            this.btnNewConnection.Text = "New...";
            this.btnNewConnection.UseVisualStyleBackColor = true;
            this.btnNewConnection.Click += new System.EventHandler(this.bNewConnection_Click);
            // 
            // cbxConnections
            // 
            this.cbxConnections.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxConnections.FormattingEnabled = true;
            this.cbxConnections.Location = new Point(70, 27);
            this.cbxConnections.Name = "cbxConnections";
            this.cbxConnections.Size = new Size(210, 21);
            this.cbxConnections.TabIndex = 6;
            this.cbxConnections.SelectedIndexChanged += new System.EventHandler(this.cbxConnections_SelectedIndexChanged);
            // 
            // lblConnection
            // 
            this.lblConnection.AutoSize = true;
            this.lblConnection.Location = new Point(3, 30);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Size = new Size(70, 13);
            this.lblConnection.TabIndex = 5;
            this.lblConnection.Text = "Connection:";
            // 
            // lblOutputFormat
            // 
            this.lblOutputFormat.AutoSize = true;
            this.lblOutputFormat.Location = new Point(3, 51);
            this.lblOutputFormat.Name = "lblOutputFormat";
            this.lblOutputFormat.Size = new Size(42, 13);
            this.lblOutputFormat.TabIndex = 10;
            this.lblOutputFormat.Text = "Format:";
            // 
            // cbxOutputFormat
            // 
            this.cbxOutputFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxOutputFormat.FormattingEnabled = true;
            this.cbxOutputFormat.Location = new Point(70, 48);
            this.cbxOutputFormat.Name = "cbxOutputFormat";
            this.cbxOutputFormat.Size = new Size(80, 21);
            this.cbxOutputFormat.TabIndex = 11;
            // 
            // btnExampleLoad
            // 
            this.btnExampleLoad.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnExampleLoad.Image = Properties.Resources.from_template_16x16;
            this.btnExampleLoad.ImageAlign = ContentAlignment.MiddleCenter;
            this.btnExampleLoad.Location = new Point(420, 0);
            this.btnExampleLoad.Size = new Size(18, 19);
            this.btnExampleLoad.TabIndex = 16;
            this.btnExampleLoad.Name = "btnExampleLoad";
            this.btnExampleLoad.Click += new System.EventHandler(this.btnExampleLoad_Click);
            this.toolTip = new ToolTip();
            this.toolTip.SetToolTip(this.btnExampleLoad, "Load schema from JSON sample");
            // 
            // JsonDestinationGeneralPage
            // 
            this.Controls.Add(this.tableLayoutPanel);
            this.MinimumSize = new Size(440, 340);
            this.Name = "JsonDestinationGeneralPage";
            this.Size = new Size(440, 340);
            this.tableLayoutPanel.ResumeLayout(false);
            this.pnlSchema.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
