/*
 * Holds the settings for one Dynamics AX Business Connector session, converts them to and from a
 * semicolon-separated connection string, and opens the session lazily through Connect. Connect
 * loads the connector assembly, builds an Axapta wrapper and logs on. Dispose ends the session,
 * and Close does so only when RetainSameConnection is false. Table metadata is read through the
 * session's Dictionary, SysDictTable and DictField objects. The table list is cached in m_tables
 * until Dispose, while field lists are fetched on each call, walking up parent tables first.
 * GetTables, GetTableFields and GetTableId all require an open session.
 */
using System;
using System.Collections;
using System.Net;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;


namespace WelreRio.Dynamics.AX
{
    internal class Connection : IDisposable, IConnection
    {
        public class Consts
        {
            /// <summary>
            /// Names of the connector classes that CreateAxaptaObject builds when reading table and
            /// field metadata.
            /// </summary>
            public const string Dictionary = "Dictionary";
            public const string SysDictTable = "SysDictTable";
            public const string DictField = "DictField";
            /// <summary>
            /// The default connector assembly name. While ConnectorAssembly still equals it, the
            /// assembly is loaded by partial name.
            /// </summary>
            public const string ConnectorAssembly = "Microsoft.Dynamics.BusinessConnectorNet, PublicKeyToken=31bf3856ad364e35";
        }

        /// <summary>
        /// One cached table entry: its id, its name (the key in m_tables) and the rights value that
        /// GetTables filters on.
        /// </summary>
        private class TableCache
        {
            public int Id;
            public string Name;
            public int Rights;
        }

        /// <summary>
        /// Internal so that AxConnectionManager can copy it. The ConnectionString getter rewrites
        /// it with the ProxyPassword part added, and the setter stores the raw string before
        /// parsing it.
        /// </summary>
        internal string m_connectionString = string.Empty;
        private string m_serverUser = string.Empty;
        private string m_serverDomain = string.Empty;
        private bool m_retainSameConnection = true;
        private string m_connectorAssembly = Consts.ConnectorAssembly;
        private string m_proxyUser = string.Empty;
        private string m_proxyPwd = string.Empty;
        private string m_proxyDomain = string.Empty;
        private string m_company = string.Empty;
        private string m_language = string.Empty;
        private string m_objectServer = string.Empty;
        private string m_configuration = string.Empty;

        /// <summary>
        /// The open session, or null when not connected. IsConnected tests only this field.
        /// </summary>
        private Axapta m_connector;
        /// <summary>
        /// Table cache, built on first use by _GetTables and dropped along with the session in
        /// Dispose.
        /// </summary>
        private Hashtable m_tables;

        public Connection()
        {
        }

        /// <summary>
        /// Disposing always ends the session, whatever the value of RetainSameConnection.
        /// </summary>
        public void Dispose()
        {
            // Dispose and Connect take the same lock, so a session is never opened and torn down
            // at the same time.
            lock (this)
            {
                if (IsConnected())
                {
                    m_connector.Dispose();
                    m_connector = null;
                    m_tables = null;
                }
            }
        }

        public object Connect()
        {
            object ret;

            lock (this)
            {
                // A live session is reused, so only the first call after construction or Dispose
                // logs on.
                if (!IsConnected())
                {
                    m_connector = _Connect();
                }
                // Returns the raw connector session object, not the Axapta wrapper.
                ret = m_connector.Wrapped;
            }

            return ret;
        }

        public void Close()
        {
            // With RetainSameConnection true, the session outlives Close and is ended only by
            // Dispose.
            if (!RetainSameConnection)
            {
                Dispose();
            }
        }

        public bool IsConnected()
        {
            return m_connector != null;
        }

        public string[] GetTables(int accessType)
        {
            ArrayList list = new ArrayList();

            if (!IsConnected())
            {
                throw new Exception(Res.Connections.ErrNotConnected);
            }

            // The first call reads every table and its rights from the server, and later calls use
            // the cache.
            Hashtable tname_tbl = _GetTables();

            foreach (DictionaryEntry de in tname_tbl)
            {
                TableCache tbl = (TableCache)de.Value;

                // Keeps tables whose rights value is at least accessType. For example, accessType
                // 2 keeps tables with rights 2 or 3 and drops those with 1.
                if (tbl.Rights >= accessType)
                {
                    list.Add(tbl.Name);
                }
            }

            return (string[])list.ToArray(typeof(string));
        }

