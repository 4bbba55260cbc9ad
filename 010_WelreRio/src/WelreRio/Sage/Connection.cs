/*
 * Holds the settings for reaching an SData server, turns them into a service URL, and on Connect
 * creates an SDataServiceEx and reads the server's resource schema into m_schema. The settings can
 * be set one at a time through the properties or all at once through ConnectionString, whose
 * setter parses the string back into those properties. GetEntityList and GetCompositeEntityList
 * answer from the stored schema, and GetEntity hands out Entity objects bound to the current
 * service, cached by lower-cased name. Connect must run before the entity methods, and Close and
 * Dispose drop the service only when RetainSameConnection is false.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

using Sage.SData.Client.Core;
using Sage.SData.Client.Framework;
using Sage.SData.Client.Atom;
using Sage.SData.Client.Extensions;
using Sage.SData.Client.Metadata;

using System.Net;

namespace WelreRio.Sage
{
    /// <summary>
    /// Connect and Close serialize on a lock of the instance itself; the property setters and the
    /// entity cache take no lock.
    /// </summary>
    internal class Connection : IDisposable, IConnection
    {
        #region Constants

        #region Public
        
        /// <summary>
        /// Enumerates the special constants used by the implementation.
        /// </summary>
        public class Consts
        {
            // Connection
            public const int DefaultServerTimeout = 100;
            /// <summary>
            /// Zero also serves as the "not given" marker in _Construct, where a proxyPort argument
            /// equal to it leaves ProxyPort unchanged.
            /// </summary>
            public const int DefaultProxyPort = 0;
            public const string DefaultVirtDirectory = "sdata";
            /// <summary>
            /// Also serves as the "not given" marker in _Construct; as a real setting it becomes
            /// the last URL segment when a contract name is present.
            /// </summary>
            public const string DefaultDataSet = "-";
            // Table
            public const int DefaultStringColumnLen = 500;
            public const string KeyProperty = "Key";
            public const string PropertySep = ".";
            /// <summary>
            /// Composite format string whose {0} placeholder is filled by string.Format.
            /// </summary>
            public const string Type_1P = "{0}--type";
            // Query
            public const string ParamSep = ";";
        }

        #endregion

        #endregion

        /// <summary>
        /// Service subclass that can carry a proxy; its ExecuteRequest override builds each request
        /// itself so the proxy can be attached to it.
        /// </summary>
        public class SDataServiceEx : SDataService
        {
            /// <summary>
            /// Stays null unless _Connect assigns a proxy because ProxyHost is set.
            /// </summary>
            private IWebProxy m_proxy = null;

            public SDataServiceEx(string url, string userName, string password)
                : base(url, userName, password)
            {
            }

            protected override ISDataResponse ExecuteRequest(string url, RequestOperation operation, params MediaType[] accept)
            {
                // The single operation is wrapped in a one-element array because the request
                // constructor takes a list of operations.
                SDataRequest request = new SDataRequest(url, new RequestOperation[] { operation });
                request.Accept = accept;
                // Credentials, timeout, cookies and user agent are read from the service on every
                // request, so changes made to the service after construction apply to later
                // requests.
                request.UserName = this.UserName;
                request.Password = this.Password;
                request.Timeout = this.Timeout;
                request.Cookies = this.Cookies;
                request.UserAgent = this.UserAgent;

                // Proxy
                if (null != m_proxy)
                    request.Proxy = m_proxy;

                // When m_proxy is null the request keeps its own proxy setting, because Proxy is
                // assigned only for a non-null m_proxy.
                return request.GetResponse();
            }

            public IWebProxy Proxy
            {
                get { return m_proxy; }
                set { m_proxy = value; }
            }
        }

        #region Methods
    
        /// <summary>
        /// Construct.
        /// </summary>
        public Connection()
        {
        }


        #region Connection

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // Close does nothing while RetainSameConnection is true, so disposing a connection
            // that retains its service leaves m_service set.
            if (IsConnected()) Close();
        }


        /// <summary>
        /// Connect to the SAGE server.
        /// </summary>
        public object Connect()
        {
            // Locking makes the check and the creation of the service one step, so concurrent
            // callers cannot each create a service.
            lock (this)
            {
                // An existing service is returned as is, so repeated calls reuse one service and
                // one schema.
                if (!IsConnected())
                {
                    m_service = _Connect();
                    // Cached Entity objects hold the service they were created with, so they are
                    // discarded whenever a new service replaces the old one.
                    m_entityCache.Clear();
                }

                return m_service;
            }
        }

        
        /// <summary>
        /// Close connection to the server.
        /// </summary>
        public void Close()
        {
            // With RetainSameConnection true, which is the default, Close does nothing and the
            // service stays available to later Connect calls.
            if (!RetainSameConnection)
            {
                lock (this)
                {
                    // Only the service reference is dropped; m_schema and the entity cache keep
                    // their contents until the next Connect replaces the schema and clears the
                    // cache.
                    if (null != m_service) // close connection
                        m_service = null;
                }
            }
        }


        /// <summary>
        /// Get the list of entities to read from/write to the server. Operation specifies the mask for Read, Update or Delete operation.
        /// </summary>
        public string[] GetEntityList(uint operation)
        {
            // Check connected
            _CheckConnected();

            ArrayList result = new ArrayList();
            // Iterates the schema loaded by _Connect; a schema with no resource types yields an
            // empty array.
            foreach (SDataSchemaResourceType resourceType in m_schema.ResourceTypes)
            {
                string entity = resourceType.ElementName;

                // Filter by operation mask
                bool operationSupported = false;
                // The mask is cast straight to OperationTypes, so 0 means Read, 1 Update and 2
                // Delete; any other value throws on the first resource type.
                switch ((OperationTypes) operation)
                {
                    case OperationTypes.Read:
                        operationSupported = resourceType.CanGet;
                        break;
                    case OperationTypes.Update:
                        // An entity counts as updatable if the server allows either POST or PUT on
                        // it.
                        operationSupported = resourceType.CanPost || resourceType.CanPut;
                        break;
                    case OperationTypes.Delete:
                        operationSupported = resourceType.CanDelete;
                        break;
                    default:
                        throw new Exception("Unhandled operation.");
                }

                if (operationSupported)
                    result.Add(entity);
            }

            // Names come back in the order of the schema's resource type list.
            return (string[])result.ToArray(typeof (string));
        }


        /// <summary>
        /// Get the list of composite entities, including the root entity names.
        /// </summary>
        public string[] GetCompositeEntityList(string root)
        {
            // Works from m_schema, which _Connect fills, so a schema must have been read by an
            // earlier Connect; this method does not call _CheckConnected.
            ArrayList result = new ArrayList();

            // Add root
            result.Add(root);

            // Root
            SDataSchemaResourceType resourceType = m_schema.ResourceTypes[root];

            // Add children
            _AddCompositeEntity(root + ".", resourceType.QualifiedName.Name, result);

            // Sort
            result.Sort();
            
            // The sorted array holds the root next to paths such as "Customer.Orders"; a root
            // without collection relationships yields just the root.
            return (string[])result.ToArray(typeof (string));
        }


        /// <summary>
        /// Get entity by name.
        /// </summary>
        public IEntity GetEntity(string name)
        {
            // Check connected
            _CheckConnected();

            // Use lowercase for key
            string lowerName = name.ToLower();

            // Keys are lower-cased, so "Customer" and "customer" return the same Entity, whose
            // Name keeps the spelling used on the first call.
            if (!m_entityCache.Contains(lowerName))
            {
                // The new entity is bound to the current service and shares the connection's
                // schema.
                Entity entity = new Entity(m_service);
                entity.Schema = m_schema;
                entity.Name = name;
                    
                m_entityCache[lowerName] = entity;
            }

            return (IEntity)m_entityCache[lowerName];
        }

        #endregion


        #region Section 'Internal'

        /// <summary>
        /// The numeric values matter because GetEntityList receives them as a plain uint and casts
        /// it to this enum.
        /// </summary>
        internal enum OperationTypes
        {
                Read   = 0
            ,   Update
            ,   Delete
        }    

        #endregion

        #endregion


        #region Fields

        // Service & misc.
        SDataServiceEx              m_service = null;
        /// <summary>
        /// Filled by _Connect and read by the entity list methods and by each new Entity.
        /// </summary>
        SDataSchema                 m_schema = null;
        /// <summary>
        /// After the ConnectionString getter runs this holds the full string including both
        /// passwords; _Construct parses its values from here.
        /// </summary>
        internal string             m_connectionString = string.Empty;
        /// <summary>
        /// Maps lower-cased entity names to Entity instances created for the current service.
        /// </summary>
        Hashtable                   m_entityCache = new Hashtable();

        #endregion


        #region Properties

        #region ConnectionString
        /// <summary>
        /// Connected means only that a service object exists; no request is sent to the server to
        /// check it.
        /// </summary>
        public bool IsConnected()
        { return null != m_service; }

        // Server host
        public string ServerHost
        {
            get { return m_serverHost; }
            set { m_serverHost = value; }
        }
        string m_serverHost = string.Empty;

        // Server application name
        public string ApplicationName
        {
            get { return m_appName; }
            set { m_appName = value; }
        }
        string m_appName = string.Empty;

        // Server application contract
        public string ContractName
        {
            get { return m_contractName; }
            set { m_contractName = value; }
        }
        string m_contractName = string.Empty;

        // Server data set
        public string DataSet
        {
            get { return m_dataSet; }
            set { m_dataSet = value; }
        }
        string m_dataSet = Consts.DefaultDataSet;

        // Server user
        public string ServerUser
        {
            get { return m_serverUser; }
            set { m_serverUser = value; }
        }
        string m_serverUser = string.Empty;

        // Server password
        public string ServerPassword
        {
            get { return m_serverPwd; }
            set { m_serverPwd = value; }
        }
        string m_serverPwd = string.Empty;

        // Server timeout
        public int ServerTimeout
        {
            get { return m_serverTimeout; }
            set { m_serverTimeout = value; }
        }
        /// <summary>
        /// Multiplied by 1000 in _Connect before it is handed to the service.
        /// </summary>
        int m_serverTimeout = Consts.DefaultServerTimeout;

        // Retain connection
        public bool RetainSameConnection
        {
            get { return m_retainSameConnection; }
            set
            {
                // Setting the value calls Close afterwards: false drops the current service at
                // once, while true leaves it in place because Close then does nothing.
                m_retainSameConnection = value;
                Close(); // force to re-connect
            }
        }
        bool m_retainSameConnection = true;

        // Virtual directory
        public string VirtualDirectory
        {
            get { return m_virtDirectory; }
            set { m_virtDirectory = value; }
        }
        string m_virtDirectory = Consts.DefaultVirtDirectory;

        // Proxy host
        public string ProxyHost
        {
            get { return m_proxyHost; }
            set { m_proxyHost = value; }
        }
        string m_proxyHost = string.Empty;

        // Proxy port
        public int ProxyPort
        {
            get { return m_proxyPort; }
            set { m_proxyPort = value; }
        }
        int m_proxyPort = Consts.DefaultProxyPort;

        // Proxy user
        public string ProxyUser
        {
            get { return m_proxyUser; }
            set { m_proxyUser = value; }
        }
        string m_proxyUser = string.Empty;

        // Proxy password
        public string ProxyPassword
        {
            get { return m_proxyPwd; }
            set { m_proxyPwd = value; }
        }
        string m_proxyPwd = string.Empty;
        #endregion

        #region ConnectionString
        /// <summary>
        /// Connection string for the ADO.NET provider.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // Passwords are left out of the string returned to callers.
                string connectionString =
                    "ServerHost=" + ServerHost + ";" +
                    "ApplicationName=" + ApplicationName + ";" +
                    "ContractName=" + ContractName + ";" +
                    "DataSet=" + DataSet + ";" +
                    "ServerUser=" + ServerUser + ";" +
                    "ServerTimeout=" + ServerTimeout + ";" +
                    "RetainSameConnection=" + RetainSameConnection + ";" +
                    "VirtualDirectory=" + VirtualDirectory + ";" +
                    "ProxyHost=" + ProxyHost + ";" +
                    "ProxyPort=" + ProxyPort + ";" +
                    "ProxyUser=" + ProxyUser + ";";
                
                // Remember, including passwords
                m_connectionString = connectionString +
                    "ServerPassword=" + ServerPassword + ";" + 
                    "ProxyPassword=" + ProxyPassword + ";";

                // The returned string lacks passwords, while m_connectionString keeps them, so
                // reading the property also refreshes the stored copy that _Construct parses.
                return connectionString;
            }

            set
            {
                m_connectionString = value;
                // A null assignment is turned into an empty string, which sends _Construct down
                // its fallback branch.
                if (null == m_connectionString)
                    m_connectionString = string.Empty;

                // Every argument is a marker that _Construct treats as "not given", so an empty
                // string leaves all properties as they are; a non-empty string supplies the
                // values, with the current ones passed as fallbacks.
                _Construct(
                    string.Empty // serverHost
                    , string.Empty // serverUser
                    , string.Empty // serverPwd
                    , Consts.DefaultServerTimeout // serverTimeout
                    , Consts.DefaultVirtDirectory // virtDirectory
                    , string.Empty // appName
                    , string.Empty // contractName
                    , Consts.DefaultDataSet // dataSet
                    , true // retainSameConnection
                    , string.Empty // proxyHost
                    , 0 // proxyPort
                    , string.Empty // proxyUser
                    , string.Empty // proxyPwd
                    );
            }
        }

        #endregion

        #endregion


        #region Helpers

        /// <summary>
        /// Construct qualified connection components and the connection information.
        /// The connection string has preference. If no connection string is provided, the individual parameters are used.
        /// </summary>
        private void _Construct(
            string serverHost
            , string serverUser
            , string serverPwd
            , int serverTimeout
            , string virtDirectory
            , string appName
            , string contractName
            , string dataSet
            , bool retainSameConnection
            , string proxyHost
            , int proxyPort
            , string proxyUser
            , string proxyPwd
            )
        {
            // A non-empty stored string takes precedence over the arguments.
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                // Use connection string
                ServerHost = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ServerHost", ServerHost);
                ApplicationName = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ApplicationName", ApplicationName);
                ContractName = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ContractName", ContractName);
                DataSet = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "DataSet", DataSet);
                ServerUser = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ServerUser", ServerUser);
                ServerPassword = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ServerPassword", ServerPassword);
                // Numeric and boolean entries go through Convert, so a text value that is not a
                // valid number or true/false throws a FormatException.
                ServerTimeout = Convert.ToInt32(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));
                // Assigning RetainSameConnection runs its setter, which calls Close, so parsing a
                // string with RetainSameConnection=False drops any open service partway through.
                RetainSameConnection = Convert.ToBoolean(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
                VirtualDirectory = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "VirtualDirectory", VirtualDirectory);
                ProxyHost = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
                ProxyPort = Convert.ToInt32(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
                ProxyUser = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
                ProxyPassword = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
            }
            else
            {
                // Use predefined 
                ServerHost = string.IsNullOrEmpty(serverHost) ? ServerHost : serverHost;
                // Each argument replaces the current value only when it differs from its "not
                // given" marker, which is empty text or the matching Consts default.
                ApplicationName = string.IsNullOrEmpty(appName) ? ApplicationName : appName;
                ContractName = string.IsNullOrEmpty(contractName) ? ContractName : contractName;
                DataSet = dataSet == Consts.DefaultDataSet ? DataSet : dataSet;
                ServerUser = string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
                ServerPassword = string.IsNullOrEmpty(serverPwd) ? ServerPassword : serverPwd;
                ServerTimeout = serverTimeout == Consts.DefaultServerTimeout ? ServerTimeout : serverTimeout;
                // A true argument keeps the current setting and a false one sets it to false;
                // either way the assignment goes through the setter and its Close call.
                RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
                VirtualDirectory = virtDirectory == Consts.DefaultVirtDirectory ? VirtualDirectory : virtDirectory;
                ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
                ProxyPort = proxyPort == Consts.DefaultProxyPort ? ProxyPort : proxyPort;
                ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
                ProxyPassword = string.IsNullOrEmpty(proxyPwd) ? ProxyPassword : proxyPwd;
            }
        }

        /// <summary>
        /// Checks the two settings the URL cannot do without; the first missing one sets the
        /// message, which is left unchanged when both are present.
        /// </summary>
        private bool _Validate(ref string message)
        {
            bool status = false;
            if (string.IsNullOrEmpty(ServerHost))
            {
                message = Res.Connections.InvalidServerHost;
            }
            else if (string.IsNullOrEmpty(ApplicationName))
            {
                message = Res.Connections.InvalidApplication;
            }
            else
            {
                status = true;
            }

            return status;
        }


        /// <summary>
        /// Returns the server URL of the service.
        /// </summary>
        private string _GetUrl(string host)
        {
            // Construct url
            string url = host;
            if (!url.StartsWith("http")) url = "http://" + url; // Add http:// prefix
            url += "/" + VirtualDirectory + "/" + ApplicationName; // Add application name
            if (!string.IsNullOrEmpty(ContractName))
            {
                url += "/" + ContractName; // Add contract name
                if (!string.IsNullOrEmpty(DataSet))
                    url += "/" + DataSet; // Add data set
            }

            return url;
        }


        /// <summary>
        /// Add all composite entity combinations.
        /// </summary>
        private void _AddCompositeEntity(string root, string entityType, ArrayList result)
        {
            //Schema
            SDataSchemaComplexType schemaRootType = m_schema.ComplexTypes[entityType];

            // Walks the properties of the complex type named entityType; only collection
            // relationships produce composite entries.
            foreach (SDataSchemaProperty sdp in schemaRootType.Properties)
            {
                SDataSchemaRelationshipProperty sdrp = sdp as SDataSchemaRelationshipProperty;
                // CompositeDepth counts dots: root "Customer." has depth 1 and passes, adding
                // "Customer.Orders"; the recursive call receives "Customer.Orders." with depth 2,
                // which fails, so only one level below the root is listed.
                if (null != sdrp && sdrp.IsCollection && CompositeDepth(root) <= 1 /* restrict to 1 level depth to prevent self-referencing types */)
                {
                    string composite = root + sdrp.Name;
                    result.Add(composite);

                    _AddCompositeEntity(composite + ".", sdrp.Type.QualifiedName.Name, result);
                }
            }
        }


        /// <summary>
        /// Generates an exception if there is no connection to the server.
        /// </summary>
        private void _CheckConnected()
        {
            // Called first by GetEntityList and GetEntity, so both throw when no service exists.
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);
        }


        /// <summary>
        /// Connect to the SAGE server.
        /// </summary>
        private SDataServiceEx _Connect()
        {
            SDataServiceEx service = null;

            // Validate
            string message = string.Empty;
            // Validation runs before any network work, so a missing host or application name
            // throws with the message set by _Validate.
            if (!_Validate(ref message))
                throw new Exception(message);

            service = new SDataServiceEx(_GetUrl(ServerHost), ServerUser, ServerPassword);
            service.UserAgent = Res.Common.LibraryTitle;
            // ServerTimeout is multiplied by 1000 for the service's Timeout, so the default 100
            // becomes 100000.
            service.Timeout = ServerTimeout * 1000;

            // Proxy
            if (!string.IsNullOrEmpty(ProxyHost))
            {
                WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);

                // Without a proxy user the proxy uses the default credentials; otherwise it
                // authenticates with the given user and password.
                if (string.IsNullOrEmpty(ProxyUser))
                {
                    proxy.UseDefaultCredentials = true;
                }
                else
                {
                    proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
                }

                service.Proxy = proxy;
            }

            SDataResourceSchemaRequest schemaRequest = new SDataResourceSchemaRequest(service);

            // The as cast leaves m_schema null if the result is not an SDataSchema, and an
            // exception here leaves m_service unassigned in Connect.
            m_schema = schemaRequest.Read() as SDataSchema;

            return service;
        }


        /// <summary>
        /// Find the depth level of composite path,
        /// </summary>
        /// <remarks>
        /// Depth level count starts from 0 - level of root.
        /// </remarks>
        internal static int CompositeDepth(string composite)
        {
            // Counts the dots in the path: "Customer" gives 0, "Customer." gives 1 and
            // "Customer.Orders." gives 2.
            return Regex.Matches(composite, "\\.").Count;
        }

        #endregion
    }
}
