/*
 * Edits the Parquet source component's general settings at design time: whether rows come from a
 * file connection or a variable, which one, and the schema text. LoadData reads the settings from
 * component custom properties. OnSavePageState writes them back, both on SavePageState and when
 * the page is hidden. In between, the page keeps the discovered schema, discovery errors and a
 * connection snapshot in fields. Schema discovery reads the first file behind the selected
 * connection through ParquetFileHelper and fills the editor. Metadata is rebuilt on save only when
 * the connection name plus stored schema text differs from the snapshot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
  [HelpContext("http://www.vendor.example/ssis/parquet-source")]
  internal sealed class ParquetSourceGeneralPage : BaseDataFlowComponentPage
  {
    private Label label1;
    private EditBox edtFormat;
    private TableLayoutPanel tableLayoutPanel;
    private Panel panelSchema;
    private ComboBox cbConnections;
    private Label lblConnections;
    private MenuButton cmenuExportTypes;
    private ContextMenuStrip contextMenuExportTypes;
    private System.ComponentModel.IContainer components;
    private ComboBox cbType;
    private Label label4;
    private Label lblVariable;
    private ComboBox cbVariables;
    private Label label5;
    private Button btnNamespaces;
    private Button btnHelp;
    private Panel panelConnection;
    /// <summary>
    /// Schema last discovered from the connection's file; on save in File mode an editor text equal
    /// to it is stored as empty, so only an edited schema is persisted.
    /// </summary>
    private string lastSchema;
    /// <summary>
    /// Names of single-file connections only; membership here is how a selected connection is
    /// classified as single-file rather than multi-file.
    /// </summary>
    private string[] _connectionNames;
    /// <summary>
    /// Snapshot of GetConnection() taken in LoadData and after each metadata rebuild, compared on
    /// save to decide whether SetupMetadata is needed.
    /// </summary>
    private string _sourceConnectionValue = string.Empty;
    /// <summary>
    /// Errors from the last discovery; a non-empty value fails validation until the type is changed
    /// or discovery runs again.
    /// </summary>
    private string _schemaErrors = string.Empty;
    /// <summary>
    /// Used here only to check the editor's schema text during validation.
    /// </summary>
    private ParquetFileHelper fileHelper = new ParquetFileHelper(null);
    public ParquetSourceGeneralPage()
    {
      this.InitializeComponent();
      
      // Item order matters: ContextMenuExportTypes_ItemClicked treats index 0 as single file and
      // any other index as multiple files.
      contextMenuExportTypes.Items.Add(Res.Connections.SingleFile);
      contextMenuExportTypes.Items.Add(Res.Connections.MultipleFiles);
      contextMenuExportTypes.ItemClicked += ContextMenuExportTypes_ItemClicked;

      FetchDataFileSourceTypes();

      SavePageState += new SavePageStateEventHandler(OnSavePageState);
    }

    /// <summary>
    /// The connection panel sits in an auto-sized top row and the schema panel below it. The
    /// connection and variable combo boxes share one position, and SetControlStates shows one set
    /// or the other.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.cbType = new System.Windows.Forms.ComboBox();
      this.label4 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.edtFormat = new WelreRio.SqlServer.SSIS.EditBox();
      this.btnHelp = new System.Windows.Forms.Button();
      this.cbConnections = new System.Windows.Forms.ComboBox();
      this.lblConnections = new System.Windows.Forms.Label();
      this.cmenuExportTypes = new WelreRio.SqlServer.SSIS.MenuButton();
      this.contextMenuExportTypes = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.lblVariable = new System.Windows.Forms.Label();
      this.cbVariables = new System.Windows.Forms.ComboBox();
      this.label5 = new System.Windows.Forms.Label();
      this.btnNamespaces = new System.Windows.Forms.Button();
      this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.panelSchema = new System.Windows.Forms.Panel();
      this.panelConnection = new System.Windows.Forms.Panel();
      this.tableLayoutPanel.SuspendLayout();
      this.panelSchema.SuspendLayout();
      this.panelConnection.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(3, 2);
      this.label1.Name = "label1";
      this.label1.AutoSize = true;
      this.label1.Size = new System.Drawing.Size(49, 26);
      this.label1.TabIndex = 13;
      this.label1.Text = "Schema:";
      // 
      // btnHelp
      // 
      this.btnHelp.FlatAppearance.BorderSize = 0;
      this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnHelp.BackgroundImage = global::WelreRio.SqlServer.SSIS.Properties.Resources.help;
      this.btnHelp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
      this.btnHelp.Location = new System.Drawing.Point(47, 2);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(13, 13);
      this.btnHelp.TabIndex = 14;
      this.btnHelp.UseVisualStyleBackColor = true;
      this.btnHelp.Click += this.btnHelp_Click;
      
      ToolTip toolTip1 = new ToolTip();
      toolTip1.SetToolTip(btnHelp, "Open documentation at WelreRio.com");
      
      this.edtFormat.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.edtFormat.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.edtFormat.Format = WelreRio.SqlServer.SSIS.EditBox.FormatType.Xml;
      this.edtFormat.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.edtFormat.Location = new System.Drawing.Point(80, 0);
      this.edtFormat.Margin = new System.Windows.Forms.Padding(0);
      this.edtFormat.MinimumSize = new System.Drawing.Size(200, 100);
      this.edtFormat.Name = "edtFormat";
      this.edtFormat.ShowFormat = false;
      this.edtFormat.ShowToolbar = false;
      this.edtFormat.ShowLineNumbers = false;
      this.edtFormat.Size = new System.Drawing.Size(360, 255);
      this.edtFormat.TabIndex = 15;
      // 
      // cbType
      // 
      this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbType.FormattingEnabled = true;
      this.cbType.Location = new System.Drawing.Point(80, 5);
      this.cbType.Name = "cbType";
      this.cbType.Size = new System.Drawing.Size(80, 21);
      this.cbType.TabIndex = 4;
      this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(3, 9);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(65, 13);
      this.label4.TabIndex = 3;
      this.label4.Text = "Source type:";
      // 
      // lblVariable
      // 
      this.lblVariable.AutoSize = true;
      this.lblVariable.Location = new System.Drawing.Point(3, 30);
      this.lblVariable.Name = "lblVariable";
      this.lblVariable.Size = new System.Drawing.Size(49, 13);
      this.lblVariable.TabIndex = 8;
      this.lblVariable.Text = "Variable:";
      this.lblVariable.Visible = false;
      // 
      // cbVariables
      // 
      this.cbVariables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbVariables.FormattingEnabled = true;
      this.cbVariables.Location = new System.Drawing.Point(80, 27);
      this.cbVariables.Name = "cbVariables";
      this.cbVariables.Size = new System.Drawing.Size(210, 21);
      this.cbVariables.TabIndex = 9;
      this.cbVariables.SelectedIndexChanged += new System.EventHandler(this.cbVariables_SelectedIndexChanged);
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(3, 51);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(70, 13);
      this.label5.TabIndex = 10;
      this.label5.Text = "Value Value:";
      this.label5.Visible = false;
      // 
      // btnNamespaces
      // 
      this.btnNamespaces.Location = new System.Drawing.Point(79, 47);
      this.btnNamespaces.Name = "btnNamespaces";
      this.btnNamespaces.Size = new System.Drawing.Size(82, 19);
      this.btnNamespaces.TabIndex = 11;
      this.btnNamespaces.Text = "Browse...";
      this.btnNamespaces.UseVisualStyleBackColor = true;
      this.btnNamespaces.Click += this.btnNamespaces_Click;
      // 
      // cbConnections
      // 
      this.cbConnections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbConnections.FormattingEnabled = true;
      this.cbConnections.Location = new System.Drawing.Point(80, 27);
      this.cbConnections.Name = "cbConnections";
      this.cbConnections.Size = new System.Drawing.Size(210, 21);
      this.cbConnections.TabIndex = 6;
      this.cbConnections.SelectedIndexChanged += new System.EventHandler(this.cbConnections_SelectedIndexChanged);
      // 
      // lblConnections
      // 
      this.lblConnections.AutoSize = true;
      this.lblConnections.Location = new System.Drawing.Point(3, 30);
      this.lblConnections.Name = "lblConnections";
      this.lblConnections.Size = new System.Drawing.Size(70, 13);
      this.lblConnections.TabIndex = 5;
      this.lblConnections.Text = "Connection:";
      // 
      // cmenuExportTypes
      // 
      this.cmenuExportTypes.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.cmenuExportTypes.Location = new System.Drawing.Point(300, 26);
      this.cmenuExportTypes.Menu = contextMenuExportTypes;
      this.cmenuExportTypes.Name = "cmenuExportTypes";
      this.cmenuExportTypes.ShowMenuUnderCursor = false;
      this.cmenuExportTypes.Size = new System.Drawing.Size(70, 19);
      this.cmenuExportTypes.TabIndex = 7;
      this.cmenuExportTypes.Text = "Options";
      this.cmenuExportTypes.UseVisualStyleBackColor = true;
      // 
      // contextMenuExportTypes
      // 
      this.contextMenuExportTypes.Name = "contextMenuExportTypes";
      this.contextMenuExportTypes.Size = new System.Drawing.Size(61, 4);
      // tableLayoutPanel
      // 
      this.tableLayoutPanel.ColumnCount = 1;
      this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel.Controls.Add(this.panelConnection, 0, 0);
      this.tableLayoutPanel.Controls.Add(this.panelSchema, 0, 1);
      this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel.MinimumSize = new System.Drawing.Size(300, 340);
      this.tableLayoutPanel.Name = "tableLayoutPanel";
      this.tableLayoutPanel.RowCount = 2;
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanel.Size = new System.Drawing.Size(440, 340);
      this.tableLayoutPanel.TabIndex = 1;
      // 
      // panelSchema
      // 
      this.panelSchema.Controls.Add(this.edtFormat);
      this.panelSchema.Controls.Add(this.label1);
      this.panelSchema.Controls.Add(this.btnHelp);
      this.panelSchema.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.panelSchema.Location = new System.Drawing.Point(0, 0);
      this.panelSchema.Margin = new System.Windows.Forms.Padding(0);
      this.panelSchema.Name = "panelSchema";
      this.panelSchema.Size = new System.Drawing.Size(440, 257);
      this.panelSchema.TabIndex = 12;
      // 
      // panelConnection
      // 
      this.panelConnection.Controls.Add(this.cbType);
      this.panelConnection.Controls.Add(this.label4);
      this.panelConnection.Controls.Add(this.cbConnections);
      this.panelConnection.Controls.Add(this.lblConnections);
      this.panelConnection.Controls.Add(this.cmenuExportTypes);
      this.panelConnection.Controls.Add(this.lblVariable);
      this.panelConnection.Controls.Add(this.cbVariables);
      this.panelConnection.Controls.Add(this.label5);
      this.panelConnection.Controls.Add(this.btnNamespaces);
      this.panelConnection.Location = new System.Drawing.Point(0, 0);
      this.panelConnection.Margin = new System.Windows.Forms.Padding(0);
      this.panelConnection.Name = "panelParameters";
      this.panelConnection.Size = new System.Drawing.Size(440, 70);
      this.panelConnection.TabIndex = 2;
      //
      // ParquetSourceGeneralPage
      //
      this.Controls.Add(this.tableLayoutPanel);
      this.MinimumSize = new System.Drawing.Size(440, 340);
      this.Name = "ParquetSourceGeneralPage";
      this.Size = new System.Drawing.Size(440, 340);
      this.tableLayoutPanel.ResumeLayout(false);
      this.panelSchema.ResumeLayout(false);
      this.panelConnection.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Checks run in order: a variable must be chosen in Variable mode, then any discovery errors
    /// apply, then IsSchemaValid checks the editor text and supplies the error message.
    /// </summary>
    protected override PageValidationStatus ValidatePageInternal(out string errors)
    {
      errors = string.Empty;
      if (((DataFileSource.DataFileSourceType)this.cbType.SelectedItem == DataFileSource.DataFileSourceType.Variable) && (this.cbVariables.SelectedIndex == -1))
      {
        errors = Res.ParquetSource.SourceVariableNotSelected;
        return PageValidationStatus.FailValidation;
      }
      if (!string.IsNullOrWhiteSpace(this._schemaErrors))
      {
        errors = this._schemaErrors;
        return PageValidationStatus.FailValidation;
      }
      if (!this.fileHelper.IsSchemaValid(this.edtFormat.Text, out errors))
      {
        return PageValidationStatus.FailValidation;
      }
      return PageValidationStatus.PassValidation;
    }

    protected override void LoadData()
    {
      // Nothing is loaded while the dialog is not shown.
      if (!this.ParentForm.Visible)
        return;

      try
      {
        this.cbType.SelectedItem = this.GetSourceType();
        this.SetControlStates(this.GetSourceType());
        // In File mode, discovery below replaces this text only when it is empty, because it runs
        // with initialLoad set.
        this.edtFormat.Text = ParquetFileHelper.GetSchema(this.GetVariablesText());

        if (this.GetSourceType() == DataFileSource.DataFileSourceType.File)
        {
          this.cbConnections.SelectedItem = Connection;
          if(!string.IsNullOrWhiteSpace(Connection))
            DiscoverySchemaFromConnection(true);
        }
        else
        {
          this.cbVariables.SelectedItem = this.GetSourceVariableText();
          //you need this if no schema changed, validation state needs to stay fresh.
          FireValidationChangedEvent();
        }

        this._sourceConnectionValue = GetConnection();
      }
      catch (Exception ex)
      {
        DisplayErrorMessage(ex);
      }
    }
    /// <summary>
    /// Builds the value compared on save. Variable mode uses the stored schema text alone; File
    /// mode puts the connection name first, e.g. connection "Orders" with an empty schema gives
    /// "Orders".
    /// </summary>
    private string GetConnection()
    {
      if (this.GetSourceType() == DataFileSource.DataFileSourceType.Variable)
      {
        return this.GetVariablesText();
      }
      return Connection + this.GetVariablesText();
    }
    private void FetchDataFileSourceTypes()
    {
      this.cbType.Items.Clear();
      this.cbType.DataSource = Enum.GetValues(typeof(DataFileSource.DataFileSourceType));
    }

    /// <summary>
    /// Single-file names come first and are kept in _connectionNames; multi-file names follow.
    /// </summary>
    private void FetchConnections()
    {
      this.cbConnections.Items.Clear();
      this._connectionNames = this.GetConnections(Res.Connections.FileConnection);
      this.cbConnections.Items.AddRange(this._connectionNames);
      this.cbConnections.Items.AddRange(this.GetConnections(Res.Connections.MultiFileConnection));
    }
    private void FetchSourceVariables()
    {
      // Only Object and String variables are offered, after the empty placeholder and the
      // new-variable entry that cbVariables_SelectedIndexChanged handles specially.
      string[] variables = this.GetVariables(false, new List<TypeCode>() { TypeCode.Object, TypeCode.String });
      this.cbVariables.Items.Clear();
      this.cbVariables.Items.Add(Res.Common.EmptyVariable);
      this.cbVariables.Items.Add(Res.Common.NEW_VARIABLE);
      this.cbVariables.Items.AddRange(variables);
    }

    private void SetControlStates(DataFileSource.DataFileSourceType type)
    {
      bool isFile = type == DataFileSource.DataFileSourceType.File;
      this.lblConnections.Visible = isFile;
      this.cbConnections.Visible = isFile;
      this.cmenuExportTypes.Visible = isFile;
      this.lblVariable.Visible = !isFile;
      this.cbVariables.Visible = !isFile;
      this.label5.Visible = !isFile;
      this.btnNamespaces.Visible = !isFile;

      // Reloads the list for the stored source type rather than the argument, so callers set the
      // property first, as cbType_SelectedIndexChanged does.
      if (this.GetSourceType() == DataFileSource.DataFileSourceType.File)
        FetchConnections();
      else
        FetchSourceVariables();
    }

    protected override bool DoHidePage(out string errors)
    {
      errors = string.Empty;
      this.Visible = false;
      // Hiding the page also saves it, and the save result is returned.
      return this.SavePage();
    }

    /// <summary>
    /// Writes the page back to custom properties, turning CRLF into LF in the stored schema. An
    /// exception shows the page again, displays the error and returns false; the wait cursor is
    /// released either way.
    /// </summary>
    private bool OnSavePageState(object sender, EventArgs e)
    {
      bool saved = true;
      WaitCursor wc = new WaitCursor();
      try
      {
        this.SetSourceType((DataFileSource.DataFileSourceType) this.cbType.SelectedItem);
        if (this.GetSourceType() == DataFileSource.DataFileSourceType.File)
        {
          this.Connection = this.cbConnections.Text;
          // File mode clears the source variable, so only one kind of source is stored.
          this.SetSourceVariableText(string.Empty);
          if (this.lastSchema == this.edtFormat.Text)
          {
            this.SetVariablesText(string.Empty);
          }
          else
          {
            this.SetVariablesText(this.edtFormat.Text.Replace("\r\n", "\n"));
          }
        }
        else
        {
          this.SetVariablesText(this.edtFormat.Text.Replace("\r\n", "\n"));
          this.SetSourceVariableText(this.cbVariables.Text);
        }
        var newConnectionValue = GetConnection();
        if (this._sourceConnectionValue != newConnectionValue)
        {
          // The flag passed on tells whether a connection is selected.
          SetupMetadata(!string.IsNullOrWhiteSpace(this.cbConnections.Text));
          this._sourceConnectionValue = newConnectionValue;
        }
      }
      catch (Exception ex)
      {
        saved = false;
        ShowPage();
        DisplayErrorMessage(ex);
      }
      finally
      {
        wc.Dispose();
      }
      return saved;
    }

    #region Events

    private void ContextMenuExportTypes_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      // The item's position picks the connection type: 0 creates a single-file connection,
      // anything else a multi-file one.
      int idx = e.ClickedItem.Owner.Items.IndexOf(e.ClickedItem);
      var connectionManager = NewConnection(idx == 0 ? Res.Connections.FileConnection : Res.Connections.MultiFileConnection);
      if (connectionManager != null)
      {
        SetActiveConnectionType(idx == 0);
        FetchConnections();
        // Selecting the new name raises cbConnections_SelectedIndexChanged, which stores it and
        // discovers its schema.
        cbConnections.SelectedItem = connectionManager.Name;
      }
    }

    private void btnHelp_Click(object sender, EventArgs e)
    {
      DocUtils.DisplayDocumentation("http://welrerio.com/ssis/parquet-source");
    }

    /// <summary>
    /// Runs as async void, so failures are caught here. An unchanged name returns early. Otherwise
    /// the runtime connection is renamed to match its type, and discovery runs only if the
    /// connection resolves to an existing file.
    /// </summary>
    private async void cbConnections_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        var newConnection = this.cbConnections.Text;
        if (this.Connection == newConnection)
          return;
        // Set type and active connection
        SetActiveConnectionType(Array.IndexOf(this._connectionNames, newConnection)>=0);
        this.Connection=newConnection;
        // Discover the schema
        if (System.IO.File.Exists(GetCsvFile(newConnection)))
          await DiscoverySchemaFromConnection(false);
      }
      catch (Exception ex)
      {
        DisplayErrorMessage(ex);
      }
    }

    private void cbType_SelectedIndexChanged(object sender, EventArgs e)
    {
      DataFileSource.DataFileSourceType dataFileSourceType = (DataFileSource.DataFileSourceType) cbType.SelectedItem;
      // Acts only when metadata is attached and the type really changes. The other mode's
      // selection is cleared, and the editor, stored schema, lastSchema and discovery errors are
      // reset.
      if (ComponentMetadata != null && dataFileSourceType != GetSourceType())
      {
        if (dataFileSourceType == DataFileSource.DataFileSourceType.File)
        {
          cbVariables.SelectedItem = null;
        }
        else
        {
          cbConnections.SelectedItem = null;
        }
        SetSourceType(dataFileSourceType);
        SetControlStates(dataFileSourceType);
        edtFormat.Text = string.Empty;
        SetVariablesText(string.Empty);
        lastSchema = null;
        _schemaErrors = string.Empty;
        FireValidationChangedEvent();
      }
    }

    private void cbVariables_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (this.cbVariables.SelectedIndex == -1)
        return;
      string variable = this.cbVariables.Text;
      if (variable == Res.Common.NEW_VARIABLE)
      {
        // Call the designtime service to prompt the creation of a variable if one doesn't exist
        var variable1 = ((IDtsVariableService) ServiceProvider.GetService(typeof(IDtsVariableService))).PromptAndCreateVariable(this, null, Res.ParquetSource.DisplayName, string.Empty, typeof(object));
        // On success the list is refetched and the new name selected, which re-enters this handler
        // and stores it. On cancel the selection is cleared, and that re-entry stops at the -1
        // check.
        if (variable1 != null)
        {
          FetchSourceVariables();
          cbVariables.SelectedItem = variable1.QualifiedName;
        }
        else
        {
          cbVariables.SelectedIndex = -1;
          SetSourceVariableText(string.Empty);
          FireValidationChangedEvent();
        }
        return;
      }
      // The empty placeholder clears the stored variable instead of storing its label.
      if (variable == Res.Common.EmptyVariable)
      {
        cbVariables.SelectedIndex = -1;
        SetSourceVariableText(string.Empty);
        FireValidationChangedEvent();
        return;
      }
      // Storing and revalidating happen only when the choice differs from the stored one.
      if (GetSourceVariableText() == variable) return;
      {
        SetSourceVariableText(variable);
        FireValidationChangedEvent();
      }
    }

    /// <summary>
    /// Loads the schema of a user-picked file into the editor; on extraction errors the editor
    /// keeps its text and the errors appear in a message box.
    /// </summary>
    private async void btnNamespaces_Click(object sender, EventArgs e)
    {
      try
      {
        OpenFileDialog fileDialog = new OpenFileDialog() { Filter = Res.ParquetSource.FileExtensions};
        if (fileDialog.ShowDialog() != DialogResult.OK)
          return;
        // Redo the getting of the schema
        var schemaAndErrors = await ParquetFileHelper.ExtractSchemaFromFile(fileDialog.FileName);

        if (string.IsNullOrEmpty(schemaAndErrors.Errors))
          edtFormat.Text = schemaAndErrors.Schema;
        else
          MessageBox.Show(schemaAndErrors.Errors, Res.ParquetSource.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        FireValidationChangedEvent();
      }
      catch (Exception ex)
      {
        DisplayErrorMessage(ex);
      }
    }

    /// <summary>
    /// Renames runtime connection 0 with the single- or multi-file name and description. It needs
    /// at least one runtime connection and leaves a matching name untouched.
    /// </summary>
    private void SetActiveConnectionType(bool isSingle)
    {
      var connection = ComponentMetadata.RuntimeConnectionCollection[0];
      if (isSingle)
      {
        if (connection.Name != Res.Connections.FileConnection)
        {
          connection.Name = Res.Connections.FileConnection;
          connection.Description = Res.Connections.FileConnectionDescription;
        }
      }
      else
      {
        if (connection.Name != Res.Connections.MultiFileConnection)
        {
          connection.Name = Res.Connections.MultiFileConnection;
          connection.Description = Res.Connections.MultiFileConnectionDescription;
        }
      }
    }

    /// <summary>
    /// Resolves a connection name to a file path. A single-file connection's string is the path
    /// itself, any other type yields its first file via BaseFileHelper.GetFirstFile, and an unknown
    /// name gives an empty string.
    /// </summary>
    private string GetCsvFile(string connectionName)
    {
      foreach (ConnectionManager connection in GetConnections())
      {
        if (connection.Name != connectionName) continue;
        return connection.CreationName == Res.Connections.FileConnection ? connection.ConnectionString : BaseFileHelper.GetFirstFile(connection.ConnectionString);
      }
      return string.Empty;
    }

    /// <summary>
    /// Records discovery errors for validation. On initial load a non-empty editor text is kept,
    /// but lastSchema always takes the discovered schema so that saving can tell whether it was
    /// edited.
    /// </summary>
    private async System.Threading.Tasks.Task DiscoverySchemaFromConnection(bool initialLoad)
    {
      try
      {
        var schemaAndErrors = await ParquetFileHelper.ExtractSchemaFromFile(GetCsvFile(cbConnections.Text));
        _schemaErrors = schemaAndErrors.Errors;
        if (!initialLoad || string.IsNullOrWhiteSpace(edtFormat.Text))
          edtFormat.Text = schemaAndErrors.Schema;
        lastSchema = schemaAndErrors.Schema;
        FireValidationChangedEvent();
      }
      catch (Exception ex)
      {
        DisplayErrorMessage(ex);
      }
    }

    #endregion

    #region Properties
    private string GetSourceVariableText()
    {
      return GetPropertyAsString(Res.ParquetSource.DtsProperty_SourceVariable);
    }

    private void SetSourceVariableText(string value)
    {
      SetProperty(Res.ParquetSource.DtsProperty_SourceVariable, value);
    }

    private DataFileSource.DataFileSourceType GetSourceType()
    {
      // The source type is kept as an int property and cast back to the enum.
      return (DataFileSource.DataFileSourceType)GetPropertyAsInt(Res.ParquetSource.DtsProperty_SourceType, 0);
    }

    private void SetSourceType(DataFileSource.DataFileSourceType value)
    {
      SetProperty(Res.ParquetSource.DtsProperty_SourceType, (int)value);
    }

    private string GetVariablesText()
    {
      // This property holds the schema text that the editor shows and saves.
      return GetPropertyAsString(Res.ParquetSource.DtsProperty_Variables);
    }

    private void SetVariablesText(string value)
    {
      SetProperty(Res.ParquetSource.DtsProperty_Variables, value);
    }
    #endregion
  }
}
