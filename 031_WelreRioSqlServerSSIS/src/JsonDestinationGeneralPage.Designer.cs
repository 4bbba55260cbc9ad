namespace WelreRio.SqlServer.SSIS
{
    partial class JsonDestinationGeneralPage
    {
        System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        System.Windows.Forms.Panel _panelSchema;
        EditBox _textBoxSchema;
        System.Windows.Forms.Label _labelSchema;
        System.Windows.Forms.Panel _panelTop;
        System.Windows.Forms.ComboBox _comboBoxCM;
        System.Windows.Forms.Label _labelCM;
        System.Windows.Forms.ComboBox _comboBoxDestinationType;
        System.Windows.Forms.Label _labelDestinationType;
        System.Windows.Forms.Label _labelVariable;
        System.Windows.Forms.ComboBox _comboBoxVariable;
        System.Windows.Forms.Button _buttonCreateCM;
        System.Windows.Forms.ComboBox _comboBoxFormat;
        System.Windows.Forms.Label _labelFormat;
        System.Windows.Forms.Button _buttonPaste;
        System.Windows.Forms.ToolTip _toolTip;
        System.Windows.Forms.Button _buttonHelp;

        void InitializeComponent()
        {
            _tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            _labelVariable = new System.Windows.Forms.Label();
            _comboBoxVariable = new System.Windows.Forms.ComboBox();
            _comboBoxDestinationType = new System.Windows.Forms.ComboBox();
            _labelDestinationType = new System.Windows.Forms.Label();
            _panelSchema = new System.Windows.Forms.Panel();
            _textBoxSchema = new EditBox();
            _labelSchema = new System.Windows.Forms.Label();
            _panelTop = new System.Windows.Forms.Panel();
            _buttonCreateCM = new System.Windows.Forms.Button();
            _comboBoxCM = new System.Windows.Forms.ComboBox();
            _labelCM = new System.Windows.Forms.Label();
            _labelFormat = new System.Windows.Forms.Label();
            _comboBoxFormat = new System.Windows.Forms.ComboBox();
            _buttonPaste = new System.Windows.Forms.Button();
            _buttonHelp = new System.Windows.Forms.Button();
            _tableLayoutPanel.SuspendLayout();
            _panelSchema.SuspendLayout();
            _panelTop.SuspendLayout();
            SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            _tableLayoutPanel.ColumnCount = 1;
            _tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _tableLayoutPanel.Controls.Add(_panelTop, 0, 0);
            _tableLayoutPanel.Controls.Add(_panelSchema, 0, 1);
            _tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            _tableLayoutPanel.MinimumSize = new System.Drawing.Size(300, 340);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            _tableLayoutPanel.RowCount = 2;
            _tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            _tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            _tableLayoutPanel.Size = new System.Drawing.Size(440, 340);
            _tableLayoutPanel.TabIndex = 1;
            // 
            // _labelVariable
            // 
            _labelVariable.AutoSize = true;
            _labelVariable.Location = new System.Drawing.Point(3, 30);
            _labelVariable.Name = "_labelVariable";
            _labelVariable.Size = new System.Drawing.Size(49, 13);
            _labelVariable.TabIndex = 8;
            _labelVariable.Text = "Variable:";
            // 
            // _comboBoxVariable
            // 
            _comboBoxVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _comboBoxVariable.FormattingEnabled = true;
            _comboBoxVariable.Location = new System.Drawing.Point(70, 27);
            _comboBoxVariable.Name = "_comboBoxVariable";
            _comboBoxVariable.Size = new System.Drawing.Size(210, 21);
            _comboBoxVariable.TabIndex = 9;
            _comboBoxVariable.SelectedIndexChanged += new System.EventHandler(_comboBoxVariable_SelectedIndexChanged);
            // 
            // _comboBoxDestinationType
            // 
            _comboBoxDestinationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _comboBoxDestinationType.FormattingEnabled = true;
            _comboBoxDestinationType.Location = new System.Drawing.Point(70, 5);
            _comboBoxDestinationType.Name = "_comboBoxDestinationType";
            _comboBoxDestinationType.Size = new System.Drawing.Size(70, 21);
            _comboBoxDestinationType.TabIndex = 4;
            _comboBoxDestinationType.SelectedIndexChanged += new System.EventHandler(_comboBoxDestinationType_SelectedIndexChanged);
            // 
            // _labelDestinationType
            // 
            _labelDestinationType.AutoSize = true;
            _labelDestinationType.Location = new System.Drawing.Point(3, 8);
            _labelDestinationType.Name = "_labelDestinationType";
            _labelDestinationType.Size = new System.Drawing.Size(65, 13);
            _labelDestinationType.TabIndex = 3;
            _labelDestinationType.Text = "Destination:";
            // 
            // _panelSchema
            // 
            _panelSchema.Controls.Add(_textBoxSchema);
            _panelSchema.Controls.Add(_labelSchema);
            _panelSchema.Controls.Add(_buttonHelp);
            _panelSchema.Controls.Add(_buttonPaste);
            _panelSchema.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _panelSchema.Location = new System.Drawing.Point(0, 0);
            _panelSchema.Margin = new System.Windows.Forms.Padding(0);
            _panelSchema.Name = "_panelSchema";
            _panelSchema.Size = new System.Drawing.Size(440, 257);
            _panelSchema.TabIndex = 12;
            _buttonPaste.BringToFront();
            // 
            // _textBoxSchema
            // 
            _textBoxSchema.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _textBoxSchema.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            _textBoxSchema.Format = "JSON";
            _textBoxSchema.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            _textBoxSchema.Location = new System.Drawing.Point(70, 0);
            _textBoxSchema.Margin = new System.Windows.Forms.Padding(0);
            _textBoxSchema.MinimumSize = new System.Drawing.Size(200, 100);
            _textBoxSchema.Name = "_textBoxSchema";
            _textBoxSchema.ShowFormat = false;
            _textBoxSchema.ShowToolbar = false;
            _textBoxSchema.ShowLineNumbers = false;
            _textBoxSchema.Size = new System.Drawing.Size(348, 255);
            _textBoxSchema.TabIndex = 15;
            // 
            // _labelSchema
            // 
            _labelSchema.Location = new System.Drawing.Point(3, 2);
            _labelSchema.Name = "_labelSchema";
            _labelSchema.Size = new System.Drawing.Size(49, 26);
            _labelSchema.AutoSize = true;
            _labelSchema.TabIndex = 13;
            _labelSchema.Text = "Schema:";
            // 
            // _buttonHelp
            // 
            _buttonHelp.FlatAppearance.BorderSize = 0;
            _buttonHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            _buttonHelp.BackgroundImage = Properties.Resources.help;
            _buttonHelp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            _buttonHelp.Location = new System.Drawing.Point(47, 2);
            _buttonHelp.Name = "_buttonHelp";
            _buttonHelp.Size = new System.Drawing.Size(13, 13);
            _buttonHelp.TabIndex = 14;
            _buttonHelp.UseVisualStyleBackColor = true;
            _buttonHelp.Click += new System.EventHandler(_labelHelp_Click);
            var helpToolTip = new System.Windows.Forms.ToolTip();
            helpToolTip.SetToolTip(_buttonHelp, "Help");
            // 
            // _panelTop
            // 
            _panelTop.Controls.Add(_comboBoxDestinationType);
            _panelTop.Controls.Add(_labelDestinationType);
            _panelTop.Controls.Add(_buttonCreateCM);
            _panelTop.Controls.Add(_comboBoxCM);
            _panelTop.Controls.Add(_labelCM);
            _panelTop.Controls.Add(_labelVariable);
            _panelTop.Controls.Add(_comboBoxVariable);
            _panelTop.Controls.Add(_labelFormat);
            _panelTop.Controls.Add(_comboBoxFormat);
            _panelTop.Location = new System.Drawing.Point(0, 0);
            _panelTop.Margin = new System.Windows.Forms.Padding(0);
            _panelTop.Name = "_panelTop";
            _panelTop.Size = new System.Drawing.Size(440, 70);
            _panelTop.TabIndex = 2;
            // 
            // _buttonCreateCM
            // 
            _buttonCreateCM.Location = new System.Drawing.Point(290, 26);
            _buttonCreateCM.Name = "_buttonCreateCM";
            _buttonCreateCM.Size = new System.Drawing.Size(70, 19);
            _buttonCreateCM.TabIndex = 7;
            _buttonCreateCM.Text = "New...";
            _buttonCreateCM.UseVisualStyleBackColor = true;
            _buttonCreateCM.Click += new System.EventHandler(_buttonCreateCM_Click);
            // 
            // _comboBoxCM
            // 
            _comboBoxCM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _comboBoxCM.FormattingEnabled = true;
            _comboBoxCM.Location = new System.Drawing.Point(70, 27);
            _comboBoxCM.Name = "_comboBoxCM";
            _comboBoxCM.Size = new System.Drawing.Size(210, 21);
            _comboBoxCM.TabIndex = 6;
            _comboBoxCM.SelectedIndexChanged += new System.EventHandler(_comboBoxCM_SelectedIndexChanged);
            // 
            // _labelCM
            // 
            _labelCM.AutoSize = true;
            _labelCM.Location = new System.Drawing.Point(3, 30);
            _labelCM.Name = "_labelCM";
            _labelCM.Size = new System.Drawing.Size(70, 13);
            _labelCM.TabIndex = 5;
            _labelCM.Text = "Connection:";
            // 
            // _labelFormat
            // 
            _labelFormat.AutoSize = true;
            _labelFormat.Location = new System.Drawing.Point(3, 51);
            _labelFormat.Name = "_labelFormat";
            _labelFormat.Size = new System.Drawing.Size(42, 13);
            _labelFormat.TabIndex = 10;
            _labelFormat.Text = "Format:";
            // 
            // _comboBoxFormat
            // 
            _comboBoxFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _comboBoxFormat.FormattingEnabled = true;
            _comboBoxFormat.Location = new System.Drawing.Point(70, 48);
            _comboBoxFormat.Name = "_comboBoxFormat";
            _comboBoxFormat.Size = new System.Drawing.Size(80, 21);
            _comboBoxFormat.TabIndex = 11;
            // 
            // _buttonPaste
            // 
            _buttonPaste.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            _buttonPaste.Image = Properties.Resources.from_template_16x16;
            _buttonPaste.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            _buttonPaste.Location = new System.Drawing.Point(420, 0);
            _buttonPaste.Size = new System.Drawing.Size(18, 19);
            _buttonPaste.TabIndex = 16;
            _buttonPaste.Name = "_buttonPaste";
            _buttonPaste.Click += new System.EventHandler(_buttonPaste_Click);
            _toolTip = new System.Windows.Forms.ToolTip();
            _toolTip.SetToolTip(_buttonPaste, "Paste JSON Sample");
            // 
            // JsonDestinationGeneralPage
            // 
            Controls.Add(_tableLayoutPanel);
            MinimumSize = new System.Drawing.Size(440, 340);
            Name = "JsonDestinationGeneralPage";
            Size = new System.Drawing.Size(440, 340);
            _tableLayoutPanel.ResumeLayout(false);
            _panelSchema.ResumeLayout(false);
            _panelTop.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
