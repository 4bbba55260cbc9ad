// Stand-in for SSIS: connection managers of a package and their collection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public sealed class ConnectionManager : DtsObject, IDTSConnectionManager100, IDTSObjectHost100, System.ComponentModel.IComponent
    {
        string connectionString;

        internal ConnectionManager(string creationName, object innerObject)
        {
            CreationName = creationName;
            InnerObject = innerObject;
            ID = Guid.NewGuid().ToString("B").ToUpperInvariant();
            Properties = new DtsProperties(this);
        }

        public override string Name { get; set; }
        public string ID { get; internal set; }
        public string Description { get; set; }
        public string CreationName { get; private set; }
        public object InnerObject { get; private set; }
        public DtsProperties Properties { get; private set; }
        public bool DelayValidation { get; set; }
        public bool OfflineMode { get; set; }
        public DTSObjectHostType HostType { get { return DTSObjectHostType.ConnectionManager; } }
        public DTSConnectionManagerScope Scope { get; set; }
        public System.ComponentModel.ISite Site { get; set; }
        public event EventHandler Disposed;
        public void Dispose() { Disposed?.Invoke(this, EventArgs.Empty); }
        public string GetExpression(string propertyName) { return Properties[propertyName].GetExpression(this); }
        public void SetExpression(string propertyName, string expression) { Properties[propertyName].SetExpression(this, expression); }

        /// <summary>The stand-in keeps connections in its package file only; it has no per-object XML form.</summary>
        public void SaveToXML(ref System.Xml.XmlDocument doc, System.Xml.XmlNode node, IDTSEvents events) { throw new NotSupportedException("The SSIS stand-in does not save a connection manager on its own."); }
        public void LoadFromXML(System.Xml.XmlNode node, IDTSEvents events) { throw new NotSupportedException("The SSIS stand-in does not load a connection manager on its own."); }

        public string ConnectionString
        {
            get { return InnerObject is ConnectionManagerBase b ? b.ConnectionString : connectionString; }
            set
            {
                if (InnerObject is ConnectionManagerBase b) b.ConnectionString = value;
                else connectionString = value;
            }
        }

        /// <summary>
        /// A managed connection manager hands out its own connection. The built-in kinds: FILE and
        /// FLATFILE give the path, HTTP and FTP their client connection (the string sets its server),
        /// "ADO.NET:&lt;type&gt;" an open connection of that type, OLEDB with the ODBC provider (Provider=MSDASQL) an open
        /// ODBC connection, the rest the string.
        /// </summary>
        public object AcquireConnection(object txn)
        {
            if (InnerObject is ConnectionManagerBase b)
                return b.AcquireConnection(txn);
            if (InnerObject is HttpClientConnection http)
            {
                if (!string.IsNullOrEmpty(ConnectionString)) http.ServerURL = ConnectionString;
                return http;
            }
            if (InnerObject is FtpClientConnection ftp)
            {
                if (!string.IsNullOrEmpty(ConnectionString))
                {
                    var target = new FtpClientConnection(ConnectionString);
                    ftp.ServerName = target.ServerName;
                    ftp.ServerPort = target.ServerPort;
                }
                return ftp;
            }
            if (CreationName != null && CreationName.StartsWith("ADO.NET:", StringComparison.OrdinalIgnoreCase))
            {
                var type = Type.GetType(CreationName.Substring(8), true);
                var conn = (DbConnection)Activator.CreateInstance(type);
                conn.ConnectionString = ConnectionString;
                conn.Open();
                return conn;
            }
            if (string.Equals(CreationName, "OLEDB", StringComparison.OrdinalIgnoreCase))
            {
                // OLE DB's provider for ODBC drivers (MSDASQL): the rest of the string is an ODBC one, served by the machine's ODBC
                var odbc = new System.Data.Odbc.OdbcConnectionStringBuilder(ConnectionString);
                if (odbc.TryGetValue("Provider", out var provider) && Convert.ToString(provider).StartsWith("MSDASQL", StringComparison.OrdinalIgnoreCase))
                {
                    odbc.Remove("Provider");
                    var conn = new System.Data.Odbc.OdbcConnection(odbc.ConnectionString);
                    conn.Open();
                    return conn;
                }
            }
            return ConnectionString;
        }

        public void ReleaseConnection(object connection)
        {
            if (InnerObject is ConnectionManagerBase b)
                b.ReleaseConnection(connection);
            else if (connection is IDisposable d)
                d.Dispose();
        }

        public DTSExecResult Validate(IDTSInfoEvents events)
        {
            return InnerObject is ConnectionManagerBase b ? b.Validate(events) : DTSExecResult.Success;
        }
    }

    public sealed class ConnectionEnumerator : IEnumerator<ConnectionManager>
    {
        readonly IEnumerator<ConnectionManager> inner;
        internal ConnectionEnumerator(IEnumerator<ConnectionManager> inner) { this.inner = inner; }
        public ConnectionManager Current { get { return inner.Current; } }
        object IEnumerator.Current { get { return inner.Current; } }
        public bool MoveNext() { return inner.MoveNext(); }
        public void Reset() { inner.Reset(); }
        public void Dispose() { inner.Dispose(); }
    }

    public sealed class Connections : DtsObject, IDTSConnections100, IEnumerable<ConnectionManager>
    {
        readonly List<ConnectionManager> items = new List<ConnectionManager>();

        public int Count { get { return items.Count; } }

        public ConnectionManager this[object index]
        {
            get
            {
                var c = Find(index);
                if (c == null)
                    throw new COMException("The connection \"" + index + "\" is not found.", HResults.DTS_E_CONNECTIONNOTFOUND);
                return c;
            }
        }

        IDTSConnectionManager100 IDTSConnections100.this[object index] { get { return this[index]; } }

        public bool Contains(object index) { return Find(index) != null; }

        ConnectionManager Find(object index)
        {
            if (index is int i)
                return i >= 0 && i < items.Count ? items[i] : null;
            var key = Convert.ToString(index);
            return items.FirstOrDefault(c => string.Equals(c.ID, key, StringComparison.OrdinalIgnoreCase))
                ?? items.FirstOrDefault(c => c.Name == key)
                ?? items.FirstOrDefault(c => string.Equals(c.Name, key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The host's own kinds that have no managed class here: their managers hand out the string.</summary>
        static readonly string[] stockKinds = { "OLEDB", "ADO.NET", "ODBC", "EXCEL", "MULTIFILE", "MULTIFLATFILE", "SMTP", "SMOServer", "MSOLAP100", "CACHE", "WMI", "MSMQ", "SQLMOBILE" };

        /// <summary>The connection manager class of a loaded assembly whose [DtsConnection] names this ConnectionType.</summary>
        static Type FindConnectionType(string connectionType)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                var found = types.FirstOrDefault(t => DeclaresConnectionType(t, connectionType));
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>True when the type's [DtsConnection] names this ConnectionType; a type whose attributes can't be loaded does not.</summary>
        static bool DeclaresConnectionType(Type type, string connectionType)
        {
            try
            {
                return type.GetCustomAttributes(typeof(DtsConnectionAttribute), false).Cast<DtsConnectionAttribute>()
                    .Any(d => string.Equals(d.ConnectionType, connectionType, StringComparison.OrdinalIgnoreCase));
            }
            catch (System.IO.FileNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Adds a connection manager: a stock moniker, the ConnectionType of a [DtsConnection] class of a loaded
        /// assembly, or an assembly-qualified name of a ConnectionManagerBase. Any other name is an error.
        /// </summary>
        public ConnectionManager Add(string clsid)
        {
            object inner = null;
            var type = Application.ResolveType(clsid) ?? FindConnectionType(clsid);
            if (type == null && !new[] { "FILE", "FLATFILE", "HTTP", "FTP" }.Concat(stockKinds).Contains(clsid, StringComparer.OrdinalIgnoreCase)
                && !clsid.StartsWith("ADO.NET:", StringComparison.OrdinalIgnoreCase))
                throw new COMException("The connection type \"" + clsid + "\" is not a stock kind and no loaded connection manager has it as its ConnectionType.", HResults.DTS_E_OBJECTNOTFOUND);
            if (string.Equals(clsid, "FILE", StringComparison.OrdinalIgnoreCase))
                inner = new FileConnection();
            else if (string.Equals(clsid, "FLATFILE", StringComparison.OrdinalIgnoreCase))
                inner = new FlatFileConnection();
            else if (string.Equals(clsid, "HTTP", StringComparison.OrdinalIgnoreCase))
                inner = new HttpClientConnection(string.Empty);
            else if (string.Equals(clsid, "FTP", StringComparison.OrdinalIgnoreCase))
                inner = new FtpClientConnection(string.Empty);
            else if (clsid.StartsWith("ADO.NET:", StringComparison.OrdinalIgnoreCase))
                inner = new AdoNetConnection();
            else if (type != null)
                inner = Activator.CreateInstance(type);
            var cm = new ConnectionManager(clsid, inner) { Name = clsid };
            if (inner is AdoNetConnection ado)
                ado.Owner = cm;
            if (inner is ConnectionManagerBase b)
                b.InitializeConnectionManager(null);
            items.Add(cm);
            return cm;
        }

        IDTSConnectionManager100 IDTSConnections100.Add(string clsid) { return Add(clsid); }

        internal void Add(ConnectionManager cm) { items.Add(cm); }

        public void Remove(object index)
        {
            var c = Find(index);
            if (c != null) items.Remove(c);
        }

        public ConnectionEnumerator GetEnumerator() { return new ConnectionEnumerator(items.GetEnumerator()); }
        IEnumerator<ConnectionManager> IEnumerable<ConnectionManager>.GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }
}