        public ITableField[] GetTableFields(string name)
        {
            Hashtable result = new Hashtable();

            if (!IsConnected())
            {
                throw new Exception(Res.Connections.ErrNotConnected);
            }
            // _GetTable returns null for a name missing from the cache. Fields are collected into
            // a hashtable keyed by field name, so the returned array has no set order.
            _GetTableFields(_GetTable(name).Id, result);

            return (ITableField[])(new ArrayList(result.Values).ToArray(typeof(ITableField)));
        }

        public int GetTableId(string name)
        {
            if (!IsConnected())
            {
                throw new Exception(Res.Connections.ErrNotConnected);
            }

            return _GetTable(name).Id;
        }

        public string ServerUser
        {
            get
            {
                return m_serverUser;
            }
            set
            {
                m_serverUser = value;
            }
        }

        public string ServerDomain
        {
            get
            {
                return m_serverDomain;
            }
            set
            {
                m_serverDomain = value;
            }
        }

        public bool RetainSameConnection
        {
            get
            {
                return m_retainSameConnection;
            }
            set
            {
                m_retainSameConnection = value;
                // Close runs on every assignment, so turning the property off while a session is
                // open ends that session at once.
                Close();
            }
        }

        public string ConnectorAssembly
        {
            get
            {
                return m_connectorAssembly;
            }
            set
            {
                m_connectorAssembly = value;
                // A null or empty value falls back to the default assembly name, so the property
                // never holds an empty name.
                if (string.IsNullOrEmpty(m_connectorAssembly))
                {
                    m_connectorAssembly = Consts.ConnectorAssembly;
                }
            }
        }

        public string ProxyUser
        {
            get
            {
                return m_proxyUser;
            }
            set
            {
                m_proxyUser = value;
            }
        }

        public string ProxyPassword
        {
            get
            {
                return m_proxyPwd;
            }
            set
            {
                m_proxyPwd = value;
            }
        }

        public string ProxyDomain
        {
            get
            {
                return m_proxyDomain;
            }
            set
            {
                m_proxyDomain = value;
            }
        }

        public string Company
        {
            get
            {
                return m_company;
            }
            set
            {
                m_company = value;
            }
        }

        public string Language
        {
            get
            {
                return m_language;
            }
            set
            {
                m_language = value;
            }
        }

        public string ObjectServer
        {
            get
            {
                return m_objectServer;
            }
            set
            {
                m_objectServer = value;
            }
        }

        public string Configuration
        {
            get
            {
                return m_configuration;
            }
            set
            {
                m_configuration = value;
            }
        }

        public string ConnectionString
        {
            get
            {
                // The returned string leaves out ProxyPassword, and booleans appear as True or
                // False. Only m_connectionString, rebuilt here as a side effect, carries the
                // password.
                string cs = "ServerUser=" + ServerUser + ";" + "ServerDomain=" + ServerDomain + ";"
                    + "Company=" + Company + ";" + "Language=" + Language + ";" + "ObjectServer=" + ObjectServer + ";"
                    + "Configuration=" + Configuration + ";" + "RetainSameConnection=" + RetainSameConnection + ";"
                    + "ConnectorAssembly=" + ConnectorAssembly + ";" + "ProxyUser=" + ProxyUser + ";"
                    + "ProxyDomain=" + ProxyDomain + ";";
                // Reading this getter is what refreshes m_connectionString with the password, and
                // AxConnectionManager.AcquireConnection relies on that.
                m_connectionString = cs + "ProxyPassword=" + ProxyPassword + ";";
                return cs;
            }
            set
            {
                // A null value is stored as an empty string.
                m_connectionString = value;
                if (m_connectionString == null)
                    m_connectionString = string.Empty;
                // Every argument is the keep-current value for _Construct's else branch. A
                // non-empty string is therefore parsed key by key, while an empty one leaves all
                // properties unchanged.
                _Construct(
                    string.Empty,
                    string.Empty,
                    true,
                    Consts.ConnectorAssembly,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty);
            }
        }

