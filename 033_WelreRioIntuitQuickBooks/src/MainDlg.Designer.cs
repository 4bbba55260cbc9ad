namespace WelreRio.Intuit.QuickBooks
{
    partial class MainDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainDlg));
            this.tools = new System.Windows.Forms.ToolStrip();
            this.btnStart = new System.Windows.Forms.ToolStripButton();
            this.btnStop = new System.Windows.Forms.ToolStripButton();
            this.btnRestart = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.topBox = new System.Windows.Forms.Panel();
            this.picture = new System.Windows.Forms.PictureBox();
            this.labelDesc = new System.Windows.Forms.Label();
            this.labelDecoration = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabCtx = new System.Windows.Forms.TabPage();
            this.label8 = new System.Windows.Forms.Label();
            this.numInactiveClose = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.rbAcceptAddr = new System.Windows.Forms.RadioButton();
            this.textAcceptAddr = new System.Windows.Forms.MaskedTextBox();
            this.rbAcceptAny = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbModeMulti = new System.Windows.Forms.RadioButton();
            this.rbModeSingle = new System.Windows.Forms.RadioButton();
            this.rbModeDefault = new System.Windows.Forms.RadioButton();
            this.btnLog = new System.Windows.Forms.Button();
            this.textLog = new System.Windows.Forms.TextBox();
            this.cbLog = new System.Windows.Forms.CheckBox();
            this.numPort = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.tabUsers = new System.Windows.Forms.TabPage();
            this.btnDeleteUser = new System.Windows.Forms.Button();
            this.listUsers = new System.Windows.Forms.ListBox();
            this.btnCompany = new System.Windows.Forms.Button();
            this.btnAddUser = new System.Windows.Forms.Button();
            this.textCompany = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textUserPwd = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textUser = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tabSec = new System.Windows.Forms.TabPage();
            this.rbCertCustom = new System.Windows.Forms.RadioButton();
            this.groupCert = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnCert = new System.Windows.Forms.Button();
            this.textCert = new System.Windows.Forms.TextBox();
            this.textCertPwd = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.rbCertDisable = new System.Windows.Forms.RadioButton();
            this.rbCertEmbedded = new System.Windows.Forms.RadioButton();
            this.openFile = new System.Windows.Forms.OpenFileDialog();
            this.saveFile = new System.Windows.Forms.SaveFileDialog();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.trayMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.miQuit = new System.Windows.Forms.ToolStripMenuItem();
            this.cbOpenStart = new System.Windows.Forms.CheckBox();
            this.tools.SuspendLayout();
            this.topBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.picture).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabCtx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.numInactiveClose).BeginInit();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.numPort).BeginInit();
            this.tabUsers.SuspendLayout();
            this.tabSec.SuspendLayout();
            this.groupCert.SuspendLayout();
            this.trayMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tools
            // 
            this.tools.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tools.AutoSize = false;
            this.tools.Dock = System.Windows.Forms.DockStyle.None;
            this.tools.ImageScalingSize = new System.Drawing.Size(22, 22);
            this.tools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnStart,
            this.btnStop,
            this.btnRestart,
            this.btnHelp});
            this.tools.Location = new System.Drawing.Point(0, 55);
            this.tools.Name = "tools";
            this.tools.Size = new System.Drawing.Size(396, 29);
            this.tools.TabIndex = 3;
            // 
            // btnStart
            // 
            this.btnStart.Image = global::WelreRio.Intuit.QuickBooks.Properties.Resources.start;
            this.btnStart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(57, 26);
            this.btnStart.Text = "Start";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.Image = global::WelreRio.Intuit.QuickBooks.Properties.Resources.stop;
            this.btnStop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(57, 26);
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnRestart
            // 
            this.btnRestart.Enabled = false;
            this.btnRestart.Image = global::WelreRio.Intuit.QuickBooks.Properties.Resources.restart;
            this.btnRestart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRestart.Name = "btnRestart";
            this.btnRestart.Size = new System.Drawing.Size(69, 26);
            this.btnRestart.Text = "Restart";
            this.btnRestart.Click += new System.EventHandler(this.btnRestart_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnHelp.Image = global::WelreRio.Intuit.QuickBooks.Properties.Resources.help;
            this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(58, 26);
            this.btnHelp.Text = "Help";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // topBox
            // 
            this.topBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.topBox.BackColor = System.Drawing.SystemColors.Window;
            this.topBox.Controls.Add(this.picture);
            this.topBox.Controls.Add(this.labelDesc);
            this.topBox.Location = new System.Drawing.Point(0, 0);
            this.topBox.Name = "topBox";
            this.topBox.Size = new System.Drawing.Size(396, 53);
            this.topBox.TabIndex = 0;
            // 
            // picture
            // 
            this.picture.Image = global::WelreRio.Intuit.QuickBooks.Properties.Resources.QuickBooks;
            this.picture.Location = new System.Drawing.Point(16, 12);
            this.picture.Name = "picture";
            this.picture.Size = new System.Drawing.Size(32, 32);
            this.picture.TabIndex = 1;
            this.picture.TabStop = false;
            // 
            // labelDesc
            // 
            this.labelDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDesc.Location = new System.Drawing.Point(56, 12);
            this.labelDesc.Name = "labelDesc";
            this.labelDesc.Size = new System.Drawing.Size(326, 36);
            this.labelDesc.TabIndex = 1;
            this.labelDesc.Text = "Configure properties to enable gateway to local QuickBooks database";
            // 
            // labelDecoration
            // 
            this.labelDecoration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDecoration.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelDecoration.Location = new System.Drawing.Point(-2, 53);
            this.labelDecoration.Name = "labelDecoration";
            this.labelDecoration.Size = new System.Drawing.Size(398, 2);
            this.labelDecoration.TabIndex = 2;
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabCtx);
            this.tabControl.Controls.Add(this.tabUsers);
            this.tabControl.Controls.Add(this.tabSec);
            this.tabControl.Location = new System.Drawing.Point(-1, 84);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(398, 192);
            this.tabControl.TabIndex = 4;
            // 
            // tabCtx
            // 
            this.tabCtx.Controls.Add(this.label8);
            this.tabCtx.Controls.Add(this.numInactiveClose);
            this.tabCtx.Controls.Add(this.label7);
            this.tabCtx.Controls.Add(this.groupBox3);
            this.tabCtx.Controls.Add(this.groupBox1);
            this.tabCtx.Controls.Add(this.btnLog);
            this.tabCtx.Controls.Add(this.textLog);
            this.tabCtx.Controls.Add(this.cbLog);
            this.tabCtx.Controls.Add(this.numPort);
            this.tabCtx.Controls.Add(this.label1);
            this.tabCtx.Location = new System.Drawing.Point(4, 22);
            this.tabCtx.Name = "tabCtx";
            this.tabCtx.Padding = new System.Windows.Forms.Padding(3);
            this.tabCtx.Size = new System.Drawing.Size(390, 166);
            this.tabCtx.TabIndex = 0;
            this.tabCtx.Text = "Connection";
            this.tabCtx.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(348, 142);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(28, 13);
            this.label8.TabIndex = 20;
            this.label8.Text = "mins";
            // 
            // numInactiveClose
            // 
            this.numInactiveClose.Location = new System.Drawing.Point(302, 139);
            this.numInactiveClose.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numInactiveClose.Name = "numInactiveClose";
            this.numInactiveClose.Size = new System.Drawing.Size(45, 21);
            this.numInactiveClose.TabIndex = 19;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(177, 142);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(123, 13);
            this.label7.TabIndex = 18;
            this.label7.Text = "Inactive sessions close: ";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbAcceptAddr);
            this.groupBox3.Controls.Add(this.textAcceptAddr);
            this.groupBox3.Controls.Add(this.rbAcceptAny);
            this.groupBox3.Location = new System.Drawing.Point(180, 55);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(200, 75);
            this.groupBox3.TabIndex = 14;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = " Accept ";
            // 
            // rbAcceptAddr
            // 
            this.rbAcceptAddr.AutoSize = true;
            this.rbAcceptAddr.Location = new System.Drawing.Point(15, 45);
            this.rbAcceptAddr.Name = "rbAcceptAddr";
            this.rbAcceptAddr.Size = new System.Drawing.Size(68, 17);
            this.rbAcceptAddr.TabIndex = 16;
            this.rbAcceptAddr.TabStop = true;
            this.rbAcceptAddr.Text = "Address:";
            this.rbAcceptAddr.UseVisualStyleBackColor = true;
            this.rbAcceptAddr.CheckedChanged += new System.EventHandler(this.rbAccept_CheckedChanged);
            // 
            // textAcceptAddr
            // 
            this.textAcceptAddr.Location = new System.Drawing.Point(89, 44);
            this.textAcceptAddr.Mask = "###.###.###.###";
            this.textAcceptAddr.Name = "textAcceptAddr";
            this.textAcceptAddr.Size = new System.Drawing.Size(95, 21);
            this.textAcceptAddr.TabIndex = 17;
            // 
            // rbAcceptAny
            // 
            this.rbAcceptAny.AutoSize = true;
            this.rbAcceptAny.Location = new System.Drawing.Point(15, 20);
            this.rbAcceptAny.Name = "rbAcceptAny";
            this.rbAcceptAny.Size = new System.Drawing.Size(44, 17);
            this.rbAcceptAny.TabIndex = 15;
            this.rbAcceptAny.TabStop = true;
            this.rbAcceptAny.Text = "Any";
            this.rbAcceptAny.UseVisualStyleBackColor = true;
            this.rbAcceptAny.CheckedChanged += new System.EventHandler(this.rbAccept_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbModeMulti);
            this.groupBox1.Controls.Add(this.rbModeSingle);
            this.groupBox1.Controls.Add(this.rbModeDefault);
            this.groupBox1.Location = new System.Drawing.Point(10, 55);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(160, 100);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Mode ";
            // 
            // rbModeMulti
            // 
            this.rbModeMulti.AutoSize = true;
            this.rbModeMulti.Location = new System.Drawing.Point(15, 70);
            this.rbModeMulti.Name = "rbModeMulti";
            this.rbModeMulti.Size = new System.Drawing.Size(73, 17);
            this.rbModeMulti.TabIndex = 13;
            this.rbModeMulti.TabStop = true;
            this.rbModeMulti.Text = "Multi-User";
            this.rbModeMulti.UseVisualStyleBackColor = true;
            // 
            // rbModeSingle
            // 
            this.rbModeSingle.AutoSize = true;
            this.rbModeSingle.Location = new System.Drawing.Point(15, 45);
            this.rbModeSingle.Name = "rbModeSingle";
            this.rbModeSingle.Size = new System.Drawing.Size(79, 17);
            this.rbModeSingle.TabIndex = 12;
            this.rbModeSingle.TabStop = true;
            this.rbModeSingle.Text = "Single-User";
            this.rbModeSingle.UseVisualStyleBackColor = true;
            // 
            // rbModeDefault
            // 
            this.rbModeDefault.AutoSize = true;
            this.rbModeDefault.Location = new System.Drawing.Point(15, 20);
            this.rbModeDefault.Name = "rbModeDefault";
            this.rbModeDefault.Size = new System.Drawing.Size(60, 17);
            this.rbModeDefault.TabIndex = 11;
            this.rbModeDefault.TabStop = true;
            this.rbModeDefault.Text = "Default";
            this.rbModeDefault.UseVisualStyleBackColor = true;
            // 
            // btnLog
            // 
            this.btnLog.Enabled = false;
            this.btnLog.Location = new System.Drawing.Point(351, 16);
            this.btnLog.Name = "btnLog";
            this.btnLog.Size = new System.Drawing.Size(28, 22);
            this.btnLog.TabIndex = 9;
            this.btnLog.Text = "...";
            this.btnLog.UseVisualStyleBackColor = true;
            this.btnLog.Click += new System.EventHandler(this.btnLog_Click);
            // 
            // textLog
            // 
            this.textLog.Enabled = false;
            this.textLog.Location = new System.Drawing.Point(160, 17);
            this.textLog.Name = "textLog";
            this.textLog.Size = new System.Drawing.Size(185, 21);
            this.textLog.TabIndex = 8;
            // 
            // cbLog
            // 
            this.cbLog.AutoSize = true;
            this.cbLog.Location = new System.Drawing.Point(115, 19);
            this.cbLog.Name = "cbLog";
            this.cbLog.Size = new System.Drawing.Size(47, 17);
            this.cbLog.TabIndex = 7;
            this.cbLog.Text = "Log:";
            this.cbLog.UseVisualStyleBackColor = true;
            this.cbLog.CheckedChanged += new System.EventHandler(this.cbLog_CheckedChanged);
            // 
            // numPort
            // 
            this.numPort.Location = new System.Drawing.Point(42, 17);
            this.numPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numPort.Name = "numPort";
            this.numPort.Size = new System.Drawing.Size(50, 21);
            this.numPort.TabIndex = 6;
            this.numPort.Value = new decimal(new int[] {
            3081,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Port:";
            // 
            // tabUsers
            // 
            this.tabUsers.Controls.Add(this.btnDeleteUser);
            this.tabUsers.Controls.Add(this.listUsers);
            this.tabUsers.Controls.Add(this.btnCompany);
            this.tabUsers.Controls.Add(this.btnAddUser);
            this.tabUsers.Controls.Add(this.textCompany);
            this.tabUsers.Controls.Add(this.label6);
            this.tabUsers.Controls.Add(this.textUserPwd);
            this.tabUsers.Controls.Add(this.label5);
            this.tabUsers.Controls.Add(this.textUser);
            this.tabUsers.Controls.Add(this.label4);
            this.tabUsers.Location = new System.Drawing.Point(4, 22);
            this.tabUsers.Name = "tabUsers";
            this.tabUsers.Padding = new System.Windows.Forms.Padding(3);
            this.tabUsers.Size = new System.Drawing.Size(390, 166);
            this.tabUsers.TabIndex = 1;
            this.tabUsers.Text = "Users";
            this.tabUsers.UseVisualStyleBackColor = true;
            // 
            // btnDeleteUser
            // 
            this.btnDeleteUser.Enabled = false;
            this.btnDeleteUser.Location = new System.Drawing.Point(240, 133);
            this.btnDeleteUser.Name = "btnDeleteUser";
            this.btnDeleteUser.Size = new System.Drawing.Size(50, 23);
            this.btnDeleteUser.TabIndex = 14;
            this.btnDeleteUser.Text = "Delete";
            this.btnDeleteUser.UseVisualStyleBackColor = true;
            this.btnDeleteUser.Click += new System.EventHandler(this.btnDeleteUser_Click);
            // 
            // listUsers
            // 
            this.listUsers.FormattingEnabled = true;
            this.listUsers.Location = new System.Drawing.Point(240, 16);
            this.listUsers.Name = "listUsers";
            this.listUsers.Size = new System.Drawing.Size(139, 108);
            this.listUsers.TabIndex = 13;
            this.listUsers.SelectedIndexChanged += new System.EventHandler(this.listUsers_SelectedIndexChanged);
            // 
            // btnCompany
            // 
            this.btnCompany.Location = new System.Drawing.Point(195, 69);
            this.btnCompany.Name = "btnCompany";
            this.btnCompany.Size = new System.Drawing.Size(28, 22);
            this.btnCompany.TabIndex = 11;
            this.btnCompany.Text = "...";
            this.btnCompany.UseVisualStyleBackColor = true;
            this.btnCompany.Click += new System.EventHandler(this.btnCompany_Click);
            // 
            // btnAddUser
            // 
            this.btnAddUser.Enabled = false;
            this.btnAddUser.Location = new System.Drawing.Point(195, 15);
            this.btnAddUser.Name = "btnAddUser";
            this.btnAddUser.Size = new System.Drawing.Size(40, 23);
            this.btnAddUser.TabIndex = 12;
            this.btnAddUser.Text = "Add";
            this.btnAddUser.UseVisualStyleBackColor = true;
            this.btnAddUser.Click += new System.EventHandler(this.btnAddUser_Click);
            // 
            // textCompany
            // 
            this.textCompany.Location = new System.Drawing.Point(70, 70);
            this.textCompany.Name = "textCompany";
            this.textCompany.Size = new System.Drawing.Size(120, 21);
            this.textCompany.TabIndex = 10;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 73);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(56, 13);
            this.label6.TabIndex = 9;
            this.label6.Text = "Company:";
            // 
            // textUserPwd
            // 
            this.textUserPwd.Location = new System.Drawing.Point(70, 43);
            this.textUserPwd.Name = "textUserPwd";
            this.textUserPwd.Size = new System.Drawing.Size(120, 21);
            this.textUserPwd.TabIndex = 8;
            this.textUserPwd.UseSystemPasswordChar = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 46);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(57, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Password:";
            // 
            // textUser
            // 
            this.textUser.Location = new System.Drawing.Point(70, 16);
            this.textUser.Name = "textUser";
            this.textUser.Size = new System.Drawing.Size(120, 21);
            this.textUser.TabIndex = 6;
            this.textUser.TextChanged += new System.EventHandler(this.textUser_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 19);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(38, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "Name:";
            // 
            // tabSec
            // 
            this.tabSec.Controls.Add(this.rbCertCustom);
            this.tabSec.Controls.Add(this.groupCert);
            this.tabSec.Controls.Add(this.rbCertDisable);
            this.tabSec.Controls.Add(this.rbCertEmbedded);
            this.tabSec.Location = new System.Drawing.Point(4, 22);
            this.tabSec.Name = "tabSec";
            this.tabSec.Size = new System.Drawing.Size(390, 166);
            this.tabSec.TabIndex = 2;
            this.tabSec.Text = "Security";
            this.tabSec.UseVisualStyleBackColor = true;
            // 
            // rbCertCustom
            // 
            this.rbCertCustom.AutoSize = true;
            this.rbCertCustom.Location = new System.Drawing.Point(18, 67);
            this.rbCertCustom.Name = "rbCertCustom";
            this.rbCertCustom.Size = new System.Drawing.Size(138, 17);
            this.rbCertCustom.TabIndex = 7;
            this.rbCertCustom.Text = "User-defined certificate";
            this.rbCertCustom.UseVisualStyleBackColor = true;
            this.rbCertCustom.CheckedChanged += new System.EventHandler(this.rbCert_CheckedChanged);
            // 
            // groupCert
            // 
            this.groupCert.Controls.Add(this.label2);
            this.groupCert.Controls.Add(this.btnCert);
            this.groupCert.Controls.Add(this.textCert);
            this.groupCert.Controls.Add(this.textCertPwd);
            this.groupCert.Controls.Add(this.label3);
            this.groupCert.Enabled = false;
            this.groupCert.Location = new System.Drawing.Point(10, 69);
            this.groupCert.Name = "groupCert";
            this.groupCert.Size = new System.Drawing.Size(243, 86);
            this.groupCert.TabIndex = 13;
            this.groupCert.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 26);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(61, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Certificate:";
            // 
            // btnCert
            // 
            this.btnCert.Location = new System.Drawing.Point(203, 22);
            this.btnCert.Name = "btnCert";
            this.btnCert.Size = new System.Drawing.Size(28, 22);
            this.btnCert.TabIndex = 10;
            this.btnCert.Text = "...";
            this.btnCert.UseVisualStyleBackColor = true;
            this.btnCert.Click += new System.EventHandler(this.btnCert_Click);
            // 
            // textCert
            // 
            this.textCert.Location = new System.Drawing.Point(73, 23);
            this.textCert.Name = "textCert";
            this.textCert.Size = new System.Drawing.Size(125, 21);
            this.textCert.TabIndex = 9;
            // 
            // textCertPwd
            // 
            this.textCertPwd.Location = new System.Drawing.Point(73, 53);
            this.textCertPwd.Name = "textCertPwd";
            this.textCertPwd.Size = new System.Drawing.Size(125, 21);
            this.textCertPwd.TabIndex = 12;
            this.textCertPwd.UseSystemPasswordChar = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 55);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(57, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "Password:";
            // 
            // rbCertDisable
            // 
            this.rbCertDisable.AutoSize = true;
            this.rbCertDisable.Checked = true;
            this.rbCertDisable.Location = new System.Drawing.Point(18, 17);
            this.rbCertDisable.Name = "rbCertDisable";
            this.rbCertDisable.Size = new System.Drawing.Size(65, 17);
            this.rbCertDisable.TabIndex = 5;
            this.rbCertDisable.TabStop = true;
            this.rbCertDisable.Text = "Disabled";
            this.rbCertDisable.UseVisualStyleBackColor = true;
            this.rbCertDisable.CheckedChanged += new System.EventHandler(this.rbCert_CheckedChanged);
            // 
            // rbCertEmbedded
            // 
            this.rbCertEmbedded.AutoSize = true;
            this.rbCertEmbedded.Location = new System.Drawing.Point(18, 42);
            this.rbCertEmbedded.Name = "rbCertEmbedded";
            this.rbCertEmbedded.Size = new System.Drawing.Size(126, 17);
            this.rbCertEmbedded.TabIndex = 6;
            this.rbCertEmbedded.Text = "Embedded certificate";
            this.rbCertEmbedded.UseVisualStyleBackColor = true;
            this.rbCertEmbedded.CheckedChanged += new System.EventHandler(this.rbCert_CheckedChanged);
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.trayMenu;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "WELRERIO QuickBooks Gateway";
            this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
            // 
            // trayMenu
            // 
            this.trayMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miConfig,
            this.miQuit});
            this.trayMenu.Name = "trayMenu";
            this.trayMenu.Size = new System.Drawing.Size(128, 48);
            // 
            // miConfig
            // 
            this.miConfig.Name = "miConfig";
            this.miConfig.Size = new System.Drawing.Size(127, 22);
            this.miConfig.Text = "Configure";
            this.miConfig.Click += new System.EventHandler(this.miConfig_Click);
            // 
            // miQuit
            // 
            this.miQuit.Name = "miQuit";
            this.miQuit.Size = new System.Drawing.Size(127, 22);
            this.miQuit.Text = "Quit";
            this.miQuit.Click += new System.EventHandler(this.miQuit_Click);
            // 
            // cbOpenStart
            // 
            this.cbOpenStart.AutoSize = true;
            this.cbOpenStart.Location = new System.Drawing.Point(303, 86);
            this.cbOpenStart.Name = "cbOpenStart";
            this.cbOpenStart.Size = new System.Drawing.Size(94, 17);
            this.cbOpenStart.TabIndex = 21;
            this.cbOpenStart.Text = "Start on Open";
            this.cbOpenStart.UseVisualStyleBackColor = true;
            // 
            // MainDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 274);
            this.Controls.Add(this.cbOpenStart);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.labelDecoration);
            this.Controls.Add(this.topBox);
            this.Controls.Add(this.tools);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainDlg";
            this.Text = "WELRERIO QuickBooks Gateway";
            this.Load += new System.EventHandler(this.MainDlg_Load);
            this.Resize += new System.EventHandler(this.MainDlg_Resize);
            this.tools.ResumeLayout(false);
            this.tools.PerformLayout();
            this.topBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabCtx.ResumeLayout(false);
            this.tabCtx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numInactiveClose)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
            this.tabUsers.ResumeLayout(false);
            this.tabUsers.PerformLayout();
            this.tabSec.ResumeLayout(false);
            this.tabSec.PerformLayout();
            this.groupCert.ResumeLayout(false);
            this.groupCert.PerformLayout();
            this.trayMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
