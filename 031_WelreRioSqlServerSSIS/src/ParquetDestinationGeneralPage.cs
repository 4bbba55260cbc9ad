/*
 * Edits the design-time settings of a data flow destination that writes Parquet data. Each control
 * is bound to a custom property on the component. The constructor fills the enum-bound combos and
 * hooks the save event. LoadData copies the stored properties into the controls and sets which
 * controls are visible or enabled. The change handlers write properties straight away and raise
 * validation. On save, every control value is written back, and SetupMetadata runs only when the
 * stored schema text differs from the one recorded at the last load or sync. The field
 * schemaVariableValues, filled only for the Variable destination, decides whether the split method
 * can be changed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO.Compression;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
  [HelpContext("http://www.vendor.example/ssis/parquet-destination")]
  internal sealed class ParquetDestinationGeneralPage : BaseDataFlowComponentPage
  {
    internal static class Consts
    {
      public const string DictionaryEncoding = "Dictionary";
      public const string DeltaBinaryPackedEncoding = "Delta-Binary";
    }

    private TableLayoutPanel tableLayoutPanel;
    private Panel panel1;
    private EditBox fileSchema;
    private Label label7;
    private Panel panel2;

    private ComboBox comboBoxConnection;
    private Label label4;
    private Label labelColumnType;
    private Button buttonSample;
    private Button buttonAddConnection;

    private ComboBox comboBoxOutputSplitTrigger;
    private Label labelOutputSplitSize;
    private ComboBox comboBoxOutputSplitMethod;
    private Label labelSplitTriggerSuffix;
    private NumericUpDown numericUpDownOutputSplitSize;
    private ComboBox comboBoxOutputSplitColumn;
    private Label labelOutputSplitUnit;
    private ComboBox comboBoxDestinationType;
    private Label labelDestinationType;
    private Label labelType;
    private ComboBox comboBoxDestinationVariable;
    private Button buttonHelp;
    private ComboBox comboBoxCompressionMethod;
    private Label labelCompressionMethod;
    private ComboBox comboBoxCompressionLevel;
    private Label labelCompressionSplitter;
    private Label labelSchemaOptions;
    private CheckedComboBox comboBoxSchemaOptions;

    /// <summary>
    /// Names of String-typed variables, set by InitDestinationComboBoxValues. A destination
    /// variable in this list enables the split method combo; any other variable, such as an Object
    /// one, forces the split method back to index 0.
    /// </summary>
    private string[] schemaVariableValues;
    /// <summary>
    /// Holds the GetFileSchemaSHA value from the last load or successful metadata sync.
    /// OnSavePageStateHandler compares against it to decide whether SetupMetadata must run.
    /// </summary>
    private string previousFileSchemaPath = string.Empty;
    /// <summary>
    /// Used here only for schema validation in ValidatePageInternal; schema extraction goes through
    /// the static ParquetFileHelper members.
    /// </summary>
    private ParquetFileHelper fileHelper = new ParquetFileHelper(null);

    public ParquetDestinationGeneralPage()
    {
      InitializeComponent();
      // Kept hidden because the schema option getters and setters below do nothing.
      labelSchemaOptions.Visible = comboBoxSchemaOptions.Visible = false;

      // The combos are filled before any metadata exists, so their selection events return early
      // on the ComponentMetadata null check.
      InitDestinationTypeCombo();
      InitCompressionMethodCombo();
      InitCompressionLevelCombo();
      InitOutputSplitMethodCombo();
      InitOutputSplitTriggerCombo();

      SavePageState += new SavePageStateEventHandler(OnSavePageStateHandler);
    }

    private string GetFileSchema() => GetPropertyAsString(Const.Schema);

    private void SetFileSchema(string value) => SetProperty(Const.Schema, value);

    /// <summary>
    /// A missing property reads as 0, which is cast straight to the enum.
    /// </summary>
    private DataFileDestination.DataFileDestinationType GetFileDestinationType() => (DataFileDestination.DataFileDestinationType)GetPropertyAsInt(DataFileConsts.DestinationTypeProperty, 0);

    private void SetFileDestinationType(DataFileDestination.DataFileDestinationType value) => SetProperty(DataFileConsts.DestinationTypeProperty, (int)value);

    private string GetFileVariable() => GetPropertyAsString(DataFileConsts.DestinationVariableProperty);

    private void SetFileVariable(string value) => SetProperty(DataFileConsts.DestinationVariableProperty, value);

    private ParquetDestination.OutputSplitMethods GetOutputSplitMethod() => (ParquetDestination.OutputSplitMethods)GetPropertyAsInt(ParquetDestination.Consts.OutputSplitMethodProperty, 0);

    private void SetOutputSplitMethod(ParquetDestination.OutputSplitMethods value) => SetProperty(ParquetDestination.Consts.OutputSplitMethodProperty, (int)value);

    private ParquetDestination.OutputSplitTriggerMode GetOutputSplitTriggerMode() => (ParquetDestination.OutputSplitTriggerMode)GetPropertyAsInt(ParquetDestination.Consts.OutputSplitTriggerProperty, 0);

    private void SetOutputSplitTriggerMode(ParquetDestination.OutputSplitTriggerMode value) => SetProperty(ParquetDestination.Consts.OutputSplitTriggerProperty, (int)value);

    private string GetOutputSplitTriggerValue() => GetPropertyAsString(ParquetDestination.Consts.OutputSplitArgumentProperty);

    private void SetOutputSplitTriggerValue(string value) => SetProperty(ParquetDestination.Consts.OutputSplitArgumentProperty, value);

    /// <summary>
    /// A missing property defaults to Snappy, and the compression level below defaults to Optimal.
    /// </summary>
    private ParquetDestination.CompressionMethod GetCompressionMethod() => (ParquetDestination.CompressionMethod)GetPropertyAsInt(ParquetDestination.Consts.CompressionMethodProperty, ((int)ParquetDestination.CompressionMethod.Snappy));

    private void SetCompressionMethod(ParquetDestination.CompressionMethod value) => SetProperty(ParquetDestination.Consts.CompressionMethodProperty, (int)value);

    private CompressionLevel GetCompressionLevel() => (CompressionLevel)GetPropertyAsInt(ParquetDestination.Consts.CompressionLevelProperty, (int)CompressionLevel.Optimal);

    private void SetCompressionLevel(CompressionLevel value) => SetProperty(ParquetDestination.Consts.CompressionLevelProperty, (int)value);

    /// <summary>
    /// The runtime's destination has no schema options: the page neither reads nor stores them, and hides them.
    /// </summary>
    private bool GetIgnoreNullableSchema() => false;

    private void SetIgnoreNullableSchema(bool value) { }

    private bool GetIgnoreMetadataSchema() => false;

    private void SetIgnoreMetadataSchema(bool value) { }

    #region Init Form Controls
    /// <summary>
    /// Lays out panel2 (destination, connection, compression and split controls) above panel1
    /// (schema editor). The split size box and the split column combo share one position, and
    /// SetControlsStateOutputSplit shows only one of them. The inline split trigger handler acts
    /// only on a real change once metadata exists. It stores the mode and then either seeds the
    /// size (5000 for MaxRows, 128 for MaxSize) or refills the column list with nothing selected.
    /// It then swaps visibility and raises validation. The size box accepts 1 to int.MaxValue.
    /// </summary>
    private void InitializeComponent()
    {
      this.tableLayoutPanel = new TableLayoutPanel();
      this.labelColumnType = new Label();
      this.buttonSample = new Button();
      this.panel1 = new Panel();
      this.comboBoxOutputSplitTrigger = new ComboBox();
      this.labelOutputSplitSize = new Label();
      this.comboBoxOutputSplitMethod = new ComboBox();
      this.labelSplitTriggerSuffix = new Label();
      this.numericUpDownOutputSplitSize = new NumericUpDown();
      this.comboBoxOutputSplitColumn = new ComboBox();
      this.labelOutputSplitUnit = new Label();
      this.fileSchema = new EditBox();
      this.label7 = new Label();
      this.buttonHelp = new Button();
      this.panel2 = new Panel();
      this.label4 = new Label();
      this.buttonAddConnection = new Button();
      this.comboBoxConnection = new ComboBox();
      this.comboBoxDestinationType = new ComboBox();
      this.labelDestinationType = new Label();
      this.labelType = new Label();
      this.comboBoxDestinationVariable = new ComboBox();
      this.comboBoxCompressionMethod = new ComboBox();
      this.labelCompressionMethod = new Label();
      this.comboBoxCompressionLevel = new ComboBox();
      this.labelCompressionSplitter = new Label();
      this.labelSchemaOptions = new Label();
      this.comboBoxSchemaOptions = new CheckedComboBox();
      this.tableLayoutPanel.SuspendLayout();
      this.panel1.SuspendLayout();
      ((ISupportInitialize)(this.numericUpDownOutputSplitSize)).BeginInit();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel
      // 
      this.tableLayoutPanel.ColumnCount = 1;
      this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      this.tableLayoutPanel.Controls.Add(this.panel2, 0, 0);
      this.tableLayoutPanel.Controls.Add(this.panel1, 0, 1);
      this.tableLayoutPanel.Dock = DockStyle.Fill;
      this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel.Margin = new Padding(0);
      this.tableLayoutPanel.MinimumSize = new System.Drawing.Size(300, 340);
      this.tableLayoutPanel.Name = "tableLayoutPanel";
      this.tableLayoutPanel.RowCount = 2;
      this.tableLayoutPanel.RowStyles.Add(new RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
      this.tableLayoutPanel.Size = new System.Drawing.Size(440, 340);
      this.tableLayoutPanel.TabIndex = 1;
      this.labelColumnType.Location = new System.Drawing.Point(3, 51);
      this.labelColumnType.Name = "labelColumnType";
      this.labelColumnType.Size = new System.Drawing.Size(65, 13);
      this.labelColumnType.TabIndex = 11;
      this.labelColumnType.Text = "Location:";
      this.buttonSample.Location = new System.Drawing.Point(68, 47);
      this.buttonSample.Name = "buttonSample";
      this.buttonSample.Size = new System.Drawing.Size(93, 19);
      this.buttonSample.TabIndex = 12;
      this.buttonSample.Text = "Infer from file...";
      this.buttonSample.UseVisualStyleBackColor = true;
      this.buttonSample.Click += new System.EventHandler(buttonSample_Click);
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.fileSchema);
      this.panel1.Controls.Add(this.label7);
      this.panel1.Controls.Add(this.buttonHelp);
      this.panel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Margin = new Padding(0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(440, 257);
      this.panel1.TabIndex = 25;
      this.comboBoxOutputSplitMethod.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboBoxOutputSplitMethod.FormattingEnabled = true;
      this.comboBoxOutputSplitMethod.Location = new System.Drawing.Point(69, 115);
      this.comboBoxOutputSplitMethod.Name = "comboBoxOutputSplitMethod";
      this.comboBoxOutputSplitMethod.Size = new System.Drawing.Size(76, 21);
      this.comboBoxOutputSplitMethod.TabIndex = 20;
      this.labelSplitTriggerSuffix.Location = new System.Drawing.Point(3, 118);
      this.labelSplitTriggerSuffix.Name = "labelSplitTriggerSuffix";
      this.labelSplitTriggerSuffix.Size = new System.Drawing.Size(65, 19);
      this.labelSplitTriggerSuffix.TabIndex = 19;
      this.labelSplitTriggerSuffix.Text = "Split trigger:";
      this.comboBoxOutputSplitTrigger.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboBoxOutputSplitTrigger.FormattingEnabled = true;
      this.comboBoxOutputSplitTrigger.Location = new System.Drawing.Point(170, 115);
      this.comboBoxOutputSplitTrigger.Name = "comboBoxOutputSplitTrigger";
      this.comboBoxOutputSplitTrigger.Size = new System.Drawing.Size(120, 21);
      this.comboBoxOutputSplitTrigger.TabIndex = 22;
      this.comboBoxOutputSplitTrigger.SelectedIndexChanged += delegate(object sender, EventArgs e)
      {
        ParquetDestination.OutputSplitTriggerMode newOutputSplitTriggerMode;
        newOutputSplitTriggerMode = ((ParquetDestination.OutputSplitTriggerMode)(comboBoxOutputSplitTrigger.SelectedIndex));
        if (ComponentMetadata == null || newOutputSplitTriggerMode == GetOutputSplitTriggerMode())
          return;
        SetOutputSplitTriggerMode(newOutputSplitTriggerMode);
        if (newOutputSplitTriggerMode == ParquetDestination.OutputSplitTriggerMode.MaxRows)
          numericUpDownOutputSplitSize.Value = 5000;
        else if (newOutputSplitTriggerMode == ParquetDestination.OutputSplitTriggerMode.MaxSize)
          numericUpDownOutputSplitSize.Value = 128;
        else
        {
          InitOutputSplitColumnCombo();
          comboBoxOutputSplitColumn.SelectedIndex = -1;
        }
        SetControlsStateOutputSplit(newOutputSplitTriggerMode);
        FireValidationChangedEvent();
      };
      this.labelOutputSplitSize.Location = new System.Drawing.Point(150, 118);
      this.labelOutputSplitSize.Name = "labelOutputSplitSize";
      this.labelOutputSplitSize.Size = new System.Drawing.Size(20, 19);
      this.labelOutputSplitSize.TabIndex = 21;
      this.labelOutputSplitSize.Text = "-";
      this.numericUpDownOutputSplitSize.Location = new System.Drawing.Point(301, 115);
      this.numericUpDownOutputSplitSize.Maximum = new decimal(new int[] { int.MaxValue, 0, 0, 0 });
      this.numericUpDownOutputSplitSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      this.numericUpDownOutputSplitSize.Name = "numericUpDownOutputSplitSize";
      this.numericUpDownOutputSplitSize.Size = new System.Drawing.Size(69, 19);
      this.numericUpDownOutputSplitSize.TabIndex = 23;
      this.numericUpDownOutputSplitSize.TextAlign = HorizontalAlignment.Right;
      this.comboBoxOutputSplitColumn.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
      this.comboBoxOutputSplitColumn.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboBoxOutputSplitColumn.FormattingEnabled = true;
      this.comboBoxOutputSplitColumn.Location = new System.Drawing.Point(301, 115);
      this.comboBoxOutputSplitColumn.Name = "comboBoxOutputSplitColumn";
      this.comboBoxOutputSplitColumn.Size = new System.Drawing.Size(137, 21);
      this.comboBoxOutputSplitColumn.TabIndex = 24;
      this.comboBoxOutputSplitColumn.SelectedIndexChanged += new System.EventHandler(comboBoxOutputSplitColumn_SelectedIndexChanged);
      this.labelOutputSplitUnit.Location = new System.Drawing.Point(370, 118);
      this.labelOutputSplitUnit.Name = "labelOutputSplitUnit";
      this.labelOutputSplitUnit.Size = new System.Drawing.Size(25, 19);
      this.labelOutputSplitUnit.TabIndex = 23;
      this.labelOutputSplitUnit.Text = "-";
      this.fileSchema.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
      this.fileSchema.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.fileSchema.Format = "plain/text";
      this.fileSchema.ImeMode = ImeMode.NoControl;
      this.fileSchema.Location = new System.Drawing.Point(69, 0);
      this.fileSchema.Margin = new Padding(0);
      this.fileSchema.MinimumSize = new System.Drawing.Size(100, 100);
      this.fileSchema.Name = "fileSchema";
      this.fileSchema.ShowFormat = false;
      this.fileSchema.ShowToolbar = false;
      this.fileSchema.ShowLineNumbers = false;
      this.fileSchema.Size = new System.Drawing.Size(371, 255);
      this.fileSchema.TabIndex = 28;
      this.label7.Location = new System.Drawing.Point(3, 2);
      this.label7.Name = "label7";
      this.label7.AutoSize = true;
      this.label7.Size = new System.Drawing.Size(45, 26);
      this.label7.TabIndex = 26;
      this.label7.Text = "Columns:";
      this.buttonHelp.FlatAppearance.BorderSize = 0;
      this.buttonHelp.FlatStyle = FlatStyle.Flat;
      this.buttonHelp.BackgroundImage = Properties.Resources.help;
      this.buttonHelp.BackgroundImageLayout = ImageLayout.Zoom;
      this.buttonHelp.Location = new System.Drawing.Point(47, 2);
      this.buttonHelp.Name = "buttonHelp";
      this.buttonHelp.Size = new System.Drawing.Size(13, 13);
      this.buttonHelp.TabIndex = 27;
      this.buttonHelp.UseVisualStyleBackColor = true;
      this.buttonHelp.Click += new System.EventHandler(buttonHelp_Click);
      ToolTip buttonHelpToolTip = new ToolTip();
      buttonHelpToolTip.SetToolTip(this.buttonHelp, "This data flow task does not require automatic bufffer creation. The page uses Ov" + "erride Component method to define the buffer columns on fly.");
      this.panel2.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
      this.panel2.Controls.Add(this.comboBoxDestinationType);
      this.panel2.Controls.Add(this.labelDestinationType);
      this.panel2.Controls.Add(this.label4);
      this.panel2.Controls.Add(this.buttonAddConnection);
      this.panel2.Controls.Add(this.comboBoxConnection);
      this.panel2.Controls.Add(this.labelType);
      this.panel2.Controls.Add(this.comboBoxDestinationVariable);
      this.panel2.Controls.Add(this.labelColumnType);
      this.panel2.Controls.Add(this.buttonSample);
      this.panel2.Controls.Add(this.labelOutputSplitUnit);
      this.panel2.Controls.Add(this.numericUpDownOutputSplitSize);
      this.panel2.Controls.Add(this.comboBoxOutputSplitColumn);
      this.panel2.Controls.Add(this.labelSplitTriggerSuffix);
      this.panel2.Controls.Add(this.comboBoxOutputSplitMethod);
      this.panel2.Controls.Add(this.labelOutputSplitSize);
      this.panel2.Controls.Add(this.comboBoxOutputSplitTrigger);
      this.panel2.Controls.Add(this.labelCompressionMethod);
      this.panel2.Controls.Add(this.comboBoxCompressionMethod);
      this.panel2.Controls.Add(this.labelCompressionSplitter);
      this.panel2.Controls.Add(this.comboBoxCompressionLevel);
      this.panel2.Controls.Add(this.labelSchemaOptions);
      this.panel2.Controls.Add(this.comboBoxSchemaOptions);
      this.panel2.Location = new System.Drawing.Point(0, 0);
      this.panel2.Margin = new Padding(0);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(440, 136);
      this.panel2.TabIndex = 2;
      this.label4.Location = new System.Drawing.Point(3, 30);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(65, 13);
      this.label4.TabIndex = 5;
      this.label4.Text = "Connection:";
      this.buttonAddConnection.Location = new System.Drawing.Point(300, 26);
      this.buttonAddConnection.Name = "buttonAddConnection";
      this.buttonAddConnection.Size = new System.Drawing.Size(70, 19);
      this.buttonAddConnection.TabIndex = 7;
      this.buttonAddConnection.Text = "New...";
      this.buttonAddConnection.UseVisualStyleBackColor = true;
      this.buttonAddConnection.Click += new System.EventHandler(buttonAddConnection_Click);
      this.comboBoxConnection.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboBoxConnection.FormattingEnabled = true;
      this.comboBoxConnection.Location = new System.Drawing.Point(69, 27);
      this.comboBoxConnection.Name = "comboBoxConnection";
      this.comboBoxConnection.Size = new System.Drawing.Size(221, 21);
      this.comboBoxConnection.TabIndex = 6;
      this.comboBoxConnection.SelectedIndexChanged += new System.EventHandler(comboBoxConnection_SelectedIndexChanged);
      this.labelDestinationType.AutoSize = true;
      this.labelDestinationType.Location = new System.Drawing.Point(3, 8);
      this.labelDestinationType.Name = "labelDestinationType";
      this.labelDestinationType.Size = new System.Drawing.Size(65, 13);
      this.labelDestinationType.TabIndex = 3;
      this.labelDestinationType.Text = "Destination:";
      this.comboBoxDestinationType.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboBoxDestinationType.FormattingEnabled = true;
      this.comboBoxDestinationType.Location = new System.Drawing.Point(69, 5);
      this.comboBoxDestinationType.Name = "comboBoxDestinationType";
      this.comboBoxDestinationType.Size = new System.Drawing.Size(91, 21);
      this.comboBoxDestinationType.TabIndex = 4;
      this.comboBoxDestinationType.SelectedIndexChanged += new System.EventHandler(comboBoxDestinationType_SelectedIndexChanged);
      this.labelType.AutoSize = true;
      this.labelType.Location = new System.Drawing.Point(3, 30);
      this.labelType.Name = "labelType";
      this.labelType.Size = new System.Drawing.Size(49, 13);
      this.labelType.TabIndex = 8;
      this.labelType.Text = "Variable:";
      this.labelType.Visible = false;
      this.comboBoxDestinationVariable.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboBoxDestinationVariable.FormattingEnabled = true;
      this.comboBoxDestinationVariable.Location = new System.Drawing.Point(69, 27);
      this.comboBoxDestinationVariable.Name = "comboBoxDestinationVariable";
      this.comboBoxDestinationVariable.Size = new System.Drawing.Size(221, 21);
      this.comboBoxDestinationVariable.TabIndex = 9;
      this.comboBoxDestinationVariable.SelectedIndexChanged += new System.EventHandler(comboBoxDestinationVariable_SelectedIndexChanged);
      this.labelCompressionMethod.Location = new System.Drawing.Point(3, 73);
      this.labelCompressionMethod.Name = "labelCompressionMethod";
      this.labelCompressionMethod.Size = new System.Drawing.Size(65, 19);
      this.labelCompressionMethod.TabIndex = 13;
      this.labelCompressionMethod.Text = "Compression:";
      this.comboBoxCompressionMethod.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboBoxCompressionMethod.FormattingEnabled = true;
      this.comboBoxCompressionMethod.Location = new System.Drawing.Point(69, 70);
      this.comboBoxCompressionMethod.Name = "comboBoxCompressionMethod";
      this.comboBoxCompressionMethod.Size = new System.Drawing.Size(91, 21);
      this.comboBoxCompressionMethod.TabIndex = 14;
      this.comboBoxCompressionMethod.SelectedIndexChanged += new System.EventHandler(comboBoxCompressionMethod_SelectedIndexChanged);
      this.labelCompressionSplitter.Location = new System.Drawing.Point(167, 73);
      this.labelCompressionSplitter.Name = "labelCompressionSplitter";
      this.labelCompressionSplitter.Size = new System.Drawing.Size(33, 13);
      this.labelCompressionSplitter.TabIndex = 15;
      this.labelCompressionSplitter.Text = "Level:";
      this.comboBoxCompressionLevel.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboBoxCompressionLevel.FormattingEnabled = true;
      this.comboBoxCompressionLevel.Location = new System.Drawing.Point(200, 70);
      this.comboBoxCompressionLevel.Name = "comboBoxCompressionLevel";
      this.comboBoxCompressionLevel.Size = new System.Drawing.Size(90, 21);
      this.comboBoxCompressionLevel.TabIndex = 16;
      this.labelSchemaOptions.Location = new System.Drawing.Point(3, 95);
      this.labelSchemaOptions.Name = "labelSchemaOptions";
      this.labelSchemaOptions.Size = new System.Drawing.Size(50, 19);
      this.labelSchemaOptions.TabIndex = 17;
      this.labelSchemaOptions.Text = "Schema:";
      this.comboBoxSchemaOptions.CheckOnClick = true;
      this.comboBoxSchemaOptions.DrawMode = DrawMode.OwnerDrawVariable;
      this.comboBoxSchemaOptions.DropDownHeight = 1;
      this.comboBoxSchemaOptions.FormattingEnabled = true;
      this.comboBoxSchemaOptions.IntegralHeight = false;
      this.comboBoxSchemaOptions.Location = new System.Drawing.Point(69, 92);
      this.comboBoxSchemaOptions.Name = "comboBoxSchemaOptions";
      this.comboBoxSchemaOptions.Size = new System.Drawing.Size(221, 22);
      this.comboBoxSchemaOptions.TabIndex = 18;
      this.comboBoxSchemaOptions.ValueSeparator = ", ";
      this.comboBoxSchemaOptions.Items.Add("Ignore data nullability");
      this.comboBoxSchemaOptions.Items.Add("Ignore metadata properties");
      this.Controls.Add(this.tableLayoutPanel);
      this.MinimumSize = new System.Drawing.Size(440, 340);
      this.Name = "ParquetDestinationGeneralPage";
      this.Size = new System.Drawing.Size(440, 340);
      this.tableLayoutPanel.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.numericUpDownOutputSplitSize.EndInit();
      this.panel2.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion

    protected override void OnLoad(EventArgs e)
    {
      // Runs first so the parent form is set up before its handle is read.
      base.OnLoad(e);

      // backup for Comobox drop-down hwd
      comboBoxSchemaOptions.PrevWinHandle = ((BaseComponentForm)ParentForm).PrevWinHandle;
    }

    void comboBoxConnection_SelectedIndexChanged(object sender, EventArgs e)
    {
      var newValue = comboBoxConnection.Text;
      // LoadData sets SelectedItem to the stored Connection, so the re-raised event ends here
      // without a redundant write or validation.
      if (newValue == Connection)
        return;

      Connection = newValue;
      FireValidationChangedEvent();
    }

    void buttonAddConnection_Click(object sender, EventArgs e)
    {
      #region Trap New Adapter Creation

      // Opens the designer's new-connection flow for the file connection type.
      ConnectionManager cm = NewConnection(DataFileConsts.FileConnection);
      // cancel clicked
      if (cm == null)
        return;

      // The list is rebuilt before the new name is selected, so the name exists as an item. The
      // selection then raises comboBoxConnection_SelectedIndexChanged, which stores it as
      // Connection.
      InitDataConnectionsCombo();
      // select newly added connection
      comboBoxConnection.SelectedItem = cm.Name;
      #endregion Trap New Adapter Creation
    }

    /// <summary>
    /// Writes every control back to the component properties, then syncs the metadata if the schema
    /// changed. Any exception makes it return false, brings this page to the front and shows the
    /// error.
    /// </summary>
    private bool OnSavePageStateHandler(object sender, EventArgs e)
    {
      bool result = true;

      using (WaitCursor wait = new WaitCursor())
      {
        try
        {
          // save schema json
          SetFileSchema(this.fileSchema.Text.Replace("\r\n", "\n"));
          // The type is stored first because the next line reads it back to decide whether the
          // variable name is kept.
          SetFileDestinationType((DataFileDestination.DataFileDestinationType)this.comboBoxDestinationType.SelectedItem);
          // For a File destination the variable property is cleared, so a leftover name is not
          // saved.
          SetFileVariable((GetFileDestinationType() == DataFileDestination.DataFileDestinationType.Variable) ? this.comboBoxDestinationVariable.Text : string.Empty);
          SetCompressionMethod((ParquetDestination.CompressionMethod)this.comboBoxCompressionMethod.SelectedItem);
          SetCompressionLevel((CompressionLevel)this.comboBoxCompressionLevel.SelectedItem);
          // Both schema option setters are empty, so these two calls store nothing.
          SetIgnoreNullableSchema(this.comboBoxSchemaOptions.Text.Contains("Ignore data nullability"));
          SetIgnoreMetadataSchema(this.comboBoxSchemaOptions.Text.Contains("Ignore metadata properties"));
          // Split method and trigger are stored as the combo index cast to the enum. Item order in
          // those combos must therefore match the enums' numeric values.
          SetOutputSplitMethod((ParquetDestination.OutputSplitMethods)this.comboBoxOutputSplitMethod.SelectedIndex);
          SetOutputSplitTriggerMode((ParquetDestination.OutputSplitTriggerMode)this.comboBoxOutputSplitTrigger.SelectedIndex);
          // Column mode stores the column name. Other modes store the size as an invariant integer
          // string; for example, 128 is stored as "128".
          if (GetOutputSplitTriggerMode() == ParquetDestination.OutputSplitTriggerMode.ColumnValueChange)
            SetOutputSplitTriggerValue(comboBoxOutputSplitColumn.Text);
          else
            SetOutputSplitTriggerValue(((int)numericUpDownOutputSplitSize.Value).ToString(CultureInfo.InvariantCulture));

          // GetFileSchemaSHA returns the stored schema text itself, so this is a full text
          // comparison.
          string schemaSHA = GetFileSchemaSHA();
          // VALIDATE + Synchronize
          if (schemaSHA != previousFileSchemaPath)
          {
            // previousFileSchemaPath is updated only after SetupMetadata returns. If it throws,
            // the next save tries the sync again.
            SetupMetadata(false);
            previousFileSchemaPath = schemaSHA;
          }
        }
        catch (Exception ex)
        {
          result = false;
          ShowPage(); // point problem location
          DisplayErrorMessage(ex);
        }
      }
      return result;
    }

    /// <summary>
    /// Checks run in order and return the first error. They cover the destination variable or
    /// connection, then the split column, then the schema text.
    /// </summary>
    protected override PageValidationStatus ValidatePageInternal(out string message)
    {
      message = string.Empty;

      if ((DataFileDestination.DataFileDestinationType)comboBoxDestinationType.SelectedItem == DataFileDestination.DataFileDestinationType.Variable)
      {
        if (comboBoxDestinationVariable.SelectedIndex == -1)
        {
          message = Res.ParquetDestination.DestinationVariableNotSelected;
          return PageValidationStatus.Error;
        }
      }
      else
      {
        if (string.IsNullOrEmpty(comboBoxConnection.Text))
        {
          message = Res.Common.ConnectionNotSpecified;
          return PageValidationStatus.Error;
        }
      }

      // Only trigger index 2 needs a column, and an index below 0 means no column is chosen.
      if (comboBoxOutputSplitTrigger.SelectedIndex == 2 && comboBoxOutputSplitColumn.SelectedIndex < 0)
      {
        message = Res.ParquetDestination.OutputSplitColumnNotSelected;
        return PageValidationStatus.Error;
      }

      // schema
      if (!fileHelper.IsSchemaValid(this.fileSchema.Text, out message))
      {
        // The message comes from IsSchemaValid through its out parameter.
        return PageValidationStatus.Error;
      }
      return PageValidationStatus.Success;
    }

    /// <summary>
    /// Does nothing while the parent form is hidden. Order matters here: the connections list is
    /// filled before Connection is selected. SetControlsStateDestination fills the variable list
    /// and schemaVariableValues before SetControlsStateVariable reads them.
    /// </summary>
    protected override void LoadData()
    {
      if (!ParentForm.Visible)
        return;

      try
      {
        InitDataConnectionsCombo();

        DataFileDestination.DataFileDestinationType fileDestinationType = GetFileDestinationType();
        string fileDestinationVariable = GetFileVariable();
        // Setting SelectedItem raises the change handler, which returns early because the value
        // equals the stored property.
        comboBoxDestinationType.SelectedItem = fileDestinationType;
        SetControlsStateDestination(fileDestinationType);
        SetControlsStateVariable(fileDestinationType, fileDestinationVariable);

        if (fileDestinationType == DataFileDestination.DataFileDestinationType.File)
          comboBoxConnection.SelectedItem = Connection;
        else
          comboBoxDestinationVariable.SelectedItem = fileDestinationVariable;

        // Compression
        ParquetDestination.CompressionMethod compressionMethod = GetCompressionMethod();
        // As with the destination type, the re-raised handler returns early. The level is set
        // afterwards from its own property, so it is not reset by the method switch.
        this.comboBoxCompressionMethod.SelectedItem = compressionMethod;
        SetControlsStateCompression(compressionMethod);
        this.comboBoxCompressionLevel.SelectedItem = GetCompressionLevel();

        // Schema
        bool ignoreNullableSchema = GetIgnoreNullableSchema();
        bool ignoreMetadataSchema = GetIgnoreMetadataSchema();
        // Both getters return false, so the options text keeps its designer value.
        if (ignoreNullableSchema && ignoreMetadataSchema)
          this.comboBoxSchemaOptions.Text = $"{"Ignore data nullability"}{this.comboBoxSchemaOptions.ValueSeparator}{"Ignore metadata properties"}";
        else if (ignoreNullableSchema)
          this.comboBoxSchemaOptions.Text = "Ignore data nullability";
        else if (ignoreMetadataSchema)
          this.comboBoxSchemaOptions.Text = "Ignore metadata properties";

        // Output Split
        this.comboBoxOutputSplitMethod.SelectedIndex = (int)GetOutputSplitMethod();

        // Output Split size
        ParquetDestination.OutputSplitTriggerMode triggerMode = GetOutputSplitTriggerMode();
        // The trigger handler raised here sees an unchanged mode and returns. This keeps the
        // defaults 5000 and 128 from overwriting the loaded size.
        this.comboBoxOutputSplitTrigger.SelectedIndex = (int)triggerMode;
        SetControlsStateOutputSplit(triggerMode);
        // The column list is refilled on every load, whatever the mode, so a later switch to
        // column mode has items.
        InitOutputSplitColumnCombo();
        if (triggerMode == ParquetDestination.OutputSplitTriggerMode.ColumnValueChange)
        {
          string outputSplitColumn = GetOutputSplitTriggerValue();
          if (!string.IsNullOrWhiteSpace(outputSplitColumn))
            comboBoxOutputSplitColumn.SelectedItem = outputSplitColumn;
        }
        else
        {
          // Clamped to the control's range: "0" or "-5" becomes 1. Text that does not parse as an
          // int leaves the current value.
          if (int.TryParse(GetOutputSplitTriggerValue(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int result))
            numericUpDownOutputSplitSize.Value = Math.Max(numericUpDownOutputSplitSize.Minimum, Math.Min(numericUpDownOutputSplitSize.Maximum, (decimal)result));
        }

        // schema load
        this.fileSchema.Text = ParquetFileHelper.GetSchema(GetFileSchema());
        // Sets the baseline so an unedited schema does not trigger SetupMetadata on save.
        this.previousFileSchemaPath = GetFileSchemaSHA();

        base.LoadData();

        FireValidationChangedEvent();
      }
      catch (Exception ex)
      {
        // Load errors are shown and not rethrown, leaving the controls partly filled.
        DisplayErrorMessage(ex);
      }
    }

    #region 
    private string GetFileSchemaSHA() => GetFileSchema();

    /// <summary>
    /// Cleared first so repeated calls do not duplicate entries.
    /// </summary>
    private void InitDataConnectionsCombo()
    {
      comboBoxConnection.Items.Clear();
      comboBoxConnection.Items.AddRange(GetConnections(DataFileConsts.FileConnection));
    }

    /// <summary>
    /// Bound through DataSource, so SelectedItem holds the enum value that the save and change
    /// handlers cast back.
    /// </summary>
    private void InitDestinationTypeCombo()
    {
      comboBoxDestinationType.Items.Clear();
      comboBoxDestinationType.DataSource = Enum.GetValues(typeof(DataFileDestination.DataFileDestinationType));
    }

    private void InitCompressionMethodCombo()
    {
      comboBoxCompressionMethod.Items.Clear();
      comboBoxCompressionMethod.DataSource = Enum.GetValues(typeof(ParquetDestination.CompressionMethod));
    }

    private void InitCompressionLevelCombo()
    {
      comboBoxCompressionLevel.Items.Clear();
      comboBoxCompressionLevel.DataSource = Enum.GetValues(typeof(CompressionLevel));
    }

    private void InitOutputSplitMethodCombo()
    {
      this.comboBoxOutputSplitMethod.Items.Clear();
      this.comboBoxOutputSplitMethod.BindEnumToCombobox<ParquetDestination.OutputSplitMethods>();
    }

    private void InitOutputSplitTriggerCombo()
    {
      this.comboBoxOutputSplitTrigger.Items.Clear();
      this.comboBoxOutputSplitTrigger.BindEnumToCombobox<ParquetDestination.OutputSplitTriggerMode>();
    }

    /// <summary>
    /// Lists the virtual input column names of the first input. The list stays empty when that
    /// input is missing or not attached.
    /// </summary>
    private void InitOutputSplitColumnCombo()
    {
      this.comboBoxOutputSplitColumn.Items.Clear();
      IDTSInput100 input = GetInputByIndex(0);

      if (input != null && input.IsAttached)
      {
        foreach (IDTSVirtualInputColumn100 virtualInputColumn in input.GetVirtualInput().VirtualInputColumnCollection)
        {
          this.comboBoxOutputSplitColumn.Items.Add(virtualInputColumn.Name);
        }
      }
    }

    /// <summary>
    /// The combo lists Object and String variables, while schemaVariableValues keeps only String
    /// ones. The first two items are the empty and new-variable entries that
    /// comboBoxDestinationVariable_SelectedIndexChanged handles specially.
    /// </summary>
    private void InitDestinationComboBoxValues()
    {
      string[] variables = GetVariables(false, new System.Collections.Generic.List<TypeCode> { TypeCode.Object, TypeCode.String });
      this.schemaVariableValues = GetVariables(false, new System.Collections.Generic.List<TypeCode> { TypeCode.String });

      this.comboBoxDestinationVariable.Items.Clear();
      this.comboBoxDestinationVariable.Items.Add(Res.Common.EmptyVariable);
      this.comboBoxDestinationVariable.Items.Add(Res.Common.NEW_VARIABLE);
      this.comboBoxDestinationVariable.Items.AddRange(variables);
    }
    #endregion

    private void SetControlsStateDestination(DataFileDestination.DataFileDestinationType destinationType)
    {
      // The connection and variable controls sit at the same position, and exactly one set is
      // visible.
      bool visible = (destinationType == DataFileDestination.DataFileDestinationType.File);

      this.label4.Visible = visible;
      this.comboBoxConnection.Visible = visible;
      this.buttonAddConnection.Visible = visible;

      this.labelType.Visible = !visible;
      this.comboBoxDestinationVariable.Visible = !visible;

      // Only the Variable case fills schemaVariableValues, which SetControlsStateVariable and the
      // change handlers later search.
      if (destinationType == DataFileDestination.DataFileDestinationType.Variable)
        InitDestinationComboBoxValues();
    }

    /// <summary>
    /// The level combo is enabled only for methods other than None and Snappy.
    /// </summary>
    private void SetControlsStateCompression(ParquetDestination.CompressionMethod compressionMethod)
    {
      bool enabled = false;
      switch (compressionMethod)
      {
        case ParquetDestination.CompressionMethod.None:
        case ParquetDestination.CompressionMethod.Snappy:
          enabled = false;
          break;
        default:
          enabled = true;
          break;
      }
      this.comboBoxCompressionLevel.Enabled = enabled;
    }

    /// <summary>
    /// The split method stays editable for a File destination, or for a variable found in
    /// schemaVariableValues. An Object variable, or none at all, disables it.
    /// </summary>
    private void SetControlsStateVariable(DataFileDestination.DataFileDestinationType destinationType, string destinationVariable)
    {
      if (destinationType == DataFileDestination.DataFileDestinationType.File)
      {
        this.comboBoxOutputSplitMethod.Enabled = true;
        return;
      }

      if (Array.IndexOf(this.schemaVariableValues, destinationVariable) >= 0)
      {
        this.comboBoxOutputSplitMethod.Enabled = true;
        return;
      }

      this.comboBoxOutputSplitMethod.Enabled = false;
    }

    /// <summary>
    /// MaxRows shows the number without a unit, MaxSize shows the number with the unit label, and
    /// any other mode shows only the column combo.
    /// </summary>
    private void SetControlsStateOutputSplit(ParquetDestination.OutputSplitTriggerMode outputSplitTriggerMode)
    {
      if (outputSplitTriggerMode == ParquetDestination.OutputSplitTriggerMode.MaxRows)
      {
        this.labelOutputSplitUnit.Visible = false;
        this.numericUpDownOutputSplitSize.Visible = true;
        this.comboBoxOutputSplitColumn.Visible = false;
      }
      else if (outputSplitTriggerMode == ParquetDestination.OutputSplitTriggerMode.MaxSize)
      {
        this.labelOutputSplitUnit.Visible = true;
        this.numericUpDownOutputSplitSize.Visible = true;
        this.comboBoxOutputSplitColumn.Visible = false;
      }
      else
      {
        this.labelOutputSplitUnit.Visible = false;
        this.numericUpDownOutputSplitSize.Visible = false;
        this.comboBoxOutputSplitColumn.Visible = true;
      }
    }

    /// <summary>
    /// Hides the page before saving, and reports whether the save succeeded.
    /// </summary>
    protected override bool DoHidePage(out string HelpKeyword)
    {
      HelpKeyword = string.Empty;
      Visible = false;
      return SavePage();
    }

    #region Triggered Events from Form Controls

    /// <summary>
    /// The method is async void, so the try block is what catches failures from the awaited file
    /// reads.
    /// </summary>
    private async void buttonSample_Click(object sender, EventArgs e)
    {
      try
      {
        using (var dialog = new OpenFileDialog())
        {
          dialog.Filter = Res.ParquetSource.FileExtensions;
          if (dialog.ShowDialog() == DialogResult.OK)
          {
            // On error the existing schema text is kept, and only the message is shown.
            ParquetSchemaAndErrors schemaAndErrors = await ParquetFileHelper.ExtractSchemaFromFile(dialog.FileName);
            if (string.IsNullOrEmpty(schemaAndErrors.Errors))
              this.fileSchema.Text = schemaAndErrors.Schema;
            else
              _ = MessageBox.Show(schemaAndErrors.Errors, Res.ParquetDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);

            // Only for trigger index 0 is the file's row group size copied into the split size,
            // and only when it does not exceed the control's maximum.
            if (comboBoxOutputSplitTrigger.SelectedIndex == 0)
            {
              long RowGroupSize = await ParquetFileHelper.ExtractRowGroupSizeFromFile(dialog.FileName);
              if (RowGroupSize <= numericUpDownOutputSplitSize.Maximum)
                numericUpDownOutputSplitSize.Value = RowGroupSize;
            }
          }
        }
        // Raised even when the dialog is cancelled, so the page is revalidated either way.
        FireValidationChangedEvent();
      }
      catch (Exception ex)
      {
        DisplayErrorMessage(ex);
      }
    }

    private void buttonHelp_Click(object sender, EventArgs e)
    {
      DocUtils.DisplayDocumentation("json-destination/general");
    }

    private void comboBoxDestinationType_SelectedIndexChanged(object sender, EventArgs e)
    {
      DataFileDestination.DataFileDestinationType newDestinationType = (DataFileDestination.DataFileDestinationType)comboBoxDestinationType.SelectedItem;
      // Returns early when metadata is missing or the type is unchanged. This absorbs the events
      // raised by DataSource binding and by LoadData.
      if (ComponentMetadata == null || newDestinationType == GetFileDestinationType())
        return;

      // Clears the selection on the side being left, so no stale connection or variable stays
      // selected.
      if (newDestinationType == DataFileDestination.DataFileDestinationType.File)
        comboBoxDestinationVariable.SelectedItem = null;
      else
        comboBoxConnection.SelectedItem = null;

      SetFileDestinationType(newDestinationType);
      SetControlsStateDestination(newDestinationType);
      // Depends on the line above having filled schemaVariableValues when switching to Variable.
      SetControlsStateVariable(newDestinationType, comboBoxDestinationVariable.Text);

      // Unless the current variable text is a String variable, the split method is reset to the
      // first item. This includes an empty text or an Object variable.
      if (Array.IndexOf(this.schemaVariableValues, comboBoxDestinationVariable.Text) < 0)
      { // -1 OR Variable/Object data type
        comboBoxOutputSplitMethod.SelectedIndex = 0;
      }

      FireValidationChangedEvent();
    }

    private void comboBoxDestinationVariable_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Index -1 is ignored. This also stops the re-entry caused when the branches below set the
      // index to -1.
      if (this.comboBoxDestinationVariable.SelectedIndex != -1)
      {
        string destinationVariable = comboBoxDestinationVariable.Text;

        // create new variable
        if (destinationVariable == Res.Common.NEW_VARIABLE)
        {
          // The designer's variable service prompts for a new variable of type object.
          Variable variable = (ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService).PromptAndCreateVariable(this, 
                                                                                                                                       null, 
                                                                                                                                       Res.Common.NEW_VARIABLE_NAME, 
                                                                                                                                       Res.ParquetDestination.NEW_VARIABLE_DESCRIPTION, 
                                                                                                                                       typeof(object));
          // cancel
          if (variable == null)
          {
            // Cancelling leaves no variable stored and puts the split method back to index 0, the
            // same as choosing the empty entry.
            comboBoxDestinationVariable.SelectedIndex = -1;
            SetFileVariable(string.Empty);

            SetControlsStateVariable(DataFileDestination.DataFileDestinationType.Variable,string.Empty);
            this.comboBoxOutputSplitMethod.SelectedIndex = 0;
            FireValidationChangedEvent();
          }
          else
          { 
            // added
            InitDestinationComboBoxValues();
            // Selecting the new name raises this handler again, and the last branch then stores
            // it.
            this.comboBoxDestinationVariable.SelectedItem = variable.QualifiedName;
          }
        }
        else if (destinationVariable == Res.Common.EmptyVariable)
        {
          comboBoxDestinationVariable.SelectedIndex = -1;
          SetFileVariable(string.Empty);

          SetControlsStateVariable(DataFileDestination.DataFileDestinationType.Variable,string.Empty);
          this.comboBoxOutputSplitMethod.SelectedIndex = 0;

          FireValidationChangedEvent();
        }
        else if (GetFileVariable() != destinationVariable)
        {
          // Stores the variable, then updates the split method's enabled state using the new name.
          SetFileVariable(destinationVariable);
          SetControlsStateVariable(DataFileDestination.DataFileDestinationType.Variable,destinationVariable);

          // A non-String variable cannot keep a split method other than index 0.
          if (Array.IndexOf(this.schemaVariableValues, destinationVariable) < 0)
            this.comboBoxOutputSplitMethod.SelectedIndex = 0;

          FireValidationChangedEvent();
        }
      }
    }

    private void comboBoxCompressionMethod_SelectedIndexChanged(object sender, EventArgs e)
    {
      ParquetDestination.CompressionMethod newCompressionMethod = (ParquetDestination.CompressionMethod)comboBoxCompressionMethod.SelectedItem;
      // Returns early when metadata is missing or the method is unchanged, as happens during
      // construction and LoadData.
      if (ComponentMetadata == null || newCompressionMethod == GetCompressionMethod())
        return;

      // switch compression type
      SetCompressionMethod(newCompressionMethod);

      // None forces NoCompression and Snappy forces Optimal. Other methods keep the current level
      // unless it is NoCompression, which becomes Optimal. The level is written to the component
      // only on save.
      switch (newCompressionMethod)
      {
        case ParquetDestination.CompressionMethod.None:
          this.comboBoxCompressionLevel.SelectedItem = CompressionLevel.NoCompression;
          break;
        case ParquetDestination.CompressionMethod.Snappy:
          this.comboBoxCompressionLevel.SelectedItem = CompressionLevel.Optimal;
          break;
        default:
          if ((CompressionLevel)comboBoxCompressionLevel.SelectedItem == CompressionLevel.NoCompression)
            this.comboBoxCompressionLevel.SelectedItem = CompressionLevel.Optimal;
          break;
      }

      // Runs after the level is adjusted, so the forced level is what appears in the disabled
      // combo.
      SetControlsStateCompression(newCompressionMethod);
    }

    private void comboBoxOutputSplitColumn_SelectedIndexChanged(object sender, EventArgs e)
    {
      // InitOutputSplitColumnCombo clears the list and the trigger handler sets index -1, and both
      // raise this event. Outside column mode they must not overwrite the stored numeric size.
      if (GetOutputSplitTriggerMode() != ParquetDestination.OutputSplitTriggerMode.ColumnValueChange)
        // unwanted event by code
        return;

      string newOutputSplitTriggerValue = comboBoxOutputSplitColumn.Text;
      // Re-selecting the stored column neither writes it again nor raises validation.
      if (newOutputSplitTriggerValue == GetOutputSplitTriggerValue())
        return;

      SetOutputSplitTriggerValue(newOutputSplitTriggerValue);
      FireValidationChangedEvent();
    }

    #endregion

  }
}
