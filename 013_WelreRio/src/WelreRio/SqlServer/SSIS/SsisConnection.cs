/*
 * Runs SQL through an SSIS Execute SQL task connection proxy, picked from the connection manager's
 * creation name, and reads back result rows and column metadata. Create or Init first resolves the
 * manager and raw connection (setConnection). It then optionally begins a local transaction and
 * finally builds the proxy (prepareConnection) that queries go through. Done commits that local
 * transaction, and Dispose rolls back anything uncommitted and releases the proxy and connection.
 * Queries use {1}, {2}… placeholders that wrapQuery rewrites into the provider's parameter syntax,
 * which getParameterFormat detects once per connection, and values are bound in the same order.
 * PostgreSQL connections skip the proxy for execution and take a name-to-value argument map
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Runtime.InteropServices;

using Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask;
using Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections;
using Microsoft.SqlServer.Dts.ManagedMsg;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class SsisConnection : IDisposable
    {
        /// <summary>
        /// Fixed statements: getParameterFormat runs the four version queries to tell database
        /// types apart, and the database check takes its name through placeholder {1}.
        /// </summary>
        private static class Sql
        {
            /// <summary>
            /// {1} is the placeholder wrapQuery turns into the first bound parameter, so the
            /// database name travels as a value and is not spliced into the text.
            /// </summary>
            public static string SelectDatabase_1P = @"select name from sys.databases where name = {1};";
            public static string SqlVersion = @"select @@version";
            public static string OracleVersion = @"select banner from v$version";
            public static string Db2Version = @"SELECT SERVICE_LEVEL FROM TABLE (SYSPROC.ENV_GET_INST_INFO()) as INSTANCEINFO";
            public static string PostgreVersion = "SELECT version();";
        }

        /// <summary>Format that wraps a column name as a bracketed identifier.</summary>
        public const string FormatName = "[{0}]";

        /// <summary>
        /// Copied onto each new proxy in prepareConnection, so it must be set before Init to take
        /// effect; zero unless CodePage is assigned.
        /// </summary>
        private uint codePage = 0;
        private IDTSComponentEvents events;
        private ErrorSupport errSupport;
        private IDTSLogging logging;

        private Connections connections;
        /// <summary>
        /// Either a transaction supplied through Transaction or the local one Init begins; it is
        /// passed to Utils.GetConnection and, for managed proxies, attached to the command.
        /// </summary>
        private object transaction;
        private string connectionName;
        private string database;

        /// <summary>
        /// Proxy that prepares, binds and executes statements; prepareConnection rebuilds it, and
        /// it is also rebuilt after each statement run on an ADO proxy.
        /// </summary>
        private IDTSSQLTaskConnection taskConnection;
        /// <summary>
        /// Set only when Init began the transaction itself, so Done commits and Dispose rolls back
        /// only that one.
        /// </summary>
        private IDbTransaction managedTransaction;

        /// <summary>
        /// May be injected through the ConnectionManager setter; if it is still null, setConnection
        /// looks it up by ConnectionName.
        /// </summary>
        private Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager;
        /// <summary>
        /// Raw connection acquired from the manager: an IDbConnection, a PostgreSQL connection
        /// wrapper, or another provider object that Dispose hands back through ReleaseConnection.
        /// </summary>
        private object connection;
        private string iParamFormat = string.Empty;
        /// <summary>
        /// Column metadata produced by GetColumns.
        /// </summary>
        public struct Column
        {
            public String Name;
            public DataType DataType;
            public int Length;
            public int Precision;
            public int Scale;
            public int CodePage;
        }

        public SsisConnection()
        {
        }

        ~SsisConnection()
        {
            Dispose();
        }

        /// <summary>
        /// Throws instead of returning false when the manager, connection or proxy cannot be set
        /// up; when Events is set, the specific failure has already been raised through ErrSupport.
        /// </summary>
        public void Create(Connections connections, string connectionName)
        {
            Connections = connections;
            ConnectionName = connectionName;

            if (!Init(false))
            {
                throw new ApplicationException(Res.Common.InvalidDBConnection);
            }
        }

        /// <summary>
        /// Order matters. The connection is acquired first. A local transaction is begun on it only
        /// when transacted is true, no transaction was supplied and the connection is an
        /// IDbConnection. The proxy is built last so it can pick that transaction up. Returns false
        /// if any step fails.
        /// </summary>
        public bool Init(bool transacted)
        {
            if (!setConnection(connections, transaction))
            {
                return false;
            }

            if (transacted && transaction == null)
            {
                if (connection is IDbConnection)
                {
                    managedTransaction = ((IDbConnection)connection).BeginTransaction();
                    transaction = managedTransaction;
                }
            }

            return prepareConnection();
        }

        /// <summary>
        /// A caller-supplied transaction is left alone. Clearing the field afterwards keeps Dispose
        /// from rolling back work that is already committed.
        /// </summary>
        public void Done()
        {
            if (managedTransaction != null)
            {
                managedTransaction.Commit();
                if (transaction == managedTransaction)
                    transaction = null;
                managedTransaction = null;
            }
        }

        /// <summary>
        /// Uncommitted local work is rolled back before the connection it runs on is closed.
        /// Nulling connectionManager and emptying iParamFormat means a later Init looks the manager
        /// up again and detects the parameter format again.
        /// </summary>
        public void Dispose()
        {
            if (managedTransaction != null)
            {
                managedTransaction.Rollback();
                if (transaction == managedTransaction)
                    transaction = null;
                managedTransaction = null;
            }

            // Close errors are swallowed so the remaining release steps still run.
            try
            {
                if (taskConnection != null)
                    taskConnection.Close();
            }
            catch (Exception)
            {
            }

            if (taskConnection != null)
            {
                if (Marshal.IsComObject(taskConnection))
                {
                    Marshal.ReleaseComObject(taskConnection);
                    taskConnection = null;
                }
                else if (taskConnection is IDisposable)
                {
                    ((IDisposable)taskConnection).Dispose();
                }
            }

            // ADO.NET connections are closed directly; any other connection is returned to the
            // manager that handed it out.
            if (connection != null)
            {
                if (connection is IDbConnection)
                {
                    ((IDbConnection)connection).Close();
                }
                else
                {
                    connectionManager.ReleaseConnection(connection);
                }

                if (Marshal.IsComObject(connection))
                {
                    Marshal.ReleaseComObject(connection);
                }
            }

            connectionManager = null;
            connection = null;
            iParamFormat = string.Empty;
        }


        /// <summary>
        /// Returns null when resultSet is false, because no table is produced then.
        /// </summary>
        public DataRowCollection ExecuteQueryMulti(string query, object[] args, bool resultSet)
        {
            DataRowCollection r = null;
            DataTable t = ExecuteQueryMultiT(query, args, resultSet);

            if (resultSet)
            {
                r = t.Rows;
            }

            return r;
        }

        /// <summary>
        /// Executes one statement and, when resultSet is true, returns its first result table;
        /// otherwise returns null. timeout goes to the proxy or, cast to int, to the PostgreSQL
        /// connection, and zero is the default.
        /// </summary>
        public DataTable ExecuteQueryMultiT(string query, object[] args, bool resultSet, uint timeout=0)
        {
            DataTable r = null;

            Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.ResultSetType resultSetType = Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.ResultSetType.ResultSetType_None;

            if (resultSet)
            {
                resultSetType = Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.ResultSetType.ResultSetType_Rowset;
            }

            // Placeholders are rewritten before either path runs, so PostgreSQL and proxy queries
            // see the same parameter numbering.
            query = wrapQuery(query, args);

            // Handle PostgreSQL connections separately
            WelreRio.PostgreSQL.Connection postgreConn = connection as WelreRio.PostgreSQL.Connection;
            // Null arguments are skipped and not counted. With args {"a", null, 5}, the keys are
            // GetParameterName(0) and GetParameterName(1), which match the two placeholders
            // wrapQuery produced. Guids are passed as strings.
            if (postgreConn != null)
            {
                Dictionary<string, object> queryArgs = null;
                if (args != null)
                {
                    queryArgs = new Dictionary<string, object>();
                    int n = 0;
                    foreach (object arg in args)
                    {
                        object a = arg;
                        if (a != null)
                        {
                            if (a is Guid) a = Convert.ToString(a);
                            queryArgs[GetParameterName(n).ToString()] = a;
                            ++n;
                        }
                    }
                }

                if (resultSet)
                    r = postgreConn.ExecuteQueryRemote(query, queryArgs, (int)timeout);
                else
                    postgreConn.ExecuteNonQueryRemote(query, queryArgs, (int)timeout);

                return r;
            }

            // The statement must be prepared before any parameters are bound to it.
            taskConnection.PrepareSQLStatement(query, false);

            // Same numbering as the PostgreSQL path: n advances only for non-null values, and the
            // type code comes from the proxy family through GetDbType.
            if (args != null)
            {
                int n = 0;
                foreach (object arg in args)
                {
                    object a = arg;
                    if (a != null)
                    {
                        if (a is Guid) a = Convert.ToString(a);
                        taskConnection.BindParameter(GetParameterName(n), (int)ParameterDirection.Input, GetDbType(a), a);
                        ++n;
                    }
                }
            }

            try
            {
                taskConnection.ExecuteStatement((int)resultSetType, false, timeout);

                if (resultSet)
                {
                    DataSet dataSet = taskConnection.DataSet as DataSet;
                    // Some proxies hand back an object that is not a DataSet, such as an OLE DB
                    // recordset. OleDbDataAdapter.Fill with an object source converts it into a
                    // table named Resultset1, with key information added.
                    if (dataSet == null)
                    {
                        OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
                        dataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                        dataSet = new DataSet();
                        dataAdapter.Fill(dataSet, (object)taskConnection.DataSet, "Resultset1");
                        dataAdapter.Dispose();
                    }

                    // Only the first table is returned; any further result sets are not read.
                    r = dataSet.Tables[0];
                }
            }
            finally
            {
                // Runs even when execution throws, so the next statement starts without leftover
                // state. Managed proxies keep their command in a non-public dbcmd field whose
                // parameter list must be emptied, and ADO proxies are rebuilt entirely.
                taskConnection.Close();
                taskConnection.ClearStructures();

                if (taskConnection is ConnectionManaged)
                {
                    IDbCommand dbCommand = (IDbCommand)Utils.GetField(taskConnection, "dbcmd");
                    dbCommand.Parameters.Clear();
                }
                else if (taskConnection is SQLTaskConnectionADOClass)
                {
                    prepareConnection();
                }
            }

            return r;
        }

        /// <summary>
        /// With failSilently, the proxy's event sink is swapped for one with no listener and any
        /// exception is swallowed, so a failing statement yields null without reporting an error.
        /// The sink wired to Events is restored afterwards. getVersion relies on this to probe
        /// statements that only some databases understand.
        /// </summary>
        public object ExecuteQuery(string query, object[] args, bool resultSet, bool failSilently)
        {
            if (!failSilently)
                return ExecuteQuery(query, args, resultSet);

            object r = null;

            taskConnection.Events = new EventSinkCx(null);
            try
            {
                r = ExecuteQuery(query, args, resultSet);
            }
            catch
            {
            }
            finally
            {
                taskConnection.Events = new EventSinkCx(this.Events);
            }

            return r;
        }

        /// <summary>
        /// Scalar form: returns the first column of the first row, or null when there is no result
        /// set or no rows.
        /// </summary>
        public object ExecuteQuery(string query, object[] args, bool resultSet)
        {
            object r = null;

            DataRowCollection rows = ExecuteQueryMulti(query, args, resultSet);
            if (resultSet && rows.Count > 0)
            {
                r = rows[0][0];
            }

            return r;
        }

        public void ExecuteQuery(string query, object[] args)
        {
            ExecuteQuery(query, args, false);
        }

        public void ExecuteQuery(string query)
        {
            ExecuteQuery(query, (object[])null, false);
        }

        /// <summary>
        /// Doubles closing brackets so a name can sit inside [ ]: a]b becomes a]]b, and
        /// MakeSqlBracket turns it into [a]]b].
        /// </summary>
        public static String EscapeStrings(String value)
        {
            return value.Replace("]", "]]");
        }

        /// <summary>
        /// value must be a string; the cast throws for any other type.
        /// </summary>
        public static String MakeSqlBracket(object value)
        {
            return String.Format("[{0}]", EscapeStrings((string)value));
        }

        /// <summary>
        /// Expects a name such as [dbo].[T]: the first "].[" is at index 4, so Substring(1, 3)
        /// yields dbo.
        /// </summary>
        public static String GetSchema(String name)
        {
            String del = "].[";
            return name.Substring(1, name.IndexOf(del) - 1);
        }

        /// <summary>
        /// For [dbo].[T] (length 9), s = 4 + 3 = 7 and the length is 9 - 7 - 1 = 1, which yields T
        /// without its closing bracket.
        /// </summary>
        public static String GetTable(String name)
        {
            String del = "].[";
            int s = name.IndexOf(del) + del.Length;
            return name.Substring(s, name.Length - s - 1);
        }

        /// <summary>
        /// With isQuery, the text is wrapped in a derived table filtered by 1 = 2, so the statement
        /// returns its column schema but no rows; otherwise the text runs as given. Each column's
        /// CLR type is mapped to an SSIS DataType by calling the non-public static
        /// PipelineComponent.BindingTypeEnumFromManaged through reflection.
        /// </summary>
        public ArrayList GetColumns(bool isQuery, String table)
        {
            ArrayList columns = new ArrayList();

            if (isQuery)
            {
                table = String.Format("select * from (\n{0}\n) i where 1 = 2", table);
            }

            DataTable dt = ExecuteQueryMultiT(table, null, true);
            for (int nC = dt.Columns.Count, q = 0; q < nC; q++)
            {
                DataColumn c = dt.Columns[q];

                Column column = new Column();
                column.Name = c.ColumnName;
                column.DataType = (DataType)typeof(Microsoft.SqlServer.Dts.Pipeline.PipelineComponent).InvokeMember("BindingTypeEnumFromManaged", BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.NonPublic, null, null, new object[] { c.DataType });
                column.Length = c.MaxLength;
                // MaxLength is -1 when the result gives no length, so the default for the data
                // type is used instead.
                if (column.Length == -1)
                {
                    column.Length = ControlUtils.GetDefaultDataTypeLength(column.DataType);
                }
                // Precision, scale and code page are defaults for the data type and are not read
                // from the source; the code page also depends on the table locale.
                column.Precision = ControlUtils.GetDefaultPrecision(column.DataType);
                column.Scale = ControlUtils.GetDefaultScale(column.DataType);
                column.CodePage = ControlUtils.GetDefaultCodePage(column.DataType, dt.Locale.LCID);

                columns.Add(column);
            }

            return columns;
        }

        /// <summary>
        /// Keyed by column name; SortedList.Add throws when two columns share a name.
        /// </summary>
        public SortedList GetSortedColumns(bool isQuery, String table)
        {
            SortedList cols = new SortedList();

            foreach (Column column in GetColumns(isQuery, table))
            {
                cols.Add(column.Name, column);
            }

            return cols;
        }

        public uint CodePage
        {
            get { return codePage; }
            set { codePage = value; }
        }

        public IDTSComponentEvents Events
        {
            get
            {
                return events;
            }

            set
            {
                events = value;
            }
        }

        public IDTSLogging Log
        {
            get
            {
                return logging;
            }

            set
            {
                logging = value;
            }
        }


        public ErrorSupport ErrSupport
        {
            get
            {
                return errSupport;
            }

            set
            {
                errSupport = value;
            }
        }

        public Connections Connections
        {
            get
            {
                return connections;
            }

            set
            {
                connections = value;
            }
        }

        public object Transaction
        {
            get
            {
                return transaction;
            }

            set
            {
                transaction = value;
            }
        }

        public string ConnectionName
        {
            get
            {
                return connectionName;
            }

            set
            {
                connectionName = value;
            }
        }

        public ConnectionManager ConnectionManager
        {
            set
            {
                connectionManager = value;
            }
        }

        /// <summary>
        /// Empty when no manager is set or when its InitialCatalog property is empty.
        /// </summary>
        public string InitialCatalog
        {
            get
            {
                string initialCatalog = string.Empty;
                if (connectionManager != null)
                {
                    initialCatalog = Convert.ToString(connectionManager.Properties["InitialCatalog"].GetValue(connectionManager));
                }
                return initialCatalog;
            }
        }

        public string Database
        {
            get
            {
                return database;
            }

            set
            {
                // Nothing happens when the name is unchanged. When the manager names an initial
                // catalog, the new name is only recorded. Otherwise the name is checked against
                // sys.databases, where a null scalar means no match and throws, and then selected
                // with USE using the bracket-escaped name.
                if (value != database)
                {
                    if (string.IsNullOrEmpty(InitialCatalog))
                    {
                        if (ExecuteQuery(Sql.SelectDatabase_1P, new object[] { value }, true) == null)
                        {
                            throw new ApplicationException(Res.Common.InvalidDatabase);
                        }

                        ExecuteQuery(String.Format(@"USE {0};", MakeSqlBracket(value)));
                    }

                    database = value;
                }
            }
        }

        public object RawConnection
        {
            get
            {
                return connection;
            }
        }

        /// <summary>
        /// Any previous COM proxy is released before the new one is created. The proxy gets the
        /// code page, the event and log sinks, and the raw connection; a PostgreSQL wrapper is
        /// first turned into its underlying connection by Connect, whose argument is true outside
        /// design mode. When the transaction is an IDbTransaction and the proxy is managed, it is
        /// set on the proxy's dbcmd command so statements run inside it.
        /// </summary>
        private bool prepareConnection()
        {
            if (taskConnection != null && Marshal.IsComObject(taskConnection))
            {
                Marshal.ReleaseComObject(taskConnection);
                taskConnection = null;
            }

            taskConnection = getProxyConnection(connectionManager);
            // A creation name with no matching proxy ends here with false, after an error is
            // raised when Events is set.
            if (taskConnection == null)
            {
                if (events != null)
                {
                    bool success;
                    errSupport.FireError(-1073573418, out success);
                }

                return false;
            }

            taskConnection.CodePage = CodePage;
            taskConnection.Events = new EventSinkCx(Events);

            taskConnection.Log = new LogSinkCx(Log);

            object obj = connection;
            WelreRio.PostgreSQL.Connection postgreConn;
            if((postgreConn = obj as WelreRio.PostgreSQL.Connection) != null)
            {
                obj = postgreConn.Connect(! Utils.IsRunningInDesignMode());
            }
            taskConnection.SetDBConnection(obj);

            if (transaction is IDbTransaction && taskConnection is ConnectionManaged)
            {
                IDbCommand dbCommand = (IDbCommand)Utils.GetField(taskConnection, "dbcmd");

                dbCommand.Transaction = (IDbTransaction)transaction;
            }

            return true;
        }

        /// <summary>
        /// Returns null, after raising an error when Events is set, in three cases. The name is
        /// empty, the lookup throws, or a variable dispenser is given for an OLEDB manager and
        /// User::BatchConnectionManagerType holds 2.
        /// </summary>
        private ConnectionManager getManager(Connections connections, VariableDispenser variableDispenser)
        {
            if (String.IsNullOrEmpty(ConnectionName))
            {
                if (events != null)
                {
                    bool success;
                    errSupport.FireError(-1073573417, out success);
                }

                return null;
            }

            ConnectionManager cm = null;

            try
            {
                cm = connections[ConnectionName];

                if (variableDispenser != null && cm.CreationName == "OLEDB")
                {
                    Variables vars = null;

                    // The variable is locked for reading and unlocked right after its Variable
                    // object is fetched; its value is read after the unlock.
                    variableDispenser.LockForRead("User::BatchConnectionManagerType");
                    variableDispenser.GetVariables(ref vars);

                    Variable bv = vars["User::BatchConnectionManagerType"];
                    vars.Unlock();

                    if (Convert.ToInt32(bv.Value) == 2)
                    {
                        if (events != null)
                        {
                            bool success;
                            errSupport.FireErrorWithArgs(-1073548536, out success, cm.Name);
                        }

                        return null;
                    }
                }
            }
            catch (Exception)
            {
                if (events != null)
                {
                    bool success;
                    errSupport.FireErrorWithArgs(-1073573397, out success, ConnectionName);
                }

                return null;
            }

            return cm;
        }

        /// <summary>
        /// The manager is looked up only if none was injected. Any exception while getting the
        /// connection is reported with the manager's name and turns into false.
        /// </summary>
        private bool setConnection(Connections connections, object transaction)
        {
            try
            {
                if (connectionManager == null)
                {
                    connectionManager = getManager(connections, null);
                }

                if (connectionManager == null)
                {
                    return false;
                }

                connection = Utils.GetConnection(connectionManager, transaction);
                if (connection == null)
                {
                    if (events != null)
                    {
                        bool success;
                        errSupport.FireError(-1073573416, out success);
                    }

                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                if (events != null)
                {
                    bool success;
                    errSupport.FireErrorWithArgs(-1073573396, out success, connectionManager.Name);
                }
                return false;
            }
        }

        /// <summary>
        /// Exact creation names are matched first, then case-insensitive prefixes; an unknown name
        /// returns null.
        /// </summary>
        private IDTSSQLTaskConnection getProxyConnection(ConnectionManager cm)
        {
            switch (cm.CreationName)
            {
                case "OLEDB":
                    {
                        return new SQLTaskConnectionOleDbClass();
                    }
                case "ADO.NET:System.Data.OleDb.OleDbConnection":
                case "ADO.NET:System.Data.OleDb.OleDbConnection, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089":
                    {
                        return new SQLTaskConnectionOleDbClass();
                    }
                case "ADO.NET":
                    {
                        return new SQLTaskConnectionADOClass();
                    }
                case "ADO.NET:System.Data.SqlClient.SqlConnection":
                    {
                        return new ConnectionManagedSQL();
                    }
                case "ADO.NET:Microsoft.SqlServer.Management.Common.SqlConnectionInfoWrapper":
                    {
                        return new ConnectionManagedSQL();
                    }
                case "ADO.NET:System.Data.SqlClient.SqlConnection, System.Data, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089":
                    {
                        return new ConnectionManagedGeneric();
                    }
                case "ADO.NET:Oracle.DataAccess.Client.OracleConnection, Version=4.121.2.0, Culture=neutral, PublicKeyToken=89b483f429c47342":
                    {
                        // Creates a ConnectionManaged instance through its parameterless
                        // constructor, located by reflection in the same assembly.
                        return (IDTSSQLTaskConnection)(Type.GetType("Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections.ConnectionManaged, " + typeof(ConnectionManaged).Assembly.FullName).GetConstructor(new Type[] { }).Invoke(new object[] { }));
                    }
            }
            if (cm.CreationName.StartsWith("System.Data.OleDb.", StringComparison.OrdinalIgnoreCase))
            {
                return new ConnectionManagedOleDb();
            }
            else if (cm.CreationName.StartsWith("System.Data.SqlClient.", StringComparison.OrdinalIgnoreCase))
            {
                return new ConnectionManagedSQL();
            }
            else if (cm.CreationName.StartsWith("Oracle.ManagedDataAccess.Client.", StringComparison.OrdinalIgnoreCase))
            {
                return new ConnectionManagedGeneric();
            }
            else
            {
                return null;
            }
        }

        private string wrapQuery(string query, object[] args)
        {
            string iquery = query;

            if (args != null)
            {
                string stdPrmFormat = getParameterFormat();
                // Placeholders are numbered by the non-null arguments, as they are bound.
                int p = 0;
                for (int nA = args.Length, q = 0; q < nA; q++)
                {
                    string from = String.Format("{{{0}}}", 1 + q);
                    {
                        if (args[q] != null)
                            iquery = iquery.Replace(from, String.Format(stdPrmFormat, 1 + p++));
                        else
                            iquery = iquery.Replace("'" + from, "NULL");
                    }
                }
            }

            return iquery;
        }

        private object GetParameterName(int n)
        {
            if (taskConnection is SQLTaskConnectionOleDbClass)
                return n;

            if (getParameterFormat() == @"?")
                return 1 + n;

            return String.Format("@param{0}", 1 + n);
        }

        /// <summary>
        /// Maps the value's TypeCode to the type enumeration of the proxy family; any other proxy
        /// kind throws. val must not be null, which the callers ensure by skipping null arguments.
        /// </summary>
        private int GetDbType(object val)
        {
            int r = -1;

            TypeCode typeCode = Type.GetTypeCode(val.GetType());
            if (taskConnection is ConnectionManaged)
            {
                r = (int) DbUtils.GetDbType(typeCode);
            }
            else if (taskConnection is SQLTaskConnectionOleDbClass || taskConnection is SQLTaskConnectionADOClass)
            {
                r = (int)DbUtils.GetOleDbType(typeCode);
            }
            else if (taskConnection is SQLTaskConnectionODBCClass)
            {
                r = (int)DbUtils.GetOdbcType(typeCode);
            }
            else
            {
                throw new ApplicationException(String.Format(Res.Common.UnhandledType_1P, taskConnection.GetType().Name));
            }

            return r;
        }

        private string getParameterFormat()
        {
            if (!string.IsNullOrEmpty(iParamFormat))
                return iParamFormat;

            iParamFormat = @"?";

            if ( taskConnection is SQLTaskConnectionOleDbClass
                 || taskConnection is SQLTaskConnectionODBCClass
                 || taskConnection is SQLTaskConnectionADOClass
                 || taskConnection is ConnectionManagedOleDb
                )
            {
                return iParamFormat;
            }

            if (taskConnection is ConnectionManagedGeneric)
            {
                string v = string.Empty;

                if(! string.IsNullOrEmpty(v = getVersion(Sql.SqlVersion)))
                {
                    if (v.IndexOf(@"Microsoft SQL Server", StringComparison.OrdinalIgnoreCase) != -1
                            || v.IndexOf(@"Microsoft Azure SQL Database", StringComparison.OrdinalIgnoreCase) != -1
                            )
                    {
                        iParamFormat = @"@param{0}";
                    }
                }
                else if ( !string.IsNullOrEmpty(v = getVersion(Sql.OracleVersion))
                    || ! string.IsNullOrEmpty(v = getVersion(Sql.Db2Version))
                    || ! string.IsNullOrEmpty(v = getVersion(Sql.PostgreVersion))
                    )
                {
                    iParamFormat = @":param{0}";
                }

                return iParamFormat;
            }

            iParamFormat = @"@param{0}";
            return iParamFormat;
        }

        /// <summary>
        /// Runs the query silently and returns the first value as text; a failure or an empty
        /// result gives an empty string.
        /// </summary>
        private string getVersion(string query)
        {
            return Convert.ToString(ExecuteQuery(query, null, true, true));
        }

        /// <summary>
        /// Adapts the event sink to the Execute SQL task connection interface; breakpoint hits are
        /// ignored.
        /// </summary>
        private sealed class EventSinkCx : EventSink, Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections.IDTSComponentEvents100
        {
            public EventSinkCx(IDTSComponentEvents events)
                : base(events)
            {
            }

            public void FireBreakpointHit(Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections.IDTSBreakpointTarget100 breakpointTarget)
            {
            }
        }

        /// <summary>
        /// Adapts the log sink to the same interface family.
        /// </summary>
        private sealed class LogSinkCx : LogSink, Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections.IDTSLogging100
        {
            public LogSinkCx(IDTSLogging logging)
                : base(logging)
            {
            }
        }
    }
}