        /// <summary>
        /// Applies settings either by parsing m_connectionString or, when it is empty, from the
        /// arguments. In the parsing branch each key is looked up with Utils.GetParameter, with the
        /// current property value handed over as the fallback. In the argument branch an empty
        /// string keeps the current value, and a connectorAssembly equal to the default keeps the
        /// current one. Assignments go through the property setters, so RetainSameConnection may
        /// call Close and ConnectorAssembly replaces an empty name with the default.
        /// </summary>
        private void _Construct(
            string serverUser,
            string serverDomain,
            bool retainSameConnection,
            string connectorAssembly,
            string proxyUser,
            string proxyPwd,
            string proxyDomain,
            string company,
            string language,
            string objectServer,
            string configuration
        )
        {
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                ServerUser = Utils.GetParameter(m_connectionString, "ServerUser", this.ServerUser);
                ServerDomain = Utils.GetParameter(m_connectionString, "ServerDomain", this.ServerDomain);
                Company = Utils.GetParameter(m_connectionString, "Company", this.Company);
                Language = Utils.GetParameter(m_connectionString, "Language", this.Language);
                ObjectServer = Utils.GetParameter(m_connectionString, "ObjectServer", this.ObjectServer);
                Configuration = Utils.GetParameter(m_connectionString, "Configuration", this.Configuration);

                // The current boolean goes in as object, and the result is converted with
                // Convert.ToBoolean, which accepts text such as "True" or "false".
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", (object)this.RetainSameConnection));
                ConnectorAssembly = Utils.GetParameter(m_connectionString, "ConnectorAssembly", this.ConnectorAssembly);
                ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", this.ProxyUser);
                ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", this.ProxyPassword);
                ProxyDomain = Utils.GetParameter(m_connectionString, "ProxyDomain", this.ProxyDomain);
            }
            else
            {
                ServerUser = string.IsNullOrEmpty(serverUser) ? this.ServerUser : serverUser;
                ServerDomain = string.IsNullOrEmpty(serverDomain) ? this.ServerDomain : serverDomain;
                Company = string.IsNullOrEmpty(company) ? this.Company : company;
                Language = string.IsNullOrEmpty(language) ? this.Language : language;
                ObjectServer = string.IsNullOrEmpty(objectServer) ? this.ObjectServer : objectServer;
                Configuration = string.IsNullOrEmpty(configuration) ? this.Configuration : configuration;

                // Example: true leaves RetainSameConnection as it was, and false sets it to false.
                RetainSameConnection = retainSameConnection ? this.RetainSameConnection : retainSameConnection;
                ConnectorAssembly = connectorAssembly == Consts.ConnectorAssembly ? this.ConnectorAssembly : connectorAssembly;
                ProxyUser = string.IsNullOrEmpty(proxyUser) ? this.ProxyUser : proxyUser;
                ProxyPassword = string.IsNullOrEmpty(proxyPwd) ? this.ProxyPassword : proxyPwd;
                ProxyDomain = string.IsNullOrEmpty(proxyDomain) ? this.ProxyDomain : proxyDomain;
            }
        }

        private bool _Validate(ref string message)
        {
            bool ret = false;

            ret = true;

            return ret;
        }

        /// <summary>
        /// Tables are numbered from 1 to tableCnt inclusive. tableCnt2Id maps each position to a
        /// table id, tableName gives its name, and a SysDictTable built for that id supplies the
        /// rights. Each SysDictTable is disposed right after use. A later table with the same name
        /// overwrites the earlier entry.
        /// </summary>
        private Hashtable _GetTables()
        {
            if (m_tables != null)
            {
                return m_tables;
            }

            Hashtable result = Utils.CreateCaseInsensitiveHashtable(true);
            using (AxaptaObject dictionary = m_connector.CreateAxaptaObject(Consts.Dictionary))
            {
                int cntTables = (int)dictionary.Call("tableCnt");
                for (int i = 1; i <= cntTables; i++)
                {
                    TableCache t = new TableCache();
                    t.Id = (int)dictionary.Call("tableCnt2Id", i);
                    t.Name = (string)dictionary.Call("tableName", t.Id);
                    using (AxaptaObject axTable = m_connector.CreateAxaptaObject(Consts.SysDictTable, t.Id))
                    {
                        t.Rights = (int)axTable.Call("rights");
                    }
                    result[t.Name] = t;
                }
            }
            m_tables = result;

            return m_tables;
        }

