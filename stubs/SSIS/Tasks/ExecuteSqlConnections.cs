// Stand-in for SSIS: the Execute SQL task's connection layer, over any ADO.NET connection the connection manager hands out.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;

namespace Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask
{
    public enum ResultSetType { ResultSetType_None = 1, ResultSetType_SingleRow = 2, ResultSetType_Rowset = 3, ResultSetType_XML = 4 }
}

namespace Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections
{
    public interface IDTSBreakpointTarget100 { }

    public interface IDTSComponentEvents100
    {
        void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel);
        void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext);
        void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain);
        void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain);
        void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain);
        void FireBreakpointHit(IDTSBreakpointTarget100 breakpointTarget);
    }

    public interface IDTSLogging100
    {
        bool Enabled { get; }
        void Log(string eventName, string computerName, string operatorName, string sourceName, string sourceGuid, string executionGuid, string messageText, DateTime startTime, DateTime endTime, int dataCode, ref byte[] dataBytes);
    }

    public interface IDTSSQLTaskConnection
    {
        uint CodePage { get; set; }
        IDTSComponentEvents100 Events { get; set; }
        IDTSLogging100 Log { get; set; }
        object DataSet { get; }
        void SetDBConnection(object connection);
        void PrepareSQLStatement(string statement, bool isStoredProcedure);
        void BindParameter(object name, int direction, int dataType, object value);
        void ExecuteStatement(int resultSetType, bool isQueryTimeoutSet, uint timeout);
        void ClearStructures();
        void Close();
    }

    /// <summary>Runs one statement on an open DbConnection, with its bound parameters; a row result is kept as a DataSet.
    /// The command (field dbcmd, read by callers through reflection) lives as long as the connection; m_rawConnection is
    /// the object the connection manager gave.</summary>
    public abstract class SqlTaskConnectionBase : IDTSSQLTaskConnection
    {
        protected object m_rawConnection;
        protected DbCommand dbcmd;

        public uint CodePage { get; set; }
        public IDTSComponentEvents100 Events { get; set; }
        public IDTSLogging100 Log { get; set; }
        public object DataSet { get; private set; }

        public void SetDBConnection(object connection)
        {
            m_rawConnection = connection;
            dbcmd = (connection as DbConnection
                ?? throw new ArgumentException("The connection manager gave no ADO.NET connection (" + (connection?.GetType().Name ?? "null") + ").")).CreateCommand();
        }

        /// <summary>A parameter of the connection's provider.</summary>
        protected virtual DbParameter CreateDataParameter() { return dbcmd.CreateParameter(); }

        /// <summary>The adapter that fills a row result from the command; null reads it with the command's reader.</summary>
        protected virtual IDbDataAdapter CreateDataAdapter(IDbCommand command) { return null; }

        /// <summary>True when a string or byte array parameter is given its value's length as its size.</summary>
        protected virtual bool UseParameterSize() { return false; }

        /// <summary>A proxy's XML result and execution value (none here: a row result is read as a DataSet).</summary>
        protected virtual bool ExecuteXML() { return false; }
        public virtual bool IsXMLSupported { get { return false; } }
        public virtual object XmlResult { get { return null; } }
        public virtual object ExecutionValue { get { return null; } }

        /// <summary>Writes a message to the package's log as a Diagnostic entry.</summary>
        protected void PostDiagnosticMessage(string message)
        {
            if (Log == null || !Log.Enabled) return;
            byte[] data = new byte[0];
            Log.Log("Diagnostic", Environment.MachineName, Environment.UserName, GetType().Name, string.Empty, string.Empty, message, DateTime.Now, DateTime.Now, 0, ref data);
        }

        public void PrepareSQLStatement(string statement, bool isStoredProcedure)
        {
            ClearStructures();
            dbcmd.CommandText = statement;
            dbcmd.CommandType = isStoredProcedure ? CommandType.StoredProcedure : CommandType.Text;
        }

        /// <summary>Sets the parameter's provider type from the number the caller computed for this kind of connection.</summary>
        protected abstract void SetType(DbParameter parameter, int dataType);

        public void BindParameter(object name, int direction, int dataType, object value)
        {
            var p = CreateDataParameter();
            p.ParameterName = Convert.ToString(name);
            p.Direction = (ParameterDirection)direction;
            SetType(p, dataType);
            p.Value = value ?? DBNull.Value;
            if (UseParameterSize() && (value is string || value is byte[]))
                p.Size = value is string s ? s.Length : ((byte[])value).Length;
            dbcmd.Parameters.Add(p);
        }

        public void ExecuteStatement(int resultSetType, bool isQueryTimeoutSet, uint timeout)
        {
            if (timeout > 0) dbcmd.CommandTimeout = (int)timeout;
            DataSet = null;
            if (resultSetType == (int)ResultSetType.ResultSetType_None)
            {
                dbcmd.ExecuteNonQuery();
                return;
            }
            var dataSet = new DataSet();
            var adapter = CreateDataAdapter(dbcmd);
            if (adapter != null)
                adapter.Fill(dataSet);
            else
                using (var reader = dbcmd.ExecuteReader())
                    dataSet.Load(reader, LoadOption.OverwriteChanges, "Resultset1");
            DataSet = dataSet;
        }

        public void ClearStructures()
        {
            dbcmd?.Parameters.Clear();
            DataSet = null;
        }

        public void Close() { ClearStructures(); }
    }

    /// <summary>Types given as System.Data.DbType.</summary>
    public class ConnectionManaged : SqlTaskConnectionBase
    {
        protected override void SetType(DbParameter parameter, int dataType) { parameter.DbType = (DbType)dataType; }
    }

    public class ConnectionManagedOleDb : ConnectionManaged { }
    public class ConnectionManagedSQL : ConnectionManaged { }

    /// <summary>Types given as OleDbType.</summary>
    public class SQLTaskConnectionOleDbClass : SqlTaskConnectionBase
    {
        protected override void SetType(DbParameter parameter, int dataType)
        {
            if (parameter is OleDbParameter p) p.OleDbType = (OleDbType)dataType;
        }
    }

    public class SQLTaskConnectionADOClass : SQLTaskConnectionOleDbClass { }

    /// <summary>Types given as OdbcType.</summary>
    public class SQLTaskConnectionODBCClass : SqlTaskConnectionBase
    {
        protected override void SetType(DbParameter parameter, int dataType)
        {
            if (parameter is OdbcParameter p) p.OdbcType = (OdbcType)dataType;
        }
    }
}
