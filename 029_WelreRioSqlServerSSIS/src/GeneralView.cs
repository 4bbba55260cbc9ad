/*
 * Provides a task-editor page that shows a property grid over a GeneralNode, which reads and
 * writes the shared Configuration (name, description, connection, database). OnInitialize must run
 * before anything else: it casts the host and connection service and builds the node. The node's
 * constructor derives the connection type from the creation name of the configured connection
 * manager. Through ICustomTypeDescriptor the node hides the database-category properties when
 * ShowDatabase is false, and makes Database read-only when the connection supplies an initial
 * catalog. Changing the type clears the connection and database, and changing the connection
 * reopens it and copies its catalog. OnValidate checks the name and, when databases are shown,
 * that the chosen database exists on the server.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.vendor.example/ssis/database-configuration")]
    internal sealed class GeneralView : UserControl, IDisposable, IDTSTaskUIView
    {
        /// <summary>
        /// These are the choices in the ConnectionType drop-down. "SSISPLUS_SQL_" is matched as a
        /// prefix by the node's constructor, so any creation name starting with it maps to that
        /// entry.
        /// </summary>
        private static string[] _connectionTypes = { "AZUREBLOB", "OLEDB", "SSISPLUS_SQL_" };

        private BasePropertyGrid _propGrid;
        private GeneralNode _node;
        private IContainer components;
        /// <summary>
        /// This is the same instance the node edits, so the caller reads the edited values from
        /// here.
        /// </summary>
        public readonly Configuration Config = new Configuration();

        internal GeneralView()
        {
            InitializeComponent();
        }

        ~GeneralView()
        {
            Dispose();
        }

        /// <summary>
        /// Disposes the control and then the node, which disposes any connection the node has
        /// opened.
        /// </summary>
        void IDisposable.Dispose()
        {
            base.Dispose();
            _node.Dispose();
        }


        public void OnCommit(object taskNode)
        {
        }


        /// <summary>
        /// Both arguments are required: a null task host throws ArgumentNullException and null
        /// connections throw ApplicationException. Wrong types fail at the casts below.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost host, TreeNode node, object taskHost, object connections)
        {
            if (taskHost == null)
                throw new ArgumentNullException(Res.Common.TaskHost, Res.Common.CantInitializeToNull);
            if (connections == null)
                throw new ApplicationException(string.Format(Res.Common.CantAccess, Res.Common.ConnectionServiceName));

            var th = (TaskHost)taskHost;
            var cm = (IDtsConnectionService)connections;

            // The node has to exist before the grid is given it, because the grid pulls its
            // properties through the node's GetProperties.
            _node = new GeneralNode(th, cm, Config);
            _propGrid.LocalizableSelectedObject = _node;
        }


        public void OnLoseSelection(ref bool valid, ref string message)
        {
        }


        public void OnSelection()
        {
        }


        public void OnValidate(ref bool valid, ref string message)
        {
            // Names made only of whitespace count as empty: "  " trims to "" and fails.
            if (string.IsNullOrEmpty(Config.Name.Trim()))
            {
                valid = false;
                message = Res.Common.HostNameCannotBeEmpty;
                return;
            }
            if (Config.ShowDatabase)
            {
                if (string.IsNullOrEmpty(Config.Database))
                {
                    valid = false;
                    message = Res.Common.InvalidDatabase;
                    return;
                }
                bool found = false;
                // GetDatabases(false) suppresses error dialogs. If no connection can be opened or
                // the query fails, the list is empty and the database is reported invalid.
                foreach (string db in _node.GetDatabases(false))
                {
                    // _node.Database reads Config.Database. The match ignores case, so "master"
                    // matches "MASTER".
                    if (_node.Database.Equals(db, StringComparison.OrdinalIgnoreCase))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    valid = false;
                    message = Res.Common.InvalidDatabase;
                    return;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this._propGrid = new BasePropertyGrid();
            this.SuspendLayout();
            // 
            // _propGrid
            // 
            this._propGrid.CommandsVisibleIfAvailable = false;
            this._propGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._propGrid.LocalizableSelectedObject = null;
            this._propGrid.Location = new System.Drawing.Point(0, 0);
            this._propGrid.Name = "propGrid";
            this._propGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this._propGrid.Size = new System.Drawing.Size(357, 376);
            this._propGrid.TabIndex = 0;
            this._propGrid.ToolbarVisible = false;
            // 
            // GeneralView
            // 
            this.Controls.Add(this._propGrid);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "GeneralView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Fixes the order in which the grid lists the node's properties.
        /// </summary>
        [SortProperties(new string[] { "Name", "Description", "ConnectionType", "Connection", "Database" })]
        private sealed class GeneralNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            private TaskHost _host;
            private IDtsConnectionService _connectionService;
            // Lazily opened connection, cached until Connection or ConnectionType changes or the
            // node is disposed.
            private SsisConnection _conn;
            private string _connectionType;
            private Configuration _config;

            public GeneralNode(TaskHost host, IDtsConnectionService connectionService, Configuration config)
            {
                _host = host;
                // Keeps "AZUREBLOB" as the type unless the configured connection exists among the
                // package connections.
                _connectionType = "AZUREBLOB";
                _config = config;

                if (connectionService == null) throw new ArgumentNullException(string.Format(Res.Common.CantAccess, Res.Common.ConnectionServiceName));
                _connectionService = connectionService;

                Connections connections = _connectionService.GetConnections();
                if (connections.Contains(_config.Connection))
                {
                    ConnectionManager cm = connections[_config.Connection];
                    // A creation name such as "SSISPLUS_SQL_X" becomes "SSISPLUS_SQL_"; any other
                    // name is used unchanged.
                    if (cm.CreationName.StartsWith("SSISPLUS_SQL_"))
                        _connectionType = "SSISPLUS_SQL_";
                    else
                        _connectionType = cm.CreationName;
                }
            }
            ~GeneralNode() { Dispose(); }

            public void Dispose() { if (_conn != null) _conn.Dispose(); }
            // Each descriptor call passes true for noCustomTypeDesc, so TypeDescriptor reflects on
            // the class itself instead of calling back into these methods.
            public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
            public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
            public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
            public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
            public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
            public PropertyDescriptor GetDefaultProperty() { return TypeDescriptor.GetDefaultProperty(this, true); }
            public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
            public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
            public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }

            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection __result = TypeDescriptor.GetProperties(this, attributes, true);
                if (__result != null)
                {
                    // Opens the connection with errors shown, so refreshing the grid can raise an
                    // error dialog.
                    var connection = getConnection(true);
                    if (connection != null)
                        UtilsUI._SetReadOnly(__result, "Database", !string.IsNullOrEmpty(connection.InitialCatalog));

                    ArrayList attributeList = new ArrayList();
                    foreach (PropertyDescriptor pd in __result)
                    {
                        LocalizablePropertyCategoryAttribute filterAttribute = (LocalizablePropertyCategoryAttribute)pd.Attributes[typeof(LocalizablePropertyCategoryAttribute)];
                        // A property is kept if ShowDatabase is true or its category is not
                        // DatabaseCategory. With ShowDatabase false, ConnectionType, Connection
                        // and Database all disappear, leaving Name and Description.
                        if (_config.ShowDatabase || (null == filterAttribute || filterAttribute.Category != Res.Common.DatabaseCategory))
                            attributeList.Add(pd);
                    }
                    __result = new PropertyDescriptorCollection((PropertyDescriptor[])attributeList.ToArray(typeof(PropertyDescriptor)));
                }
                return __result;
            }

            public PropertyDescriptorCollection GetProperties()
            { return GetProperties(new Attribute[0]); }

            public object GetPropertyOwner(PropertyDescriptor pd)
            { return this; }

            // Shows errors and returns an array. The ListAttribute on Database names this method.
            public object[] GetDatabases()
            {
                return GetDatabases(true).ToArray();
            }

            // Returns an empty list when there is no connection or the query throws; the exception
            // is shown only when showError is true.
            public ArrayList GetDatabases(bool showError)
            {
                ArrayList result = new ArrayList();
                var conn = getConnection(showError);
                if (conn != null)
                {
                    using (new WaitCursor())
                    {
                        try
                        {
                            // Collects the first column of each row, which is the database names
                            // in the order the query returns them.
                            foreach (DataRow r in conn.ExecuteQueryMulti(Sql.SelectDatabases, new object[0], true))
                                result.Add(r[0]);
                        }
                        catch (Exception ex)
                        {
                            if (showError) UtilsUI.ShowException(ex);
                        }
                    }
                }
                return result;
            }


            #region Configuration
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "NameDescription")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
            public string Name
            {
                get { return _config.Name; }
                set { _config.Name = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DescDescription")]
            public string Description
            {
                get { return _config.Description; }
                set { _config.Description = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "DatabaseCategory")]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "ConnectionTypeDesc")]
            [WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetConnectionTypes")]
            [RefreshProperties(RefreshProperties.All)]
            public string ConnectionType
            {
                set
                {
                    // Acts only on a real change. It clears the connection and database chosen for
                    // the old type and disposes the cached connection so the next lookup opens a
                    // fresh one. It writes _config.Connection directly, so the Connection setter's
                    // reopen logic does not run.
                    if (value != _connectionType)
                    {
                        _connectionType = value;
                        _config.Connection = null;
                        _config.Database = null;
                        if (_conn != null)
                        {
                            _conn.Dispose();
                            _conn = null;
                        }
                    }
                }

                get
                {
                    return _connectionType;
                }
            }

            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "ConnectionDescription")]
            [WelreRio.SqlServer.SSIS.Attributes.ConnectionAttribute("ConnectionType")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "DatabaseCategory")]
            [RefreshProperties(RefreshProperties.All)]
            [TypeConverter(typeof(ConnectionEditor))]
            public string Connection
            {
                get
                {
                    return _config.Connection;
                }
                set
                {
                    if (value != _config.Connection)
                    {
                        _config.Connection = value;

                        if (_conn != null)
                        {
                            _conn.Dispose();
                            _conn = null;
                        }

                        // If the lookup fails, getConnection sets Connection to null, re-entering
                        // this setter. That nested call clears the field and finds no connection
                        // to open, so the outer call ends with Connection null and Database
                        // unchanged.
                        var conn = getConnection(true);
                        if (conn != null)
                        {
                            // Overwrites Database with the connection's catalog even when that
                            // catalog is empty.
                            _config.Database = conn.InitialCatalog;
                        }
                    }
                }
            }

            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DatabaseDesc")]
            [TypeConverter(typeof(ListConverter))]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetDatabases")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "DatabaseCategory")]
            [ReadOnly(false)]
            public string Database
            {
                get
                {
                    return _config.Database;
                }
                set
                {
                    if (value != _config.Database)
                    {
                        _config.Database = value;
                    }
                }
            }
            #endregion

            /// <summary>
            /// Either shows error to user, or eats the exception.
            /// </summary>
            /// <returns>A connection object if one can be found, or null</returns>
            private SsisConnection getConnection(bool showError)
            {
                // Opens only when nothing is cached, a connection is named, and the name differs
                // from NewConnection_1P formatted with an empty argument. The wait cursor is shown
                // during the lookup.
                if (_conn == null && Connection != null && Connection != string.Format(Res.Common.NewConnection_1P, string.Empty))
                    using (new WaitCursor())
                    {
                        _conn = UtilsUI.GetConnection(_connectionService.GetConnections(), Connection, showError);
                        if (_conn == null)
                            Connection = null;
                    }
                return _conn;
            }

            public object[] GetConnectionTypes()
            {
                // Returns the shared static array itself, so every node sees the same instance.
                var __result = _connectionTypes;
                return __result;
            }

            // Hidden from the property grid.
            [Browsable(false)]
            public TaskHost Host
            {
                get
                {
                    return _host;
                }
            }
        }


        /// <summary>
        /// Plain mutable fields shared between the view and its node.
        /// </summary>
        internal sealed class Configuration
        {
            public string Name;
            public string Description;
            public string Connection;
            public string Database;
            public bool ShowDatabase;

            public Configuration()
            {
                // With this default the database properties are shown and OnValidate checks the
                // database.
                ShowDatabase = true;
            }
        }


        private static class Sql
        {
            /// <summary>
            /// Orders the database names by the first selected column, the name.
            /// </summary>
            public static string SelectDatabases = "SELECT name FROM sys.databases ORDER BY 1";
        }
    }
}
