/*
 * Provides a property-grid editor page for a CDC task in the SSIS designer, copying the task's
 * settings into an editable node and back again. OnInitialize unwraps the TaskHost, builds a
 * CDCNode, calls LoadProps and binds the node to the grid. OnValidate checks the required fields,
 * and OnCommit writes the values back with StoreProps. CDCNode decides which properties the grid
 * shows, fills its drop-down lists by querying the selected connection, and clears dependent
 * fields when a setting they rely on changes. It keeps one cached connection and tags itself as
 * SQL Server or ODBC, which changes the operation list, the SQL it sends and the properties it
 * shows.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using PostgreSQL = WelreRio.PostgreSQL;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.vendor.example/ssis/cdc-task")]
    internal sealed class CDCPlusView : System.Windows.Forms.UserControl, System.IDisposable, IDTSTaskUIView
    {
        /// <summary>
        /// The grid that shows and edits _node; it is created in InitializeComponent and bound to
        /// the node in OnInitialize.
        /// </summary>
        private BasePropertyGrid _propertyGrid;
        /// <summary>
        /// Set only in OnInitialize, so OnValidate, OnCommit and disposal depend on initialization
        /// having run first.
        /// </summary>
        private CDCNode _node;
        private System.ComponentModel.IContainer components;

        internal CDCPlusView()
        {
            InitializeComponent();
        }

        ~CDCPlusView()
        {
            Dispose();
        }

        /// <summary>
        /// Releases the control first and then the node it was editing.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            base.Dispose();
            _node.Dispose();
        }

        #region IDTSTaskUIView Members

        /// <summary>
        /// taskAsObj is not read, because the node already holds the TaskHost it copies the values
        /// into.
        /// </summary>
        public void OnCommit(object taskAsObj)
        {
            _node.StoreProps();
        }

        /// <summary>
        /// programInfoObj must be a TaskHost whose InnerObject is a CDCTaskPlus. programDataObj is
        /// handed to CDCNode, which casts it to the connection service.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost taskUIHost,
          System.Windows.Forms.TreeNode taskNode,
          object programInfoObj,
          object programDataObj)
        {
            if (programInfoObj == null)
                throw new ArgumentNullException("programInfoObj", Res.Common.CantInitializeToNull);

            // An argument that is not a TaskHost fails this cast with InvalidCastException rather
            // than with the ArgumentException below.
            var taskHost = (Microsoft.SqlServer.Dts.Runtime.TaskHost)programInfoObj;

            var cdcTask = taskHost.InnerObject as CDCTaskPlus;
            if (cdcTask == null)
                throw new ArgumentException(Res.CDCTaskPlus.MustInitializeToTask, "programInfoObj");

            _node = new CDCNode(taskHost, programDataObj);
            // Loading before binding means the grid's first read already shows the task's saved
            // values.
            _node.LoadProps();

            // Init Local Nodes
            _propertyGrid.LocalizableSelectedObject = _node;
        }

        public void OnLoseSelection(ref bool successfulCommit, ref string failureDescription)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// The checks run in a fixed order, and the first empty field sets the failure and returns.
        /// When every check passes, success is left as the caller supplied it. For example, with
        /// Connection set but Database empty, the message is DatabaseIsInvalid whatever the later
        /// fields hold.
        /// </summary>
        public void OnValidate(ref bool success, ref string failureDescription)
        {
            if (string.IsNullOrEmpty(_node.Connection))
            {
                success = false;
                failureDescription = Res.CDCTaskPlus.ConnectionIsInvalid;
                return;
            }

            if (string.IsNullOrEmpty(_node.Database))
            {
                success = false;
                failureDescription = Res.CDCTaskPlus.DatabaseIsInvalid;
                return;
            }

            if (string.IsNullOrEmpty(_node.Operation))
            {
                success = false;
                failureDescription = Res.CDCTaskPlus.OperationIsInvalid;
                return;
            }

            if (string.IsNullOrEmpty(_node.Variable))
            {
                success = false;
                failureDescription = Res.CDCTaskPlus.VariableIsInvalid;
                return;
            }

            // The state table and state name are required only when state is stored automatically,
            // which matches GetProperties hiding both otherwise.
            if (_node.AutoStoreState)
            {
                if (string.IsNullOrEmpty(_node.StateTable))
                {
                    success = false;
                    failureDescription = Res.CDCTaskPlus.StateTableIsInvalid;
                    return;
                }

                if (string.IsNullOrEmpty(_node.StateName))
                {
                    success = false;
                    failureDescription = Res.CDCTaskPlus.StateNameIsInvalid;
                    return;
                }
            }
        }

        #endregion

        /// <summary>
        /// Disposes the component container created in InitializeComponent together with the
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: one grid that fills the control, with properties grouped by category
        /// and the commands pane hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this._propertyGrid = new BasePropertyGrid();
            this.SuspendLayout();

            // 
            // _propertyGrid
            // 
            this._propertyGrid.CommandsVisibleIfAvailable = false;
            this._propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._propertyGrid.LocalizableSelectedObject = null;
            this._propertyGrid.Location = new System.Drawing.Point(0, 0);
            this._propertyGrid.Name = "_propertyGrid";
            this._propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this._propertyGrid.Size = new System.Drawing.Size(357, 376);
            this._propertyGrid.TabIndex = 0;
            this._propertyGrid.ToolbarVisible = true;

            this.Controls.Add(_propertyGrid);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.Name = "CDCPlusView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Editable copy of the task's settings, exposed to the property grid through
        /// ICustomTypeDescriptor so that the visible properties and their order depend on current
        /// values. The property setters carry the dependencies: changing the connection type,
        /// connection, operation, variable or auto-store flag clears or fills other fields.
        /// </summary>
        internal sealed class CDCNode : System.IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            private string _name;
            private string _description;
            /// <summary>
            /// Matches the first entry of _connectionTypes until LoadProps replaces it with the
            /// task's value.
            /// </summary>
            private string _connectionType = "OLE_DB";
            private string _connection = string.Empty;
            private string _database = string.Empty;
            private string _operation = string.Empty;
            private bool _autoStoreState = true;
            private string _variable = string.Empty;
            private string _SQLServerLSN = string.Empty;
            private string _stateTable = string.Empty;
            private string _stateName = string.Empty;

            private Microsoft.SqlServer.Dts.Runtime.TaskHost _taskHost;
            private Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService _connectionService;
            private Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService _variableService;
            /// <summary>
            /// Cached connection shared by GetConnection, the Connection setter, the StateTable
            /// setter and the list methods. The Connection setter disposes and drops it whenever
            /// the connection name changes.
            /// </summary>
            private SsisConnection _connectionImp;
            /// <summary>
            /// Set only by the Connection setter, from the kind of connection it opened; ODBC and
            /// the PostgreSQL connection both map to Odbc. It selects the operation list, the
            /// CREATE TABLE template, the database lookup and the state-table query.
            /// </summary>
            private CDCHelper.DBType _dbType;

            /// <summary>
            /// Returned as is by GetConnectionTypes to fill the ConnectionType drop-down.
            /// </summary>
            private static string[] _connectionTypes = new string[]
            {
                "OLE_DB", // SQL Server
                "ODBC3"
            };

            public CDCNode(Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost, object serviceProvider)
            {
                _taskHost = taskHost;
                _connectionType = "OLE_DB";

                // The service provider argument is cast straight to the connection service. A null
                // argument passes the cast and is caught by the check below, while an object of
                // another type throws InvalidCastException.
                var connectionService = (Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)serviceProvider;
                if (connectionService == null)
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "ConnectionService"));
                _connectionService = connectionService;

                // The variable service comes from the task's own site rather than from the
                // argument, and a missing service stops construction just like a missing
                // connection service.
                _variableService = taskHost.Site.GetService(typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService)) as Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService;
                if (_variableService == null)
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
            }

            ~CDCNode()
            {
                Dispose();
            }

            /// <summary>
            /// Order matters here. ConnectionType goes first because its setter clears Connection,
            /// Database and StateTable. Connection then opens the connection and overwrites
            /// Database from it, so the saved Database is assigned after it. Operation clears
            /// SQLServerLSN unless it is InitialLoad, so the LSN is loaded after it. AutoStoreState
            /// comes before StateTable and StateName so that turning it off cannot wipe their
            /// loaded values, and StateName comes after Variable so a saved name replaces one
            /// derived from the variable.
            /// </summary>
            public void LoadProps()
            {
                Name = _taskHost.Name;
                Description = _taskHost.Description;

                var cdcTask = (CDCTaskPlus)_taskHost.InnerObject;

                ConnectionType = cdcTask.ConnectionType;
                // Runs the Connection setter, which opens the connection and may show a dialog
                // while the editor is loading.
                Connection = cdcTask.Connection;
                Database = cdcTask.Database;
                Operation = cdcTask.Operation;
                Variable = cdcTask.Variable;
                SQLServerLSN = cdcTask.SQLServerLSN;
                AutoStoreState = cdcTask.AutoStoreState;
                StateTable = cdcTask.StateTable;
                StateName = cdcTask.StateName;
            }

            /// <summary>
            /// Copies every edited value back to the TaskHost and its CDCTaskPlus without checking
            /// it; the checks live in OnValidate.
            /// </summary>
            public void StoreProps()
            {
                _taskHost.Name = Name;
                _taskHost.Description = Description;

                var cdcTask = (CDCTaskPlus)_taskHost.InnerObject;

                cdcTask.ConnectionType = ConnectionType;
                cdcTask.Connection = Connection;
                cdcTask.Database = Database;
                cdcTask.Operation = Operation;
                cdcTask.Variable = Variable;
                cdcTask.SQLServerLSN = SQLServerLSN;
                cdcTask.AutoStoreState = AutoStoreState;
                cdcTask.StateTable = StateTable;
                cdcTask.StateName = StateName;
            }

            public void Dispose()
            {
            }

            #region ICustomTypeDescriptor Members

            /// <summary>
            /// Each ICustomTypeDescriptor member passes true for noCustomTypeDesc, so
            /// TypeDescriptor reads this class's own metadata instead of calling back into these
            /// methods and recursing.
            /// </summary>
            public System.ComponentModel.AttributeCollection GetAttributes()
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
            /// Builds the grid's property list by hand, which fixes both the display order and
            /// which properties appear. TypeDescriptor applies the grid's attribute filter first,
            /// and the names are then picked out of that result one by one.
            /// </summary>
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                var pds = TypeDescriptor.GetProperties(this, attributes, true);

                var standardControls = new System.Collections.ArrayList();

                System.ComponentModel.PropertyDescriptor pd;

                pd = pds.Find("Name", false);
                standardControls.Add(pd);

                pd = pds.Find("Description", false);
                standardControls.Add(pd);

                pd = pds.Find("ConnectionType", false);
                standardControls.Add(pd);

                pd = pds.Find("Connection", false);
                standardControls.Add(pd);

                pd = pds.Find("SQLServerLSN", false);
                standardControls.Add(pd);

                pd = pds.Find("Database", false);
                standardControls.Add(pd);

                pd = pds.Find("Operation", false);
                standardControls.Add(pd);

                // Find returns null when no "Table" property exists on this node, and that null is
                // not added to the list.
                if (Operation == "InitialLoad" && _dbType == CDCHelper.DBType.SqlServer)
                {
                    pd = pds.Find("Table", false);
                    if (pd != null)
                        standardControls.Add(pd);
                }

                pd = pds.Find("Variable", false);
                standardControls.Add(pd);

                // StateTable and StateName appear only while AutoStoreState is true, and the
                // refresh attribute on that property rebuilds the list when it flips.
                if (AutoStoreState)
                {
                    pd = pds.Find("StateTable", false);
                    standardControls.Add(pd);

                    pd = pds.Find("StateName", false);
                    standardControls.Add(pd);
                }

                // Convert to the array for the property grid
                return new PropertyDescriptorCollection((PropertyDescriptor[])standardControls.ToArray(typeof(PropertyDescriptor)));
            }

            /// <summary>
            /// An empty attribute array applies no filter, so every property is available to the
            /// list built above.
            /// </summary>
            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[0]);
            }

            /// <summary>
            /// Every descriptor belongs to this node, so the grid reads and writes the values on it
            /// directly.
            /// </summary>
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            #endregion

            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
            public string Description
            {
                get { return _description; }
                set { _description = value; }
            }

            /// <summary>
            /// RefreshProperties.All makes the grid re-read every property after a change, because
            /// this setter empties other fields.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.Common), "Connection")]
            [LocalizablePropertyDescription(typeof(Res.Common), "ConnectionTypeDesc")]
            [RefreshProperties(RefreshProperties.All)]
            [System.ComponentModel.TypeConverter(typeof(ListConverter))]
            [System.ComponentModel.Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [Attributes.List("GetConnectionTypes")]
            public string ConnectionType
            {
                get { return _connectionType; }
                set
                {
                    // Setting the same type again keeps the current connection and database. The
                    // backing fields are written directly, so the Connection setter's connection
                    // reset and type detection do not run here.
                    if (value != _connectionType)
                    {
                        // Invalidate Connection and Database, if connection type is changed
                        _connectionType = value;
                        _connection = string.Empty;
                        _database = string.Empty;
                        _stateTable = string.Empty;
                    }
                }
            }

            /// <summary>
            /// RefreshProperties.All because this setter can replace Database and change the node's
            /// type, which alters the operation and state-table lists.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Connection")]
            [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "ConnectionDescription")]
            [Attributes.Connection("ConnectionType")]
            [RefreshProperties(RefreshProperties.All)]
            [TypeConverter(typeof(ConnectionEditor))]
            public string Connection
            {
                get { return _connection; }
                set
                {
                    // Assigning the same name again does nothing, so the connection is not
                    // reopened.
                    if (_connection != value)
                    {
                        _connection = value;
                        // The cached connection belongs to the old name, and dropping it makes
                        // GetConnection open the new one.
                        if (_connectionImp != null)
                        {
                            _connectionImp.Dispose();
                            _connectionImp = null;
                        }

                        // Opening may show a dialog. If it fails, GetConnection sets Connection to
                        // null, which re-enters this setter and clears the name. GetConnection
                        // then returns null here, leaving Database and _dbType unchanged.
                        var conn = GetConnection(true);
                        if (conn != null)
                        {
                            // The type of the raw connection decides the database kind and where
                            // the database name comes from: the initial catalog for SQL Server, or
                            // the connection's Database property otherwise. Any other type empties
                            // the connection name but leaves _dbType and _database as they were.
                            if (IsSqlServer(conn.RawConnection))
                            {
                                _dbType = CDCHelper.DBType.SqlServer;
                                _database = conn.InitialCatalog;
                            }
                            else if (conn.RawConnection.GetType().Name == "OdbcConnection")
                            {
                                _dbType = CDCHelper.DBType.Odbc;
                                _database = ((IDbConnection)conn.RawConnection).Database;
                            }
                            else if (conn.RawConnection is PostgreSQL.Connection)
                            {
                                _dbType = CDCHelper.DBType.Odbc;
                                _database = ((PostgreSQL.Connection)conn.RawConnection).Database;
                            }
                            else // Invalidate connection if is not the supported types
                                _connection = string.Empty;

                            // Disposes the connection it just inspected. The object stays cached
                            // in _connectionImp, and GetConnection reuses it unless it or its
                            // RawConnection is null.
                            conn.Dispose();
                        }
                    }
                }
            }

            /// <summary>
            /// Choices come from GetDatabases, and the Connection setter overwrites this value
            /// whenever it opens a supported connection.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Connection")]
            [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "DatabaseDescription")]
            [TypeConverter(typeof(ListConverter))]
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [ReadOnly(false)]
            [Attributes.List("GetDatabases")]
            public string Database
            {
                get { return _database; }
                set { _database = value; }
            }

            /// <summary>
            /// RefreshProperties.All because the chosen operation decides whether a Table property
            /// is looked up for the list.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Options")]
            [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "OperationDescription")]
            [RefreshProperties(RefreshProperties.All)]
            [TypeConverter(typeof(ListConverter))]
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [Attributes.List("GetOperationTypes")]
            public string Operation
            {
                get { return _operation; }
                set
                {
                    if (value != _operation)
                    {
                        _operation = value;
                        // Any operation other than InitialLoad empties the LSN through its setter,
                        // and switching back to InitialLoad does not restore it.
                        if (_operation != "InitialLoad")
                        {
                            SQLServerLSN = string.Empty;
                        }
                    }
                }
            }

            [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Options")]
            [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "VariableDescription")]
            [Attributes.Variable()]
            [TypeConverter(typeof(VariableEditor))]
            public string Variable
            {
                get { return _variable; }
                set
                {
                    _variable = value;
                    // Derives a default state name only when none is set: the text after the first
                    // colon, with colons trimmed from both ends. For "User::LastLsn", IndexOf
                    // gives 4, Substring(5) gives ":LastLsn" and Trim leaves "LastLsn". A name
                    // with no colon is used whole, because IndexOf returns -1 and Substring(0)
                    // keeps everything.
                    if (string.IsNullOrEmpty(StateName))
                        StateName = _variable.Substring(_variable.IndexOf(':') + 1).Trim(':');
                }
            }

            [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Options")]
            [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "SQLServerLsnDescription")]
            public string SQLServerLSN
            {
                get { return _SQLServerLSN; }
                set { _SQLServerLSN = value; }
            }

            /// <summary>
            /// RefreshProperties.All because this flag decides whether StateTable and StateName are
            /// listed.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Options")]
            [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "AutoStoreStateDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool AutoStoreState
            {
                get { return _autoStoreState; }
                set
                {
                    _autoStoreState = value;

                    // Turning the flag off clears both state fields, so turning it back on starts
                    // them empty.
                    if (!_autoStoreState)
                    {
                        StateTable = string.Empty;
                        StateName = string.Empty;
                    }
                }
            }

            /// <summary>
            /// Choices come from GetStateTables, whose "&lt;New...&gt;" entry the setter turns into
            /// a create-table dialog instead of storing it.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Options")]
            [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "StateTableDescription")]
            [TypeConverter(typeof(ListConverter))]
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [Attributes.List("GetStateTables")]
            public string StateTable
            {
                get { return _stateTable; }
                set
                {
                    // Choosing "<New...>" lets the user edit and run a CREATE TABLE script. Any
                    // other value, empty included, is stored unchanged.
                    if (value == "<New...>")
                    {
                        using (var dlg = new TextDlg())
                        {
                            dlg.Format = "SQL";
                            dlg.Text = "CREATE TABLE";
                            // The Odbc template uses PostgreSQL syntax (bigserial) and the other
                            // uses SQL Server syntax; both define the same three columns in dbo.
                            dlg.TextResult =
                                _dbType == CDCHelper.DBType.Odbc ?
                                @"CREATE TABLE dbo.cdc_states (
    id bigserial PRIMARY KEY,
    name varchar NOT NULL,
    state varchar NOT NULL
)" :
                                @"CREATE TABLE dbo.[cdc_states] (
    [id] [bigint] IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [name] [nvarchar](max) NOT NULL,
    [state] [nvarchar](max) NOT NULL
)";

                            // Cancelling the dialog leaves the current state table as it was.
                            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                var conn = GetConnection(true);
                                if (conn != null)
                                {
                                    try
                                    {
                                        // For SQL Server the script first switches to the selected
                                        // database, with "]" doubled so the name stays inside the
                                        // brackets. The Odbc path runs against whatever database
                                        // the connection itself uses.
                                        if (_dbType == CDCHelper.DBType.SqlServer &&
                                            !string.IsNullOrEmpty(Database))
                                            conn.ExecuteQuery(string.Format("use [{0}]", Database.Replace("]", "]]")));

                                        conn.ExecuteQuery(dlg.TextResult, null, false);
                                        // The name is read from the script the user confirmed, so
                                        // a table name edited in the dialog is picked up; see
                                        // GetResultSetTable.
                                        _stateTable = GetResultSetTable(dlg.TextResult);
                                    }
                                    catch (Exception ex)
                                    {
                                        // On failure the field is emptied and the error is raised
                                        // again carrying only its message.
                                        _stateTable = string.Empty;
                                        throw new Exception(ex.Message);
                                    }
                                    finally
                                    {
                                        // The connection is disposed whether or not the script
                                        // succeeded.
                                        conn.Dispose();
                                    }
                                }
                            }
                        }
                    }
                    else
                        _stateTable = value;
                }
            }

            /// <summary>
            /// Can be filled by the Variable setter while empty, and is cleared when AutoStoreState
            /// is turned off.
            /// </summary>
            [LocalizablePropertyCategory(typeof(Res.CDCTaskPlus), "Options")]
            [LocalizablePropertyDescription(typeof(Res.CDCTaskPlus), "StateNameDescription")]
            public string StateName
            {
                get { return _stateName; }
                set { _stateName = value; }
            }

            /// <summary>
            /// Hidden from the grid; exposes the TaskHost this node edits.
            /// </summary>
            [Browsable(false)]
            public Microsoft.SqlServer.Dts.Runtime.TaskHost Host
            {
                get { return _taskHost; }
            }
            private static bool IsSqlServer(object o)
            {
                // Only a SqlClient connection counts as SQL Server here; an OLE DB connection to
                // SQL Server must surface as SqlConnection to be detected.
                return o is SqlConnection;
            }
            /// <summary>
            /// Returns the cached connection and opens one only when none is cached or its
            /// RawConnection is null. Nothing is opened when the name is null or equals the "new
            /// connection" text formatted with an empty argument. If opening yields null,
            /// Connection is set to null, which clears the name, and showDialog is passed on to
            /// UtilsUI.GetConnection.
            /// </summary>
            private SsisConnection GetConnection(bool showDialog)
            {
                if (_connectionImp == null || _connectionImp.RawConnection == null)
                {
                    if (Connection != null &&
                        Connection != string.Format(Res.Common.NewConnection_1P, string.Empty))
                    {
                        using (new Microsoft.DataWarehouse.Controls.WaitCursor())
                        {
                            _connectionImp = UtilsUI.GetConnection(
                                _connectionService.GetConnections(), Connection, showDialog);

                            if (_connectionImp == null)
                                Connection = null;
                        }
                    }
                }
                return _connectionImp;
            }
            /// <summary>
            /// For Odbc, returns only the connected database; otherwise returns every name in
            /// sys.databases. Errors are shown to the user, and whatever was collected is returned,
            /// which can be an empty array.
            /// </summary>
            public object[] GetDatabases()
            {
                var databases = new System.Collections.ArrayList();

                var conn = GetConnection(true);
                if (conn != null)
                {
                    // The wait cursor is created outside a using block and is disposed in finally
                    // together with the connection.
                    var wait = new Microsoft.DataWarehouse.Controls.WaitCursor();
                    try
                    {
                        if (_dbType == CDCHelper.DBType.Odbc)
                            databases.Add(((IDbConnection)conn.RawConnection).Database);
                        else
                        {
                            foreach (System.Data.DataRow row in conn.ExecuteQueryMulti("select name from sys.databases", new object[0], true))
                                databases.Add(row[0]);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        UtilsUI.ShowException(ex);
                    }
                    finally
                    {
                        // Because the connection is disposed after each call, the next caller goes
                        // back through GetConnection.
                        conn.Dispose();
                        wait.Dispose();
                    }
                }
                return databases.ToArray();
            }
            /// <summary>
            /// Takes the table name from the text between "CREATE TABLE" and the "(" after it. For
            /// "CREATE TABLE dbo.[cdc_states] (" the result is "dbo.[cdc_states]", and a bracketed
            /// two-part name such as "[dbo].[t]" is requoted part by part.
            /// Returns empty when the statement has no "CREATE TABLE".
            /// </summary>
            private string GetResultSetTable(string query)
            {
                // Find the full table name
                var i = query.IndexOf("CREATE TABLE", System.StringComparison.Ordinal);

                if (i < 0) return string.Empty;

                // Keep only the text between CREATE TABLE and the column list
                query = query.Substring(i + "CREATE TABLE".Length);
                // The cut stops at the first "(", so for "CREATE TABLE dbo.cdc_states (" the
                // remaining text is " dbo.cdc_states ". Without any "(" the whole rest of the
                // script is kept.
                i = query.IndexOf("(", System.StringComparison.Ordinal);
                // Only the text after the last line break is kept, so a name placed on its own
                // line after CREATE TABLE is still found.
                if (i >= 0) query = query.Substring(0, i);

                // Trim right
                query = query.TrimEnd();

                // Find last new line
                i = query.LastIndexOf("\n", System.StringComparison.Ordinal);

                // Extract the table name
                var table = query.Substring(i + 1).Trim();

                // Ignore square brackets
                i = table.LastIndexOf("].", System.StringComparison.Ordinal);
                // For "[dbo].[t]", LastIndexOf finds "]." at 4, so the parts are "[dbo]" and
                // "[t]", and each one goes through the bracket helpers before being wrapped in
                // brackets again. Names without "]." are returned as trimmed.
                if (i > 0)
                    return string.Format("[{0}].[{1}]",
                        CDCDbCommands.SQLServer.RemoveBracketsToQualifierIfNeeded(CDCDbCommands.SQLServer.RemoveBrackets(table.Substring(0, i + 1))),
                        CDCDbCommands.SQLServer.RemoveBracketsToQualifierIfNeeded(CDCDbCommands.SQLServer.RemoveBrackets(table.Substring(i + 2))));

                return table;
            }
            /// <summary>
            /// Odbc connections get three operations; the two "Mark initial load" operations are
            /// offered only for the other type.
            /// </summary>
            public object[] GetOperationTypes()
            {
                if (_dbType == CDCHelper.DBType.Odbc)
                {
                    return new string[]
                    {
                                "InitialLoad",
                                "Get processing range",
                                "GetProcessedHighWater"
                    };
                }
                return new string[]
                {
                            "Mark initial load start",
                            "Mark initial load end",
                            "InitialLoad",
                            "Get processing range",
                            "GetProcessedHighWater"
                };
            }

            /// <summary>
            /// The list starts with "&lt;New...&gt;", which the StateTable setter treats as a
            /// request to create the table, so without a connection or database that entry is the
            /// only one. Each query adds its own "&lt;New...&gt;" row and one qualified name per
            /// primary-key column of dbo.cdc_states, so nothing beyond those rows means the table
            /// is absent or has no primary key.
            /// </summary>
            public string[] GetStateTables()
            {
                var tables = new System.Collections.ArrayList();

                tables.Add("<New...>");

                var conn = GetConnection(true);
                if (conn != null && !string.IsNullOrEmpty(Database))
                {
                    using (new Microsoft.DataWarehouse.Controls.WaitCursor())
                    {
                        try
                        {
                            // The database name is escaped for where it lands: single quotes are
                            // doubled for the PostgreSQL string literal, and "]" is doubled for
                            // the SQL Server bracketed name.
                            var database = _dbType == CDCHelper.DBType.Odbc ?
                                Database.Replace("'", "''") :
                                Database.Replace("]", "]]");

                            var sql = string.Format(_dbType == CDCHelper.DBType.Odbc ?
@"WITH 
	pk AS (SELECT a.attname FROM pg_index i JOIN pg_attribute a ON a.attrelid = i.indrelid AND a.attnum = ANY(i.indkey) WHERE i.indrelid = '{0}.dbo.cdc_states'::regclass AND i.indisprimary),
	c AS (SELECT column_name as Name, CASE WHEN (a.attname IS NULL) THEN 0 ELSE 1 END as PK
		FROM information_schema.columns c
		LEFT JOIN pk a ON (a.attname = c.column_name)
		WHERE table_catalog = '{0}' AND table_schema = 'dbo' AND table_name = 'cdc_states'
		ORDER BY ordinal_position),
	t AS (SELECT '<New...>' as TABLE_NAME)
SELECT * FROM t UNION SELECT concat('dbo.', '""', c.Name, '""') FROM c WHERE c.PK = 1" :
                                @"USE [{0}]

;WITH 
	pk AS (SELECT col_name(ic.OBJECT_ID, ic.column_id) AS ColumnName 
		FROM sys.indexes AS i JOIN sys.index_columns AS ic ON i.OBJECT_ID = ic.OBJECT_ID AND i.index_id = ic.index_id
		WHERE i.is_primary_key = 1 AND i.OBJECT_ID = OBJECT_ID('dbo.cdc_states')
		GROUP BY ic.OBJECT_ID, ic.column_id),
	c AS (SELECT COLUMN_NAME, CASE WHEN(pk.ColumnName IS NULL) THEN 0 ELSE 1 END AS PK,
		'[' + T.TABLE_SCHEMA + '].[' + T.TABLE_NAME + ']' AS TABLE_NAME
		FROM INFORMATION_SCHEMA.COLUMNS AS C
			JOIN INFORMATION_SCHEMA.TABLES AS T ON T.TABLE_NAME = C.TABLE_NAME AND T.TABLE_SCHEMA = C.TABLE_SCHEMA 
			LEFT JOIN pk ON (pk.ColumnName = C.COLUMN_NAME)
		WHERE t.Table_TYPE = 'BASE TABLE' AND T.TABLE_SCHEMA = N'dbo' AND T.TABLE_NAME = N'cdc_states'
		),
	t AS (SELECT '<New...>' as TABLE_NAME)
SELECT * FROM t UNION SELECT '[dbo].[' + C.TABLE_NAME + '].[' + C.COLUMN_NAME + ']' FROM c WHERE C.PK = 1", database);

                            // Rows are read by the TABLE_NAME column, which the UNION takes from
                            // the first SELECT in both queries.
                            foreach (System.Data.DataRow row in conn.ExecuteQueryMulti(sql, new object[0], true))
                                tables.Add(System.Convert.ToString(row["TABLE_NAME"]));
                        }
                        catch (System.Exception ex)
                        {
                            UtilsUI.ShowException(ex);
                        }
                        finally
                        {
                            conn.Dispose();
                        }
                    }
                }
                // Typed as a string array because the list editor reads these values by name
                // through the attribute on StateTable.
                return (string[])tables.ToArray(typeof(string));
            }
            public object[] GetConnectionTypes()
            {
                return _connectionTypes;
            }
        }
    }
}
