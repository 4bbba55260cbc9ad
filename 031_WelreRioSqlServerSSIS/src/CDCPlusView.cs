/*
 * Provides the editor page for an SSIS task whose inner object is a CDCTaskPlus, showing a nested
 * CDCNode in a property grid. OnInitialize wraps the TaskHost in a CDCNode, and LoadProps copies
 * the task's settings into it. The grid then edits the node, OnValidate checks the required
 * fields, and OnCommit writes them back with StoreProps. CDCNode builds its own property list, so
 * which rows appear depends on Operation, AutoStoreState and the database driver. That driver is
 * found when a connection is chosen, and it in turn picks the SQL used to list databases and
 * tables or to create a state table.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// CDC UI for SSIS.
  /// </summary>
  [HelpContext("http://www.vendor.example/ssis/cdc-task")]
  internal sealed class CDCPlusView : UserControl, IDisposable, IDTSTaskUIView
  {
    private BasePropertyGrid propertyGrid;
    /// <summary>
    /// Null until OnInitialize runs; OnCommit and OnValidate dereference it, so they rely on
    /// initialization having happened first.
    /// </summary>
    private CDCNode node;
    private IContainer components;

    internal CDCPlusView()
    {
      InitializeComponent();
    }

    ~CDCPlusView()
    {
      base.Dispose();
    }

    /// <summary>
    /// Disposes the control first, then the node, which is null when OnInitialize was never called.
    /// </summary>
    void IDisposable.Dispose()
    {
      base.Dispose();
      if (node != null)
        node.Dispose();
    }

    /// <summary>
    /// The taskHost argument is not used; values go to the TaskHost captured by the node during
    /// OnInitialize.
    /// </summary>
    public void OnCommit(object taskHost)
    {
      node.StoreProps();
    }

    /// <summary>
    /// The connections argument becomes the node's serviceProvider and must be an
    /// IDtsConnectionService there.
    /// </summary>
    public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
    {
      if (taskHost == null)
        throw new ArgumentNullException(nameof(taskHost), Res.Common.CantInitializeToNull);

      // Only null is checked above, so a non-TaskHost argument fails here with an
      // InvalidCastException rather than an ArgumentException.
      TaskHost host = (TaskHost)taskHost;
      if (!(host.InnerObject is CDCTaskPlus))
        throw new ArgumentException(Res.CDCTaskPlus.MustInitializeToTask, nameof(taskHost));

      // The node is loaded before it is handed to the grid, so the grid's first read of the
      // properties already sees the task's values.
      node = new CDCNode(host, connections);
      node.LoadProps();
      propertyGrid.LocalizableSelectedObject = node;
    }

    public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
    {
    }

    public void OnSelection()
    {
    }

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure, so only one reason is reported;
    /// for example, a set Connection with an empty Database yields DatabaseIsInvalid. The method
    /// never sets bViewIsValid to true, so when every check passes the caller's value stands. The
    /// state table and state name are required only when AutoStoreState is on.
    /// </summary>
    public void OnValidate(ref bool bViewIsValid, ref string reason)
    {
      if (string.IsNullOrEmpty(node.Connection))
      {
        bViewIsValid = false;
        reason = Res.CDCTaskPlus.ConnectionIsInvalid;
        return;
      }
      if (string.IsNullOrEmpty(node.Database))
      {
        bViewIsValid = false;
        reason = Res.CDCTaskPlus.DatabaseIsInvalid;
        return;
      }
      if (string.IsNullOrEmpty(node.Operation))
      {
        bViewIsValid = false;
        reason = Res.CDCTaskPlus.OperationIsInvalid;
        return;
      }
      if (string.IsNullOrEmpty(node.Variable))
      {
        bViewIsValid = false;
        reason = Res.CDCTaskPlus.VariableIsInvalid;
        return;
      }
      if (node.AutoStoreState)
      {
        if (string.IsNullOrEmpty(node.StateTable))
        {
          bViewIsValid = false;
          reason = Res.CDCTaskPlus.StateTableIsInvalid;
          return;
        }
        if (string.IsNullOrEmpty(node.StateName))
        {
          bViewIsValid = false;
          reason = Res.CDCTaskPlus.StateNameIsInvalid;
        }
      }
    }

    /// <summary>
    /// Releases the components container before the base control's own cleanup.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out a single property grid that fills the control, with its rows sorted by category.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.propertyGrid = new BasePropertyGrid();
      this.SuspendLayout();
      // 
      // propertyGrid
      // 
      this.propertyGrid.CommandsVisibleIfAvailable = false;
      this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.propertyGrid.LocalizableSelectedObject = null;
      this.propertyGrid.Location = new System.Drawing.Point(0, 0);
      this.propertyGrid.Name = "propertyGrid";
      this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
      this.propertyGrid.Size = new System.Drawing.Size(357, 376);
      this.propertyGrid.TabIndex = 0;
      this.propertyGrid.ToolbarVisible = true;
      // 
      // CDCPlusView
      // 
      this.Controls.Add(this.propertyGrid);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "CDCPlusView";
      this.Size = new System.Drawing.Size(357, 376);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Holds an editable copy of the task's settings for the grid. Its setters keep related fields
    /// consistent, for example by clearing dependent values when the connection type, operation or
    /// AutoStoreState changes.
    /// </summary>
    internal sealed class CDCNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
    {
      private string name;
      private string description;
      /// <summary>
      /// The constructor assigns the same first entry again, so both paths give the same starting
      /// value.
      /// </summary>
      private string connectionType = CDCPlusHelper.ConnectionTypes[0];
      private string connection = string.Empty;
      private string database = string.Empty;
      private string operation = string.Empty;
      /// <summary>
      /// Starts as true, so a fresh node shows the StateTable and StateName rows.
      /// </summary>
      private bool autoStoreState = true;
      private string variable = string.Empty;
      private string sqlserverlsn = string.Empty;
      private string stateTable = string.Empty;
      private string stateName = string.Empty;

      /// <summary>
      /// A serviceProvider of another type makes the cast throw, while null passes the cast and is
      /// caught by the null check below. The variable service comes from the host's site, not from
      /// serviceProvider.
      /// </summary>
      public CDCNode(TaskHost host, object serviceProvider)
      {
        this.host = host;

        connectionType = CDCPlusHelper.ConnectionTypes[0];

        IDtsConnectionService connectionService = (IDtsConnectionService)serviceProvider;
        if (connectionService == null)
          throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
        connections = connectionService;

        variables = host.Site.GetService(typeof(IDtsVariableService))as IDtsVariableService;
        if (variables == null)
          throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
      }

      ~CDCNode()
      {
        Dispose();
      }

      /// <summary>
      /// Values go through the property setters, so their side effects run in this order and later
      /// assignments override earlier ones.
      /// </summary>
      public void LoadProps()
      {
        Name = host.Name;
        Description = host.Description;

        CDCTaskPlus task = (CDCTaskPlus)host.InnerObject;
        // A ConnectionType that differs from the current one clears connection, database and state
        // table, and the next lines then refill them.
        ConnectionType = task.ConnectionType;
        // The Connection setter opens the connection to detect the driver and may set database
        // from it; the Database line that follows then replaces that with the stored value.
        Connection = task.Connection;
        Database = task.Database;
        Operation = task.Operation;
        // The Variable setter may derive StateName when it is empty, but the StateName assignment
        // at the end overwrites that guess with the task's stored value.
        Variable = task.Variable;
        SQLServerLSN = task.SQLServerLSN;
        // When this is false, the setter clears StateTable and StateName, and the two lines below
        // then reassign them from the task.
        AutoStoreState = task.AutoStoreState;
        StateTable = task.StateTable;
        StateName = task.StateName;
      }

      /// <summary>
      /// Copies the values back without validating them; OnValidate is the place where required
      /// fields are checked.
      /// </summary>
      public void StoreProps()
      {
        host.Name = Name;
        host.Description = Description;

        var task = (CDCTaskPlus)host.InnerObject;
        task.ConnectionType = ConnectionType;
        task.Connection = Connection;
        task.Database = Database;
        task.Operation = Operation;
        task.Variable = Variable;
        task.SQLServerLSN = SQLServerLSN;
        task.AutoStoreState = AutoStoreState;
        task.StateTable = StateTable;
        task.StateName = StateName;
      }

      #region IDisposable Members

      public void Dispose()
      {
      }

      #endregion

      #region ICustomTypeDescriptor Members

      /// <summary>
      /// These descriptor members pass true for noCustomTypeDesc, so TypeDescriptor uses plain
      /// reflection instead of calling back into this class and recursing.
      /// </summary>
      public AttributeCollection GetAttributes()
      {
        return TypeDescriptor.GetAttributes(this, true);
      }

      public string GetClassName()
      {
        return TypeDescriptor.GetClassName(this, true);
      }

      public string GetComponentName()
      {
        return TypeDescriptor.GetComponentName(this, true);
      }

      public TypeConverter GetConverter()
      {
        return TypeDescriptor.GetConverter(this, true);
      }

      public EventDescriptor GetDefaultEvent()
      {
        return TypeDescriptor.GetDefaultEvent(this, true);
      }

      public PropertyDescriptor GetDefaultProperty()
      {
        return TypeDescriptor.GetDefaultProperty(this, true);
      }

      public object GetEditor(Type editorBaseType)
      {
        return TypeDescriptor.GetEditor(this, editorBaseType, true);
      }

      public EventDescriptorCollection GetEvents(Attribute[] attributes)
      {
        return TypeDescriptor.GetEvents(this, attributes, true);
      }

      public EventDescriptorCollection GetEvents()
      {
        return TypeDescriptor.GetEvents(this, true);
      }

      /// <summary>
      /// Returns a filtered, ordered list rather than all public properties. With Operation equal
      /// to OperationStr[2], a SQL Server driver and AutoStoreState on, there are 11 rows: the 7
      /// fixed ones, SQLServerLSN, AutoStoreState, StateTable and StateName. With a PostgreSQL
      /// driver and AutoStoreState off, there are 8.
      /// </summary>
      public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
      {
        PropertyDescriptorCollection ps = TypeDescriptor.GetProperties(this, attributes, true);

        ArrayList propertyDescriptors = new ArrayList();

        propertyDescriptors.Add(ps.Find("Name", false));
        propertyDescriptors.Add(ps.Find("Description", false));
        propertyDescriptors.Add(ps.Find("ConnectionType", false));
        propertyDescriptors.Add(ps.Find("Connection", false));
        propertyDescriptors.Add(ps.Find("Database", false));
        propertyDescriptors.Add(ps.Find("Operation", false));
        propertyDescriptors.Add(ps.Find("Variable", false));

        // Operation and AutoStoreState carry RefreshProperties.All, so changing either makes the
        // grid call this again, which adds or removes these rows.
        if (Operation == CDCPlusHelper.OperationStr[2] && dbDriver == CDCHelper.DBType.SQLServer)
            propertyDescriptors.Add(ps.Find("SQLServerLSN", false));

        propertyDescriptors.Add(ps.Find("AutoStoreState", false));
        if (AutoStoreState)
        {
          propertyDescriptors.Add(ps.Find("StateTable", false));
          propertyDescriptors.Add(ps.Find("StateName", false));
        }

        // The ArrayList is converted to a typed PropertyDescriptor array, because the collection
        // constructor takes that type.
        return new PropertyDescriptorCollection((PropertyDescriptor[])propertyDescriptors.ToArray(typeof(PropertyDescriptor)));
      }

      public PropertyDescriptorCollection GetProperties()
      {
        return GetProperties(new Attribute[0]);
      }

      /// <summary>
      /// Every descriptor reads and writes this node itself.
      /// </summary>
      public object GetPropertyOwner(PropertyDescriptor pd)
      {
        return this;
      }

      #endregion

      #region Properties

      [LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
      [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
      public string Name
      {
        get { return name; }
        set { name = value; }
      }

      [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
      [LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
      public string Description
      {
        get { return description; }
        set { description = value; }
      }

      /// <summary>
      /// The ListAttribute argument matches the name of GetConnectionTypes below.
      /// </summary>
      [LocalizablePropertyDescription(typeof(Res.Common), "ConnectionTypeDesc")]
      [WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetConnectionTypes")]
      [LocalizablePropertyCategory(typeof(Res.Common), "Connection")]
      [Editor(typeof(ListEditor), typeof(UITypeEditor))]
      [TypeConverter(typeof(ListConverter))]
      [RefreshProperties(RefreshProperties.All)]
      public string ConnectionType
      {
        get { return connectionType; }
        set
        {
          // Dependent fields are cleared through their fields rather than their setters, so no
          // connection lookup runs here; dbDriver keeps its previous value.
          if (value != connectionType)
          {
            connectionType = value;
            connection = string.Empty;
            database = string.Empty;
            stateTable = string.Empty;
          }
        }
      }

      [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Connection")]
      [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "ConnectionDescription")]
      [TypeConverter(typeof(ConnectionEditor))]
      [RefreshProperties(RefreshProperties.All)]
      [WelreRio.SqlServer.SSIS.Attributes.Connection("ConnectionType")]
      public string Connection
      {
        get { return connection; }
        set
        {
          // On a real change, the cached wrapper is dropped and a new one is opened to classify
          // the raw connection. A SqlConnection sets the driver to SQL Server and takes
          // InitialCatalog as the database. An OleDbConnection (matched by type name) or a
          // PostgreSQL Connection sets the driver to PostgreSQL. Any other type clears the
          // connection again.
          if (connection != value)
          {
            connection = value;
            if (connectionWrapper != null)
            {
              connectionWrapper.Dispose();
              connectionWrapper = null;
            }

            // The field is assigned first, because GetConnection_ looks up the wrapper by the
            // Connection property. If no wrapper is found, GetConnection_ sets Connection to null,
            // which re-enters this setter once.
            SsisConnection conn = GetConnection_(true);
            if (conn != null)
            {
              object connobj = conn.RawConnection;
              if (IsSQLServerConnection(connobj))
              {
                dbDriver = CDCHelper.DBType.SQLServer;
                database = conn.InitialCatalog;
              }
              else if (connobj.GetType().Name == "OleDbConnection")
              {
                dbDriver = CDCHelper.DBType.PostgreSQL;
                database = ((IDbConnection)connobj).Database;
              }
              else if (connobj is WelreRio.PostgreSQL.Connection)
              {
                dbDriver = CDCHelper.DBType.PostgreSQL;
                database = ((WelreRio.PostgreSQL.Connection)connobj).Database;
              }
              else
              {
                connection = string.Empty;
              }

              // conn is the same object as the cached connectionWrapper, which is disposed once
              // the driver has been detected.
              conn.Dispose();
            }
          }
        }
      }

      [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "DatabaseDescription")]
      [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Connection")]
      [ReadOnly(false)]
      [Editor(typeof(ListEditor), typeof(UITypeEditor))]
      [TypeConverter(typeof(ListConverter))]
      [WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetDatabases")]
      public string Database
      {
        get { return database; }
        set { database = value; }
      }

      [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "OperationDescription")]
      [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Options")]
      [WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetOperationTypes")]
      [Editor(typeof(ListEditor), typeof(UITypeEditor))]
      [TypeConverter(typeof(ListConverter))]
      [RefreshProperties(RefreshProperties.All)]
      public string Operation
      {
        get { return operation; }
        set
        {
          // Leaving OperationStr[2] clears the LSN, so StoreProps does not save a value whose grid
          // row is hidden.
          if (value != operation)
          {
            operation = value;
            if (operation != CDCPlusHelper.OperationStr[2])
            {
                sqlserverlsn = string.Empty;
            }
          }
        }
      }

      [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "VariableDescription")]
      [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Options")]
      [TypeConverter(typeof(VariableEditor))]
      [WelreRio.SqlServer.SSIS.Attributes.Variable]
      public string Variable
      {
        get { return variable; }
        // When StateName is still empty, it is derived from the text after the first colon, with
        // any remaining colons trimmed. For example, "User::LastRun" has its colon at 4,
        // Substring(5) gives ":LastRun", and trimming gives "LastRun". With no colon, pos is -1
        // and the whole name is used.
        set
        {
          variable = value;
          if(string.IsNullOrEmpty(StateName))
          {
            int pos = variable.IndexOf(':');
            StateName = variable.Substring(pos + 1).Trim(':');
          }
        }
      }

      [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Options")]
      [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "SQLServerLsnDescription")]
      public string SQLServerLSN
      {
          get { return sqlserverlsn; }
          set { sqlserverlsn = value; }
      }

        [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "AutoStoreStateDescription")]
      [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Options")]
      [RefreshProperties(RefreshProperties.All)]
      public bool AutoStoreState
      {
        get { return autoStoreState; }
        // Turning the option off clears both state fields through their setters; an empty value
        // just assigns through StateTable.
        set
        {
          autoStoreState = value;
          if (!autoStoreState)
          {
            StateTable = string.Empty;
            StateName = string.Empty;
          }
        }
      }

      [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "StateTableDescription")]
      [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Options")]
      [Editor(typeof(ListEditor), typeof(UITypeEditor))]
      [TypeConverter(typeof(ListConverter))]
      [WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetStateTables")]
      public string StateTable
      {
        get { return stateTable; }
        // The "<New Table...>" entry, which GetStateTables puts first, opens a dialog with an
        // editable CREATE script instead of being stored. On OK, the script runs and the table
        // name taken from it becomes the value. On Cancel, or with no connection, the value stays
        // unchanged. On failure the field is cleared and the error is rethrown with only its
        // message.
        set
        {
          if (value == "<New Table...>")
          {
            using (TextDlg dlg = new TextDlg())
            {
              dlg.Format = "SELECT name FROM sysobjects WHERE xtype = 'U' ORDER BY name";
              dlg.Text = Res.CDCTaskPlus.TextDlgStateTableText;
              // The default script depends on the detected driver: PostgreSQL gets a table in an
              // ssis schema, and other drivers get a dbo table. Both have a name column and a
              // state column.
              dlg.TextResult = dbDriver == CDCHelper.DBType.PostgreSQL ? "CREATE SCHEMA IF NOT EXISTS ssis;\r\nCREATE TABLE ssis._cdc_states (\r\n                name VARCHAR(256) NOT NULL,\r\n                state VARCHAR(256),\r\n                CONSTRAINT _cdc_states_pkey PRIMARY KEY (name)\r\n\t\t\t)\r\nWITH (OIDS = FALSE);" : "CREATE TABLE [dbo].[_cdc_states](\r\n\t[name] [nvarchar](255) NOT NULL,\r\n\t[state] [nvarchar](255) NULL\r\n) ON [PRIMARY]";
              if (dlg.ShowDialog() == DialogResult.OK)
              {
                SsisConnection conn = GetConnection_(true);
                if (conn != null)
                {
                  try
                  {
                    // Switch to database first!
                    if (dbDriver == CDCHelper.DBType.SQLServer && !string.IsNullOrEmpty(Database))
                    {
                      // Closing brackets are doubled to quote the name inside [ ], so "my]db"
                      // becomes "USE [my]]db]". Without this switch the script would run in the
                      // connection's default database.
                      conn.ExecuteQuery(string.Format("USE [{0}]", Database.Replace("]", "]]")));
                    }
                    conn.ExecuteQuery(dlg.TextResult, null, false);
                    stateTable = ExtractTable(dlg.TextResult);
                  }
                  catch (Exception e)
                  {
                    stateTable = string.Empty;
                    throw new Exception(e.Message);
                  }
                  finally
                  {
                    conn.Dispose();
                  }
                }
              }
            }
          }
          else
          {
            stateTable = value;
          }
        }
      }

      [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "StateNameDescription")]
      [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Options")]
      public string StateName
      {
        get { return stateName; }
        set { stateName = value; }
      }

      [Browsable(false)]
      public TaskHost Host
      {
        get { return host; }
      }

      #endregion

      #region Helpers

      /// <summary>
      /// The Microsoft.Data.SqlClient type is matched by its full name, so it is recognized without
      /// referencing that assembly.
      /// </summary>
      static bool IsSQLServerConnection(object connobj)
      {
        return connobj is System.Data.SqlClient.SqlConnection || connobj.GetType().FullName == "Microsoft.Data.SqlClient.SqlConnection";
      }

      /// <summary>
      /// Creates the connection wrapper lazily and caches it in connectionWrapper. No lookup is
      /// made when Connection is null or equals the new-connection label formatted with an empty
      /// argument. A failed lookup clears Connection.
      /// </summary>
      private SsisConnection GetConnection_(bool throwException)
      {
        if (connectionWrapper == null || connectionWrapper.RawConnection == null)
        {
          if (Connection != null && Connection != string.Format(Res.Common.NewConnection_1P, string.Empty))
          {
            // Scope for wait cursor
            using (new WaitCursor())
            {
              connectionWrapper = UtilsUI.GetConnection(connections.GetConnections(), Connection, throwException);
              if (connectionWrapper == null)
                Connection = null;
            }
          }
        }
        return connectionWrapper;
      }

      /// <summary>
      /// For PostgreSQL, the list holds only the connection's current database. For SQL Server, it
      /// lists sys.sysdatabases rows with dbid above 4, sorted by name. An error is shown and
      /// whatever was collected is returned, and the wrapper is disposed either way.
      /// </summary>
      public object[] GetDatabases()
      {
        ArrayList dbs = new ArrayList();
        SsisConnection conn = GetConnection_(true);
        if (conn != null)
        {
          WaitCursor wc = new WaitCursor();
          try
          {
            if (dbDriver == CDCHelper.DBType.PostgreSQL)
            {
              // IDbConnection does not have Databases property
              dbs.Add(((IDbConnection)conn.RawConnection).Database);
            }
            else
            {
              foreach (DataRow dr in conn.ExecuteQueryMulti("SELECT name FROM sys.sysdatabases WHERE dbid>4 ORDER BY name", new object[0], true))
              {
                dbs.Add(dr[0]);
              }
            }
          }
          catch (Exception e)
          {
            UtilsUI.ShowException(e);
          }
          finally
          {
            conn.Dispose();
            wc.Dispose();
          }
        }
        return dbs.ToArray();
      }

      /// <summary>
      /// Takes the text before the first "(" after CREATE TABLE and returns its last word, which is
      /// the table name, as in "CREATE TABLE [dbo].[_cdc_states](\r\n...".
      /// </summary>
      private string ExtractTable(string text)
      {
        // CREATE TABLE [dbo].[test2](\r\n [a] [varchar](255) NULL\r\n)
        int pos = text.IndexOf("(", text.IndexOf("CREATE TABLE", StringComparison.OrdinalIgnoreCase) + 1, StringComparison.Ordinal);
        // A script with no "(" yields an empty name.
        if (pos < 0)
          return string.Empty;
        text = text.Substring(0, pos);
        text = text.TrimEnd(null);
        // For the PostgreSQL default script, the text before "(" ends in "CREATE TABLE
        // ssis._cdc_states", so the last word is "ssis._cdc_states".
        pos = text.LastIndexOf(" ", StringComparison.Ordinal);
        string table = text.Substring(pos).Trim();
        // The split is at the last dot, and each half is cleaned separately, so
        // "[dbo].[_cdc_states]" becomes "[dbo]" and "[_cdc_states]" before their brackets are
        // handled. A name with no dot, or with a dot in first position, is returned as it is.
        var pos2 = table.LastIndexOf('.');
        if (pos2 > 0)
          return string.Format("{0}.{1}", CDCDbCommands.SQLServer.RemoveBracketsToQualifierIfNeeded(CDCDbCommands.SQLServer.RemoveBrackets(table.Substring(0, pos2))), CDCDbCommands.SQLServer.RemoveBracketsToQualifierIfNeeded(CDCDbCommands.SQLServer.RemoveBrackets(table.Substring(pos2 + 1))));
        return table;
      }
      #endregion

      #region Type converters

      /// <summary>
      /// A PostgreSQL connection offers only entries 2 to 4 of OperationStr; any other driver value
      /// offers entries 0 to 4.
      /// </summary>
      public object[] GetOperationTypes()
      {
        if (dbDriver == CDCHelper.DBType.PostgreSQL)
        {
          return new[] {
          CDCPlusHelper.OperationStr[2],
          CDCPlusHelper.OperationStr[3],
          CDCPlusHelper.OperationStr[4]
        };
        }

        return new[] {
        CDCPlusHelper.OperationStr[0],
        CDCPlusHelper.OperationStr[1],
        CDCPlusHelper.OperationStr[2],
        CDCPlusHelper.OperationStr[3],
        CDCPlusHelper.OperationStr[4]};
      }

      /// <summary>
      /// The "&lt;New Table...&gt;" entry always comes first. Real tables, as schema.name, are
      /// added only when a connection exists and Database is set. On error the exception is shown
      /// and the entries gathered so far are returned.
      /// </summary>
      public string[] GetStateTables()
      {
        ArrayList tbs = new ArrayList();
        tbs.Add("<New Table...>");
        SsisConnection conn = GetConnection_(true);
        if (conn != null && !string.IsNullOrEmpty(Database))
        {
          // Scope for wait cursor
          using (new WaitCursor())
          {
            try
            {
              string query;
              object[] args = new object[0];

              if (dbDriver == CDCHelper.DBType.PostgreSQL)
              {
                query = "SELECT table_schema || '.' || table_name FROM information_schema.tables WHERE table_catalog = {1} AND table_type = 'BASE TABLE'";
                args = new object[] { Database };
              }
              else
              {
                 query = "SELECT SCHEMA_NAME(schema_id) + '.' + name FROM sys.tables ORDER BY 1";
              }

              // The database name is passed as a parameter, which only the PostgreSQL query takes.
              foreach (DataRow dr in conn.ExecuteQueryMulti(query, args, true))
              {
                tbs.Add(Convert.ToString(dr[0]));
              }
            }
            catch (Exception e)
            {
              UtilsUI.ShowException(e);
            }
            finally
            {
              conn.Dispose();
            }
          }
        }
        return (string[])tbs.ToArray(typeof(string));
      }

      /// <summary>
      /// Captured once when the type is initialized, and it refers to the same array as
      /// CDCPlusHelper.ConnectionTypes.
      /// </summary>
      private static readonly object[] ConnectionTypeList = CDCPlusHelper.ConnectionTypes;

      public object[] GetConnectionTypes()
      {
        return ConnectionTypeList;
      }

      #endregion

      #region Private fields

      /// <summary>
      /// Set only by the Connection setter; it chooses the SQL, the operation list and which rows
      /// are shown.
      /// </summary>
      private CDCHelper.DBType dbDriver;

      private TaskHost host;

      private IDtsConnectionService connections;

      /// <summary>
      /// Obtained from the host's site in the constructor, which throws when it is missing.
      /// </summary>
      private IDtsVariableService variables;

      /// <summary>
      /// Reused by GetConnection_ until the Connection setter replaces it or its RawConnection is
      /// null.
      /// </summary>
      private SsisConnection connectionWrapper;

      #endregion
    }

  }
}
