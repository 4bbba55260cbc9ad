/*
 * Provides the designer page where an Avro source component is set to read from either a file
 * connection or a package variable, and where its JSON schema is edited. LoadData copies the
 * component's SourceType, VariableName and SsisSchema properties and its connection into the
 * controls. The change handlers write the source type, connection and variable back as the user
 * acts. The SavePageState handler writes the final values and calls SetupMetadata only when the
 * key built by CreatePropertyChangedKey differs from the one captured at load. generatedSchema
 * holds the last schema read from a connection's file, so a save can tell whether the user edited
 * it.
 */
using System;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.SqlServer.Dts.Runtime.Design;
namespace WelreRio.SqlServer.SSIS
{
    internal sealed class AvroSourceGeneralPage : BaseDataFlowComponentPage
    {
        private Label schemaLabel;
        private EditBox schemaEditBox;
        private TableLayoutPanel mainLayoutPanel;
        private Panel schemaPanel;
        private ComboBox connectionTypeComboBox;
        private Label connectionNameLabel;
        private MenuButton connectionNameMenuButton;
        private ContextMenuStrip connectionMenuStrip;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Key captured at load and after each metadata rebuild; the save handler compares it with
        /// a fresh key to decide whether SetupMetadata runs.
        /// </summary>
        private string propertyChanged = string.Empty;
        /// <summary>
        /// Used only for IsSchemaValid; the schema extraction calls elsewhere go through the
        /// class's static methods.
        /// </summary>
        private readonly AvroFileHelper avroFileHelper = new AvroFileHelper(null, 0);
        private ComboBox typeOfSourceComboBox;
        private Label label1;
        private Label variableNameLabel;
        private ComboBox variableNameComboBox;
        private Label label2;
        private Button refreshSchemaButton;
        private Button helpButton;
        private Panel topPanel;
        /// <summary>
        /// Last schema extracted by RefreshSchema. The source-type handler resets it to null. On a
        /// File save, editor text equal to this value stores an empty SsisSchema instead of the
        /// text.
        /// </summary>
        private string generatedSchema;
        /// <summary>
        /// Names of the FILE connection managers from the latest PopulateConnectionTypeComboBox
        /// call, used to tell FILE from MULTIFILE when a name is picked.
        /// </summary>
        private string[] fileConnections;
      
        public AvroSourceGeneralPage()
        {
            InitializeComponent();
          
            // Order matters: ConnectionMenuStrip_ItemClicked maps index 0 (single file) to FILE
            // and any other index to MULTIFILE.
            connectionMenuStrip.Items.Add(Res.Connections.SingleFile);
            connectionMenuStrip.Items.Add(Res.Connections.MultipleFiles);
            connectionMenuStrip.ItemClicked += ConnectionMenuStrip_ItemClicked;

            // Binding the data source can raise SelectedIndexChanged;
            // comboBoxFileSourceType_SelectedIndexChanged returns early while ComponentMetadata is
            // null.
            AddTypeOfSource();
            SavePageState += AvroSourceGeneralPage_SavePageState;
        }

