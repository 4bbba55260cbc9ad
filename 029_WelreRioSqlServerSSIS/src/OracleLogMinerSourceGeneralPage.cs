/*
 * Provides the general page of the Oracle LogMiner source editor, where the user picks an ADO.NET
 * connection, a table and a string variable for the SCN. LoadData fills the three lists once per
 * page instance and records a baseline made of connection plus table. The combo-box handlers write
 * each choice straight into component properties and raise validation events. On save, the handler
 * registered in the constructor copies the control text into the properties again and resets
 * metadata when the connection-plus-table string differs from the baseline. ValidatePageInternal
 * checks the same fields in a fixed order and reports the first one that fails.
 */
using System;
using System.Data.Common;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;


namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// OracleLogMinerSourceUI creates one instance of this page and adds it as the general tab of the
  /// editor form.
  /// </summary>
  [global::Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.welrerio.example/ssis/oracle-logminer-source")]
  internal sealed class OracleLogMinerSourceGeneralPage : BaseDataFlowComponentPage
  {
    //
    // Designer fields
    //
    private ConnectionSelector CmbConnection;
    private Label LblConnection;
    private MenuButton BtnConnection;
    private Label LblTable;
    private ComboBox CmbTable;
    private Label LblScnVariable;
    private ComboBox CmbScnVariable;
    private System.ComponentModel.IContainer components;

    //
    // Internal state
    //
    private bool isLoaded;
    /// <summary>
    /// Connection name and table name joined together, as they stood at the last load or save; a
    /// different value on the next save triggers SetupMetadata(true). It stays empty until LoadData
    /// or a save sets it.
    /// </summary>
    private string oldServicePlusState = string.Empty;

    //
    // Constructor
    //
    public OracleLogMinerSourceGeneralPage()
    {
      //
      // Initialize designer controls
      //
      InitializeComponent();

      //
      // Add SavePageState event handler to the page's SavePageState event.
      //
      base.SavePageState += new SavePageStateEventHandler((s, e) =>
      {
        // Becomes the handler's return value; only the catch block clears it, so a save with no
        // connection selected still succeeds.
        bool success = true;
        using (WaitCursor waitCursor = new WaitCursor())
        {
          try
          {
            // Store control values to component properties
            Connection = CmbConnection.Text;
            PropertyTable = CmbTable.Text;
            VariableSCN = CmbScnVariable.Text;

            //
            // If there is change in the service plus configuration - then clear metadata.
            //
            string servicePlusState = Connection + PropertyTable;
            // With no connection chosen, metadata handling is skipped entirely and the baseline
            // stays unchanged.
            if (!string.IsNullOrEmpty(Connection))
            {
              // Example: baseline "OraT1" with the table changed to T2 gives "OraT2", so metadata
              // is reset; saving again with nothing changed gives no reset.
              if (servicePlusState != oldServicePlusState)
              {
                SetupMetadata(true);
              }
              // Updated even when equal, so the next save compares against this save.
              oldServicePlusState = servicePlusState;

              // A connection is built and disposed at once; TryCreateConnection shows its own
              // errors and returns null, so a failure here does not fail the save.
              DbConnection connection = TryCreateConnection();
              if (connection != null)
              {
                connection.Dispose();
              }
            }
          }
          catch (Exception ex)
          {
            DisplayErrorMessage(ex);
            success = false;
            // The baseline is kept across ShowPage, so the next save compares against the value in
            // force before this failed save.
            string tempOldServicePlusState = oldServicePlusState;
            ShowPage();
            oldServicePlusState = tempOldServicePlusState;
          }
        }
        return success;
      });
    }

    /// <summary>
    /// Resolves the connection manager named by Connection and asks it for a schema connection cast
    /// to DbConnection. It returns null when there is no manager or the object is not a
    /// DbConnection. It also returns null when anything throws, after showing the exception. The
    /// caller owns and disposes the result.
    /// </summary>
    private DbConnection TryCreateConnection()
    {
      using (WaitCursor waitCursor = new WaitCursor())
      {
        DbConnection connection = null;
        try
        {
          ConnectionManager connectionManager = GetConnectionManager(Connection);
          if (connectionManager != null)
          {
            connection = (connectionManager.InnerObject as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerDatabaseParameters100).GetConnectionForSchema() as DbConnection;
          }
        }
        catch (Exception e)
        {
          UtilsUI.ShowException(e);
        }
        return connection;
      }
    }

    /// <summary>
    /// Lays out a connection selector with a New.. button, then table and SCN-variable lists, 25
    /// pixels apart. All three are DropDownList, so only listed entries can be chosen; the table
    /// list starts disabled until a connection is picked.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.CmbConnection = new ConnectionSelector();
      this.LblConnection = new Label();
      this.BtnConnection = new MenuButton();
      this.LblTable = new Label();
      this.CmbTable = new ComboBox();
      this.LblScnVariable = new Label();
      this.CmbScnVariable = new ComboBox();
      this.SuspendLayout();

      // 
      // CmbConnection
      // 
      this.CmbConnection.DropDownStyle = ComboBoxStyle.DropDownList;
      this.CmbConnection.FormattingEnabled = true;
      this.CmbConnection.Location = new System.Drawing.Point(85, 1);
      this.CmbConnection.Name = "CmbConnection";
      this.CmbConnection.Size = new System.Drawing.Size(234, 21);
      this.CmbConnection.TabIndex = 2;
      this.CmbConnection.SelectedIndexChanged += new System.EventHandler(this.CmbConnection_SelectedIndexChanged);
      // 
      // LblConnection
      // 
      this.LblConnection.AutoSize = true;
      this.LblConnection.Location = new System.Drawing.Point(0, 4);
      this.LblConnection.Name = "LblConnection";
      this.LblConnection.Size = new System.Drawing.Size(65, 13);
      this.LblConnection.TabIndex = 1;
      this.LblConnection.Text = "Connection:";
      // 
      // BtnConnection
      // 
      this.BtnConnection.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.BtnConnection.Location = new System.Drawing.Point(325, 0);
      this.BtnConnection.Name = "BtnConnection";
      this.BtnConnection.ShowMenuUnderCursor = false;
      this.BtnConnection.Size = new System.Drawing.Size(55, 18);
      this.BtnConnection.TabIndex = 3;
      this.BtnConnection.Text = "New..";
      this.BtnConnection.UseVisualStyleBackColor = true;
      this.BtnConnection.Click += new System.EventHandler(this.BtnConnection_Click);
      // 
      // LblTable
      // 
      this.LblTable.AutoSize = true;
      this.LblTable.Location = new System.Drawing.Point(0, 29);
      this.LblTable.Name = "LblTable";
      this.LblTable.Size = new System.Drawing.Size(65, 13);
      this.LblTable.TabIndex = 1;
      this.LblTable.Text = "Table:";
      // 
      // CmbTable
      // 
      this.CmbTable.DropDownStyle = ComboBoxStyle.DropDownList;
      this.CmbTable.Enabled = false;
      this.CmbTable.FormattingEnabled = true;
      this.CmbTable.Location = new System.Drawing.Point(85, 26);
      this.CmbTable.Name = "CmbTable";
      this.CmbTable.Size = new System.Drawing.Size(234, 21);
      this.CmbTable.TabIndex = 4;
      this.CmbTable.SelectedIndexChanged += new System.EventHandler(this.CmbTable_SelectedIndexChanged);
      // 
      // LblScnVariable
      // 
      this.LblScnVariable.AutoSize = true;
      this.LblScnVariable.Location = new System.Drawing.Point(0, 54);
      this.LblScnVariable.Name = "LblScnVariable";
      this.LblScnVariable.Size = new System.Drawing.Size(65, 13);
      this.LblScnVariable.TabIndex = 1;
      this.LblScnVariable.Text = "SCN Variable:";
      // 
      // CmbScnVariable
      // 
      this.CmbScnVariable.DropDownStyle = ComboBoxStyle.DropDownList;
      this.CmbScnVariable.FormattingEnabled = true;
      this.CmbScnVariable.Location = new System.Drawing.Point(85, 51);
      this.CmbScnVariable.Name = "CmbScnVariable";
      this.CmbScnVariable.Size = new System.Drawing.Size(234, 21);
      this.CmbScnVariable.TabIndex = 5;
      this.CmbScnVariable.SelectedIndexChanged += new System.EventHandler(this.CmbScnVariable_SelectedIndexChanged);
      // 
      // OracleLogMinerSourceGeneralPage
      // 
      this.Controls.Add(this.CmbConnection);
      this.Controls.Add(this.LblConnection);
      this.Controls.Add(this.BtnConnection);
      this.Controls.Add(this.LblTable);
      this.Controls.Add(this.CmbTable);
      this.Controls.Add(this.LblScnVariable);
      this.Controls.Add(this.CmbScnVariable);

      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "OracleLogMinerSourceGeneralPage";
      this.Size = new System.Drawing.Size(370, 278);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Validate page data and return result to the UI.
    /// </summary>
    protected override PageValidationStatus ValidatePageInternal(out string message)
    {
      // Checks run in this order: a hidden page or offline connection passes at once, then
      // connection, database kind, table and SCN variable are checked; only the first failure's
      // message is returned.
      PageValidationStatus status = PageValidationStatus.PageValidatedSuccessfully;
      message = string.Empty;

      //
      // If the page is hidden or the connection is offline - then skyp from validation.
      //
      if (!Visible || CmbConnection.IsSelectedConnectionOffline())
      {
        message = string.Empty;
        return PageValidationStatus.PageValidatedSuccessfully;
      }

      //
      // Connection not selected?
      //
      if (string.IsNullOrEmpty(CmbConnection.Text))
      {
        message = Res.Common.InvalidConnection;
        return PageValidationStatus.ValidationFailed;
      }

      //
      // Get database information for selected connection.
      //
      DatabaseDetermine db = new DatabaseDetermine(GetDbConnection());

      //
      // Check if it is ADO.NET connection of type oracle
      //
      if (!db.IsAdoNet || !db.AdoNet.IsOracle)
      {
        // Anything other than an ADO.NET Oracle connection fails here, before the table and
        // variable are looked at.
        message = Res.OracleLogMinerSource.UnsupportedDatabase;
        status = PageValidationStatus.ValidationFailed;
      }
      else
      {
        //
        // Check if a table is specified
        //
        if (string.IsNullOrEmpty(CmbTable.Text))
        {
          message = Res.OracleLogMinerSource.TableNotSpecified;
          status = PageValidationStatus.ValidationFailed;
        }
        else
        {
          //
          // Check if an SCN variable is specified
          //
          if (string.IsNullOrEmpty(CmbScnVariable.Text))
          {
            message = Res.OracleLogMinerSource.SCNVariableNotSpecified;
            status = PageValidationStatus.ValidationFailed;
          }
        }
      }

      return status;
    }

    /// <summary>
    /// This function is called before the page is displayed.
    /// </summary>
    override protected void LoadData()
    {
      // Does nothing while the parent form is hidden, and nothing after one successful load.
      if (!ParentForm.Visible)
      {
        return;
      }
      if (isLoaded)
      {
        return;
      }

      try
      {
        SetConnections(CmbConnection);

        // The stored connection is selected before the lists are filled; LoadTables passes the
        // stored Table property, not the control text.
        CmbConnection.SelectByName(Connection);
        LoadTables();
        LoadVariables();
        // Enable the table selection when a connection is selected
        CmbTable.Enabled = CmbConnection.SelectedIndex >= 0;

        // The stored table and variable are selected again by value after their lists have been
        // refilled.
        CmbTable.SelectedItem = PropertyTable;
        CmbScnVariable.SelectedItem = VariableSCN;

        DbConnection connection = TryCreateConnection();
        if (connection != null)
        {
          connection.Dispose();
        }
        // Baseline for the save handler, taken from the stored properties so that saving with
        // nothing changed does not reset metadata.
        oldServicePlusState = Connection + PropertyTable;

        // Set only at the end of the try block, so a load that throws is retried the next time
        // LoadData runs.
        isLoaded = true;
      }
      catch (Exception e)
      {
        DisplayErrorMessage(e);
      }
    }

    /// <summary>
    /// Fetch database connection.
    /// </summary>
    public DbConnection GetDbConnection()
    {
      using (WaitCursor waitCursor = new WaitCursor())
      {
        DbConnection connection = null;
        try
        {
          ConnectionManager connectionManager = GetConnectionManager(Connection);
          if (connectionManager != null)
          {
            connection = (connectionManager.InnerObject as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerDatabaseParameters100).GetConnectionForSchema() as DbConnection;
          }
        }
        catch (Exception e)
        {
          UtilsUI.ShowException(e);
        }
        return connection;
      }
    }

    private void SetConnections(ConnectionSelector comboBoxConnections)
    {
      var items = new System.Collections.Generic.List<ConnectionItem>();
      // Only "ADO.NET" connection managers are offered, both here and in BtnConnection_Click.
      items.AddRange(GetConnectionsWithStatus("ADO.NET"));
      comboBoxConnections.SetConnections(items.ToArray());
    }

    private void LoadTables()
    {
      CmbTable.Items.Clear();
      CmbTable.Items.AddRange(GetTables(PropertyTable));
    }

    private void LoadVariables()
    {
      // Only variables of type String are offered.
      string[] variables = GetVariables(false, new System.Collections.Generic.List<TypeCode> { TypeCode.String });

      CmbScnVariable.Items.Clear();
      // The list always starts with the empty-variable entry at index 0 and the new-variable entry
      // at index 1, ahead of the existing variables.
      CmbScnVariable.Items.Add(Res.Common.EmptyVariable);
      CmbScnVariable.Items.Add(Res.Common.NEW_VARIABLE);
      CmbScnVariable.Items.AddRange(variables);
    }

    /// <summary>
    /// Hides the page and saves its state.
    /// </summary>
    /// <param name="message">Error message in case error detected (i.e. return false).</param>
    override protected bool DoHidePage(out string message)
    {
      message = string.Empty;
      // Visible is cleared before saving, and ValidatePageInternal treats a hidden page as valid.
      Visible = false;
      return SavePage();
    }

    private void BtnConnection_Click(object sender, EventArgs e)
    {
      // Only an ADO.NET connection manager can be created here, matching what SetConnections
      // lists; the list is reloaded so the new manager is present before it is selected.
      ConnectionManager connectionManager = NewConnection("ADO.NET");
      if (connectionManager != null)
      {
        SetConnections(CmbConnection);
        CmbConnection.SelectedItem = connectionManager.Name;
      }
    }

    private void CmbConnection_SelectedIndexChanged(object sender, EventArgs e)
    {
      string connection = CmbConnection.Text;
      // Returns when the text equals the stored connection, so selecting the current entry again,
      // as LoadData does, leaves the table alone.
      if (connection == Connection)
      {
        return;
      }

      // Stored even when the check below rejects the database, so validation and saving see the
      // new value.
      Connection = connection;

      DatabaseDetermine db = new DatabaseDetermine(GetDbConnection());
      if (!db.IsAdoNet || !db.AdoNet.IsOracle)
      {
        // For a connection that is not ADO.NET Oracle, the table list is emptied and an error is
        // shown; no validation event is raised.
        CmbTable.Items.Clear();
        DisplayErrorMessage(new Exception(Res.OracleLogMinerSource.UnsupportedDatabase));
        return;
      }

      CmbTable.Enabled = true;
      // The previous table is cleared before reloading, since it belonged to the previous
      // connection.
      PropertyTable = string.Empty;
      LoadTables();

      FireValidationChangedEvent();
    }

    private void CmbTable_SelectedIndexChanged(object sender, EventArgs e)
    {
      string tableName = CmbTable.Text;
      if (tableName == PropertyTable)
      {
        return;
      }

      PropertyTable = tableName;

      FireValidationChangedEvent();
    }

    private void CmbScnVariable_SelectedIndexChanged(object sender, EventArgs e)
    {
      // An index of -1 is ignored, so when the branches below set it to -1 they do not re-enter
      // this logic.
      if (CmbScnVariable.SelectedIndex != -1)
      {
        string variable = CmbScnVariable.Text;
        if (variable == Res.Common.NEW_VARIABLE)
        {
          // Prompts for a new String variable with the suggested name SCN; the type matches the
          // filter in LoadVariables.
          Variable newVariable = (ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService).PromptAndCreateVariable(this, null, "SCN", "", typeof(string));
          if (newVariable != null)
          {
            LoadVariables();
            // Selecting the new variable raises this handler again, and the last branch then
            // stores it.
            CmbScnVariable.SelectedItem = newVariable.QualifiedName;
          }
          else
          {
            // A cancelled prompt clears both the selection and the stored variable.
            CmbScnVariable.SelectedIndex = -1;
            VariableSCN = string.Empty;
            FireValidationChangedEvent();
          }
        }
        else if (CmbScnVariable.Text == Res.Common.EmptyVariable)
        {
          // Choosing the empty entry clears the stored variable and leaves nothing selected.
          CmbScnVariable.SelectedIndex = -1;
          VariableSCN = string.Empty;
          FireValidationChangedEvent();
        }
        else
        {
          // Returns when unchanged, so no needless validation event fires.
          if (VariableSCN == variable)
          {
            return;
          }
          VariableSCN = variable;
          FireValidationChangedEvent();
        }
      }
    }

    /// <summary>
    /// Reads and writes go straight to the component's custom property named Table; no field holds
    /// the value.
    /// </summary>
    private string PropertyTable
    {
      get { return GetPropertyAsString("Table"); }
      set { SetProperty("Table", value); }
    }

    /// <summary>
    /// Backed by the custom property VariableSCN, which holds the chosen variable name or an empty
    /// string.
    /// </summary>
    private string VariableSCN
    {
      get { return GetPropertyAsString("VariableSCN"); }
      set { SetProperty("VariableSCN", value); }
    }
  }
}
