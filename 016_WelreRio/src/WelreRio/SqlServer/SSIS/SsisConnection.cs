/*
 * Wraps an SSIS connection manager so components can run parameterized SQL and read result schemas
 * through the Execute SQL task connection classes. Create or Init finds the named connection
 * manager and gets its raw connection. It can start an internal transaction, then builds a task
 * connection object chosen by the manager's creation name. Each query goes through PrepareSql,
 * which renumbers @P placeholders into the provider's marker style, and is then bound and
 * executed; PostgreSQL raw connections skip the task connection and run remotely. Done commits the
 * internal transaction, and Dispose rolls back anything uncommitted and then closes and releases
 * both connections. Events, Log and CodePage are read each time a task connection is built, so
 * they take effect only if assigned before Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.ManagedMsg;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask;
using Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
    // Helper class for SSIS transformations
    internal sealed class SsisConnection : IDisposable
    {
        #region Nested classes and structures

        // Event sink
        private sealed class EventSinkCx : EventSink, IDTSComponentEvents100, IDTSInfoEvents100
        {
            /// <summary>
            /// Passes the host events to the base sink; ExecuteQuery installs one built over null
            /// for event-free calls and afterwards a fresh one over Events.
            /// </summary>
            public EventSinkCx(IDTSComponentEvents events) : base(events)
            {
            }

            /// <summary>
            /// Breakpoint notifications from the task connection are accepted and ignored.
            /// </summary>
            public void FireBreakpointHit(IDTSBreakpointTarget100 breakpointTarget)
            {
            }
        }

        // Log sink
        private sealed class LogSinkCx : LogSink, IDTSLogging100
        {
            /// <summary>
            /// Wraps Log for the task connection; SetupSqlTaskConnectionInstance creates a new
            /// instance for each task connection it builds.
            /// </summary>
            public LogSinkCx(IDTSLogging logging) : base(logging)
            {
            }
        }

        // This class holds SQL commands
        private static class Sql
        {
            public static string SelectDatabase_1P = "select 1 from sys.databases where name=@P1";
            /// <summary>
            /// PreparedParam runs these version probes in order to pick a parameter marker for
            /// generic ADO.NET connections; a probe that fails yields an empty string and the next
            /// one is tried.
            /// </summary>
            public static string SqlVersion = "select @@VERSION";
            public static string OracleVersion = "select * from v$version";
            public static string Db2Version = "values QueryDispRate()";
            public static string PostgreVersion = "SHOW server_version;";
        }

        // structure to hold column definitions
        public struct Column
        {
            /// <summary>
            /// Filled by GetColumns; Length comes from the result column when it reports one, and
            /// Precision, Scale and CodePage come from defaults for DataType.
            /// </summary>
            public string Name;
            public DataType DataType;
            public int Length;
            public int Precision;
            public int Scale;
            public int CodePage;
        }

        #endregion

        #region Private data

        /// <summary>
        /// Code page copied into each task connection when it is built.
        /// </summary>
        private uint cp;
        private IDTSComponentEvents events;
        private ErrorSupport errorSupport;
        private IDTSLogging log;
        private Connections connections;
        /// <summary>
        /// Either a transaction supplied through Transaction or the internal one started by Init;
        /// it is passed to Utils.GetConnection and attached to managed commands.
        /// </summary>
        private object transaction;
        private string connectionName;
        private string database;
        private ConnectionManager connectionManager;
        /// <summary>
        /// Connection object obtained from the connection manager; on Dispose it is closed directly
        /// when it is an IDbConnection, otherwise handed back through ReleaseConnection.
        /// </summary>
        private object rawConnection;
        /// <summary>
        /// Execute SQL task connection built for the manager type; every non-PostgreSQL query runs
        /// through it.
        /// </summary>
        private IDTSSQLTaskConnection connection;
        /// <summary>
        /// Transaction owned by this instance: Done commits it and Dispose rolls it back.
        /// </summary>
        private IDbTransaction internalTransaction;
        /// <summary>
        /// Cached parameter marker format from PreparedParam; empty means not yet decided, and
        /// Dispose clears it so a later connection is probed again.
        /// </summary>
        private string preparer = string.Empty;

        #endregion

        #region Constructor/destructor

        public SsisConnection()
        {
        }

        ~SsisConnection()
        {
            // The finalizer also disposes, so an uncommitted internal transaction is rolled back
            // and the connections are released without an explicit Dispose.
            Dispose();
        }

        #endregion

        #region Public members

        /// <summary>
        /// Opens the named connection without an internal transaction; if Init fails, the failure
        /// becomes an ApplicationException.
        /// </summary>
        public void Create(Connections connections, string connectionName)
        {
            this.Connections = connections;
            this.ConnectionName = connectionName;

            if (!Init(false))
                throw new ApplicationException(Res.Common.InvalidDBConnection);
        }

        /// <summary>
        /// Gets the raw connection, optionally starts an internal transaction, then builds the task
        /// connection; returns false at the first step that fails.
        /// </summary>
        public bool Init(bool beginTransaction)
        {
            if (!InitConnection(connections, transaction))
                return false;

            // initiate internal transaction
            if (beginTransaction && this.transaction == null && this.rawConnection is IDbConnection)
            {
                // Starts only when no transaction was supplied and the raw connection is ADO.NET.
                // It is stored in transaction before the task connection is built so that
                // SetupSqlTaskConnectionInstance can attach it to managed commands.
                internalTransaction = ((IDbConnection) rawConnection).BeginTransaction();
                this.transaction = internalTransaction;
            }

            return SetupSqlTaskConnectionInstance();
        }

        /// <summary>
        /// Commits the internal transaction; call it before Dispose, which otherwise rolls that
        /// work back. An externally supplied transaction is left alone.
        /// </summary>
        public void Done()
        {
            // commit transaction if present
            if (internalTransaction != null)
            {
                internalTransaction.Commit();
                // Clears transaction only while it still refers to the internal one, so a
                // Transaction assigned by the caller is kept.
                if (this.transaction == internalTransaction)
                    this.transaction = null;
                internalTransaction = null;
            }
        }

        /// <summary>
        /// Rolls back any internal transaction that Done did not commit. It closes the task
        /// connection, ignoring close errors, releases COM wrappers and returns the raw connection.
        /// The manager, raw connection and marker cache are reset, so a later Init resolves
        /// everything again.
        /// </summary>
        public void Dispose()
        {
            // rollback transaction if present
            if (internalTransaction != null)
            {
                internalTransaction.Rollback();
                if (this.transaction == internalTransaction)
                    this.transaction = null;
                internalTransaction = null;
            }

            try
            {
                if (connection != null)
                    connection.Close();
            }
            catch (Exception)
            {
            }

            if (connection != null)
            {
                if (Marshal.IsComObject(connection))
                {
                    Marshal.ReleaseComObject(connection);
                    connection = null;
                }
                else if (connection is IDisposable)
                    ((IDisposable) connection).Dispose();
            }

            if (rawConnection != null)
            {
                // ADO.NET connections are closed directly; any other kind is returned to the
                // manager that supplied it.
                if (rawConnection is IDbConnection)
                    ((IDbConnection) rawConnection).Close();
                else
                    connectionManager.ReleaseConnection(rawConnection);

                if (Marshal.IsComObject(rawConnection)) Marshal.ReleaseComObject(rawConnection);
            }

            connectionManager = null;
            rawConnection = null;
            preparer = string.Empty;
        }

        /// <summary>
        /// Returns the rows of the result table, or null when returnRecord is false, since no table
        /// is produced then.
        /// </summary>
        public DataRowCollection ExecuteQueryMulti(string sql, object[] parameters, bool returnRecord)
        {
            DataRowCollection rows = null;
            DataTable table = ExecuteQueryMultiT(sql, parameters, returnRecord);
            if (returnRecord) rows = table.Rows;
            return rows;
        }
        
        /// <summary>
        /// Runs one statement: placeholders are rewritten, then the statement is either sent to
        /// PostgreSQL directly or prepared, bound and executed on the task connection. Returns the
        /// first result table when returnRecord is true, otherwise null.
        /// </summary>
        public DataTable ExecuteQueryMultiT(string sql, object[] parameters, bool returnRecord, uint timeOut = 0)
        {
            DataTable table = null;

            // prepare resultset type
            ResultSetType resultSetType = ResultSetType.ResultSetType_None;
            if (returnRecord)
                resultSetType = ResultSetType.ResultSetType_Rowset;

            // adjust sql statement syntax
            sql = PrepareSql(sql, parameters);

            // check against postgre
            if (rawConnection is PostgreSQL.Connection)
            {
                PostgreSQL.Connection pgConnection = (PostgreSQL.Connection) rawConnection;

                // convert parameters
                Dictionary<string, object> pgParameters = null;
                if (parameters != null)
                {
                    pgParameters = new Dictionary<string, object>();
                    // Null parameters are skipped and j counts only the values that are bound,
                    // matching the renumbering in PrepareSql; for {null, 7}, the value 7 is bound
                    // as the first parameter.
                    int j = 0;
                    for (int i = 0, iMax = parameters.Length; i < iMax; ++i)
                    {
                        object parameter = parameters[i];
                        if (parameter != null)
                        {
                            // Guids are bound as strings, here and in the task-connection path
                            // below.
                            if (parameter is Guid) parameter = Convert.ToString(parameter);
                            // The key is the text of ParameterName(j), so the first bound value is
                            // keyed 0, 1 or @P1 depending on the task connection type.
                            pgParameters[ParameterName(j).ToString()] = parameter;
                            ++j;
                        }
                    }
                }

                // execute remote query
                if (returnRecord)
                {
                    table = pgConnection.ExecuteQueryRemote(sql, pgParameters, (int) timeOut);
                }
                else
                {
                    pgConnection.ExecuteNonQueryRemote(sql, pgParameters, (int)timeOut);
                }

                // The PostgreSQL path returns here; the table is null for non-query calls.
                return table;
            }

            // prepare statement and bind parameters
            this.connection.PrepareSQLStatement(sql, false);
            if (parameters != null)
            {
                // Uses the same null-skipping count as PrepareSql, so the j-th non-null value
                // fills the j-th renumbered marker.
                int j = 0;
                for (int i = 0, iMax = parameters.Length; i < iMax; ++i)
                {
                    object parameter = parameters[i];
                    if (parameter != null)
                    {
                        if (parameter is Guid) parameter = Convert.ToString(parameter);

                        // CalculateParamType supplies the type code, and ParameterName supplies
                        // the position or name in the form this task connection expects.
                        connection.BindParameter(ParameterName(j), 1, CalculateParamType(parameter),
                            parameter);

                        ++j;
                    }
                }
            }

            // execute statement
            try
            {
                // The result set type is None for commands and Rowset when rows are wanted.
                this.connection.ExecuteStatement((int) resultSetType, false, timeOut);

                if (returnRecord)
                {
                    // create dataset
                    DataSet dataset = this.connection.DataSet as DataSet;
                    // When the connection yields no DataSet, its result object is loaded through
                    // the OleDbDataAdapter.Fill overload that reads an ADO Recordset, with key
                    // schema added.
                    if (dataset == null)
                    {
                        OleDbDataAdapter adapter = new OleDbDataAdapter
                            {MissingSchemaAction = MissingSchemaAction.AddWithKey};
                        dataset = new DataSet();
                        adapter.Fill(dataset, this.connection.DataSet, "TABLE");
                        adapter.Dispose();
                    }

                    // table
                    table = dataset.Tables[0];
                }
            }
            finally
            {
                // Runs after success or failure. The task connection is closed and cleared, then
                // readied for the next statement: managed connections clear the parameters on the
                // private dbCommand field read by reflection, and the ADO class gets a freshly
                // built task connection.
                this.connection.Close();
                this.connection.ClearStructures();
                if (this.connection is ConnectionManaged)
                {
                    // unprepare
                    ((IDbCommand) Utils.GetField(connection, "dbCommand")).Parameters.Clear();
                }
                else if (connection is SQLTaskConnectionADOClass)
                {
                    // reset to NULL'ed variant??
                    SetupSqlTaskConnectionInstance();
                }
            }

            return table;
        }

        /// <summary>
        /// With applyEvents true, the task connection gets a sink built over null for the call, and
        /// any exception is discarded so a failed query returns null; PreparedParam relies on this
        /// for its version probes.
        /// </summary>
        public object ExecuteQuery(string sql, object[] parameters, bool returnRecord, bool applyEvents)
        {
            if (!applyEvents)
                return ExecuteQuery(sql, parameters, returnRecord);

            // intercept event calls
            object result = null;
            this.connection.Events = new EventSinkCx(null);
            try
            {
                result = ExecuteQuery(sql, parameters, returnRecord);
            }
            catch
            {
            }
            finally
            {
                this.connection.Events = new EventSinkCx(Events);
            }

            return result;
        }

        /// <summary>
        /// Returns the first column of the first row, or null when no record is requested or no
        /// rows come back.
        /// </summary>
        public object ExecuteQuery(string sql, object[] parameters, bool returnRecord)
        {
            object result = null;
            DataRowCollection rows = ExecuteQueryMulti(sql, parameters, returnRecord);
            if (returnRecord && rows.Count > 0)
                result = rows[0][0];

            return result;
        }

        public void ExecuteQuery(string sql, object[] parameters)
        {
            ExecuteQuery(sql, parameters, false);
        }

        public void ExecuteQuery(string sql)
        {
            ExecuteQuery(sql, null, false);
        }

        #endregion

        #region Static functions

        /// <summary>
        /// Doubles both bracket characters; "x[y]" becomes "x[[y]]".
        /// </summary>
        public static string EscapeStrings(string str)
        {
            return str.Replace("[", "[[").Replace("]", "]]");
        }

        /// <summary>
        /// Casts value to string and wraps it in brackets, so "a]b" becomes "[a]]b]"; the Database
        /// setter builds its use statement with this.
        /// </summary>
        public static string MakeSqlBracket(object value)
        {
            return string.Format("[{0}]", EscapeStrings((string) value));
        }

        /// <summary>
        /// Expects a name of the form [schema].[table]; for "[dbo].[Orders]", IndexOf("].[") is 4,
        /// so Substring(1, 3) gives "dbo".
        /// </summary>
        public static string GetSchema(string tableName)
        {
            string bracket = "].[";
            return tableName.Substring(1, tableName.IndexOf(bracket) - 1);
        }

        /// <summary>
        /// For "[dbo].[Orders]", idx is 4 + 3 = 7, and a length of 14 - 7 - 1 = 6 drops the closing
        /// bracket to give "Orders".
        /// </summary>
        public static string GetTable(string tableName)
        {
            string bracket = "].[";
            int idx = tableName.IndexOf(bracket) + bracket.Length;
            return tableName.Substring(idx, tableName.Length - idx - 1);
        }

        /// <summary>
        /// Reads result column metadata by running a query and mapping each DataColumn to a Column.
        /// With useSql the text is wrapped so the query returns its schema but no rows; otherwise
        /// the text is executed as given.
        /// </summary>
        public ArrayList GetColumns(bool useSql, string tableName)
        {
            ArrayList columns = new ArrayList();

            if (useSql)
                tableName = string.Format("select * from ({0}) as x where 0=1", tableName);

            // return all columns
            DataTable columnTable = ExecuteQueryMultiT(tableName, null, true);
            for (int i = 0, iMax = columnTable.Columns.Count; i < iMax; ++i)
            {
                DataColumn column = columnTable.Columns[i];

                Column c = new Column();
                c.Name = column.ColumnName;
                // Converts the CLR type to the SSIS wrapper type through the non-public static
                // PipelineComponent.ConvertDataTypeToWrapperDataType, invoked by reflection.
                c.DataType = (DataType) typeof(PipelineComponent).InvokeMember("ConvertDataTypeToWrapperDataType",
                    BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.InvokeMethod, null, null,
                    new object[] {column.DataType});

                c.Length = column.MaxLength;
                // A MaxLength of -1 means the column reported no length, so the default for the
                // SSIS type is used; precision, scale and code page always come from defaults, the
                // code page from the table's locale.
                if ((int) c.Length == -1)
                    c.Length = ControlUtils.GetDefaultDataTypeLength(c.DataType);
                c.Precision = ControlUtils.GetDefaultPrecision(c.DataType);
                c.Scale = ControlUtils.GetDefaultScale(c.DataType);
                c.CodePage = ControlUtils.GetDefaultCodePage(c.DataType, columnTable.Locale.LCID);
                columns.Add(c);
            }

            return columns;
        }

        /// <summary>
        /// Returns the same columns keyed by name in sorted order; SortedList.Add throws
        /// ArgumentException if two columns share a name.
        /// </summary>
        public SortedList GetSortedColumns(bool useSql, string tableName)
        {
            SortedList sl = new SortedList();
            foreach (Column c in GetColumns(useSql, tableName))
                sl.Add(c.Name, c);

            return sl;
        }

        #endregion

        #region Public properties

        public uint CodePage
        {
            get { return cp; }
            set { cp = value; }
        }

        public IDTSComponentEvents Events
        {
            get { return events; }
            set { events = value; }
        }

        public IDTSLogging Log
        {
            get { return log; }
            set { log = value; }
        }

        public ErrorSupport ErrSupport
        {
            get { return errorSupport; }
            set { errorSupport = value; }
        }

        public Connections Connections
        {
            get { return connections; }
            set { connections = value; }
        }

        /// <summary>
        /// Assign before Init to run inside a caller's transaction; Init then starts no internal
        /// one.
        /// </summary>
        public object Transaction
        {
            get { return transaction; }
            set { transaction = value; }
        }

        public string ConnectionName
        {
            get { return connectionName; }
            set { connectionName = value; }
        }

        /// <summary>
        /// Reads the manager's InitialCatalog property; empty when no manager is set.
        /// </summary>
        public string InitialCatalog
        {
            get
            {
                string initialCatalog = string.Empty;
                if (this.connectionManager != null)
                    initialCatalog = Convert.ToString(this.connectionManager.Properties["InitialCatalog"].GetValue(this.connectionManager));

                return initialCatalog;
            }
        }

        public string Database
        {
            get { return database; }
            set
            {
                // SQL runs only when the connection manager names no initial catalog. The name is
                // checked against sys.databases, an ApplicationException is thrown if it is
                // absent, and a use statement switches the session. With a catalog set, only the
                // stored name changes.
                if (value != database)
                {
                    // if catalog is not assigned in the connection, check database availability
                    // and assign a database change command.
                    if (string.IsNullOrEmpty(InitialCatalog))
                    {
                        // check database availability
                        object result = ExecuteQuery(Sql.SelectDatabase_1P, new object[] {value}, true);
                        if (result == null)
                            throw new ApplicationException(Res.Common.InvalidDatabase);

                        ExecuteQuery("use " + MakeSqlBracket(value));
                    }

                    database = value;
                }
            }
        }

        /// <summary>
        /// Lets a caller supply the manager directly; InitConnection then skips the lookup by
        /// ConnectionName.
        /// </summary>
        public ConnectionManager ConnectionManager
        {
            set { connectionManager = value; }
        }

        public object RawConnection
        {
            get { return rawConnection; }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Replaces the task connection with a new one for the current manager and sets its code
        /// page, events, log and database connection. Returns false if the manager type has no
        /// matching class. InitConnection must have set connectionManager and rawConnection first.
        /// </summary>
        private bool SetupSqlTaskConnectionInstance()
        {
            // release old instance
            if (connection != null && Marshal.IsComObject(connection))
            {
                Marshal.ReleaseComObject(connection);
                connection = null;
            }

            connection = InstantiateConnection(connectionManager);
            if (connection == null)
            {
                if (events != null)
                {
                    bool cancel;
                    errorSupport.FireError((int) ComponentErrorCodeEnum.ComponentErrorUnknownInitError, out cancel);
                }

                return false;
            }

            // setup connection object
            connection.CodePage = CodePage;
            connection.Events = new EventSinkCx(Events);
            connection.Log = new LogSinkCx(Log);

            // get the actual connection object
            object connectionObject = rawConnection;

            // special handling required for ours
            PostgreSQL.Connection pgConnection = connectionObject as PostgreSQL.Connection;
            if (pgConnection != null)
            {
                // PostgreSQL connections are connected here and the result is given to the task
                // connection; the argument is true outside design mode.
                connectionObject = pgConnection.Connect(!Utils.IsRunningInDesignMode());
            }

            // After the connection is set, an IDbTransaction is attached to managed connections
            // through their private dbCommand field so that statements join it.
            connection.SetDBConnection(connectionObject);

            // setup internal transaction
            if (this.transaction is IDbTransaction && connection is ConnectionManaged)
                ((IDbCommand) Utils.GetField(connection, "dbCommand")).Transaction = (IDbTransaction) this.transaction;

            return true;
        }

        /// <summary>
        /// Looks up the manager by ConnectionName. Returns null, reporting an error when Events is
        /// set, for an empty name, a lookup that throws, or, when a dispenser is given, an ODBC
        /// manager in a package whose protection level is 2. InitConnection passes no dispenser, so
        /// that check does not run from there.
        /// </summary>
        private ConnectionManager DeriveConnectionManager(Connections connections, VariableDispenser dispenser)
        {
            // check for empty string
            if (string.IsNullOrEmpty(ConnectionName))
            {
                if (events != null)
                {
                    bool cancel;
                    errorSupport.FireError((int) ComponentErrorCodeEnum.ComponentErrorConnectionNotSet, out cancel);
                }

                return null;
            }

            ConnectionManager result = null;
            try
            {
                result = connections[ConnectionName];

                // check package protection level
                if (dispenser != null && result.CreationName == "ODBC")
                {
                    Variables vars = null;
                    // The variable is locked for reading, fetched and unlocked before its value is
                    // examined.
                    dispenser.LockForRead("System::PackageProtectionLevel");
                    dispenser.GetVariables(ref vars);
                    Microsoft.SqlServer.Dts.Runtime.Variable v = vars["System::PackageProtectionLevel"];
                    vars.Unlock();
                    if (Convert.ToInt32(v.Value) == 2) // sensitive w/o encryption
                    {
                        if (events != null)
                        {
                            bool bCancel;
                            errorSupport.FireErrorWithArgs((int) ComponentErrorCodeEnum.ComponentErrorExecSQLNoProtect,
                                out bCancel, result.Name);
                        }

                        return null;
                    }
                }

                return result;
            }
            catch (Exception)
            {
                if (events != null)
                {
                    bool cancel;
                    errorSupport.FireErrorWithArgs((int) ComponentErrorCodeEnum.ComponentErrorConnectionNotFound,
                        out cancel, ConnectionName);
                }
            }

            return null;
        }

        /// <summary>
        /// Reuses an assigned manager or derives one, then asks Utils.GetConnection for the raw
        /// connection within transaction; returns false on any failure, reporting it when Events is
        /// set.
        /// </summary>
        private bool InitConnection(Connections connections, object transaction)
        {
            try
            {
                // get connection manager
                if (this.connectionManager == null)
                    this.connectionManager = DeriveConnectionManager(connections, null);

                if (this.connectionManager == null)
                    return false;

                this.rawConnection = Utils.GetConnection(this.connectionManager, transaction);
                if (this.rawConnection == null)
                {
                    if (events != null)
                    {
                        bool cancel;
                        errorSupport.FireError((int) ComponentErrorCodeEnum.ComponentErrorExecSQLCreateConn, out cancel);
                    }

                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                if (events != null)
                {
                    bool cancel;
                    errorSupport.FireErrorWithArgs((int) ComponentErrorCodeEnum.ComponentErrorExecSQLAcqConn, out cancel,
                        this.connectionManager.Name);
                }
            }

            return false;
        }

        /// <summary>
        /// Picks the task connection class from the creation name: exact names first, then prefix
        /// matches in order, so "ADO.NET:System.Data.Other" gets ConnectionManagedSQL while
        /// "ADO.NET:Other" gets ConnectionManagedGeneric. Returns null for anything else.
        /// </summary>
        private IDTSSQLTaskConnection InstantiateConnection(ConnectionManager cm)
        {
            // direct connection managers
            string creationName = cm.CreationName;
            switch (creationName)
            {
                case "ODBC":   return new SQLTaskConnectionODBCClass();
                case "ADODB.Connection":
                case "OLEDB": return new SQLTaskConnectionOleDbClass();
                case "ADO.NET": return new SQLTaskConnectionADOClass();
                case "ADO.NET:System.Data.OleDb.OleDbConnection": return new ConnectionManagedOleDb();
                case "ADO.NET:System.Data.SqlClient.SqlConnection": return new ConnectionManagedSQL();
                case "ADO.NET:System.Data.Odbc.OdbcConnection": return new ConnectionManagedGeneric();
                case "ADO.NET:System.Data.IBM.DB2.UDBC.DB2Connection":
                    // Loads the DB2 class by name from the assembly that defines ConnectionManaged
                    // and builds it with its parameterless constructor.
                    return (IDTSSQLTaskConnection) Type.GetType("WelreRio.SqlServer.SSIS.DB2.DB2ConnectionManagedGeneric, " + typeof(ConnectionManaged).Assembly.FullName).GetConstructor(new Type[0]).Invoke(new object[0]);
            }

            // not direct connection managers
            if (cm.CreationName.StartsWith("OLEDB", StringComparison.OrdinalIgnoreCase))
                return new ConnectionManagedOleDb();
            if (cm.CreationName.StartsWith("ADO.NET:System.Data", StringComparison.OrdinalIgnoreCase))
                return new ConnectionManagedSQL();
            if (cm.CreationName.StartsWith("ADO.NET", StringComparison.OrdinalIgnoreCase))
                return new ConnectionManagedGeneric();

            return null;
        }

        private string PrepareSql(string sql, object[] parameters)
        {
            string result = sql;

            // The convention for commands is as follows:
            // 1) open parameter is "@P<pos>"
            // 2) assign parameters sequentially using open parameters as the reference
            if (parameters != null)
            {
                string pp = PreparedParam();
                int j = 0;
                for (int i = 0, iMax = parameters.Length; i < iMax; ++i)
                {
                    string me = string.Format("@P{0}", 1 + i);
                    if (parameters[i] != null)
                        result = result.Replace(me, string.Format(pp, 1 + j++));
                    else
                        result = result.Replace("NOT " + me, "1!=1");
                }
            }

            return result;
        }

        private object ParameterName(int position)
        {
            object paramName;

            if (connection is SQLTaskConnectionOleDbClass)
                paramName = position;
            else if (PreparedParam() == "?")
                paramName = 1 + position;
            else
                paramName = string.Format("@P{0}", 1 + position);
            return paramName;
        }

        /// <summary>
        /// Maps the value's TypeCode to the provider's type enum through DbUtils; throws
        /// ApplicationException for a task connection kind with no mapping.
        /// </summary>
        private int CalculateParamType(object parameter)
        {
            int dbType = -1;

            // get parameter type (this is a very big approximation, but works for the intended purpose)
            TypeCode typeCode = Type.GetTypeCode(parameter.GetType());

            // depending on the type of connection, get the matching DB type
            if (this.connection is ConnectionManaged)
                dbType = (int)DbUtils.GetDbType(typeCode);
            else if (this.connection is SQLTaskConnectionOleDbClass || this.connection is SQLTaskConnectionADOClass)
                dbType = (int)DbUtils.GetOleDbType(typeCode);
            else if (this.connection is SQLTaskConnectionODBCClass)
                dbType = (int)DbUtils.GetOdbcType(typeCode);
            else
                throw new ApplicationException(string.Format(Res.Common.UnhandledType_1P, this.connection.GetType().Name));

            return dbType;
        }

        private string PreparedParam()
        {
            if (!string.IsNullOrEmpty(preparer)) return preparer;

            // Default for every path below that does not set a different format.
            preparer = "?";
            if (this.connection is SQLTaskConnectionOleDbClass || this.connection is SQLTaskConnectionODBCClass ||
                this.connection is SQLTaskConnectionADOClass || this.connection is ConnectionManagedOleDb) return preparer;
            if (!(this.connection is ConnectionManagedGeneric))
            {
                preparer = "@P{0}";
                return preparer;
            }

            string s;
            if (!string.IsNullOrEmpty(s = ExecFind(Sql.SqlVersion)))
            {
                if (s.IndexOf("microsoft", StringComparison.OrdinalIgnoreCase) != -1 ||
                    s.IndexOf("sqlserver", StringComparison.OrdinalIgnoreCase) != -1)
                    preparer = "@P{0}";
            }
            else if (!string.IsNullOrEmpty(s = ExecFind(Sql.OracleVersion)) ||
                     !string.IsNullOrEmpty(s = ExecFind(Sql.Db2Version)) ||
                     !string.IsNullOrEmpty(s = ExecFind(Sql.PostgreVersion)))
                preparer = "?";

            return preparer;
        }

        /// <summary>
        /// Runs a scalar probe with the host events replaced; a failed or empty result becomes an
        /// empty string.
        /// </summary>
        private string ExecFind(string sql)
        {
            return Convert.ToString(ExecuteQuery(sql, null, true, true));
        }

        #endregion
    }
}
