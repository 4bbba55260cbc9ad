/*
 * Lets a designer edit the settings of a data flow component that writes Parquet output, by
 * reading and writing the component's custom properties. LoadData copies stored properties into
 * the controls. Several change handlers write single properties at once, and PageState_Save writes
 * every control back before reporting whether the save worked. When the stored schema text differs
 * from the value recorded at the last load or save, the save also rebuilds metadata. Two pieces of
 * state link the methods: initialSchemaString is that recorded value, and variables is the list of
 * String variables that decides whether cDictionaryEncoding is enabled.
 */
using WelreRio.SqlServer.SSIS.Properties;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.vendor.example/ssis/parquet-destination")]
    internal sealed class ParquetDestinationGeneralPage : BaseDataFlowComponentPage
    {
        #region Members

        private System.Windows.Forms.TableLayoutPanel tlDestination;
        private System.Windows.Forms.Panel pFile;
        private EditBox ebSchemaDefinition;
        private System.Windows.Forms.Label lSchema;
        private System.Windows.Forms.Panel pCommon;
        private System.Windows.Forms.ComboBox cbConnection;
        private System.Windows.Forms.Label lDestination;
        private System.Windows.Forms.Label lSchemaDefinitionFile;
        private System.Windows.Forms.Button bOpenFile;
        private System.Windows.Forms.Button bNewConnection;
        private System.Windows.Forms.ComboBox cDeltaBinaryPackedEncoding;
        private System.Windows.Forms.Label lDeltaBinaryPackedEncoding;
        private System.Windows.Forms.ComboBox cDictionaryEncoding;
        private System.Windows.Forms.Label lDictionaryEncoding;
        private System.Windows.Forms.NumericUpDown numRowGroupSize;
        private System.Windows.Forms.ComboBox cOutputSplitTriggerVariable;
        private System.Windows.Forms.Label lOutputSplitTriggerMode;
        private System.Windows.Forms.ComboBox cbDestinationType;
        private System.Windows.Forms.Label lSchemaComponentType;
        private System.Windows.Forms.Label lVariable2;
        private System.Windows.Forms.ComboBox cbVariable;
        private System.Windows.Forms.Button bHelpSchema;
        private System.Windows.Forms.ComboBox cbCompressionMethod;
        private System.Windows.Forms.Label lblVariable;
        private System.Windows.Forms.ComboBox cbCompressionLevel;
        private System.Windows.Forms.Label lCompressionMethod;
        private System.Windows.Forms.Label lCompressionLevel;
        private CheckedComboBox cbEncoding;

        /// <summary>
        /// Holds the value of GetSchemaAndEncodingString from the last load or successful save.
        /// PageState_Save compares against it so SetupMetadata runs only after a change.
        /// </summary>
        string initialSchemaString = string.Empty;

        /// <summary>
        /// Names of String-typed variables, filled by PopulateVariables. A variable whose name is
        /// not in this list disables cDictionaryEncoding and resets it to index 0.
        /// </summary>
        String[] variables;

        /// <summary>
        /// Used only by ValidatePageInternal to check the schema text; other schema work calls
        /// static ParquetFileHelper members.
        /// </summary>
        ParquetFileHelper parquetFileHelper = new ParquetFileHelper(null);

        /// <summary>
        /// Item texts of cbEncoding. PageState_Save finds them with Contains on the combined text,
        /// and neither text contains the other, so each flag is detected on its own.
        /// </summary>
        internal static class Consts
        {
            public const string DictionaryEncoding = "Dictionary";
            public const string DeltaBinaryPackedEncoding = "Delta-Binary";
        }

        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// The enum-bound combos are filled here, before any LoadData, so that LoadData can select
        /// items by enum value.
        /// </summary>
        public ParquetDestinationGeneralPage()
        {
            InitializeComponent();

            FillDestinationTypeCombo();
            FillCompressionMethodCombo();
            FillCompressionLevelCombo();
            FillOutputSplitMethodCombo();
            FillOutputSplitTriggerModeCombo();

            SavePageState += new SavePageStateEventHandler(PageState_Save);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each property below reads or writes one component custom property through the base page
        /// helpers. The value passed to the getter is used when the property holds no value.
        /// </summary>
        private string ComponentFilePath
        {
            get { return GetPropertyAsString(CustomProperties.SchemaDefinitionFile); }
            set { SetProperty(CustomProperties.SchemaDefinitionFile, value); }
        }

        private DataFileDestination.DataFileDestinationType DestinationType
        {
            get { return (DataFileDestination.DataFileDestinationType)GetPropertyAsInt(CustomProperties.DestinationType, 0); }
            set { SetProperty(CustomProperties.DestinationType, (int)value); }
        }

        /// <summary>
        /// Stores into the ParquetVariable property. It holds the chosen variable name, or empty
        /// when the destination is not a variable.
        /// </summary>
        private string CsvVariable
        {
            get { return GetPropertyAsString(CustomProperties.ParquetVariable); }
            set { SetProperty(CustomProperties.ParquetVariable, value); }
        }

        private ParquetDestination.OutputSplitMethods OutputSplitMethod
        {
            get { return (ParquetDestination.OutputSplitMethods)GetPropertyAsInt(CustomProperties.OutputSplitMethod, 0); }
            set { SetProperty(CustomProperties.OutputSplitMethod, (int)value); }
        }

        private ParquetDestination.OutputSplitTriggerMode OutputSplitTriggerMode
        {
            get { return (ParquetDestination.OutputSplitTriggerMode)GetPropertyAsInt(CustomProperties.OutputSplitTriggerMode, 0); }
            set { SetProperty(CustomProperties.OutputSplitTriggerMode, (int)value); }
        }

        private string OutputSplitTriggerValue
        {
            get { return GetPropertyAsString(CustomProperties.OutputSplitTriggerValue); }
            set { SetProperty(CustomProperties.OutputSplitTriggerValue, value); }
        }

        private ParquetDestination.CompressionMethod CompressionMethod
        {
            // Falls back to enum value 1 when unset, while the other enum properties here fall
            // back to 0.
            get { return (ParquetDestination.CompressionMethod)GetPropertyAsInt(CustomProperties.CompressionMethod, 1); }
            set { SetProperty(CustomProperties.CompressionMethod, (int)value); }
        }

        private CompressionLevel CompressionLevel
        {
            get { return (CompressionLevel)GetPropertyAsInt(CustomProperties.CompressionLevel, 0); }
            set { SetProperty(CustomProperties.CompressionLevel, (int)value); }
        }

        private bool DictionaryEncoding
        {
            get { return GetPropertyAsBool(CustomProperties.DictionaryEncoding, true); }
            set { SetProperty(CustomProperties.DictionaryEncoding, value); }
        }

        private bool DeltaBinaryPackedEncoding
        {
            get { return GetPropertyAsBool(CustomProperties.DeltaBinaryPackedEncoding, true); }
            set { SetProperty(CustomProperties.DeltaBinaryPackedEncoding, value); }
        }

        #endregion

        #region Page Initialization

        /// <summary>
        /// Builds a one-column layout with pCommon (settings) above pFile (schema editor) and wires
        /// inline handlers. Generate schema loads a file's schema into the editor. When
        /// cDeltaBinaryPackedEncoding is at index 0, it also copies the file's row group size if
        /// that is at most int.MaxValue. The variable combo handles its empty and new entries. The
        /// compression method combo sets the level to NoCompression or Optimal for NoCompression
        /// and Snappy, and raises a NoCompression level to Optimal for other methods.
        /// numRowGroupSize and cOutputSplitTriggerVariable share one position and are shown in
        /// turn.
        /// </summary>
        private void InitializeComponent()
        {
            tlDestination = new System.Windows.Forms.TableLayoutPanel();
            lSchemaDefinitionFile = new System.Windows.Forms.Label();
            bOpenFile = new System.Windows.Forms.Button();
            pFile = new System.Windows.Forms.Panel();
            cDeltaBinaryPackedEncoding = new System.Windows.Forms.ComboBox();
            lDeltaBinaryPackedEncoding = new System.Windows.Forms.Label();
            cDictionaryEncoding = new System.Windows.Forms.ComboBox();
            lDictionaryEncoding = new System.Windows.Forms.Label();
            numRowGroupSize = new System.Windows.Forms.NumericUpDown();
            cOutputSplitTriggerVariable = new System.Windows.Forms.ComboBox();
            lOutputSplitTriggerMode = new System.Windows.Forms.Label();
            ebSchemaDefinition = new EditBox();
            lSchema = new System.Windows.Forms.Label();
            bHelpSchema = new System.Windows.Forms.Button();
            pCommon = new System.Windows.Forms.Panel();
            lDestination = new System.Windows.Forms.Label();
            bNewConnection = new System.Windows.Forms.Button();
            cbConnection = new System.Windows.Forms.ComboBox();
            cbDestinationType = new System.Windows.Forms.ComboBox();
            lSchemaComponentType = new System.Windows.Forms.Label();
            lVariable2 = new System.Windows.Forms.Label();
            cbVariable = new System.Windows.Forms.ComboBox();
            cbCompressionMethod = new System.Windows.Forms.ComboBox();
            lblVariable = new System.Windows.Forms.Label();
            cbCompressionLevel = new System.Windows.Forms.ComboBox();
            lCompressionMethod = new System.Windows.Forms.Label();
            lCompressionLevel = new System.Windows.Forms.Label();
            cbEncoding = new CheckedComboBox();
            tlDestination.SuspendLayout();
            pFile.SuspendLayout();
            ((ISupportInitialize)numRowGroupSize).BeginInit();
            pCommon.SuspendLayout();
            SuspendLayout();

            //
            // tlDestination
            //
            this.tlDestination.ColumnCount = 1;
            this.tlDestination.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlDestination.Controls.Add(this.pCommon, 0, 0);
            this.tlDestination.Controls.Add(this.pFile, 0, 1);
            this.tlDestination.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlDestination.Location = new System.Drawing.Point(0, 0);
            this.tlDestination.Margin = new System.Windows.Forms.Padding(0);
            this.tlDestination.MinimumSize = new System.Drawing.Size(300, 340);
            this.tlDestination.Name = "tlDestination";
            this.tlDestination.RowCount = 2;
            this.tlDestination.RowStyles.Add(new RowStyle());
            this.tlDestination.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tlDestination.Size = new System.Drawing.Size(440, 340);
            this.tlDestination.TabIndex = 1;
            //
            // lSchemaDefinitionFile
            //
            this.lSchemaDefinitionFile.Location = new System.Drawing.Point(3, 51);
            this.lSchemaDefinitionFile.Name = "lSchemaDefinitionFile";
            this.lSchemaDefinitionFile.Size = new System.Drawing.Size(65, 13);
            this.lSchemaDefinitionFile.TabIndex = 11;
            this.lSchemaDefinitionFile.Text = "From file:";
            // 
            // bOpenFile
            //
            this.bOpenFile.Location = new System.Drawing.Point(68, 47);
            this.bOpenFile.Name = "bOpenFile";
            this.bOpenFile.Size = new System.Drawing.Size(93, 19);
            this.bOpenFile.TabIndex = 12;
            this.bOpenFile.Text = "Generate schema";
            this.bOpenFile.UseVisualStyleBackColor = true;
            this.bOpenFile.Click += async delegate
            {
                try
                {
                    OpenFileDialog ofd1 = new OpenFileDialog();
                    ofd1.Filter = Res.ParquetSource.FileExtensions;

                    if (ofd1.ShowDialog() == DialogResult.OK)
                    {
                        var output = await ParquetFileHelper.ExtractSchemaFromFile(ofd1.FileName);

                        if (!string.IsNullOrEmpty(output.Errors))
                        {
                            MessageBox.Show(output.Errors, Res.ParquetDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            ebSchemaDefinition.Text = output.Schema;
                        }

                        if (cDeltaBinaryPackedEncoding.SelectedIndex == 0)
                        {
                            long rowGroupSize = await ParquetFileHelper.ExtractRowGroupSizeFromFile(ofd1.FileName);

                            // Override output split trigger value as Parquet file Row Group size is known
                            if (rowGroupSize <= numRowGroupSize.Maximum)
                            {
                                numRowGroupSize.Value = rowGroupSize;
                            }
                        }
                    }

                    FireValidationChangedEvent();
                }
                catch (Exception exc)
                {
                    DisplayErrorMessage(exc);
                }
            };
            //
            // pFile
            //
            this.pFile.Controls.Add(this.ebSchemaDefinition);
            this.pFile.Controls.Add(this.lSchema);
            this.pFile.Controls.Add(this.bHelpSchema);
            this.pFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pFile.Location = new System.Drawing.Point(0, 0);
            this.pFile.Margin = new System.Windows.Forms.Padding(0);
            this.pFile.Name = "pFile";
            this.pFile.Size = new System.Drawing.Size(440, 257);
            this.pFile.TabIndex = 25;
            //
            // cDictionaryEncoding
            //
            cDictionaryEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cDictionaryEncoding.FormattingEnabled = true;
            cDictionaryEncoding.Location = new System.Drawing.Point(69, 115);
            cDictionaryEncoding.Name = "cDictionaryEncoding";
            cDictionaryEncoding.Size = new System.Drawing.Size(76, 21);
            cDictionaryEncoding.TabIndex = 20;
            //
            // lDictionaryEncoding
            //
            this.lDictionaryEncoding.Location = new System.Drawing.Point(3, 118);
            this.lDictionaryEncoding.Name = "lDictionaryEncoding";
            this.lDictionaryEncoding.Size = new System.Drawing.Size(65, 19);
            this.lDictionaryEncoding.TabIndex = 19;
            this.lDictionaryEncoding.Text = "Dictionary:";
            //
            // cDeltaBinaryPackedEncoding
            //
            cDeltaBinaryPackedEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cDeltaBinaryPackedEncoding.FormattingEnabled = true;
            cDeltaBinaryPackedEncoding.Location = new System.Drawing.Point(170, 115);
            cDeltaBinaryPackedEncoding.Name = "cDeltaBinaryPackedEncoding";
            cDeltaBinaryPackedEncoding.Size = new System.Drawing.Size(120, 21);
            cDeltaBinaryPackedEncoding.TabIndex = 22;
            cDeltaBinaryPackedEncoding.SelectedIndexChanged += new System.EventHandler(cDeltaBinaryPackedEncoding_Changed);
            //
            // lDeltaBinaryPackedEncoding
            //
            this.lDeltaBinaryPackedEncoding.Location = new System.Drawing.Point(150, 118);
            this.lDeltaBinaryPackedEncoding.Name = "lDeltaBinaryPackedEncoding";
            this.lDeltaBinaryPackedEncoding.Size = new System.Drawing.Size(20, 19);
            this.lDeltaBinaryPackedEncoding.TabIndex = 21;
            this.lDeltaBinaryPackedEncoding.Text = "DBP:";
            //
            // numRowGroupSize
            //
            numRowGroupSize.Location = new System.Drawing.Point(301, 115);
            numRowGroupSize.Maximum = int.MaxValue;
            numRowGroupSize.Minimum = 1;
            numRowGroupSize.Name = "numRowGroupSize";
            numRowGroupSize.Size = new System.Drawing.Size(69, 19);
            numRowGroupSize.TabIndex = 23;
            numRowGroupSize.TextAlign = HorizontalAlignment.Right;
            //
            // cOutputSplitTriggerVariable
            //
            cOutputSplitTriggerVariable.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            cOutputSplitTriggerVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cOutputSplitTriggerVariable.FormattingEnabled = true;
            cOutputSplitTriggerVariable.Location = new System.Drawing.Point(301, 115);
            cOutputSplitTriggerVariable.Name = "cOutputSplitTriggerVariable";
            cOutputSplitTriggerVariable.Size = new System.Drawing.Size(137, 21);
            cOutputSplitTriggerVariable.TabIndex = 24;
            cOutputSplitTriggerVariable.SelectedIndexChanged += new EventHandler(cOutputSplitTriggerVariable_SelectedIndexChanged);
            //
            // lOutputSplitTriggerMode
            //
            this.lOutputSplitTriggerMode.Location = new System.Drawing.Point(370, 118);
            this.lOutputSplitTriggerMode.Name = "lOutputSplitTriggerMode";
            this.lOutputSplitTriggerMode.Size = new System.Drawing.Size(25, 19);
            this.lOutputSplitTriggerMode.TabIndex = 23;
            this.lOutputSplitTriggerMode.Text = "MiB";
            //
            // ebSchemaDefinition
            //
            this.ebSchemaDefinition.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ebSchemaDefinition.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ebSchemaDefinition.Format = "application/json";
            this.ebSchemaDefinition.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ebSchemaDefinition.Location = new System.Drawing.Point(69, 0);
            this.ebSchemaDefinition.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.ebSchemaDefinition.MinimumSize = new System.Drawing.Size(100, 100);
            this.ebSchemaDefinition.Name = "ebSchemaDefinition";
            this.ebSchemaDefinition.ShowFormat = false;
            this.ebSchemaDefinition.ShowToolbar = false;
            this.ebSchemaDefinition.ShowLineNumbers = false;
            this.ebSchemaDefinition.Size = new System.Drawing.Size(371, 255);
            this.ebSchemaDefinition.TabIndex = 28;
            //
            // lSchema
            //
            this.lSchema.Location = new System.Drawing.Point(3, 2);
            this.lSchema.Name = "lSchema";
            this.lSchema.AutoSize = true;
            this.lSchema.Size = new System.Drawing.Size(45, 26);
            this.lSchema.TabIndex = 26;
            this.lSchema.Text = "Avro\r\nschema:";
            //
            // bHelpSchema
            //
            this.bHelpSchema.FlatAppearance.BorderSize = 0;
            this.bHelpSchema.FlatStyle = FlatStyle.Flat;
            this.bHelpSchema.BackgroundImage = Properties.Resources.help;
            this.bHelpSchema.BackgroundImageLayout = ImageLayout.Zoom;
            this.bHelpSchema.Location = new System.Drawing.Point(47, 2);
            this.bHelpSchema.Name = "bHelpSchema";
            this.bHelpSchema.Size = new System.Drawing.Size(13, 13);
            this.bHelpSchema.TabIndex = 27;
            this.bHelpSchema.UseVisualStyleBackColor = true;
            this.bHelpSchema.Click += delegate { DocUtils.DisplayDocumentation("https://docs.vendor.example/data-flow-connectors/wiki/Parquet-Destination#avro-schema"); };

            ToolTip tip1 = new ToolTip();
            tip1.SetToolTip(this.bHelpSchema, "Show Microsoft Learn documentation of Avro schema");
            //
            // pCommon
            //
            this.pCommon.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.pCommon.Controls.Add(this.cbDestinationType);
            this.pCommon.Controls.Add(this.lSchemaComponentType);
            this.pCommon.Controls.Add(this.lDestination);
            this.pCommon.Controls.Add(this.bNewConnection);
            this.pCommon.Controls.Add(this.cbConnection);
            this.pCommon.Controls.Add(this.lVariable2);
            this.pCommon.Controls.Add(this.cbVariable);
            this.pCommon.Controls.Add(this.lSchemaDefinitionFile);
            this.pCommon.Controls.Add(this.bOpenFile);
            this.pCommon.Controls.Add(this.lOutputSplitTriggerMode);
            this.pCommon.Controls.Add(this.numRowGroupSize);
            this.pCommon.Controls.Add(this.cOutputSplitTriggerVariable);
            this.pCommon.Controls.Add(this.lDictionaryEncoding);
            this.pCommon.Controls.Add(this.cDictionaryEncoding);
            this.pCommon.Controls.Add(this.lDeltaBinaryPackedEncoding);
            this.pCommon.Controls.Add(this.cDeltaBinaryPackedEncoding);
            this.pCommon.Controls.Add(this.lblVariable);
            this.pCommon.Controls.Add(this.cbCompressionMethod);
            this.pCommon.Controls.Add(this.lCompressionMethod);
            this.pCommon.Controls.Add(this.cbCompressionLevel);
            this.pCommon.Controls.Add(this.lCompressionLevel);
            this.pCommon.Controls.Add(this.cbEncoding);
            this.pCommon.Location = new System.Drawing.Point(0, 0);
            this.pCommon.Margin = new System.Windows.Forms.Padding(0);
            this.pCommon.Name = "pCommon";
            this.pCommon.Size = new System.Drawing.Size(440, 136);
            this.pCommon.TabIndex = 2;
            //
            // lDestination
            //
            this.lDestination.Location = new System.Drawing.Point(3, 30);
            this.lDestination.Name = "lDestination";
            this.lDestination.Size = new System.Drawing.Size(65, 13);
            this.lDestination.TabIndex = 5;
            this.lDestination.Text = "Connection:";
            //
            // bNewConnection
            //
            this.bNewConnection.Location = new System.Drawing.Point(300, 26);
            this.bNewConnection.Name = "bNewConnection";
            this.bNewConnection.Size = new System.Drawing.Size(70, 19);
            this.bNewConnection.TabIndex = 7;
            this.bNewConnection.Text = "New...";
            this.bNewConnection.UseVisualStyleBackColor = true;
            this.bNewConnection.Click += new EventHandler(bNewConnection_Click);
            //
            // cbConnection
            //
            cbConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbConnection.FormattingEnabled = true;
            cbConnection.Location = new System.Drawing.Point(69, 27);
            cbConnection.Name = "CbConnection";
            cbConnection.Size = new System.Drawing.Size(221, 21);
            cbConnection.TabIndex = 6;
            cbConnection.SelectedIndexChanged += new System.EventHandler(cbConnection_SelectedIndexChanged);
            //
            // lDestinationType
            //
            lSchemaComponentType.AutoSize = true;
            lSchemaComponentType.Location = new System.Drawing.Point(3, 8);
            lSchemaComponentType.Name = "lComponentType";
            lSchemaComponentType.Size = new System.Drawing.Size(65, 13);
            lSchemaComponentType.TabIndex = 3;
            lSchemaComponentType.Text = "Destination:";
            //
            // cbDestinationType
            //
            cbDestinationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbDestinationType.FormattingEnabled = true;
            cbDestinationType.Location = new System.Drawing.Point(69, 5);
            cbDestinationType.Name = "cbDestinationType";
            cbDestinationType.Size = new System.Drawing.Size(91, 21);
            cbDestinationType.TabIndex = 4;
            cbDestinationType.SelectedIndexChanged += new System.EventHandler(cbDestinationType_SelectedIndexChanged);
            //
            // lVariable2
            //
            lVariable2.AutoSize = true;
            lVariable2.Location = new System.Drawing.Point(3, 30);
            lVariable2.Name = "lVariable2";
            lVariable2.Size = new System.Drawing.Size(49, 13);
            lVariable2.TabIndex = 8;
            lVariable2.Text = "Variable:";
            lVariable2.Visible = false;
            //
            // cbVariable
            //
            cbVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbVariable.FormattingEnabled = true;
            cbVariable.Location = new System.Drawing.Point(69, 27);
            cbVariable.Name = "cbVariable";
            cbVariable.Size = new System.Drawing.Size(221, 21);
            cbVariable.TabIndex = 9;
            cbVariable.SelectedIndexChanged += delegate
            {
                if (cbVariable.SelectedIndex != -1)
                {
                    string selectedValue = cbVariable.Text;

                    if (selectedValue == Res.Common.NEW_VARIABLE)
                    {
                        IDtsVariableService variableService = ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                        Microsoft.SqlServer.Dts.Runtime.Variable newVariable = variableService.PromptAndCreateVariable(this, null, "Variable", "User", typeof(object));

                        if (newVariable != null)
                        {
                            PopulateVariables();
                            cbVariable.SelectedItem = newVariable.QualifiedName;
                        }
                        else
                        {
                            // Reset selection
                            cbVariable.SelectedIndex = -1;

                            CsvVariable = string.Empty;
                            OnVariableChanged(DataFileDestination.DataFileDestinationType.Variable, string.Empty);

                            cDictionaryEncoding.SelectedIndex = 0;
                            FireValidationChangedEvent();
                        }
                    }
                    else if (selectedValue == Res.Common.EmptyVariable)
                    {
                        // Reset selection
                        cbVariable.SelectedIndex = -1;

                        CsvVariable = string.Empty;
                        OnVariableChanged(DataFileDestination.DataFileDestinationType.Variable, string.Empty);

                        cDictionaryEncoding.SelectedIndex = 0;
                        FireValidationChangedEvent();
                    }
                    else if (CsvVariable != selectedValue)
                    {
                        CsvVariable = selectedValue;
                        OnVariableChanged(DataFileDestination.DataFileDestinationType.Variable, selectedValue);

                        if (Array.IndexOf(variables, selectedValue) < 0)
                        {
                            cDictionaryEncoding.SelectedIndex = 0;
                        }

                        FireValidationChangedEvent();
                    }
                }
            };
            //
            // lblVariable
            //
            lblVariable.Location = new System.Drawing.Point(3, 73);
            lblVariable.Name = "lblVariable";
            lblVariable.Size = new System.Drawing.Size(65, 19);
            lblVariable.TabIndex = 13;
            lblVariable.Text = "Compression:";
            //
            // CbCompressionMethod
            //
            cbCompressionMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbCompressionMethod.FormattingEnabled = true;
            cbCompressionMethod.Location = new System.Drawing.Point(69, 70);
            cbCompressionMethod.Name = "cbCompressionMethod";
            cbCompressionMethod.Size = new System.Drawing.Size(91, 21);
            cbCompressionMethod.TabIndex = 14;
            cbCompressionMethod.SelectedIndexChanged += delegate
            {
                ParquetDestination.CompressionMethod newCompressionMethod = (ParquetDestination.CompressionMethod)cbCompressionMethod.SelectedItem;

                if (ComponentMetadata != null && newCompressionMethod != CompressionMethod)
                {
                    CompressionMethod = newCompressionMethod;

                    if (newCompressionMethod == ParquetDestination.CompressionMethod.NoCompression)
                    {
                        // Change Compression Level
                        cbCompressionLevel.SelectedItem = CompressionLevel.NoCompression;
                    }
                    else if (newCompressionMethod == ParquetDestination.CompressionMethod.Snappy)
                    {
                        // Change Compression Level
                        cbCompressionLevel.SelectedItem = CompressionLevel.Optimal;
                    }
                    else
                    {
                        if ((CompressionLevel)cbCompressionLevel.SelectedItem == CompressionLevel.NoCompression)
                        {
                            cbCompressionLevel.SelectedItem = CompressionLevel.Optimal;
                        }
                    }

                    OnCompressionMethodChanged(newCompressionMethod);
                }
            };
            //
            // lCompressionMethod
            //
            lCompressionMethod.Location = new System.Drawing.Point(167, 73);
            lCompressionMethod.Name = "lCompressionMethod";
            lCompressionMethod.Size = new System.Drawing.Size(33, 13);
            lCompressionMethod.TabIndex = 15;
            lCompressionMethod.Text = "Level:";
            //
            // cbCompressionLevel
            //
            cbCompressionLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbCompressionLevel.FormattingEnabled = true;
            cbCompressionLevel.Location = new System.Drawing.Point(200, 70);
            cbCompressionLevel.Name = "cbCompressionLevel";
            cbCompressionLevel.Size = new System.Drawing.Size(90, 21);
            cbCompressionLevel.TabIndex = 16;
            //
            // lCompressionLevel
            //
            lCompressionLevel.Location = new System.Drawing.Point(3, 95);
            lCompressionLevel.Name = "lCompressionLevel";
            lCompressionLevel.Size = new System.Drawing.Size(50, 19);
            lCompressionLevel.TabIndex = 17;
            lCompressionLevel.Text = "Option:";
            //
            // cbEncoding
            //
            cbEncoding.CheckOnClick = true;
            cbEncoding.DrawMode = DrawMode.OwnerDrawVariable;
            cbEncoding.DropDownHeight = 1;
            cbEncoding.FormattingEnabled = true;
            cbEncoding.IntegralHeight = false;
            cbEncoding.Location = new System.Drawing.Point(69, 92);
            cbEncoding.Name = "CbEncoding";
            cbEncoding.Size = new System.Drawing.Size(221, 22);
            cbEncoding.TabIndex = 18;
            cbEncoding.ValueSeparator = ", ";
            cbEncoding.Items.Add(Consts.DictionaryEncoding);
            cbEncoding.Items.Add(Consts.DeltaBinaryPackedEncoding);

            // 
            // ParquetDestinationGeneralPage
            // 
            Controls.Add(tlDestination);
            this.MinimumSize = new System.Drawing.Size(440, 340);
            this.Name = "ParquetDestinationGeneralPage";
            this.Size = new System.Drawing.Size(440, 340);

            tlDestination.ResumeLayout(false);
            pFile.ResumeLayout(false);
            ((ISupportInitialize)numRowGroupSize).EndInit();

            pCommon.ResumeLayout(false);

            ResumeLayout(false);
        }

        /// <summary>
        /// Expects the hosting form to be a BaseComponentForm, because its PrevWinHandle is read
        /// through an 'as' cast.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Avoid irregular appearance before CheckedComboBox get drop down handle
            cbEncoding.PrevWinHandle = (ParentForm as BaseComponentForm).PrevWinHandle;
        }

        #endregion

        #region Event Handling

        private void cbConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selectedValue = cbConnection.Text;
            // Setting the same item again, as LoadData does, stores nothing and raises no
            // validation.
            if (selectedValue == Connection)
            {
                return;
            }

            Connection = selectedValue;
            FireValidationChangedEvent();
        }

        private void bNewConnection_Click(object sender, EventArgs e)
        {
            // Opens the base dialog for a FILE connection manager; null means the user cancelled
            // and the page stays as it is.
            Microsoft.SqlServer.Dts.Runtime.ConnectionManager newConnection = NewConnection("FILE");
            if (newConnection != null)
            {
                FillConnections();
                // Selecting the new name fires cbConnection_SelectedIndexChanged, which stores the
                // Connection property.
                cbConnection.SelectedItem = newConnection.Name;
            }
        }

        /// <summary>
        /// Copies every control into its property in a fixed order. On any exception it returns
        /// false, shows the page again and reports the error, so the host does not close with a
        /// partial save.
        /// </summary>
        bool PageState_Save(object sender, EventArgs e)
        {
            bool res = true;

            using (WaitCursor wc = new WaitCursor())
            {
                try
                {
                    // Only CRLF pairs are removed; for example "{\r\n \"a\":1}" is stored as "{
                    // \"a\":1}". Lone line feeds stay.
                    ComponentFilePath = ebSchemaDefinition.Text.Replace("\r\n", "");

                    DestinationType = (DataFileDestination.DataFileDestinationType)cbDestinationType.SelectedItem;
                    // The variable name is kept only for the Variable type, so a file destination
                    // stores an empty variable.
                    CsvVariable = DestinationType == DataFileDestination.DataFileDestinationType.Variable ? cbVariable.Text : string.Empty;

                    CompressionMethod = (ParquetDestination.CompressionMethod)cbCompressionMethod.SelectedItem;
                    CompressionLevel = (CompressionLevel)cbCompressionLevel.SelectedItem;

                    // Both flags come from the display text. "Dictionary, Delta-Binary" sets both
                    // true, and empty text sets both false.
                    DictionaryEncoding = cbEncoding.Text.Contains(Consts.DictionaryEncoding);
                    DeltaBinaryPackedEncoding = cbEncoding.Text.Contains(Consts.DeltaBinaryPackedEncoding);

                    // The selected index is cast straight to the enum, so the combo order must
                    // match the enum's numeric order starting at zero. LoadData reverses the same
                    // mapping.
                    OutputSplitMethod = (ParquetDestination.OutputSplitMethods)cDictionaryEncoding.SelectedIndex;
                    OutputSplitTriggerMode = (ParquetDestination.OutputSplitTriggerMode)cDeltaBinaryPackedEncoding.SelectedIndex;

                    // Column mode stores the column name. The other modes store the number as
                    // invariant text, so 5000 becomes "5000".
                    if (OutputSplitTriggerMode == ParquetDestination.OutputSplitTriggerMode.Column)
                    {
                        OutputSplitTriggerValue = cOutputSplitTriggerVariable.Text;
                    }
                    else
                    {
                        // The cast cannot overflow because numRowGroupSize.Maximum is
                        // int.MaxValue.
                        OutputSplitTriggerValue = ((int)numRowGroupSize.Value).ToString(CultureInfo.InvariantCulture);
                    }

                    string schemaAndEncodingString = GetSchemaAndEncodingString();
                    if (schemaAndEncodingString != initialSchemaString)
                    {
                        // Update metadata
                        SetupMetadata(false);

                        // Resetting the baseline means a second save without edits does not
                        // rebuild metadata again.
                        initialSchemaString = schemaAndEncodingString;
                    }
                }
                catch (Exception exc)
                {
                    res = false;

                    ShowPage();
                    DisplayErrorMessage(exc);
                }
            }

            return res;
        }

        #endregion

        #region Base Override

        /// <summary>
        /// Runs three checks in order: the destination is chosen, then the split column, then the
        /// schema. The first failure returns Error with its message.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string message)
        {
            message = string.Empty;

            if ((DataFileDestination.DataFileDestinationType)cbDestinationType.SelectedItem == DataFileDestination.DataFileDestinationType.Variable)
            {
                if (cbVariable.SelectedIndex == -1)
                {
                    message = Res.ParquetDestination.DestinationVariableNotSelected;
                    return PageValidationStatus.Error;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(cbConnection.Text))
                {
                    message = Res.Common.ConnectionNotSpecified;
                    return PageValidationStatus.Error;
                }
            }

            // Index 2 of cDeltaBinaryPackedEncoding needs a column picked in
            // cOutputSplitTriggerVariable.
            if (cDeltaBinaryPackedEncoding.SelectedIndex == 2)
            {
                if (cOutputSplitTriggerVariable.SelectedIndex < 0)
                {
                    message = Res.ParquetDestination.OutputSplitColumnNotSelected;
                    return PageValidationStatus.Error;
                }
            }

            // IsSchemaValid writes the message returned to the caller, replacing the empty
            // default.
            if (!parquetFileHelper.IsSchemaValid(ebSchemaDefinition.Text, out message))
            {
                return PageValidationStatus.Error;
            }

            return PageValidationStatus.Success;
        }

        /// <summary>
        /// Does nothing while the parent form is hidden. Each SelectedItem assignment below fires a
        /// change handler, but the handlers compare against the stored property first and return
        /// early, so loading writes nothing back.
        /// </summary>
        protected override void LoadData()
        {
            if (!ParentForm.Visible) return;

            try
            {
                // Fill data
                FillConnections();

                DataFileDestination.DataFileDestinationType currentDestinationType = DestinationType;
                string selectedVariable = CsvVariable;

                cbDestinationType.SelectedItem = currentDestinationType;
                // This must come before OnVariableChanged because, for the Variable type, it fills
                // variables, which OnVariableChanged searches.
                OnDestinationTypeChanged(currentDestinationType);
                OnVariableChanged(currentDestinationType, selectedVariable);
                if (currentDestinationType == DataFileDestination.DataFileDestinationType.FlatFile)
                {
                    cbConnection.SelectedItem = Connection;
                }
                else
                {
                    cbVariable.SelectedItem = selectedVariable;
                }

                ParquetDestination.CompressionMethod compressionMethod = CompressionMethod;

                cbCompressionMethod.SelectedItem = compressionMethod;
                OnCompressionMethodChanged(compressionMethod);

                cbCompressionLevel.SelectedItem = CompressionLevel;

                bool dictionary = DictionaryEncoding;
                bool deltaBinaryPacked = DeltaBinaryPackedEncoding;

                // Rebuilds the combined text from the two flags using ValueSeparator. With both
                // flags false the text is left as it is.
                if (dictionary && deltaBinaryPacked)
                {
                    cbEncoding.Text = Consts.DictionaryEncoding + cbEncoding.ValueSeparator + Consts.DeltaBinaryPackedEncoding;
                }
                else if (dictionary)
                {
                    cbEncoding.Text = Consts.DictionaryEncoding;
                }
                else if (deltaBinaryPacked)
                {
                    cbEncoding.Text = Consts.DeltaBinaryPackedEncoding;
                }

                cDictionaryEncoding.SelectedIndex = (int)OutputSplitMethod;

                ParquetDestination.OutputSplitTriggerMode outputSplitTriggerMode = OutputSplitTriggerMode;

                cDeltaBinaryPackedEncoding.SelectedIndex = (int)outputSplitTriggerMode;
                OnOutputSplitTriggerModeChanged(outputSplitTriggerMode);

                // The column list must exist before the saved column is selected; otherwise
                // SelectedItem finds no match.
                PopulateOutputTriggerSplitVariables();

                if (outputSplitTriggerMode == ParquetDestination.OutputSplitTriggerMode.Column)
                {
                    string outputSplitTriggerValue = OutputSplitTriggerValue;
                    if (!string.IsNullOrWhiteSpace(outputSplitTriggerValue))
                    {
                        cOutputSplitTriggerVariable.SelectedItem = outputSplitTriggerValue;
                    }
                }
                else
                {
                    // Out-of-range numbers are clamped, so "0" becomes 1. Text that does not parse
                    // leaves the control's current value.
                    if (int.TryParse(OutputSplitTriggerValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
                    {
                        numRowGroupSize.Value = Math.Max(numRowGroupSize.Minimum, Math.Min(numRowGroupSize.Maximum, value));
                    }
                }

                ebSchemaDefinition.Text = ParquetFileHelper.GetSchema(ComponentFilePath);

                // Recorded after the schema is shown, so an unchanged page does not make
                // PageState_Save rebuild metadata.
                initialSchemaString = GetSchemaAndEncodingString();

                base.LoadData();

                FireValidationChangedEvent();
            }
            catch (Exception exc)
            {
                DisplayErrorMessage(exc);
            }
        }

        /// <summary>
        /// The comparison key is only the stored schema property. Encoding or split changes alone
        /// do not make PageState_Save call SetupMetadata.
        /// </summary>
        private string GetSchemaAndEncodingString()
        {
            return ComponentFilePath;
        }
        #endregion

        #region Functions

        void FillConnections()
        {
            cbConnection.Items.Clear();
            cbConnection.Items.AddRange(GetConnections("FILE"));
        }

        void FillDestinationTypeCombo()
        {
            cbDestinationType.Items.Clear();
            // Binding to the enum array makes SelectedItem an enum value, which save and load cast
            // directly.
            cbDestinationType.DataSource = Enum.GetValues(typeof(DataFileDestination.DataFileDestinationType));
        }

        void FillCompressionMethodCombo()
        {
            cbCompressionMethod.Items.Clear();
            cbCompressionMethod.DataSource = Enum.GetValues(typeof(ParquetDestination.CompressionMethod));
        }

        void FillCompressionLevelCombo()
        {
            cbCompressionLevel.Items.Clear();
            cbCompressionLevel.DataSource = Enum.GetValues(typeof(CompressionLevel));
        }

        void FillOutputSplitMethodCombo()
        {
            cDictionaryEncoding.Items.Clear();
            // Unlike the DataSource-bound combos, this one is read and written by SelectedIndex.
            cDictionaryEncoding.BindEnumToCombobox<ParquetDestination.OutputSplitMethods>();
        }

        void FillOutputSplitTriggerModeCombo()
        {
            cDeltaBinaryPackedEncoding.Items.Clear();
            cDeltaBinaryPackedEncoding.BindEnumToCombobox<ParquetDestination.OutputSplitTriggerMode>();
        }

        /// <summary>
        /// Lists the virtual input column names of input 0 when it is attached. Otherwise the list
        /// stays empty, and column mode cannot pass validation.
        /// </summary>
        void PopulateOutputTriggerSplitVariables()
        {
            this.cOutputSplitTriggerVariable.Items.Clear();

            var inputForTransaction = GetInputByIndex(0);
            if (inputForTransaction != null && inputForTransaction.IsAttached)
            {
                var DTSVirtualInput = inputForTransaction.GetVirtualInput();
                foreach (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSVirtualInputColumn100 column in DTSVirtualInput.VirtualInputColumnCollection)
                {
                    this.cOutputSplitTriggerVariable.Items.Add(column.Name);
                }
            }
        }

        /// <summary>
        /// The combo shows Object and String variables after two entries, empty and new, that the
        /// cbVariable handler treats specially. Only String variables go into variables.
        /// </summary>
        void PopulateVariables()
        {
            string[] onlyVariables = GetVariables(false, new List<TypeCode> { TypeCode.Object, TypeCode.String });
            variables = GetVariables(false, new List<TypeCode> { TypeCode.String });

            cbVariable.Items.Clear();
            cbVariable.Items.Add(Res.Common.EmptyVariable);
            cbVariable.Items.Add(Res.Common.NEW_VARIABLE);
            cbVariable.Items.AddRange(onlyVariables);
        }

        /// <summary>
        /// The connection controls and the variable controls sit at the same position, so exactly
        /// one set is visible.
        /// </summary>
        void OnDestinationTypeChanged(DataFileDestination.DataFileDestinationType newValue)
        {
            bool isFileDestination = newValue == DataFileDestination.DataFileDestinationType.FlatFile;
            lDestination.Visible = isFileDestination;
            cbConnection.Visible = isFileDestination;
            bNewConnection.Visible = isFileDestination;
            lVariable2.Visible = !isFileDestination;
            cbVariable.Visible = !isFileDestination;

            if (newValue == DataFileDestination.DataFileDestinationType.Variable)
            {
                PopulateVariables();
            }
        }

        void OnCompressionMethodChanged(ParquetDestination.CompressionMethod newValue)
        {
            // The level can be chosen only when the method is neither NoCompression nor Snappy;
            // the compression method handler sets the level for those two.
            cbCompressionLevel.Enabled = newValue != ParquetDestination.CompressionMethod.NoCompression && newValue != ParquetDestination.CompressionMethod.Snappy;
        }
        
        /// <summary>
        /// cDictionaryEncoding is enabled for a file destination, or for a variable listed in
        /// variables. An Object-typed or empty variable disables it.
        /// </summary>
        void OnVariableChanged(DataFileDestination.DataFileDestinationType destinationType, string variableValue)
        {
            if (destinationType == DataFileDestination.DataFileDestinationType.FlatFile)
            {
                cDictionaryEncoding.Enabled = true;
            }
            else
            {
                if (Array.IndexOf(variables, variableValue) >= 0)
                {
                    cDictionaryEncoding.Enabled = true;
                }
                else
                {
                    cDictionaryEncoding.Enabled = false;
                }
            }
        }

        /// <summary>
        /// RowsCount shows only the number box. Size adds the MiB label. Any other mode swaps in
        /// the column combo at the same position.
        /// </summary>
        void OnOutputSplitTriggerModeChanged(ParquetDestination.OutputSplitTriggerMode newValue)
        {
            if (newValue == ParquetDestination.OutputSplitTriggerMode.RowsCount)
            {
                lOutputSplitTriggerMode.Visible = false;
                numRowGroupSize.Visible = true;
                cOutputSplitTriggerVariable.Visible = false;
            }
            else if (newValue == ParquetDestination.OutputSplitTriggerMode.Size)
            {
                lOutputSplitTriggerMode.Visible = true;
                numRowGroupSize.Visible = true;
                cOutputSplitTriggerVariable.Visible = false;
            }
            else
            {
                lOutputSplitTriggerMode.Visible = false;
                numRowGroupSize.Visible = false;
                cOutputSplitTriggerVariable.Visible = true;
            }
        }

        protected override bool DoHidePage(out string message)
        {
            message = string.Empty;
            // Hides the page first; SavePage's result decides whether hiding counts as successful.
            Visible = false;

            return SavePage();
        }

        #endregion

        #region UI Event handlers

        private void cbDestinationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedDestinationType = (DataFileDestination.DataFileDestinationType)cbDestinationType.SelectedItem;
            // Acts only when metadata exists and the type differs from the stored one, which also
            // keeps LoadData's selection from writing.
            if (ComponentMetadata != null && selectedDestinationType != DestinationType)
            {
                if (selectedDestinationType == DataFileDestination.DataFileDestinationType.FlatFile)
                {
                    // Clearing the other combo's selection keeps a stale connection or variable
                    // from remaining selected after the type changes.
                    cbVariable.SelectedItem = null;
                }
                else
                {
                    cbConnection.SelectedItem = null;
                }

                DestinationType = selectedDestinationType;

                OnDestinationTypeChanged(selectedDestinationType);
                OnVariableChanged(selectedDestinationType, cbVariable.Text);

                // Switching to FlatFile clears cbVariable, and empty text is never in variables,
                // so cDictionaryEncoding goes back to index 0 here too.
                if (Array.IndexOf(variables, cbVariable.Text) < 0)
                {
                    cDictionaryEncoding.SelectedIndex = 0;
                }

                FireValidationChangedEvent();
            }
        }

        private void cDeltaBinaryPackedEncoding_Changed(object sender, EventArgs e)
        {
            ParquetDestination.OutputSplitTriggerMode selectedTriggerMode = (ParquetDestination.OutputSplitTriggerMode)cDeltaBinaryPackedEncoding.SelectedIndex;
            if (ComponentMetadata != null && selectedTriggerMode != OutputSplitTriggerMode)
            {
                OutputSplitTriggerMode = selectedTriggerMode;

                // Each mode gets a starting value: 5000 for RowsCount and 128 for Size, shown with
                // the MiB label. Column mode refreshes the list and clears the selection so that
                // validation asks for a pick.
                if (selectedTriggerMode == ParquetDestination.OutputSplitTriggerMode.RowsCount)
                {
                    numRowGroupSize.Value = 5000;
                }
                else if (selectedTriggerMode == ParquetDestination.OutputSplitTriggerMode.Size)
                {
                    numRowGroupSize.Value = 128;
                }
                else
                {
                    PopulateOutputTriggerSplitVariables();
                    cOutputSplitTriggerVariable.SelectedIndex = -1;
                }

                OnOutputSplitTriggerModeChanged(selectedTriggerMode);

                FireValidationChangedEvent();
            }
        }

        private void cOutputSplitTriggerVariable_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only column mode keeps the column name; other modes store the number, so a change
            // here must not overwrite it.
            if (OutputSplitTriggerMode != ParquetDestination.OutputSplitTriggerMode.Column)
            {
                return;
            }

            string selectedValue = cOutputSplitTriggerVariable.Text;
            if (selectedValue == OutputSplitTriggerValue)
            {
                return;
            }

            OutputSplitTriggerValue = selectedValue;
            FireValidationChangedEvent();
        }
        #endregion
    }
}