        /// <summary>
        /// The connection controls and the variable controls share the same spot in topPanel (y
        /// 26–30), and SetVisibility shows only one set at a time.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.typeOfSourceComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.schemaLabel = new System.Windows.Forms.Label();
            this.schemaEditBox = new WelreRio.SqlServer.SSIS.EditBox();
            this.connectionTypeComboBox = new System.Windows.Forms.ComboBox();
            this.connectionNameLabel = new System.Windows.Forms.Label();
            this.connectionNameMenuButton = new WelreRio.SqlServer.SSIS.MenuButton();
            this.connectionMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.variableNameComboBox = new System.Windows.Forms.ComboBox();
            this.variableNameLabel = new System.Windows.Forms.Label();
            this.refreshSchemaButton = new System.Windows.Forms.Button();
            this.helpButton = new System.Windows.Forms.Button();
            this.mainLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.schemaPanel = new System.Windows.Forms.Panel();
            this.topPanel = new System.Windows.Forms.Panel();
            this.mainLayoutPanel.SuspendLayout();
            this.schemaPanel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // schemaLabel
            // 
            this.schemaLabel.Location = new System.Drawing.Point(3, 2);
            this.schemaLabel.Name = "xsResidualLabel";
            this.schemaLabel.AutoSize = true;
            this.schemaLabel.Size = new System.Drawing.Size(49, 26);
            this.schemaLabel.TabIndex = 13;
            this.schemaLabel.Text = "Schema:";
            // 
            // helpButton
            // 
            this.helpButton.FlatAppearance.BorderSize = 0;
            this.helpButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.helpButton.BackgroundImage = global::WelreRio.SqlServer.SSIS.Properties.Resources.help;
            this.helpButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.helpButton.Location = new System.Drawing.Point(47, 2);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(13, 13);
            this.helpButton.TabIndex = 14;
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new System.EventHandler(this.button2_Click);

            var tt = new ToolTip();
            tt.SetToolTip(this.helpButton, Res.Tooltip.AVRO_SCHEMA);
            
            // 
            // schemaEditBox
            // 
            this.schemaEditBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.schemaEditBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.schemaEditBox.Format = WelreRio.SqlServer.SSIS.EditBox.JsonEditorFormat.Name;
            this.schemaEditBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.schemaEditBox.Location = new System.Drawing.Point(80, -0);
            this.schemaEditBox.Margin = new System.Windows.Forms.Padding(0);
            this.schemaEditBox.MinimumSize = new System.Drawing.Size(200, 100);
            this.schemaEditBox.Name = "schemaEditBox";
            this.schemaEditBox.ReadOnly = false;
            this.schemaEditBox.ShowFormat = false;
            this.schemaEditBox.ShowToolbar = false;
            this.schemaEditBox.ShowLineNumbers = false;
            this.schemaEditBox.Size = new System.Drawing.Size(360, 255);
            this.schemaEditBox.TabIndex = 15;

            //
            // typeOfSourceComboBox
            //
            this.typeOfSourceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.typeOfSourceComboBox.FormattingEnabled = true;
            this.typeOfSourceComboBox.Location = new System.Drawing.Point(80, 5);
            this.typeOfSourceComboBox.Name = "dropdownFileSourceType";
            this.typeOfSourceComboBox.Size = new System.Drawing.Size(80, 21);
            this.typeOfSourceComboBox.TabIndex = 4;
            this.typeOfSourceComboBox.SelectedIndexChanged += new System.EventHandler(this.comboBoxFileSourceType_SelectedIndexChanged);
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Source type:";

