/*
 * Manages a connection to an SData web service. The settings live in properties that round-trip
 * through a parameter string. Connect validates them, builds the service URL and optional proxy,
 * creates an SDataServiceEx and reads the resource schema. GetEntityList and
 * GetCompositeEntityList then answer from that schema, and GetEntity hands out cached Entity
 * objects bound to the live service. Connect has to come first, because the entity calls rely on
 * m_pService and m_pSchema, which only connect fills, and each new connection clears the entity
 * cache.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using Sage.SData.Client;
using Sage.SData.Client.Core;
using Sage.SData.Client.Metadata;
using Sage.SData.Client.Framework;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Sage
{
    internal sealed class Connection : BaseConnection, IConnection
    {
        /// <summary>
        /// Port for ProxyHost; 0 equals Consts.DefaultProxyPort, which setProperties treats as "not
        /// given".
        /// </summary>
        private int m_proxyPort = 0;
        /// <summary>
        /// Null until Connect succeeds; IsConnected and checkConnected test only this reference.
        /// </summary>
        private SDataServiceEx m_pService = null;
        /// <summary>
        /// Resource schema read by connect for each new service; the entity list methods and each
        /// Entity made by GetEntity use it.
        /// </summary>
        private SDataSchema m_pSchema = null;

        /// <summary>
        /// Parameter string parsed by setProperties; the ConnectionString getter overwrites it with
        /// a version that also holds both passwords.
        /// </summary>
        internal string m_connectionString = String.Empty;
        private string m_strServerHost = String.Empty;
        private string m_strApplicationName = String.Empty;
        private string m_strContractName = String.Empty;
        private string m_strDataSet = Consts.DefaultDataSet;
        private string m_strServerUser = String.Empty;
        private string m_strServerPassword = String.Empty;
        private int m_nServerTimeout = Consts.DefaultServerTimeout;
        private string m_strVirtDirectory = Consts.DefaultVirtDirectory;
        private string m_strProxyHost = String.Empty;
        private string m_strProxyUser = String.Empty;
        private string m_strProxyPassword = String.Empty;

        /// <summary>
        /// Entity cache keyed by lower-cased name, so "Customer" and "customer" share one Entity.
        /// </summary>
        private Hashtable m_htEntities = new Hashtable();

        /// <summary>
        /// Cast from the UInt32 argument of GetEntityList: 0 is Read, 1 Update, 2 Delete; any other
        /// number throws there.
        /// </summary>
        internal enum OperationTypes
        {
            Read,
            Update,
            Delete
        }

        public Connection()
        { }

        #region IConnection interface
        
		public override object Connect()
        {
            // The lock makes check-then-connect one step for concurrent Connect calls, so two
            // callers cannot each build a service; no other member here takes it.
            lock (this)
            {
                if (!IsConnected())
                {
                    // If connect throws (missing host or application, or a failed schema read),
                    // m_pService stays null and the cache is left as it was.
                    m_pService = connect();
                    // Cached entities were built with the previous service, so they are dropped
                    // once a new one exists.
                    m_htEntities.Clear();
                }

                // When already connected, the existing service comes back without contacting the
                // server.
                return m_pService;
            }
        }
        
		/// <summary>
		/// Only the service reference is cleared, so IsConnected turns false. The loaded schema and
		/// cached entities stay in place until the next Connect, which drops the entities.
		/// </summary>
		public override void Dispose()
        {
            m_pService = null;
        }

        public string[] GetEntityList(UInt32 operation)
        {
            checkConnected();

            ArrayList names = new ArrayList();

            // Entity must be supported only for requested operation.
            foreach (SDataSchemaResourceType rt in m_pSchema.ResourceTypes)
            {
                string name = rt.ElementName;
                bool add = false;

                switch ((OperationTypes)operation)
                {
                    case OperationTypes.Read:
                        add = rt.CanGet;
                        break;

                    case OperationTypes.Update:
                        // A type counts for Update when it allows either POST or PUT.
                        add = rt.CanPost || rt.CanPut;
                        break;

                    case OperationTypes.Delete:
                        add = rt.CanDelete;
                        break;

                    default:
                        throw new Exception("Unknown operation.");
                }
                if (add)
                    names.Add(name);
            }
            // Names keep schema order; unlike GetCompositeEntityList the result is not sorted.
            return (string[])names.ToArray(typeof(string));
        }

        /// <summary>
        /// Returns the name plus "name.Child" for each collection relationship whose target is a
        /// complex type; e.g. Order with a Lines collection gives Order and Order.Lines. It reads
        /// m_pSchema without checkConnected, so a schema must already be loaded and name must be a
        /// resource type in it.
        /// </summary>
        public string[] GetCompositeEntityList(string name)
        {
            ArrayList names = new ArrayList();
            names.Add(name);

            SDataSchemaResourceType rt = this.m_pSchema.ResourceTypes[name];
            // The trailing separator in the prefix lets CompositeDepth measure nesting; the
            // qualified name is the key for the complex type lookup.
            this.getCompositeEntityListRecursive(name + ".", rt.QualifiedName.Name, names);

            // ArrayList.Sort compares strings with the current culture's default comparer.
            names.Sort();
            return (string[])names.ToArray(typeof(string));
        }

        public IEntity GetEntity(string name)
        {
            checkConnected();

            // Lower-casing folds case for the lookup; a new Entity keeps the casing of the first
            // request as its Name.
            string id = name.ToLower();
            if (!m_htEntities.Contains(id))
            {
                Entity entity = new Entity(m_pService);
                entity.Schema = m_pSchema;
                entity.Name = name;
                m_htEntities[id] = entity;
            }
            return (IEntity)m_htEntities[id];
        }
		
		public bool IsConnected()
        {
            return (m_pService != null);
        }
		
		#endregion (IConnection interface
		
        #region Properties

		public string ServerHost
		{
			get { return m_strServerHost; }
			set { m_strServerHost = value; }
		}

		public string ApplicationName
		{
			get { return m_strApplicationName; }
			set { m_strApplicationName = value; }
		}

		public string ContractName
		{
			get { return m_strContractName; }
			set { m_strContractName = value; }
		}

		public string DataSet
		{
			get { return m_strDataSet; }
			set { m_strDataSet = value; }
		}

		public string ServerUser
		{
			get { return m_strServerUser; }
			set { m_strServerUser = value; }
		}

		public string ServerPassword
		{
			get { return m_strServerPassword; }
			set { m_strServerPassword = value; }
		}

		public int ServerTimeout
		{
			get { return m_nServerTimeout; }
			set { m_nServerTimeout = value; }
		}

		public string VirtualDirectory
		{
			get { return m_strVirtDirectory; }
			set { m_strVirtDirectory = value; }
		}

		public string ProxyHost
		{
			get { return m_strProxyHost; }
			set { m_strProxyHost = value; }
		}

		public int ProxyPort
		{
			get { return m_proxyPort; }
			set { m_proxyPort = value; }
		}

		public string ProxyUser
		{
			get { return m_strProxyUser; }
			set { m_strProxyUser = value; }
		}

		public string ProxyPassword
		{
			get { return m_strProxyPassword; }
			set { m_strProxyPassword = value; }
		}

		public string ConnectionString
        {
            get
            {
                string s;
                // Each read rebuilds the string from the current properties, starting from an
                // empty string.
                s = Utils.SetParameter(String.Empty, WelreRio.Sage.Consts.ParamNameServerHost, ServerHost);
                s = Utils.SetParameter(s, WelreRio.Sage.Consts.ParamNameAppName, ApplicationName);
                s = Utils.SetParameter(s, WelreRio.Sage.Consts.ParamNameContractName, ContractName);
                s = Utils.SetParameter(s, WelreRio.Sage.Consts.ParamNameDataset, DataSet);
                s = Utils.SetParameter(s, WelreRio.Sage.Consts.ParamNameServerUser, ServerUser);
                s = Utils.SetParameter(s, WelreRio.Sage.Consts.ParamNameServerTimeout, ServerTimeout);

                s = Utils.SetParameter(s, WelreRio.Sage.Consts.ParamNameRetainCaching, RetainSameConnection);
                s = Utils.SetParameter(s, WelreRio.Sage.Consts.ParamNameVirtDirectory, VirtualDirectory);
                s = Utils.SetParameter(s, WelreRio.Sage.Consts.ParamNameProxyHost, ProxyHost);
                s = Utils.SetParameter(s, WelreRio.Sage.Consts.ParamNameProxyPort, ProxyPort);
                s = Utils.SetParameter(s, WelreRio.Sage.Consts.ParamNameProxyUser, ProxyUser);

                // Passwords are kept internally but not exposed.
                string result = s;

                // Passwords go only into the copy kept in m_connectionString, so a later parse in
                // setProperties still finds them while the returned value leaves them out.
                s = Utils.SetParameter(s, WelreRio.Sage.Consts.ParamNameServerPassword, ServerPassword);
                s = Utils.SetParameter(s, WelreRio.Sage.Consts.ParamNameProxyPassword, ProxyPassword);

                // Reading this property has a side effect: it replaces the stored string.
                m_connectionString = s;

                return result;
            }
            set
            {
                // Null is stored as empty. setProperties then gets every argument at its "not
                // given" value, so a non-empty string is parsed with the current properties as
                // fallbacks and an empty string leaves every property unchanged.
                m_connectionString = value;

                if (m_connectionString == null)
                    m_connectionString = String.Empty;

                // Defaults
                setProperties(String.Empty, String.Empty, String.Empty,
                              Consts.DefaultServerTimeout,
                              Consts.DefaultVirtDirectory,
                              String.Empty, String.Empty, Consts.DefaultDataSet,
                              true,
                              String.Empty,
                              Consts.DefaultProxyPort, String.Empty, String.Empty
                            );
            }
        }

        #endregion (Properties)
		
        #region Connection management

        // All specified simultaneously overrides any values from connection string.
        private void setProperties(string serverHost,
                                   string serverUser, string serverPassword, 
                                   int serverTimeout, 
                                   string virtDirectory,
                                   string applicationName, string contractName, string dataSet,
                                   bool retainCaching,
                                   string proxyHost,
                                   int proxyPort, string proxyUser, string proxyPassword)
        {
            // A non-empty string wins and the arguments are ignored; a parameter missing from the
            // string falls back to the property's current value.
            if (!String.IsNullOrEmpty(m_connectionString))
            {
                ServerHost = Utils.GetParameter(m_connectionString, WelreRio.Sage.Consts.ParamNameServerHost, ServerHost);
                ApplicationName = Utils.GetParameter(m_connectionString, WelreRio.Sage.Consts.ParamNameAppName, ApplicationName);
                ContractName = Utils.GetParameter(m_connectionString, WelreRio.Sage.Consts.ParamNameContractName, ContractName);
                DataSet = Utils.GetParameter(m_connectionString, WelreRio.Sage.Consts.ParamNameDataset, DataSet);
                ServerUser = Utils.GetParameter(m_connectionString, WelreRio.Sage.Consts.ParamNameServerUser, ServerUser);
                // Timeout and proxy port go through Convert.ToInt32 and RetainSameConnection
                // through Convert.ToBoolean, so a stored value they cannot parse throws.
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, WelreRio.Sage.Consts.ParamNameServerTimeout, ServerTimeout));

                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, WelreRio.Sage.Consts.ParamNameRetainCaching, RetainSameConnection));
                VirtualDirectory = Utils.GetParameter(m_connectionString, WelreRio.Sage.Consts.ParamNameVirtDirectory, VirtualDirectory);
                ProxyHost = Utils.GetParameter(m_connectionString, WelreRio.Sage.Consts.ParamNameProxyHost, ProxyHost);
                ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, WelreRio.Sage.Consts.ParamNameProxyPort, ProxyPort));
                ProxyUser = Utils.GetParameter(m_connectionString, WelreRio.Sage.Consts.ParamNameProxyUser, ProxyUser);

                ServerPassword = Utils.GetParameter(m_connectionString, WelreRio.Sage.Consts.ParamNameServerPassword, ServerPassword);
                ProxyPassword = Utils.GetParameter(m_connectionString, WelreRio.Sage.Consts.ParamNameProxyPassword, ProxyPassword);
            }
            else
            {
                // Without a string, an argument replaces its property only when it differs from
                // its "not given" value: empty for strings, the Consts default for dataset,
                // timeout, directory and port. E.g. serverTimeout 100 keeps the current timeout,
                // while 30 sets it.
                ServerHost = String.IsNullOrEmpty(serverHost) ? ServerHost : serverHost;
                ApplicationName = String.IsNullOrEmpty(applicationName) ? ApplicationName : applicationName;
                ContractName = String.IsNullOrEmpty(contractName) ? ContractName : contractName;
                DataSet = (dataSet == Consts.DefaultDataSet) ? DataSet : dataSet;
                ServerUser = String.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;

                ServerPassword = String.IsNullOrEmpty(serverPassword) ? ServerPassword : serverPassword;
                ServerTimeout = (serverTimeout == Consts.DefaultServerTimeout) ? ServerTimeout : serverTimeout;

                // true keeps the current value and false forces false, so this path can clear
                // RetainSameConnection but never set it.
                RetainSameConnection = retainCaching ? RetainSameConnection : retainCaching;
                VirtualDirectory = (virtDirectory == Consts.DefaultVirtDirectory) ? VirtualDirectory : virtDirectory;
                ProxyHost = String.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
                ProxyPort = (proxyPort == Consts.DefaultProxyPort) ? ProxyPort : proxyPort;
                ProxyUser = String.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;

                ProxyPassword = String.IsNullOrEmpty(proxyPassword) ? ProxyPassword : proxyPassword;
            }
        }

        /// <summary>
        /// Host is checked before application, so with both empty the message names the host.
        /// </summary>
        private bool canConnect(out string errMessage)
        {
            bool can = false;

            if (String.IsNullOrEmpty(ServerHost))
                errMessage = Res.Connections.InvalidServerHost;
            else if (String.IsNullOrEmpty(ApplicationName))
                errMessage = Res.Connections.InvalidApplication;
            else
            {
                can = true;
                errMessage = String.Empty;
            }

            return can;
        }

        private string getFinalUrl(string serverHost)
        {
            string url = serverHost;

            if (!url.StartsWith("http://"))
                url = "http://" + url;

            // The base path comes from VirtualDirectory and ApplicationName. A contract segment
            // follows only when ContractName is set, and a dataset segment only after a contract;
            // the default dataset "-" is non-empty, so it is appended too.
            url += String.Format(WelreRio.Sage.Consts.ApiUrlTmpl, VirtualDirectory, ApplicationName);
            
            if (!String.IsNullOrEmpty(ContractName))
            {
                url += String.Format(WelreRio.Sage.Consts.ApiSubUrlTmpl, ContractName);
                
                if (!String.IsNullOrEmpty(DataSet))
                    url += String.Format(WelreRio.Sage.Consts.ApiSubUrlTmpl, DataSet);
            }

            return url;
        }

        private void getCompositeEntityListRecursive(string namePrefix, string typeName, ArrayList names)
        {
            // A missing complex type throws ObjectNotFound with the type name.
            SDataSchemaComplexType ct = this.m_pSchema.ComplexTypes[typeName];
            if (ct == null)
                throw new Exception(String.Format(Res.Common.ObjectNotFound_1P, typeName));

            foreach (SDataSchemaProperty p in ct.Properties)
            {
                SDataSchemaRelationshipProperty rp = p as SDataSchemaRelationshipProperty;

                if (rp != null)
                {
                    // Only collections are followed, and only while the prefix holds at most one
                    // separator. "Order." (depth 1) adds "Order.Lines", but the call with
                    // "Order.Lines." (depth 2) adds nothing, so a plain name gets one level of
                    // children.
                    if (rp.IsCollection && CompositeDepth(namePrefix) <= 1)
                    {
                        if (this.m_pSchema.ComplexTypes[rp.Type.QualifiedName.Name] != null) // only a complex type
                        {
                            string newName = namePrefix + rp.Name;
                            names.Add(newName);

                            // recursive call
                            getCompositeEntityListRecursive(newName + ".", rp.Type.QualifiedName.Name, names);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Guard for members that need the live service and schema; it throws the not-connected
        /// message.
        /// </summary>
        private void checkConnected()
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);
        }

        private SDataServiceEx connect()
        {
            SDataServiceEx service = null;
            string message = String.Empty;

            if (canConnect(out message))
            {
                service = new SDataServiceEx(getFinalUrl(ServerHost), ServerUser, ServerPassword);
                service.UserAgent = WelreRio.Sage.Consts.UserAgent;
                // ServerTimeout is in seconds, so the default 100 becomes 100000.
                service.Timeout = ServerTimeout * 1000; // msec

                #region Proxy settings

                // A proxy is set only when ProxyHost is given; without a ProxyUser it uses the
                // default credentials, otherwise ProxyUser with ProxyPassword.
                if (!String.IsNullOrEmpty(ProxyHost))
                {
                    System.Net.WebProxy proxy = new System.Net.WebProxy(ProxyHost, ProxyPort);

                    if (String.IsNullOrEmpty(ProxyUser))
                        proxy.UseDefaultCredentials = true;
                    else
                        proxy.Credentials = new System.Net.NetworkCredential(ProxyUser, ProxyPassword);

                    service.Proxy = proxy;
                }

                // Retrieve schema.
                SDataResourceSchemaRequest request = new SDataResourceSchemaRequest(service);
                // A failed read throws out of connect before Connect stores the service, and
                // m_pSchema is replaced only when the read returns.
                m_pSchema = (SDataSchema)request.Read();

                #endregion
            }
            else
                throw new Exception(message);

            return service;
        }

        #endregion

        #region Private classes and methods

        /// <summary>
        /// Service subclass whose ExecuteRequest builds each SDataRequest from the service's
        /// credentials, timeout, cookies and user agent, adding Proxy when one is set.
        /// </summary>
        public sealed class SDataServiceEx : SDataService
        {
            private System.Net.IWebProxy m_proxy;

            public SDataServiceEx(string url, string userName, string password) :
                base(url, userName, password)
            { }

            protected override ISDataResponse ExecuteRequest(string resourceKind, RequestOperation method, params MediaType[] accepts)
            {
                SDataRequest request = new SDataRequest(resourceKind, new[] { method });
                request.Accept = accepts;
                request.UserName = UserName;
                request.Password = Password;
                request.Timeout = Timeout;
                request.Cookies = Cookies;
                request.UserAgent = UserAgent;
                // A null proxy leaves the request's own proxy setting as it is.
                if (m_proxy != null)
                    request.Proxy = m_proxy;

                return request.GetResponse();
            }

            public System.Net.IWebProxy Proxy
            {
                get { return m_proxy; }
                set { m_proxy = value; }
            }
        }

        #endregion

        #region Misc methods

        /// <summary>
        /// Counts separators in a name. Regex.Escape is needed because an unescaped "." would match
        /// every character; e.g. "Order.Lines." gives 2.
        /// </summary>
        internal static int CompositeDepth(string name)
        {
            return Regex.Matches(name, Regex.Escape(Consts.PropertySep)).Count;
        }

        #endregion

	    /// <summary>
	    /// Inside Connection, an unqualified Consts binds to this nested class, while ApiUrlTmpl
	    /// and the parameter names come from WelreRio.Sage.Consts.
	    /// </summary>
	    public static class Consts
	    {
		    // SData URI settings
		    public const int DefaultServerTimeout = 100; // sec
		    public const int DefaultProxyPort = 0; // zero if none
		    public const string DefaultVirtDirectory = "sdata";
		    /// <summary>
		    /// setProperties reads "-" as "no dataset given", while getFinalUrl appends it like any
		    /// other non-empty dataset.
		    /// </summary>
		    public const string DefaultDataSet = "-";

		    public const int DefaultStringColumnLen = 500;

		    // SData related
		    public const string KeyProperty = "Key";

		    // Misc
		    public const string PropertySep = ".";
		    public const string ParamSep = ";";
	    }
    }
}
