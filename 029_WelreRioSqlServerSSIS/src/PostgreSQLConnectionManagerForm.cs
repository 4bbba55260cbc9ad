/*
 * Presents a PostgreSQL connection's settings in a WinForms dialog for an SSIS connection manager,
 * and writes edits back only when they validate. On load it fills the auth-mode and SSL combo
 * boxes from enums and copies the caller's Connection into the controls. Changing the auth mode
 * shows, moves or clears the credential rows that share screen positions. OK runs ValidateInputs
 * and then writes the controls into the same Connection object. Test Connection validates, then
 * binds to a fresh Connection, so testing never changes the one being edited. The caller should
 * set Connection before the form loads, or no stored values are shown or saved.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using Microsoft.SqlServer.Dts.Design;

  [HelpContext("http://www.vendor.example/ssis/postgresql-connection")]
  internal sealed class PostgreSQLConnectionManagerForm : BaseForm
  {
    #region Fields

    /// <summary>
    /// Kept from the constructor argument; nothing shown here reads it.
    /// </summary>
    private IServiceProvider serviceProvider;
    /// <summary>
    /// The object being edited, exposed through Connection. It is read on load and written only by
    /// OnOkClick after validation passes; while it is null, neither happens.
    /// </summary>
    private WelreRio.PostgreSQL.Connection currentConnection;
    private Button okButton;
    private Button cancelButton;
    private Button helpButton;
    private TabControl tabControl;
    private TabPage generalTabPage;
    private TabPage advancedTabPage;
    private Button testConnectionButton;
    private GroupBox authenticationGroupBox;
    private TextBox passwordTextBox;
    private Label passwordLabel;
    private TextBox clientIdTextBox;
    private Label clientIdLabel;
    private TextBox accessKeyTextBox;
    private Label accessKeyLabel;
    private TextBox keyFileTextBox;
    private Label keyFileLabel;
    private Button browseKeyFileButton;
    private TextBox tenantIdTextBox;
    private Label tenantIdLabel;
    private TextBox userTextBox;
    private Label userLabel;
    private TextBox portTextBox;
    private Label portLabel;
    private TextBox databaseTextBox;
    private TextBox hostTextBox;
    private Label hostLabel;
    private Label databaseLabel;
    private System.Windows.Forms.ComboBox authModeComboBox;
    private GroupBox poolingGroupBox;
    private CheckBox poolingCheckBox;
    private NumericUpDown maxPoolSizeUpDown;
    private Label maxPoolSizeLabel;
    private NumericUpDown minPoolSizeUpDown;
    private Label minPoolSizeLabel;
    private NumericUpDown keepAliveUpDown;
    private Label keepAliveLabel;
    private System.Windows.Forms.ComboBox sslModeComboBox;
    private Label sslModeLabel;

    #endregion

    #region Constructors and Destructor
    /// <summary>
    /// ScaleByDpi runs after InitializeComponent so that every control already exists when scaling
    /// is applied.
    /// </summary>
    public PostgreSQLConnectionManagerForm(IServiceProvider svcProvider) : base(Res.Connections.PostgreSQLIcon, Res.Connections.PostgreSQLBanner, OnLoadHandling.None)
    {
      InitializeComponent();
      serviceProvider = svcProvider;

      // Apply DPI Scale
      ScaleByDpi();
    }
    #endregion

    #region Properties

    /// <summary>
    /// Set this before the dialog loads: OnFormLoad reads it once, and OK writes into this same
    /// instance rather than replacing it.
    /// </summary>
    public WelreRio.PostgreSQL.Connection Connection
    {
      get { return currentConnection; }
      set { currentConnection = value; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Creates and lays out all controls, with layout and NumericUpDown init suspended until the
    /// end. Some controls deliberately share a spot: password and client id both sit at (80,46),
    /// and access key and key file both sit at (80,69). OnAuthModeChanged shows only one of each
    /// pair.
    /// </summary>
    private void InitializeComponent()
    {
      okButton = new Button();
      cancelButton = new Button();
      helpButton = new Button();
      tabControl = new TabControl();
      generalTabPage = new TabPage();
      authenticationGroupBox = new GroupBox();
      passwordTextBox = new TextBox();
      passwordLabel = new Label();
      clientIdTextBox = new TextBox();
      clientIdLabel = new Label();
      accessKeyTextBox = new TextBox();
      accessKeyLabel = new Label();
      keyFileTextBox = new TextBox();
      keyFileLabel = new Label();
      browseKeyFileButton = new Button();
      tenantIdTextBox = new TextBox();
      tenantIdLabel = new Label();
      userTextBox = new TextBox();
      userLabel = new Label();
      portTextBox = new TextBox();
      portLabel = new Label();
      databaseTextBox = new TextBox();
      hostTextBox = new TextBox();
      hostLabel = new Label();
      databaseLabel = new Label();
      authModeComboBox = new ComboBox();
      advancedTabPage = new TabPage();
      poolingGroupBox = new GroupBox();
      poolingCheckBox = new CheckBox();
      maxPoolSizeUpDown = new NumericUpDown();
      maxPoolSizeLabel = new Label();
      minPoolSizeUpDown = new NumericUpDown();
      minPoolSizeLabel = new Label();
      keepAliveUpDown = new NumericUpDown();
      keepAliveLabel = new Label();
      sslModeComboBox = new ComboBox();
      sslModeLabel = new Label();
      testConnectionButton = new Button();
      tabControl.SuspendLayout();
      generalTabPage.SuspendLayout();
      authenticationGroupBox.SuspendLayout();
      advancedTabPage.SuspendLayout();
      poolingGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)maxPoolSizeUpDown).BeginInit();
      ((System.ComponentModel.ISupportInitialize)minPoolSizeUpDown).BeginInit();
      ((System.ComponentModel.ISupportInitialize)keepAliveUpDown).BeginInit();
      SuspendLayout();
      // 
      // okButton
      // 
      okButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      okButton.Location = new System.Drawing.Point(404, 265);
      okButton.Name = i.S.A.ha(1031300653);
      okButton.Size = new System.Drawing.Size(75, 23);
      okButton.TabIndex = 32;
      okButton.Text = i.S.A.ha(1031300002);
      okButton.UseVisualStyleBackColor = true;
      okButton.Click += new System.EventHandler(OnOkClick);
      // 
      // cancelButton
      // 
      cancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      cancelButton.Location = new System.Drawing.Point(485, 265);
      cancelButton.Name = i.S.A.ha(1031299995);
      cancelButton.Size = new System.Drawing.Size(75, 23);
      cancelButton.TabIndex = 33;
      cancelButton.Text = i.S.A.ha(1031299979);
      cancelButton.UseVisualStyleBackColor = true;
      cancelButton.Click += new System.EventHandler(OnCancelClick);
      // 
      // helpButton
      // 
      helpButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
      helpButton.Location = new System.Drawing.Point(10, 265);
      helpButton.Name = i.S.A.ha(1031301382);
      helpButton.Size = new System.Drawing.Size(75, 23);
      helpButton.TabIndex = 30;
      helpButton.Text = i.S.A.ha(1031300867);
      helpButton.UseVisualStyleBackColor = true;
      helpButton.Click += new System.EventHandler(OnHelpClick);
      // 
      // tabControl
      // 
      tabControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                                     | AnchorStyles.Left) | AnchorStyles.Right)));
      tabControl.Controls.Add(generalTabPage);
      tabControl.Controls.Add(advancedTabPage);
      tabControl.Location = new System.Drawing.Point(10, 10);
      tabControl.Name = i.S.A.ha(1031302694);
      tabControl.SelectedIndex = 0;
      tabControl.Size = new System.Drawing.Size(550, 241);
      tabControl.TabIndex = 0;
      // 
      // generalTabPage
      // 
      generalTabPage.Controls.Add(authenticationGroupBox);
      generalTabPage.Controls.Add(portTextBox);
      generalTabPage.Controls.Add(portLabel);
      generalTabPage.Controls.Add(databaseTextBox);
      generalTabPage.Controls.Add(hostTextBox);
      generalTabPage.Controls.Add(hostLabel);
      generalTabPage.Controls.Add(databaseLabel);
      generalTabPage.Controls.Add(authModeComboBox);
      generalTabPage.Location = new System.Drawing.Point(4, 26);
      generalTabPage.Name = i.S.A.ha(1031303729);
      generalTabPage.Padding = new System.Windows.Forms.Padding(3);
      generalTabPage.Size = new System.Drawing.Size(542, 211);
      generalTabPage.TabIndex = 1;
      generalTabPage.Text = i.S.A.ha(1031303714);
      generalTabPage.UseVisualStyleBackColor = true;
      // 
      // authenticationGroupBox
      // 
      authenticationGroupBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                                    | AnchorStyles.Right)));
      authenticationGroupBox.Controls.Add(passwordTextBox);
      authenticationGroupBox.Controls.Add(passwordLabel);
      authenticationGroupBox.Controls.Add(clientIdTextBox);
      authenticationGroupBox.Controls.Add(clientIdLabel);
      authenticationGroupBox.Controls.Add(accessKeyTextBox);
      authenticationGroupBox.Controls.Add(accessKeyLabel);
      authenticationGroupBox.Controls.Add(keyFileTextBox);
      authenticationGroupBox.Controls.Add(keyFileLabel);
      authenticationGroupBox.Controls.Add(browseKeyFileButton);
      authenticationGroupBox.Controls.Add(tenantIdTextBox);
      authenticationGroupBox.Controls.Add(tenantIdLabel);
      authenticationGroupBox.Controls.Add(userTextBox);
      authenticationGroupBox.Controls.Add(userLabel);
      authenticationGroupBox.Location = new System.Drawing.Point(8, 91);
      authenticationGroupBox.Name = i.S.A.ha(1031359354);
      authenticationGroupBox.Size = new System.Drawing.Size(527, 120);
      authenticationGroupBox.TabIndex = 32;
      authenticationGroupBox.TabStop = false;
      authenticationGroupBox.Text = i.S.A.ha(1031303261);
      // 
      // passwordTextBox
      // 
      passwordTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                                     | AnchorStyles.Left) | AnchorStyles.Right)));
      passwordTextBox.Location = new System.Drawing.Point(80, 46);
      passwordTextBox.Name = i.S.A.ha(1031359336);
      passwordTextBox.Size = new System.Drawing.Size(443, 24);
      passwordTextBox.TabIndex = 7;
      passwordTextBox.UseSystemPasswordChar = true;
      // 
      // passwordLabel
      // 
      passwordLabel.AutoSize = true;
      passwordLabel.Location = new System.Drawing.Point(3, 49);
      passwordLabel.Name = i.S.A.ha(1031303242);
      passwordLabel.Size = new System.Drawing.Size(71, 17);
      passwordLabel.TabIndex = 15;
      passwordLabel.Text = i.S.A.ha(1031301604);
      // 
      // clientIdTextBox
      // 
      clientIdTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                                     | AnchorStyles.Left) | AnchorStyles.Right)));
      clientIdTextBox.Location = new System.Drawing.Point(80, 46);
      clientIdTextBox.Name = i.S.A.ha(1031359322);
      clientIdTextBox.Size = new System.Drawing.Size(443, 24);
      clientIdTextBox.TabIndex = 8;
      // 
      // clientIdLabel
      // 
      clientIdLabel.AutoSize = true;
      clientIdLabel.Location = new System.Drawing.Point(3, 49);
      clientIdLabel.Name = i.S.A.ha(1031310044);
      clientIdLabel.Size = new System.Drawing.Size(64, 17);
      clientIdLabel.TabIndex = 19;
      clientIdLabel.Text = i.S.A.ha(1031310030);
      // 
      // accessKeyTextBox
      // 
      accessKeyTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                                     | AnchorStyles.Left) | AnchorStyles.Right)));
      accessKeyTextBox.Location = new System.Drawing.Point(80, 69);
      accessKeyTextBox.Name = i.S.A.ha(1031359300);
      accessKeyTextBox.Size = new System.Drawing.Size(443, 24);
      accessKeyTextBox.TabIndex = 20;
      // 
      // accessKeyLabel
      // 
      accessKeyLabel.AutoSize = true;
      accessKeyLabel.Location = new System.Drawing.Point(3, 72);
      accessKeyLabel.Name = i.S.A.ha(1031359415);
      accessKeyLabel.Size = new System.Drawing.Size(81, 17);
      accessKeyLabel.TabIndex = 21;
      accessKeyLabel.Text = i.S.A.ha(1031301396);
      // 
      // keyFileTextBox
      // 
      keyFileTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                                     | AnchorStyles.Left) | AnchorStyles.Right)));
      keyFileTextBox.Location = new System.Drawing.Point(80, 69);
      keyFileTextBox.Name = i.S.A.ha(1031359394);
      keyFileTextBox.Size = new System.Drawing.Size(418, 24);
      keyFileTextBox.TabIndex = 7;
      // 
      // keyFileLabel
      // 
      keyFileLabel.AutoSize = true;
      keyFileLabel.Location = new System.Drawing.Point(3, 73);
      keyFileLabel.Name = i.S.A.ha(1031359379);
      keyFileLabel.Size = new System.Drawing.Size(58, 17);
      keyFileLabel.TabIndex = 17;
      keyFileLabel.Text = i.S.A.ha(1031359484);
      // 
      // browseKeyFileButton
      // 
      browseKeyFileButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      browseKeyFileButton.Location = new System.Drawing.Point(500, 69);
      browseKeyFileButton.Name = i.S.A.ha(1031359468);
      browseKeyFileButton.Size = new System.Drawing.Size(23, 19);
      browseKeyFileButton.TabIndex = 7;
      browseKeyFileButton.Text = i.S.A.ha(1031304115);
      browseKeyFileButton.UseVisualStyleBackColor = true;
      browseKeyFileButton.Click += new System.EventHandler(OnBrowseKeyFileClick);
      // 
      // tenantIdTextBox
      // 
      tenantIdTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                                     | AnchorStyles.Left) | AnchorStyles.Right)));
      tenantIdTextBox.Location = new System.Drawing.Point(80, 91);
      tenantIdTextBox.Name = i.S.A.ha(1031359451);
      tenantIdTextBox.Size = new System.Drawing.Size(443, 24);
      tenantIdTextBox.TabIndex = 9;
      // 
      // tenantIdLabel
      // 
      tenantIdLabel.AutoSize = true;
      tenantIdLabel.Location = new System.Drawing.Point(3, 94);
      tenantIdLabel.Name = i.S.A.ha(1031359429);
      tenantIdLabel.Size = new System.Drawing.Size(74, 17);
      tenantIdLabel.TabIndex = 23;
      tenantIdLabel.Text = i.S.A.ha(1031358519);
      // 
      // userTextBox
      // 
      userTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                                     | AnchorStyles.Left) | AnchorStyles.Right)));
      userTextBox.Location = new System.Drawing.Point(80, 23);
      userTextBox.Name = i.S.A.ha(1031358496);
      userTextBox.Size = new System.Drawing.Size(443, 24);
      userTextBox.TabIndex = 6;
      // 
      // userLabel
      // 
      userLabel.AutoSize = true;
      userLabel.Location = new System.Drawing.Point(3, 25);
      userLabel.Name = i.S.A.ha(1031303348);
      userLabel.Size = new System.Drawing.Size(74, 17);
      userLabel.TabIndex = 13;
      userLabel.Text = i.S.A.ha(1031303334);
      // 
      // portTextBox
      // 
      portTextBox.Location = new System.Drawing.Point(88, 34);
      portTextBox.Name = i.S.A.ha(1031358482);
      portTextBox.Size = new System.Drawing.Size(85, 24);
      portTextBox.TabIndex = 3;
      // 
      // portLabel
      // 
      portLabel.AutoSize = true;
      portLabel.Location = new System.Drawing.Point(12, 37);
      portLabel.Name = i.S.A.ha(1031310125);
      portLabel.Size = new System.Drawing.Size(39, 17);
      portLabel.TabIndex = 29;
      portLabel.Text = i.S.A.ha(1031301554);
      // 
      // databaseTextBox
      // 
      databaseTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                                     | AnchorStyles.Left) | AnchorStyles.Right)));
      databaseTextBox.Location = new System.Drawing.Point(88, 59);
      databaseTextBox.Name = i.S.A.ha(1031358464);
      databaseTextBox.Size = new System.Drawing.Size(443, 24);
      databaseTextBox.TabIndex = 4;
      // 
      // hostTextBox
      // 
      hostTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                                     | AnchorStyles.Left) | AnchorStyles.Right)));
      hostTextBox.Location = new System.Drawing.Point(87, 10);
      hostTextBox.Name = i.S.A.ha(1031358578);
      hostTextBox.Size = new System.Drawing.Size(444, 24);
      hostTextBox.TabIndex = 2;
      // 
      // hostLabel
      // 
      hostLabel.AutoSize = true;
      hostLabel.Location = new System.Drawing.Point(12, 13);
      hostLabel.Name = i.S.A.ha(1031303175);
      hostLabel.Size = new System.Drawing.Size(41, 17);
      hostLabel.TabIndex = 27;
      hostLabel.Text = i.S.A.ha(1031301278);
      // 
      // databaseLabel
      // 
      databaseLabel.AutoSize = true;
      databaseLabel.Location = new System.Drawing.Point(11, 61);
      databaseLabel.Name = i.S.A.ha(1031313220);
      databaseLabel.Size = new System.Drawing.Size(70, 17);
      databaseLabel.TabIndex = 31;
      databaseLabel.Text = i.S.A.ha(1031313334);
      // 
      // authModeComboBox
      // 
      authModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      authModeComboBox.FormattingEnabled = true;
      authModeComboBox.Location = new System.Drawing.Point(80, 16);
      authModeComboBox.Name = i.S.A.ha(1031331319);
      authModeComboBox.Size = new System.Drawing.Size(180, 25);
      authModeComboBox.TabIndex = 5;
      authModeComboBox.SelectedIndexChanged += new System.EventHandler(OnAuthModeChanged);
      // 
      // advancedTabPage
      // 
      advancedTabPage.Controls.Add(poolingGroupBox);
      advancedTabPage.Controls.Add(keepAliveUpDown);
      advancedTabPage.Controls.Add(keepAliveLabel);
      advancedTabPage.Controls.Add(sslModeComboBox);
      advancedTabPage.Controls.Add(sslModeLabel);
      advancedTabPage.Location = new System.Drawing.Point(4, 26);
      advancedTabPage.Name = i.S.A.ha(1031296563);
      advancedTabPage.Padding = new System.Windows.Forms.Padding(3);
      advancedTabPage.Size = new System.Drawing.Size(542, 211);
      advancedTabPage.TabIndex = 0;
      advancedTabPage.Text = i.S.A.ha(1031293163);
      advancedTabPage.UseVisualStyleBackColor = true;
      // 
      // poolingGroupBox
      // 
      poolingGroupBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                                     | AnchorStyles.Left) | AnchorStyles.Right)));
      poolingGroupBox.Controls.Add(poolingCheckBox);
      poolingGroupBox.Controls.Add(maxPoolSizeUpDown);
      poolingGroupBox.Controls.Add(maxPoolSizeLabel);
      poolingGroupBox.Controls.Add(minPoolSizeUpDown);
      poolingGroupBox.Controls.Add(minPoolSizeLabel);
      poolingGroupBox.Location = new System.Drawing.Point(8, 59);
      poolingGroupBox.Name = i.S.A.ha(1031358560);
      poolingGroupBox.Size = new System.Drawing.Size(527, 88);
      poolingGroupBox.TabIndex = 42;
      poolingGroupBox.TabStop = false;
      poolingGroupBox.Text = i.S.A.ha(1031358546);
      // 
      // poolingCheckBox
      // 
      poolingCheckBox.AutoSize = true;
      poolingCheckBox.Location = new System.Drawing.Point(7, 16);
      poolingCheckBox.Name = i.S.A.ha(1031358528);
      poolingCheckBox.Size = new System.Drawing.Size(174, 21);
      poolingCheckBox.TabIndex = 13;
      poolingCheckBox.Text = i.S.A.ha(1031358632);
      poolingCheckBox.UseVisualStyleBackColor = true;
      poolingCheckBox.CheckedChanged += new System.EventHandler(OnPoolingCheckedChanged);
      // 
      // maxPoolSizeUpDown
      // 
      maxPoolSizeUpDown.Location = new System.Drawing.Point(104, 63);
      maxPoolSizeUpDown.Maximum = new decimal(new int[] {3600, 0, 0, 0});
      maxPoolSizeUpDown.Name = i.S.A.ha(1031358605);
      maxPoolSizeUpDown.Size = new System.Drawing.Size(85, 24);
      maxPoolSizeUpDown.TabIndex = 15;
      maxPoolSizeUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // maxPoolSizeLabel
      // 
      maxPoolSizeLabel.AutoSize = true;
      maxPoolSizeLabel.Location = new System.Drawing.Point(12, 63);
      maxPoolSizeLabel.Name = i.S.A.ha(1031358714);
      maxPoolSizeLabel.Size = new System.Drawing.Size(95, 17);
      maxPoolSizeLabel.TabIndex = 27;
      maxPoolSizeLabel.Text = i.S.A.ha(1031358695);
      // 
      // minPoolSizeUpDown
      // 
      minPoolSizeUpDown.Location = new System.Drawing.Point(104, 39);
      minPoolSizeUpDown.Maximum = new decimal(new int[] {3600, 0, 0, 0});
      minPoolSizeUpDown.Name = i.S.A.ha(1031358668);
      minPoolSizeUpDown.Size = new System.Drawing.Size(85, 24);
      minPoolSizeUpDown.TabIndex = 14;
      minPoolSizeUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // minPoolSizeLabel
      // 
      minPoolSizeLabel.AutoSize = true;
      minPoolSizeLabel.Location = new System.Drawing.Point(12, 41);
      minPoolSizeLabel.Name = i.S.A.ha(1031358777);
      minPoolSizeLabel.Size = new System.Drawing.Size(90, 17);
      minPoolSizeLabel.TabIndex = 25;
      minPoolSizeLabel.Text = i.S.A.ha(1031358758);
      // 
      // keepAliveUpDown
      // 
      keepAliveUpDown.Location = new System.Drawing.Point(112, 36);
      keepAliveUpDown.Maximum = new decimal(new int[] {3600, 0, 0, 0});
      keepAliveUpDown.Name = i.S.A.ha(1031358739);
      keepAliveUpDown.Size = new System.Drawing.Size(85, 24);
      keepAliveUpDown.TabIndex = 40;
      keepAliveUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // keepAliveLabel
      // 
      keepAliveLabel.AutoSize = true;
      keepAliveLabel.Location = new System.Drawing.Point(10, 38);
      keepAliveLabel.Name = i.S.A.ha(1031358846);
      keepAliveLabel.Size = new System.Drawing.Size(104, 17);
      keepAliveLabel.TabIndex = 41;
      keepAliveLabel.Text = i.S.A.ha(1031358825);
      // 
      // sslModeComboBox
      // 
      sslModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      sslModeComboBox.FormattingEnabled = true;
      sslModeComboBox.Location = new System.Drawing.Point(89, 11);
      sslModeComboBox.Name = i.S.A.ha(1031358800);
      sslModeComboBox.Size = new System.Drawing.Size(109, 25);
      sslModeComboBox.TabIndex = 38;
      // 
      // sslModeLabel
      // 
      sslModeLabel.AutoSize = true;
      sslModeLabel.Location = new System.Drawing.Point(11, 13);
      sslModeLabel.Name = i.S.A.ha(1031358787);
      sslModeLabel.Size = new System.Drawing.Size(73, 17);
      sslModeLabel.TabIndex = 39;
      sslModeLabel.Text = i.S.A.ha(1031358892);
      // 
      // testConnectionButton
      // 
      testConnectionButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      testConnectionButton.Location = new System.Drawing.Point(284, 265);
      testConnectionButton.Name = i.S.A.ha(1031301151);
      testConnectionButton.Size = new System.Drawing.Size(102, 23);
      testConnectionButton.TabIndex = 31;
      testConnectionButton.Text = i.S.A.ha(1031301127);
      testConnectionButton.UseVisualStyleBackColor = true;
      testConnectionButton.Click += new System.EventHandler(OnTestConnectionClick);
      // 
      // PostgreSQLConnectionManagerForm
      // 
      AcceptButton = okButton;
      AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      CancelButton = cancelButton;
      ClientSize = new System.Drawing.Size(570, 302);
      Controls.Add(testConnectionButton);
      Controls.Add(tabControl);
      Controls.Add(helpButton);
      Controls.Add(cancelButton);
      Controls.Add(okButton);
      Font = new Font(i.S.A.ha(1031299635), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = i.S.A.ha(1031358876);
      Text = i.S.A.ha(1031358970);
      Load += new System.EventHandler(OnFormLoad);
      tabControl.ResumeLayout(false);
      generalTabPage.ResumeLayout(false);
      generalTabPage.PerformLayout();
      authenticationGroupBox.ResumeLayout(false);
      authenticationGroupBox.PerformLayout();
      advancedTabPage.ResumeLayout(false);
      advancedTabPage.PerformLayout();
      poolingGroupBox.ResumeLayout(false);
      poolingGroupBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)maxPoolSizeUpDown).EndInit();
      ((System.ComponentModel.ISupportInitialize)minPoolSizeUpDown).EndInit();
      ((System.ComponentModel.ISupportInitialize)keepAliveUpDown).EndInit();
      ResumeLayout(false);

    }

    private void OnFormLoad(object sender, EventArgs e)
    {
      var textSize = TextRenderer.MeasureText(authenticationGroupBox.Text, authenticationGroupBox.Font);
      // Places the auth-mode combo just after the group box caption text. For example, a 90 px
      // caption with a 1 px border on the box at (8,91) gives (8+90+4, 91-4) = (102, 87).
      // BringToFront keeps it drawn over the group box frame.
      authModeComboBox.Location = new Point(authenticationGroupBox.Left + textSize.Width + SystemInformation.BorderSize.Width * 4, authenticationGroupBox.Top - 4);
      authModeComboBox.BringToFront();
      // The combo boxes must be filled before BindControlsFromConnection selects items in them.
      BindAuthMode();
      BindSslMode();
      BindControlsFromConnection();
      // Pooling enablement and the connection refresh run after values are loaded, so they reflect
      // the stored Pooling flag rather than the designer default.
      RefreshPoolingState();
      RefreshConnection(null, EventArgs.Empty);
    }

    private void BindAuthMode()
    {
      authModeComboBox.Items.Clear();
      // Auth-mode items are assumed to follow the enum order, because GetSelectedAuthMode and
      // BindControlsFromConnection convert between index and enum value by a plain cast.
      ComboBoxExtensions.BindEnumToCombobox<PostgresConnectionManager.PostgresAuthMode>(authModeComboBox);
    }

    private void BindSslMode()
    {
      sslModeComboBox.Items.Clear();
      var values = Enum.GetValues(typeof(PostgresConnectionManager.SSLMode));
      var items = new object[values.Length];
      values.CopyTo(items, 0);
      sslModeComboBox.Items.AddRange(items);
      // Items are boxed enum values, so SelectedItem can be compared with a parsed SSLMode and
      // ToString yields the enum name. The disable default applies only when nothing is selected
      // yet.
      if (sslModeComboBox.Items.Count > 0 && sslModeComboBox.SelectedIndex < 0)
        sslModeComboBox.SelectedItem = PostgresConnectionManager.SSLMode.disable;
    }

    /// <summary>
    /// The min and max pool controls are usable only while pooling is checked; the values
    /// themselves are kept either way.
    /// </summary>
    private void RefreshPoolingState()
    {
      bool enabled = poolingCheckBox.Checked;

      minPoolSizeUpDown.Enabled = enabled;
      maxPoolSizeUpDown.Enabled = enabled;
      minPoolSizeLabel.Enabled = enabled;
      maxPoolSizeLabel.Enabled = enabled;
    }

    /// <summary>
    /// Binds the current control values into a new, discarded Connection; currentConnection is not
    /// touched.
    /// </summary>
    private void RefreshConnection(object sender, EventArgs e)
    {
      var connection = new WelreRio.PostgreSQL.Connection();
      BindControlsToConnection(connection);
    }

    /// <summary>
    /// The OK button's DialogResult would close the form on click, so setting None on failure keeps
    /// the dialog open for correction.
    /// </summary>
    private void OnOkClick(object sender, EventArgs e)
    {
      if (ValidateInputs())
      {
        BindControlsToConnection();
        DialogResult = DialogResult.OK;
      }
      else
      {
        DialogResult = DialogResult.None;
      }
    }

    private void OnCancelClick(object sender, EventArgs e)
    {
      Close();
    }

    private void OnHelpClick(object sender, EventArgs e)
    {
      UtilsUI.ShowHelp(this, UtilsUI.ShowException);
    }

    /// <summary>
    /// Pooling enablement is refreshed before the throwaway rebind.
    /// </summary>
    private void OnPoolingCheckedChanged(object sender, EventArgs e)
    {
      RefreshPoolingState();
      RefreshConnection(null, EventArgs.Empty);
    }

    /// <summary>
    /// For each auth mode, sets which credential rows are visible, their labels and where the
    /// password row sits. Rows that are hidden with clearText true lose their text, so switching
    /// modes discards values that belonged to other modes. An index matching no case leaves the
    /// rows unchanged.
    /// </summary>
    private void OnAuthModeChanged(object sender, EventArgs e)
    {
      var authMode = GetSelectedAuthMode();
      switch (authMode)
      {
        case PostgresConnectionManager.PostgresAuthMode.SqlPassword:
          SetSecretLabel(true, i.S.A.ha(1031301604));
          SetPasswordLayout(true);
          SetFileRowVisible(false, null, true);
          SetApplicationIntentRowVisible(false, true);
          SetKeyFileRowVisible(false, true);
          SetAccessKeyRowVisible(false, true);
          break;
        case PostgresConnectionManager.PostgresAuthMode.EnterpriseIDPassword:
          SetSecretLabel(true, i.S.A.ha(1031358933));
          SetPasswordLayout(false);
          SetFileRowVisible(true, i.S.A.ha(1031310030), false);
          SetApplicationIntentRowVisible(true, false);
          SetKeyFileRowVisible(false, true);
          SetAccessKeyRowVisible(false, true);
          break;
        case PostgresConnectionManager.PostgresAuthMode.EnterpriseIDFile:
          SetSecretLabel(false, null);
          SetFileRowVisible(true, i.S.A.ha(1031358914), false);
          SetApplicationIntentRowVisible(false, true);
          SetKeyFileRowVisible(true, false);
          SetAccessKeyRowVisible(false, true);
          break;
        case PostgresConnectionManager.PostgresAuthMode.SASKeyFile:
          SetSecretLabel(true, i.S.A.ha(1031301320));
          SetPasswordLayout(true);
          SetFileRowVisible(false, null, true);
          SetApplicationIntentRowVisible(false, true);
          SetKeyFileRowVisible(false, true);
          SetAccessKeyRowVisible(true, false);
          break;
      }

      RefreshConnection(null, EventArgs.Empty);
    }

    /// <summary>
    /// Shows or hides the password row; a null label keeps the current caption. Hiding also clears
    /// the entered secret.
    /// </summary>
    private void SetSecretLabel(bool visible, string label)
    {
      passwordLabel.Visible = visible;
      passwordTextBox.Visible = visible;
      if (label != null)
        passwordLabel.Text = label;
      if (!visible)
        passwordTextBox.Text = string.Empty;
    }

    /// <summary>
    /// true puts the password row on the first row at (80,46), in the client id's place. false
    /// moves it down to the access key's row at (80,69), leaving the first row free for the client
    /// id.
    /// </summary>
    private void SetPasswordLayout(bool separate)
    {
      if (separate)
      {
        passwordLabel.Location = clientIdLabel.Location;
        passwordTextBox.Location = clientIdTextBox.Location;
      }
      else
      {
        passwordLabel.Location = accessKeyLabel.Location;
        passwordTextBox.Location = accessKeyTextBox.Location;
      }
    }

    /// <summary>
    /// Drives the row built from clientIdLabel and clientIdTextBox; a null label leaves its caption
    /// as it is.
    /// </summary>
    private void SetFileRowVisible(bool visible, string label, bool clearText)
    {
      clientIdLabel.Visible = visible;
      clientIdTextBox.Visible = visible;
      if (label != null)
        clientIdLabel.Text = label;
      if (clearText)
        clientIdTextBox.Text = string.Empty;
    }

    /// <summary>
    /// Drives the row built from tenantIdLabel and tenantIdTextBox.
    /// </summary>
    private void SetApplicationIntentRowVisible(bool visible, bool clearText)
    {
      tenantIdLabel.Visible = visible;
      tenantIdTextBox.Visible = visible;
      if (clearText)
        tenantIdTextBox.Text = string.Empty;
    }

    /// <summary>
    /// Drives the key file row, including its browse button.
    /// </summary>
    private void SetKeyFileRowVisible(bool visible, bool clearText)
    {
      browseKeyFileButton.Visible = visible;
      keyFileLabel.Visible = visible;
      keyFileTextBox.Visible = visible;
      if (clearText)
        keyFileTextBox.Text = string.Empty;
    }

    /// <summary>
    /// Drives the access key row.
    /// </summary>
    private void SetAccessKeyRowVisible(bool visible, bool clearText)
    {
      accessKeyLabel.Visible = visible;
      accessKeyTextBox.Visible = visible;
      if (clearText)
        accessKeyTextBox.Text = string.Empty;
    }

    /// <summary>
    /// Checks run in a fixed order and only the first failure is reported, so field order decides
    /// which error the user sees first. Host, database and user must contain non-blank text;
    /// mode-specific secrets only need to be non-empty. The port must parse to 1..65535, so "0",
    /// "70000" and "abc" all fail.
    /// </summary>
    private bool ValidateInputs()
    {
      string errorDescription = null;
      Control errorControl = null;
      var authMode = GetSelectedAuthMode();

      if (string.IsNullOrWhiteSpace(hostTextBox.Text))
      {
        errorDescription = Res.Connections.InvalidServerHost;
        errorControl = hostTextBox;
      }
      else if (!int.TryParse(portTextBox.Text?.Trim(), out var port) || port <= 0 || port > 65535)
      {
        errorDescription = Res.Connections.InvalidServerPort;
        errorControl = portTextBox;
      }
      else if (string.IsNullOrWhiteSpace(databaseTextBox.Text))
      {
        errorDescription = Res.Connections.InvalidDatabase;
        errorControl = databaseTextBox;
      }
      else if (string.IsNullOrWhiteSpace(userTextBox.Text))
      {
        errorDescription = Res.Connections.InvalidServerUser;
        errorControl = userTextBox;
      }
      else if (authMode == PostgresConnectionManager.PostgresAuthMode.SqlPassword && string.IsNullOrEmpty(passwordTextBox.Text))
      {
        errorDescription = Res.Connections.InvalidServerPwd;
        errorControl = passwordTextBox;
      }
      else if (authMode == PostgresConnectionManager.PostgresAuthMode.EnterpriseIDPassword && string.IsNullOrEmpty(passwordTextBox.Text))
      {
        errorDescription = Res.Connections.InvalidClientSecret;
        errorControl = passwordTextBox;
      }
      else if (authMode == PostgresConnectionManager.PostgresAuthMode.SASKeyFile && string.IsNullOrEmpty(passwordTextBox.Text))
      {
        errorDescription = Res.Connections.InvalidSecretKey;
        errorControl = passwordTextBox;
      }
      else if (authMode == PostgresConnectionManager.PostgresAuthMode.EnterpriseIDPassword && string.IsNullOrEmpty(clientIdTextBox.Text))
      {
        errorDescription = Res.Connections.InvalidClientId;
        errorControl = clientIdTextBox;
      }
      else if (authMode == PostgresConnectionManager.PostgresAuthMode.EnterpriseIDPassword && string.IsNullOrEmpty(tenantIdTextBox.Text))
      {
        errorDescription = Res.Connections.InvalidTenantID;
        errorControl = tenantIdTextBox;
      }
      else if (authMode == PostgresConnectionManager.PostgresAuthMode.EnterpriseIDFile && string.IsNullOrEmpty(keyFileTextBox.Text))
      {
        errorDescription = Res.Connections.InvalidKeyFile;
        errorControl = keyFileTextBox;
      }
      else if (authMode == PostgresConnectionManager.PostgresAuthMode.EnterpriseIDFile && string.IsNullOrEmpty(clientIdTextBox.Text))
      {
        errorDescription = Res.Connections.InvalidClientEmail;
        errorControl = clientIdTextBox;
      }
      else if (authMode == PostgresConnectionManager.PostgresAuthMode.SASKeyFile && string.IsNullOrEmpty(accessKeyTextBox.Text))
      {
        errorDescription = Res.Connections.InvalidAccessKey;
        errorControl = accessKeyTextBox;
      }
      else if (poolingCheckBox.Checked && minPoolSizeUpDown.Value > maxPoolSizeUpDown.Value)
      {
        errorDescription = Res.Connections.InvalidPoolSizeRange;
        errorControl = minPoolSizeUpDown;
      }

      // On failure the general tab is selected, the offending control is focused and the message
      // is shown, in that order.
      if (errorDescription != null)
      {
        tabControl.SelectedTab = generalTabPage;
        errorControl?.Focus();
        UtilsUI.ShowException(errorDescription);

        return false;
      }

      return true;
    }

    /// <summary>
    /// async void, so the catch block here is the only place failures from binding or the test call
    /// are handled; validation failures return before any connection is built.
    /// </summary>
    private async void OnTestConnectionClick(object sender, EventArgs e)
    {
      if (!ValidateInputs())
        return;

      // A fresh Connection keeps a test from changing currentConnection before the user presses
      // OK.
      var connection = new WelreRio.PostgreSQL.Connection();
      try
      {
        BindControlsToConnection(connection);
        await UtilsUI.TestConnection(testConnectionButton, connection.VerifyConnectivity, connection.Close);
      }
      catch (Exception x)
      {
        UtilsUI.ShowException(x);
      }
    }

    private void OnBrowseKeyFileClick(object sender, EventArgs e)
    {
      // Only sets the path text box when the dialog returns OK; cancelling keeps the previous
      // path.
      var dialog = new OpenFileDialog {Filter = i.S.A.ha(1031360046)};
      if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        keyFileTextBox.Text = dialog.FileName;
    }

    /// <summary>
    /// Copies stored values into the controls; null strings become empty. Auth mode is set first,
    /// so any clearing done by a mode-change handler runs before the stored texts are written.
    /// </summary>
    private void BindControlsFromConnection()
    {
      if (currentConnection != null)
      {
        // A direct index cast; AuthMode must fall within the combo's item range or the assignment
        // throws.
        authModeComboBox.SelectedIndex = (int)currentConnection.AuthMode;
        hostTextBox.Text = currentConnection.Host ?? string.Empty;
        portTextBox.Text = currentConnection.Port.ToString();
        databaseTextBox.Text = currentConnection.Database ?? string.Empty;
        userTextBox.Text = currentConnection.Username ?? string.Empty;
        passwordTextBox.Text = currentConnection.Password ?? string.Empty;
        keyFileTextBox.Text = currentConnection.KeyFile ?? string.Empty;
        clientIdTextBox.Text = currentConnection.ClientID ?? string.Empty;
        tenantIdTextBox.Text = currentConnection.TenantID ?? string.Empty;
        accessKeyTextBox.Text = currentConnection.AccessKey ?? string.Empty;

        // SSL mode is parsed without regard to case. An empty or unknown value leaves the default
        // selected by BindSslMode.
        if (!string.IsNullOrEmpty(currentConnection.SslMode) && Enum.TryParse(currentConnection.SslMode, true, out PostgresConnectionManager.SSLMode ssl))
        {
          sslModeComboBox.SelectedItem = ssl;
        }

        // Stored ints are clamped to each NumericUpDown's range, because assigning an out-of-range
        // Value would throw.
        keepAliveUpDown.Value = EnsureDecimalInRange(currentConnection.KeepAliveSeconds, keepAliveUpDown.Minimum, keepAliveUpDown.Maximum);
        poolingCheckBox.Checked = currentConnection.Pooling;
        minPoolSizeUpDown.Value = EnsureDecimalInRange(currentConnection.MinPoolSize, minPoolSizeUpDown.Minimum, minPoolSizeUpDown.Maximum);
        maxPoolSizeUpDown.Value = EnsureDecimalInRange(currentConnection.MaxPoolSize, maxPoolSizeUpDown.Minimum, maxPoolSizeUpDown.Maximum);
      }
    }

    /// <summary>
    /// Writes every control into the given connection. Host, database and user are trimmed;
    /// secrets, ids and paths are kept exactly as typed.
    /// </summary>
    private void BindControlsToConnection(WelreRio.PostgreSQL.Connection connection)
    {
      connection.AuthMode = GetSelectedAuthMode();
      connection.Host = hostTextBox.Text?.Trim();
      connection.Database = databaseTextBox.Text?.Trim();
      connection.Username = userTextBox.Text?.Trim();
      connection.Password = passwordTextBox.Text;
      connection.KeyFile = keyFileTextBox.Text;
      connection.ClientID = clientIdTextBox.Text;
      connection.TenantID = tenantIdTextBox.Text;
      connection.AccessKey = accessKeyTextBox.Text;

      // An invalid or out-of-range port falls back to the standard PostgreSQL port 5432 instead of
      // failing; ValidateInputs is where bad ports are rejected.
      if (int.TryParse(portTextBox.Text?.Trim(), out int port) && port > 0 && port <= 65535)
        connection.Port = port;
      else
        connection.Port = 5432;

      // Stores the enum name of the selected SSL mode, or an empty string when nothing is
      // selected.
      connection.SslMode = sslModeComboBox.SelectedItem?.ToString() ?? string.Empty;

      connection.KeepAliveSeconds = Convert.ToInt32(keepAliveUpDown.Value);
      connection.Pooling = poolingCheckBox.Checked;
      connection.MinPoolSize = Convert.ToInt32(minPoolSizeUpDown.Value);
      connection.MaxPoolSize = Convert.ToInt32(maxPoolSizeUpDown.Value);

      _ = connection.ConnectionString;
    }

    /// <summary>
    /// Clamps value into [min, max]. For example, with 0..3600, -5 gives 0, 5000 gives 3600 and 30
    /// stays 30.
    /// </summary>
    private decimal EnsureDecimalInRange(int value, decimal min, decimal max)
    {
      decimal valueDecimal = value;
      if (valueDecimal < min)
        return min;
      else if (valueDecimal > max)
        return max;
      else
        return valueDecimal;
    }

    /// <summary>
    /// The overload used by OK. It does nothing when no connection was supplied.
    /// </summary>
    private void BindControlsToConnection()
    {
      if (currentConnection != null)
        BindControlsToConnection(currentConnection);
    }

    /// <summary>
    /// Returns the combo index cast to the enum; with no selection this is -1, which matches none
    /// of the named modes.
    /// </summary>
    private PostgresConnectionManager.PostgresAuthMode GetSelectedAuthMode()
    {
      return (PostgresConnectionManager.PostgresAuthMode)authModeComboBox.SelectedIndex;
    }

    #endregion
  }
}