            // 
            // variableNameLabel
            // 
            this.variableNameLabel.AutoSize = true;
            this.variableNameLabel.Location = new System.Drawing.Point(3, 30);
            this.variableNameLabel.Name = "variableNameLabel";
            this.variableNameLabel.Size = new System.Drawing.Size(49, 13);
            this.variableNameLabel.TabIndex = 8;
            this.variableNameLabel.Text = "Variable:";
            this.variableNameLabel.Visible = false;
            // 
            // variableNameComboBox
            // 
            this.variableNameComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.variableNameComboBox.FormattingEnabled = true;
            this.variableNameComboBox.Location = new System.Drawing.Point(80, 27);
            this.variableNameComboBox.Name = "dropdownVariableName";
            this.variableNameComboBox.Size = new System.Drawing.Size(210, 21);
            this.variableNameComboBox.TabIndex = 9;
            this.variableNameComboBox.SelectedIndexChanged += new System.EventHandler(this.comboBoxFileVariableName_SelectedIndexChanged);
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(70, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = "Schema:";
            this.label2.Visible = false;
            // 
            // refreshSchemaButton
            // 
            this.refreshSchemaButton.Location = new System.Drawing.Point(79, 47);
            this.refreshSchemaButton.Name = "buttonRefreshSchemaFromFile";
            this.refreshSchemaButton.Size = new System.Drawing.Size(82, 19);
            this.refreshSchemaButton.TabIndex = 11;
            this.refreshSchemaButton.Text = "Refresh Schema";
            this.refreshSchemaButton.UseVisualStyleBackColor = true;
            this.refreshSchemaButton.Click += new System.EventHandler(this.buttonRefreshSchemaFromFile_Click);
            //
            // connectionTypeComboBox
            //
            this.connectionTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.connectionTypeComboBox.FormattingEnabled = true;
            this.connectionTypeComboBox.Location = new System.Drawing.Point(80, 27);
            this.connectionTypeComboBox.Name = "connectionTypeComboBox";
            this.connectionTypeComboBox.Size = new System.Drawing.Size(210, 21);
            this.connectionTypeComboBox.TabIndex = 6;
            this.connectionTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.connectionComboBox_SelectedIndexChanged);
            // 
            // connectionNameLabel
            // 
            this.connectionNameLabel.AutoSize = true;
            this.connectionNameLabel.Location = new System.Drawing.Point(3, 30);
            this.connectionNameLabel.Name = "connectionNameLabel";
            this.connectionNameLabel.Size = new System.Drawing.Size(70, 13);
            this.connectionNameLabel.TabIndex = 5;
            this.connectionNameLabel.Text = Res.Common.CONNECTION_NAME_LABEL;
            //
            // connectionNameMenuButton
            //
            this.connectionNameMenuButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.connectionNameMenuButton.Location = new System.Drawing.Point(300, 26);
            this.connectionNameMenuButton.Menu = this.connectionMenuStrip;
            this.connectionNameMenuButton.Name = "buttonConnectionName";
            this.connectionNameMenuButton.ShowMenuUnderCursor = false;
            this.connectionNameMenuButton.Size = new System.Drawing.Size(70, 19);
            this.connectionNameMenuButton.TabIndex = 7;
            this.connectionNameMenuButton.Text = Res.Common.NEW_LABEL;
            this.connectionNameMenuButton.UseVisualStyleBackColor = true;
            // 
            // connectionMenuStrip
            // 
            this.connectionMenuStrip.Name = "connectionMenuStrip";
            this.connectionMenuStrip.Size = new System.Drawing.Size(61, 4);
            // 
            // mainLayoutPanel
            // 
            this.mainLayoutPanel.ColumnCount = 1;
            this.mainLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayoutPanel.Controls.Add(this.topPanel, 0, 0);
            this.mainLayoutPanel.Controls.Add(this.schemaPanel, 0, 1);
            this.mainLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.mainLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.mainLayoutPanel.MinimumSize = new System.Drawing.Size(300, 340);
            this.mainLayoutPanel.Name = "xt";
            this.mainLayoutPanel.RowCount = 2;
            this.mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.mainLayoutPanel.Size = new System.Drawing.Size(440, 340);
            this.mainLayoutPanel.TabIndex = 1;
            // 
            // schemaPanel
            // 
            this.schemaPanel.Controls.Add(this.schemaEditBox);
            this.schemaPanel.Controls.Add(this.schemaLabel);
            this.schemaPanel.Controls.Add(this.helpButton);
            this.schemaPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.schemaPanel.Location = new System.Drawing.Point(0, 0);
            this.schemaPanel.Margin = new System.Windows.Forms.Padding(0);
            this.schemaPanel.Name = "schemaPanel";
            this.schemaPanel.Size = new System.Drawing.Size(440, 257);
            this.schemaPanel.TabIndex = 12;
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.typeOfSourceComboBox);
            this.topPanel.Controls.Add(this.label1);
            this.topPanel.Controls.Add(this.connectionTypeComboBox);
            this.topPanel.Controls.Add(this.connectionNameLabel);
            this.topPanel.Controls.Add(this.connectionNameMenuButton);
            this.topPanel.Controls.Add(this.variableNameLabel);
            this.topPanel.Controls.Add(this.variableNameComboBox);
            this.topPanel.Controls.Add(this.label2);
            this.topPanel.Controls.Add(this.refreshSchemaButton);
            this.topPanel.Location = new System.Drawing.Point(0, 0);
            this.topPanel.Margin = new System.Windows.Forms.Padding(0);
            this.topPanel.Name = "xu";
            this.topPanel.Size = new System.Drawing.Size(440, 70);
            this.topPanel.TabIndex = 2;
            // 
            // AvroSourceGeneralPage
            // 
            this.Controls.Add(this.mainLayoutPanel);
            this.MinimumSize = new System.Drawing.Size(440, 340);
            this.Name = "CustomSourceGeneralPage";
            this.Size = new System.Drawing.Size(440, 340);
            this.mainLayoutPanel.ResumeLayout(false);
            this.schemaPanel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected override PageValidationStatus ValidatePageInternal(out string message)
        {
            message = string.Empty;

            // SelectedItem is a boxed enum value because AddTypeOfSource binds the list to the
            // enum values. A File source with no connection is not rejected here.
            if ((DataFileSource.DataFileSourceType)typeOfSourceComboBox.SelectedItem == DataFileSource.DataFileSourceType.Variable && variableNameComboBox.SelectedIndex == -1)
            {
                message = Res.AvroSource.SourceVariableNotSelected;
                return PageValidationStatus.ValidationError;
            }
            // On failure the helper's message becomes the page's error text.
            if (!avroFileHelper.IsSchemaValid(schemaEditBox.Text, out message))
            {
                return PageValidationStatus.ValidationError;
            }
          
            return PageValidationStatus.Success;
        }