        /// <summary>
        /// Maps an AX field base type number to the SSIS data type and size settings. Every output
        /// starts at DT_WSTR with zeros. Listed types return with Length 0, so type 2, for example,
        /// gives DT_R8. Any unlisted type, such as 0, stays DT_WSTR and takes Length from the
        /// field's string length. Precision, Scale and CodePage stay 0 in every case.
        /// </summary>
        internal static void GetDtsTypeFromField(
            ITableField field,
            out DataType DtsType,
            out int Length,
            out int Precision,
            out int Scale,
            out int CodePage)
        {
            DtsType = DataType.DT_WSTR;
            Length = 0;
            Precision = 0;
            Scale = 0;
            CodePage = 0;

            switch (field.FieldType)
            {
                case 1:
                case 4:
                    DtsType = DataType.DT_I4;
                    return;
                case 2:
                    DtsType = DataType.DT_R8;
                    return;
                case 3:
                    DtsType = DataType.DT_DBDATE;
                    return;
                case 6:
                    DtsType = DataType.DT_DBTIMESTAMP;
                    return;
                case 13:
                    DtsType = DataType.DT_IMAGE;
                    return;
                case 15:
                    DtsType = DataType.DT_GUID;
                    return;
                case 16:
                    DtsType = DataType.DT_I8;
                    return;
                case 17:
                    DtsType = DataType.DT_DBTIME;
                    return;
                default:
                    Length = field.Length;
                    return;
            }
        }

        /// <summary>
        /// Opens a new session from the current settings and logs on. If the logon fails, the
        /// half-built wrapper is disposed before the exception is rethrown.
        /// </summary>
        private Axapta _Connect()
        {
            Axapta ret = null;
            string message = string.Empty;

            if (!_Validate(ref message))
            {
                throw new Exception(message);
            }

            ret = new Axapta(_GetConnectorAssembly());
            try
            {
                NetworkCredential proxyCredentials = null;
                // Proxy credentials are sent only when ProxyUser is set; otherwise null is passed
                // to LogonAs.
                if (!string.IsNullOrEmpty(ProxyUser))
                {
                    proxyCredentials = new NetworkCredential(ProxyUser, ProxyPassword, ProxyDomain);
                }

                ret.LogonAs(ServerUser, ServerDomain, proxyCredentials, Company, Language, ObjectServer, Configuration);
            }
            catch
            {
                ret.Dispose();
                throw;
            }

            return ret;
        }

        private Assembly _GetConnectorAssembly()
        {
            Assembly ret = null;

            // if connector assembly is public key token && name only
            if (ConnectorAssembly == Consts.ConnectorAssembly)
            {
                // LoadWithPartialName resolves the default name without a version and returns null
                // when nothing matches. Assembly.Load, used for any other value, expects a full
                // name and throws instead.
                ret = Assembly.LoadWithPartialName(ConnectorAssembly);
            }
            else
            {
                ret = Assembly.Load(ConnectorAssembly);
            }
            if (ret == null)
                throw new Exception("Failed to load Microsoft.Dynamics.BusinessConnectorNet.");

            return ret;
        }

        /// <summary>
        /// Collects fields into result, recursing into the parent table first so that its fields
        /// are entered before the table's own. A name already present is skipped, so when a table
        /// and its parent share a field name, the parent's entry wins. The field loop runs from 1
        /// to fieldCnt inclusive, and each DictField object is disposed after TableFieldLegacy has
        /// copied its values.
        /// </summary>
        private void _GetTableFields(int tableId, Hashtable result)
        {
            using (AxaptaObject axTable = m_connector.CreateAxaptaObject(Consts.SysDictTable, tableId))
            {
                int extendsId = _GetParentTable(tableId);
                if (extendsId != 0)
                {
                    _GetTableFields(extendsId, result);
                }

                int cntFields = (int)axTable.Call("fieldCnt");
                for (int i = 1; i <= cntFields; i++)
                {
                    int fieldID = (int)axTable.Call("fieldCnt2ID", i);
                    using (AxaptaObject axField = m_connector.CreateAxaptaObject(Consts.DictField, tableId, fieldID))
                    {
                        string fieldName = (string)axField.Call("name");
                        if (result.Contains(fieldName))
                        {
                            continue;
                        }
                        TableField t = new TableFieldLegacy(axField);
                        result[fieldName] = t;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the table's parent id, or 0 when the extends call fails. A result of 0 ends the
        /// recursion in _GetTableFields.
        /// </summary>
        private int _GetParentTable(int tableId)
        {
            int ret = 0;

            using (AxaptaObject axTable = m_connector.CreateAxaptaObject(Consts.SysDictTable, tableId))
            {
                try
                {
                    ret = (int)axTable.Call("extends");
                }
                catch
                {
                }
            }

            return ret;
        }

        private TableCache _GetTable(string name)
        {
            return (TableCache)_GetTables()[name];
        }
    }
}