        protected override void LoadData()
        {
            // Property Grid throws exceptions. We don't want that.
            if (!ParentForm.Visible)
                return;

            try
            {
                PopulateConnectionTypeComboBox();
                // Selecting the stored type raises comboBoxFileSourceType_SelectedIndexChanged,
                // which returns at once because the type equals GetSourceType().
                typeOfSourceComboBox.SelectedItem = GetSourceType();
                SetVisibility(GetSourceType());
                // The editor first shows the stored schema; for a File source, RefreshSchema(true)
                // below replaces it only if it is blank.
                schemaEditBox.Text = AvroFileHelper.GetSchema(GetSchemaProperty());
                if (GetSourceType() == DataFileSource.DataFileSourceType.File)
                {
                    // The combo was filled just above, so the stored name can be found. The
                    // resulting SelectedIndexChanged returns early because Connection already
                    // equals the name.
                    connectionTypeComboBox.SelectedItem = this.Connection;
                    if (!string.IsNullOrWhiteSpace(this.Connection))
                    {
                        // Even when the editor text is kept, this records generatedSchema so that
                        // the save handler can compare against the file's schema.
                        RefreshSchema(true);
                    }

                }
                else
                {
                    variableNameComboBox.SelectedItem = GetVariableName();
                }
                // Captured after all controls are loaded, so the programmatic selections above do
                // not count as changes.
                propertyChanged = CreatePropertyChangedKey();

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Variable source: key is the stored schema text. File source: key is the connection name.
        /// Example: under File, switching from connection A to B changes the key and triggers
        /// SetupMetadata on save, while editing only the schema text leaves the key unchanged.
        /// </summary>
        private string CreatePropertyChangedKey()
        {
            if (GetSourceType() == DataFileSource.DataFileSourceType.Variable)
            {   
                return GetSchemaProperty();
            }
            else
            {
                return this.Connection;
            }
        }

        /// <summary>
        /// Add type of source file .
        /// </summary>
        private void AddTypeOfSource()
        {
            typeOfSourceComboBox.Items.Clear();
            typeOfSourceComboBox.DataSource = Enum.GetValues(typeof(DataFileSource.DataFileSourceType));
        }

        /// <summary>
        /// Prepare the combobox to allow configuration the fileLoader data source
        /// </summary>
        private void PopulateConnectionTypeComboBox()
        {
            // FILE names come first, then MULTIFILE names; fileConnections is refreshed on every
            // call.
            connectionTypeComboBox.Items.Clear();
            // Gets all the connection managers of type FILE
            fileConnections = GetConnections("FILE");
            connectionTypeComboBox.Items.AddRange(fileConnections);
            // Gets all the connection managers of type MULTIFILE
            connectionTypeComboBox.Items.AddRange(GetConnections("MULTIFILE"));
           
        }

        private void PopulateValiableComboBox()
        {
            // Only Object and String variables are offered.
            string[] variables = GetVariables(false,
                new List<TypeCode> { TypeCode.Object, TypeCode.String });

            // The two fixed entries sit at indices 0 and 1 ahead of the variables, and
            // comboBoxFileVariableName_SelectedIndexChanged treats them specially.
            variableNameComboBox.Items.Clear();
            variableNameComboBox.Items.Add(Res.Common.EmptyVariable);
            variableNameComboBox.Items.Add(Res.Common.NEW_VARIABLE);
            variableNameComboBox.Items.AddRange(variables);
        }

        /// <summary>
        /// Makes certain GUI settings visible
        /// </summary>
        private void SetVisibility(DataFileSource.DataFileSourceType type)
        {
            // True shows the connection controls; false shows the variable picker, its label and
            // the Refresh Schema button, which loads a schema from a file the user chooses.
            var status = type == DataFileSource.DataFileSourceType.File;
            connectionNameLabel.Visible = status;
            connectionTypeComboBox.Visible = status;
            connectionNameMenuButton.Visible = status;

            variableNameLabel.Visible = !status;
            variableNameComboBox.Visible = !status;
            label2.Visible = !status;
            refreshSchemaButton.Visible = !status;
            if (type == DataFileSource.DataFileSourceType.Variable)
            {
                // Rebuilding the list clears any current selection.
                PopulateValiableComboBox();
            }

        }

        protected override bool DoHidePage(out string errorMessage)
        {
            errorMessage = string.Empty;
            // Hidden before saving; the page's result is SavePage's result, and errorMessage stays
            // empty.
            Visible = false;
            return SavePage();
        }

        private bool AvroSourceGeneralPage_SavePageState(object sender, EventArgs e)
        {
            bool ret = true;
            var waitCursor = new WaitCursor();
            try
            {
                // Casting SelectedIndex assumes the combo's positions match the enum's numeric
                // values, which holds while the list is bound to Enum.GetValues.
                SetSourceType((DataFileSource.DataFileSourceType)this.typeOfSourceComboBox.SelectedIndex);
                if (GetSourceType() == DataFileSource.DataFileSourceType.File)
                {
                    Connection = connectionTypeComboBox.Text;
                    // A File source stores no variable name.
                    SetVariableName(string.Empty);
                    // Check to see if the content in the schem has been modified by hand.
                    if (this.generatedSchema == this.schemaEditBox.Text)
                    {
                        // The text is unchanged from the extracted schema, so no hand-written
                        // schema is stored.
                        SetSchemaProperty(string.Empty);
                    } 
                    else
                    {
                        // CRLF is turned into LF before storing; the Variable branch does the
                        // same.
                        SetSchemaProperty(schemaEditBox.Text.Replace("\r\n", "\n"));
                    }
                }
                else
                {
                    SetVariableName(variableNameComboBox.Text);
                    SetSchemaProperty(schemaEditBox.Text.Replace("\r\n", "\n"));
                }
                string nextProperty = CreatePropertyChangedKey();
                if (nextProperty != propertyChanged)
                {
                    // The argument is whether the connection combo currently shows any text.
                    SetupMetadata(!string.IsNullOrWhiteSpace(connectionTypeComboBox.Text));
                    propertyChanged = nextProperty;
                }
                
            }
            catch (Exception ex)
            {
                // On failure the page is shown again, the error is displayed, and false is
                // returned; the wait cursor is still disposed in finally.
                ret = false;
                ShowPage();
                DisplayErrorMessage(ex);
            }
            finally
            {
                waitCursor.Dispose();
            }
            return ret;
        } 

        private void ConnectionMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The position within the owning strip decides the connection type.
            var index = e.ClickedItem.Owner.Items.IndexOf(e.ClickedItem);
            //
            // Now we need to associate correct connection manager with this component
            //
            SetComponentConnectionManager(index == 0);
            //
            // Add new connection
            //
            var connectionManager = NewConnection(index == 0 ? "FILE" : "MULTIFILE");
            if (connectionManager != null)
            {
                PopulateConnectionTypeComboBox();
                // Selecting the new name raises connectionComboBox_SelectedIndexChanged, which
                // stores it and may refresh the schema.
                connectionTypeComboBox.SelectedItem = connectionManager.Name;
            }
        }

        private void connectionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var name = connectionTypeComboBox.Text;
            // This also stops re-entry when LoadData selects the stored connection.
            if (this.Connection == name)
                return;
            // A name found among the FILE managers means FILE; any other name means MULTIFILE.
            SetComponentConnectionManager(Array.IndexOf(this.fileConnections, name) >= 0);
            this.Connection = name;
            // Connection is already updated, but when the resolved path is not an existing file,
            // the schema and validation are left untouched.
            if (!System.IO.File.Exists(GetConnectionString(name)))
                return;

            // false: the editor is overwritten with the extracted schema.
            RefreshSchema(false);

            this.FireValidationChangedEvent();
        }

        private void comboBoxFileSourceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataFileSource.DataFileSourceType type = (DataFileSource.DataFileSourceType)this.typeOfSourceComboBox.SelectedItem;
            // Returns while metadata is absent or when the type is unchanged, for example when
            // LoadData re-selects the stored type.
            if (this.ComponentMetadata == null || (type == this.GetSourceType()))
                return;

            if (type == DataFileSource.DataFileSourceType.File)
            {
                // Clears the selection belonging to the source type being left.
                variableNameComboBox.SelectedItem = null;
            }
            else
            {
                connectionTypeComboBox.SelectedItem = null;
            }
            SetSourceType(type);
            SetVisibility(type);
            // The editor, the stored schema and generatedSchema are all cleared, so the new source
            // starts with no schema.
            schemaEditBox.Text = string.Empty;
            SetSchemaProperty(string.Empty);
            this.generatedSchema = null;
            this.FireValidationChangedEvent();
        }
        
        private void comboBoxFileVariableName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also stops re-entry when this handler sets SelectedIndex to -1 itself.
            if (variableNameComboBox.SelectedIndex == -1)
            {
                return;
            }

            string item = variableNameComboBox.Text;
            if (item == Res.Common.NEW_VARIABLE)
            {
                // the user want to create a new variable 
                IDtsVariableService dtsVariableService = this.ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                // Prompts for a new Object-typed variable; it returns null if the user cancels.
                Microsoft.SqlServer.Dts.Runtime.Variable variable = dtsVariableService.PromptAndCreateVariable(this, null, 
                    Res.AvroSource.NEW_VARIABLE_NAME, Res.AvroSource.NEW_VARIABLE_DESCRIPTION, typeof(object));

                if (variable != null)
                {
                    // we've created a new variable , repopulate the combobox
                    // and select the new added variable
                    PopulateValiableComboBox();
                    // Selecting the new name re-enters this handler and takes the last branch,
                    // which stores it.
                    variableNameComboBox.SelectedItem = variable.QualifiedName;
                }
                else
                {
                    // reset the select to first item
                    variableNameComboBox.SelectedIndex = -1;
                    SetVariableName(string.Empty);
                    FireValidationChangedEvent();
                }
            }
            else if (item == Res.Common.EmptyVariable)
            {
                variableNameComboBox.SelectedIndex = -1;
                SetVariableName(string.Empty);
                FireValidationChangedEvent();
            }
            else
            {
                // Skips the store and validation when the variable is unchanged.
                if (GetVariableName() == item)
                    return;

                SetVariableName(item);

                FireValidationChangedEvent();
            }
        }

        private void buttonRefreshSchemaFromFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = Res.AvroSource.FileExtensions;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // generatedSchema is not updated here; validation fires even when the dialog is
                // cancelled.
                schemaEditBox.Text = AvroFileHelper.ExtractSsisSchemaAsJson(openFileDialog.FileName);
            }
            this.FireValidationChangedEvent();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            DocUtils.DisplayDocumentation(DocUtils.Pages.AVROSOURCE);
        }

        void SetComponentConnectionManager(bool isFileConnection)
        {
            // Only the first runtime connection is changed. Its name and description are rewritten
            // only when the name differs from the wanted type.
            IDTSRuntimeConnection100 connection = this.ComponentMetadata.RuntimeConnectionCollection[0];
            if (isFileConnection)
            {
                if (connection.Name != "FILE")
                {
                    connection.Name = "FILE";
                    connection.Description = Res.Connections.FileConnectionDescription;
                }
            }
            else
            {
                if (connection.Name != "MULTIFILE")
                {
                    connection.Name = "MULTIFILE";
                    connection.Description = Res.Connections.MultiFileConnectionDescription;
                }
            }
        }

        private string GetConnectionString(string managerName)
        {
            // FILE managers return their connection string unchanged; any other creation name goes
            // through GetFirstFile. If no manager matches, the result is an empty string.
            foreach (Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager in this.GetConnections())
            {
                if (connectionManager.Name == managerName)
                {
                    if (connectionManager.CreationName == "FILE")
                    {
                        return connectionManager.ConnectionString;
                    }
                    else
                    {
                        return BaseFileHelper.GetFirstFile(connectionManager.ConnectionString);
                    }
                }                    
            }
            return string.Empty;
        }

        //
        // Extracts the schema from the selected connection's file and loads it into the schema window.
        //
        void RefreshSchema(bool onlyIfEmpty)
        {
            try
            {
                string schema = AvroFileHelper.ExtractSsisSchemaAsJson( GetConnectionString(connectionTypeComboBox.Text));
    
                // With onlyIfEmpty true, a non-blank editor keeps its text. On an exception, the
                // error is shown and generatedSchema is left unchanged.
                if (!onlyIfEmpty || string.IsNullOrWhiteSpace(schemaEditBox.Text))
                {
                    schemaEditBox.Text = schema;
                }
                this.generatedSchema = schema;
            }
            catch (Exception e)
            {
                DisplayErrorMessage(e);
            }
        }

        #region - Properties -

        private string GetVariableName()
        {
            return GetPropertyAsString("VariableName");
        }

        private string GetSchemaProperty()
        {
            return GetPropertyAsString("SsisSchema");
        }

        private void SetSchemaProperty(string value)
        {
            SetProperty("SsisSchema", value);
        }

        private DataFileSource.DataFileSourceType GetSourceType()
        {
            // File is passed as the fallback when the property gives no value.
            return (DataFileSource.DataFileSourceType)GetPropertyAsInt("SourceType", (int)DataFileSource.DataFileSourceType.File);
        }

        private void SetSourceType(DataFileSource.DataFileSourceType type)
        {
            SetProperty("SourceType", (int)type);
        }

        private void SetVariableName(string name)
        {
            SetProperty("VariableName", name);
        }

        #endregion
    }
}
