/*
 * Manages one client session with the Dynamics GP web service. Settings come from individual
 * properties or from a semicolon-separated connection string, and Connect uses them to build the
 * SOAP proxy, test it by fetching the company list, and prepare a shared call context. The
 * service, company list, policy cache and context are all filled in by Connect, and GetCompanies,
 * GetPolicy and the getters rely on them. Close clears that state again, but only when
 * RetainSameConnection is false. Reflection over the generated service types reports which
 * business objects support an operation and which nested collection paths an object has.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Xml.Serialization;
using System.Reflection;
using WelreRio.Dynamics.Gp.Service;
using System.Net;
using System.Web.Services.Protocols;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Dynamics.Gp
{
    /// <summary>
    /// Holds the settings and the live service proxy for one connection; Connect and Close lock on
    /// the instance, so concurrent callers share a single proxy.
    /// </summary>
    class Connection : IDisposable, IConnection
    {
        /// <summary>
        /// Shared constants for connection defaults, separators used in connection strings and
        /// property paths, and the method-name templates used by reflection.
        /// </summary>
        public class Consts
        {
            /// <summary>
            /// Timeout in seconds; _Connect multiplies it by 1000, so 100 becomes a 100000 ms
            /// request timeout.
            /// </summary>
            public const int DefaultServerTimeout = 100;
            public const int DefaultProxyPort = 0;
            public const int DefaultStringColumnLen = 250;
            public const string PropertySep = ".";
            public const string IdProperty = "Id";
            public const string ParamSep = ";";
            public const string KeyProperty = "Key";
            public const string IteratorNotSupported = "_NOT_SUPPORTED_";
            public const int MaxBatchSize = 1000;
            public const string ArraySep = "\n";
            public const string ItemProperty = "Item";

            /// <summary>
            /// Indexed by the numeric operation value; the {0} is filled with a type name, so index
            /// 0 with type Customer gives "GetCustomerByKey".
            /// </summary>
            public static string[] OperationMethod = new string[]
            {
                "Get{0}ByKey",
                "Get{0}List",
                "Create{0}",
                "Update{0}",
                "Delete{0}",
                "Void{0}"
            };
        }

        /// <summary>
        /// The order of these members matches the order of Consts.OperationMethod, so casting a
        /// member to uint gives the index of its method template.
        /// </summary>
        internal enum OperationTypes
        {
            Read,
            ReadSummary,
            Create,
            Update,
            Delete,
            Void
        }

        private CurrencyType m_currencyType = CurrencyType.FunctionalCurrency;
        private bool m_compression = false;
        private bool m_connectionSharing = false;
        private int m_proxyPort = 0;
        /// <summary>
        /// Non-null exactly while connected; IsConnected tests only this field.
        /// </summary>
        private DynamicsGP m_service;
        /// <summary>
        /// Cache of Policy objects keyed by operation name, created empty by each successful
        /// _Connect.
        /// </summary>
        private Hashtable m_opsPolicy;
        /// <summary>
        /// Companies returned by the service during _Connect, used for GetCompanies and for
        /// resolving CompanyName to an organization key.
        /// </summary>
        private Company[] m_companies;
        /// <summary>
        /// Context sent with service calls; built in _Connect from WorkOnBehalfOf, CultureName,
        /// CurrencyType, and optionally company and role.
        /// </summary>
        private Service.Context m_ctx;

        /// <summary>
        /// Last connection string set or rebuilt; unlike the ConnectionString getter's result, the
        /// rebuilt value also carries both passwords.
        /// </summary>
        internal string m_connectionString = String.Empty;
        private string m_serverHost = String.Empty;
        private string m_serverUser = String.Empty;
        private string m_serverPwd = String.Empty;
        private string m_companyName = String.Empty;
        private int m_serverTimeout = 100;
        private string m_workOnBehalfOf = String.Empty;
        private string m_cultureName = String.Empty;
        private string m_roleId = String.Empty;
        /// <summary>
        /// Defaults to true, which makes Close leave the proxy open.
        /// </summary>
        private bool m_retainSameConnection = true;
        private string m_proxyHost = String.Empty;
        private string m_proxyUser = String.Empty;
        private string m_proxyPwd = String.Empty;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Connection()
        {}
        /// <summary>
        /// Cleanup.
        /// </summary>
        public void Dispose()
        {
            // Close does nothing while RetainSameConnection is true, so disposing then keeps the
            // proxy alive.
            if (IsConnected())
                Close();
        }
        /// <summary>
        /// Connect.
        /// </summary>
        public object Connect()
        {
            lock (this)
            {
                // A proxy is built only when none exists, so repeated calls return the same object
                // until Close clears it.
                if (!IsConnected())
                    m_service = _Connect();

                return m_service;
            }
        }
        /// <summary>
        /// Close.
        /// </summary>
        public void Close()
        {
            // With RetainSameConnection true the connection is kept, so Close is a no-op.
            if (!RetainSameConnection)
            {
                lock (this)
                {
                    if (IsConnected())
                    {
                        // Every piece of state built by _Connect is dropped together, so the next
                        // Connect rebuilds the proxy, companies, policies and context.
                        m_service.Dispose();
                        m_service = null;
                        m_opsPolicy = null;
                        m_companies = null;
                        m_ctx = null;
                    }
                }
            }
        }
        /// <summary>
        /// Check if connected.
        /// </summary>
        public bool IsConnected()
        {
            return (null != m_service);
        }
        /// <summary>
        /// Get service.
        /// </summary>
        public object GetService()
        {
            return m_service;
        }
        /// <summary>
        /// Get context.
        /// </summary>
        public object GetContext()
        {
            return m_ctx;
        }
        /// <summary>
        /// Get company list.
        /// </summary>
        public string[] GetCompanies()
        {
            // Needs Connect first, because m_companies is only filled there.
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            ArrayList l = new ArrayList();
            foreach (Company c in m_companies)
                l.Add(c.Name);

            return (string[])l.ToArray(typeof(string));
        }
        /// <summary>
        /// Get root business objects.
        /// </summary>
        public string[] GetObjectList(uint operation)
        {
            // Finds every concrete service type whose service method for this operation exists,
            // matched by name through the template; for Read, subclasses of InventoriedItem are
            // listed even without their own Get...ByKey method.
            ArrayList objectNames = new ArrayList();
            // Rejects indexes past the six templates; for example operation 6 throws.
            if (operation >= (uint)Consts.OperationMethod.Length)
                throw new Exception("Unhandled operation.");

            string methodName = Consts.OperationMethod[operation];
            MethodInfo[] methodInfos = typeof(DynamicsGP).GetMethods(); // whole service
            // The candidate types are those named by XmlInclude attributes on BusinessObject.
            XmlIncludeAttribute[] objects = (XmlIncludeAttribute[])Attribute.GetCustomAttributes(typeof(BusinessObject), typeof(XmlIncludeAttribute));
            foreach (XmlIncludeAttribute include in objects)
            {
                string objName = include.Type.Name;
                // Resolving by name throws if the type is not in the service namespace.
                Type objType = GetGpType(objName);
                bool isOpPresent = Array.Exists<MethodInfo>(methodInfos, delegate(MethodInfo item)
                    {
                        return item.Name.Equals(String.Format(methodName, objName));
                    });
                // Abstract types are skipped even when a matching method exists.
                if (isOpPresent || ((operation == (uint)OperationTypes.Read) && (objType.IsSubclassOf(typeof(InventoriedItem)))))
                    if(!objType.IsAbstract)
                        objectNames.Add(objName);
            }
            return (string[])objectNames.ToArray(typeof(string));
        }

        /// <summary>
        /// Lists the root name plus a dotted path for every array property whose element type is
        /// complex, searched recursively; for example a root with an array property Lines whose
        /// elements have an array property Taxes gives root, root.Lines and root.Lines.Taxes,
        /// sorted.
        /// </summary>
        public string[] GetCompositeObjectList(string root)
        {
            ArrayList result = new ArrayList();
            result.Add(root);
            _AddCompositeObject(root + ".", GetGpType(root), result);
            result.Sort();
            return (string[])result.ToArray(typeof(string));
        }

        /// <summary>
        /// The returned object keeps a reference to this connection for its service calls.
        /// </summary>
        public IObject GetObject(string name)
        {
            return new GpObject(this, name);
        }
        /// <summary>
        /// ServerHost
        /// </summary>
        public string ServerHost
        {
            set { m_serverHost = value; }
            get { return m_serverHost; }
        }
        /// <summary>
        /// ServerUser
        /// </summary>
        public string ServerUser
        {
            set { m_serverUser = value; }
            get { return m_serverUser; }
        }
        /// <summary>
        /// ServerPassword
        /// </summary>
        public string ServerPassword
        {
            set { m_serverPwd = value; }
            get { return m_serverPwd; }
        }
        /// <summary>
        /// CompanyName
        /// </summary>
        public string CompanyName
        {
            set { m_companyName = value; }
            get { return m_companyName; }
        }
        /// <summary>
        /// ServerTimeout
        /// </summary>
        public int ServerTimeout
        {
            set { m_serverTimeout = value; }
            get { return m_serverTimeout; }
        }
        /// <summary>
        /// WorkOnBehalfOf
        /// </summary>
        public string WorkOnBehalfOf
        {
            set { m_workOnBehalfOf = value; }
            get { return m_workOnBehalfOf; }
        }
        /// <summary>
        /// CultureName
        /// </summary>
        public string CultureName
        {
            set { m_cultureName = value; }
            get { return m_cultureName; }
        }
        /// <summary>
        /// CurrencyType
        /// </summary>
        int IConnection.CurrencyType
        {
            set { m_currencyType = (CurrencyType)value; }
            get { return (int)m_currencyType; }
        }
        /// <summary>
        /// RoleId
        /// </summary>
        public string RoleId
        {
            set { m_roleId = value; }
            get { return m_roleId; }
        }
        /// <summary>
        /// RetainSameConnection
        /// </summary>
        public bool RetainSameConnection
        {
            // Setting this closes the connection at once when the new value is false, and does
            // nothing extra when it is true.
            set { m_retainSameConnection = value; Close(); }
            get { return m_retainSameConnection; }
        }
        /// <summary>
        /// Compression
        /// </summary>
        public bool Compression
        {
            set { m_compression = value; }
            get { return m_compression; }
        }
        /// <summary>
        /// ConnectionSharing
        /// </summary>
        public bool ConnectionSharing
        {
            set { m_connectionSharing = value; }
            get { return m_connectionSharing; }
        }
        /// <summary>
        /// ProxyHost
        /// </summary>
        public string ProxyHost
        {
            set { m_proxyHost = value; }
            get { return m_proxyHost; }
        }
        /// <summary>
        /// ProxyPort
        /// </summary>
        public int ProxyPort
        {
            set { m_proxyPort = value; }
            get { return m_proxyPort; }
        }
        /// <summary>
        /// ProxyUser
        /// </summary>
        public string ProxyUser
        {
            set { m_proxyUser = value; }
            get { return m_proxyUser; }
        }
        /// <summary>
        /// ProxyPassword
        /// </summary>
        public string ProxyPassword
        {
            set { m_proxyPwd = value; }
            get { return m_proxyPwd; }
        }
        /// <summary>
        /// ConnectionString
        /// </summary>
        public string ConnectionString
        {
            // Stores the string (null becomes empty), then fills every property from it; keys that
            // are absent keep the property's current value. An empty string leaves all properties
            // as they are.
            set
            {
                m_connectionString = value == null ? String.Empty : value;
                _Construct(
                    String.Empty, // host
                    String.Empty, // user
                    String.Empty, // password
                    String.Empty, // company
                    Consts.DefaultServerTimeout,
                    String.Empty, // workOnBehalfOf
                    String.Empty, // cultureName
                    CurrencyType.FunctionalCurrency,
                    String.Empty, // roleId
                    true, // retainSameConnection
                    false, // compression
                    false, // connectionSharing
                    String.Empty, // proxyHost
                    Consts.DefaultProxyPort,
                    String.Empty, // proxyUser
                    String.Empty  // proxyPassword
                    );
            }
            get
            {
                // Builds a string of Name=value pairs, each ended by ";", in the same key names
                // that _Construct reads back.
                string result = "ServerHost=" + ServerHost + Consts.ParamSep +
                    "ServerUser=" + ServerUser + Consts.ParamSep +
                    "CompanyName=" + CompanyName + Consts.ParamSep +
                    "ServerTimeout=" + ServerTimeout + Consts.ParamSep;

                result += "WorkOnBehalfOf=" + WorkOnBehalfOf + Consts.ParamSep +
                   "CultureName=" + CultureName + Consts.ParamSep +
                   "CurrencyType=" + CurrencyType + Consts.ParamSep +
                   "RoleId=" + RoleId + Consts.ParamSep;

                result += "RetainSameConnection=" + RetainSameConnection + Consts.ParamSep +
                   "Compression=" + Compression + Consts.ParamSep +
                   "ConnectionSharing=" + ConnectionSharing + Consts.ParamSep;

                result += "ProxyHost=" + ProxyHost + Consts.ParamSep +
                   "ProxyPort=" + ProxyPort + Consts.ParamSep +
                   "ProxyUser=" + ProxyUser + Consts.ParamSep;

                // The stored copy adds ServerPassword and ProxyPassword, but the returned string
                // leaves them out.
                m_connectionString = result +
                    "ServerPassword=" + ServerPassword + Consts.ParamSep +
                    "ProxyPassword=" + ProxyPassword + Consts.ParamSep;

                return result;
            }
        }
        /// <summary>
        /// CurrencyType
        /// </summary>
        public CurrencyType CurrencyType
        {
            set { m_currencyType = value; }
            get { return m_currencyType; }
        }
        /// <summary>
        /// Applies settings either from m_connectionString or from the arguments. Each lookup
        /// passes the current property value as the fallback.
        /// </summary>
        private void _Construct(
            string serverHost,
            string serverUser,
            string serverPwd,
            string compName,
            int serverTimeout,
            string workOnBehalfOf,
            string cultureName,
            CurrencyType currencyType,
            string roleId,
            bool retainSameConnection,
            bool compression,
            bool connectionSharing,
            string proxyHost,
            int proxyPort,
            string proxyUser,
            string proxyPwd)
        {

            // With a connection string present, the arguments are ignored and each key is read by
            // name.
            if (!String.IsNullOrEmpty(m_connectionString))
            {
                ServerHost = Utils.GetParameter(
                    m_connectionString,
                    "ServerHost",
                    ServerHost) as string;

                ServerUser = Utils.GetParameter(
                    m_connectionString,
                    "ServerUser",
                    ServerUser) as string;

                ServerPassword = Utils.GetParameter(
                    m_connectionString,
                    "ServerPassword",
                    ServerPassword) as string;

                CompanyName = Utils.GetParameter(
                    m_connectionString,
                    "CompanyName",
                    CompanyName) as string;

                ServerTimeout = Convert.ToInt32(Utils.GetParameter(
                    m_connectionString,
                    "ServerTimeout",
                    ServerTimeout));

                WorkOnBehalfOf = Utils.GetParameter(
                    m_connectionString,
                    "WorkOnBehalfOf",
                    WorkOnBehalfOf) as string;

                CultureName = Utils.GetParameter(
                    m_connectionString,
                    "CultureName",
                    CultureName) as string;

                // The current value is passed as the fallback, then read back with "as string";
                // Enum.Parse then needs a string naming a CurrencyType member.
                CurrencyType = (CurrencyType)Enum.Parse(
                    typeof(CurrencyType),
                    Utils.GetParameter(
                        m_connectionString,
                        "CurrencyType",
                        CurrencyType)
                        as string);

                RoleId = Utils.GetParameter(
                    m_connectionString,
                    "RoleId",
                    RoleId) as string;

                // Assigning through the property runs its setter, so a parsed false closes any
                // open connection here.
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(
                    m_connectionString,
                    "RetainSameConnection",
                    RetainSameConnection));

                Compression = Convert.ToBoolean(Utils.GetParameter(
                    m_connectionString,
                    "Compression",
                    Compression));

                ConnectionSharing = Convert.ToBoolean(Utils.GetParameter(
                    m_connectionString,
                    "ConnectionSharing",
                    ConnectionSharing));

                ProxyHost = Utils.GetParameter(
                    m_connectionString,
                    "ProxyHost",
                    ProxyHost) as string;

                ProxyPort = Convert.ToInt32(Utils.GetParameter(
                    m_connectionString,
                    "ProxyPort",
                    ProxyPort));

                ProxyUser = Utils.GetParameter(
                    m_connectionString,
                    "ProxyUser",
                    ProxyUser) as string;

                ProxyPassword = Utils.GetParameter(
                    m_connectionString,
                    "ProxyPassword",
                    ProxyPassword) as string;
            }
            else
            {
                // Argument path: an argument equal to its default (empty string, 100,
                // FunctionalCurrency, port 0, true for retain, false for the two flags) is taken
                // as "not given" and keeps the current value.
                ServerHost = String.IsNullOrEmpty(serverHost) ? ServerHost : serverHost;
                ServerUser = String.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
                ServerPassword = String.IsNullOrEmpty(serverPwd) ? ServerPassword : serverPwd;
                CompanyName = String.IsNullOrEmpty(compName) ? CompanyName : compName;
                ServerTimeout = serverTimeout == Consts.DefaultServerTimeout ? ServerTimeout : serverTimeout;
                WorkOnBehalfOf = String.IsNullOrEmpty(workOnBehalfOf) ? WorkOnBehalfOf : workOnBehalfOf;
                CultureName = String.IsNullOrEmpty(cultureName) ? CultureName : cultureName;
                CurrencyType = currencyType == CurrencyType.FunctionalCurrency ? CurrencyType : currencyType;
                RoleId = String.IsNullOrEmpty(roleId) ? RoleId : roleId;
                // Only a false argument changes the value, so retainSameConnection = false always
                // turns it off.
                RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
                Compression = !compression ? Compression : compression;
                ConnectionSharing = !connectionSharing ? ConnectionSharing : connectionSharing;
                ProxyHost = String.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
                ProxyPort = proxyPort == Consts.DefaultProxyPort ? ProxyPort : proxyPort;
                ProxyUser = String.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
                ProxyPassword = String.IsNullOrEmpty(proxyPwd) ? ProxyPassword : proxyPwd;
            }
        }
        /// <summary>
        /// The only check is that ServerHost is non-empty; on failure the resource message is
        /// returned through message.
        /// </summary>
        private bool _Validate(ref string message)
        {
            bool b = false;
            if (String.IsNullOrEmpty(ServerHost))
                message = Res.Connections.InvalidServerHost;
            else
                b = true;
            return b;
        }
        private string _GetUrl(string host)
        {
            string url = host;
            if (!url.StartsWith("http"))
                url = "http://" + url;
            if (!url.EndsWith("/DynamicsGPWebServices/DynamicsGPService.asmx"))
                url = url + "/DynamicsGPWebServices/DynamicsGPService.asmx";

            return url;
        }
        /// <summary>
        /// Asks for companies with Id from -32768 through 32768, computed in int so MaxValue+1 does
        /// not overflow. A fresh empty Context is passed because m_ctx does not exist yet at this
        /// point in _Connect.
        /// </summary>
        private static Company[] _GetCompanies(DynamicsGP service)
        {
            BetweenRestrictionOfNullableOfInt32 ir = new BetweenRestrictionOfNullableOfInt32();
            ir.From = new int?(short.MinValue);
            ir.To = new int?(short.MaxValue + 1);

            CompanyCriteria companyCrit = new CompanyCriteria();
            companyCrit.Id = ir;

            return service.GetCompanyList(companyCrit, new WelreRio.Dynamics.Gp.Service.Context());
        }
        /// <summary>
        /// Requires an open connection, since the cache and context exist only after Connect. Each
        /// operation name is fetched from the service once and then served from m_opsPolicy.
        /// </summary>
        internal Policy GetPolicy(string operation)
        {
            if (!m_opsPolicy.Contains(operation))
            {
                Policy policy = m_service.GetPolicyByOperation(operation, m_ctx);
                // A missing policy is reported as an error rather than cached as null.
                if (null == policy)
                    throw new Exception(String.Format("'{0}' operation policy not found.", operation));
                m_opsPolicy[operation] = policy;
            }
            return (Policy)m_opsPolicy[operation];
        }

        /// <summary>
        /// Looks the name up as a type in the service namespace of the assembly holding DynamicsGP,
        /// for example "Customer" becomes WelreRio.Dynamics.Gp.Service.Customer in that assembly.
        /// </summary>
        internal static Type GetGpType(string typeName)
        {
            Type result = Type.GetType(
                String.Format(
                    "WelreRio.Dynamics.Gp.Service.{0}, {1}",
                    typeName,
                    typeof(DynamicsGP).Assembly.FullName
                ));
            if (null == result)
                throw new Exception(String.Format(Res.Common.ObjectNotFound_1P, typeName));
            return result;
        }

        /// <summary>
        /// Adds dotted paths for array properties with complex elements and recurses into each
        /// element type; non-array properties are never followed.
        /// </summary>
        private void _AddCompositeObject(string root, Type type, ArrayList result)
        {
            PropertyInfo[] propInfos = type.GetProperties();
            foreach (PropertyInfo propInfo in propInfos)
            {
                if (propInfo.PropertyType.IsArray && GpObject.IsComplexType(propInfo.PropertyType.GetElementType()))
                {
                    string p = root + propInfo.Name;
                    result.Add(p);
                    _AddCompositeObject(p + ".", propInfo.PropertyType.GetElementType(), result);
                }
            }
        }

        /// <summary>
        /// Service proxy variant used when Compression is on: it enables response decompression and
        /// wraps each outgoing request in GzipWebRequest.
        /// </summary>
        class GzipService : DynamicsGP
        {
            public GzipService()
            {
                this.EnableDecompression = true;
            }
            protected override WebRequest GetWebRequest(System.Uri uri)
            {
                return new GzipWebRequest(base.GetWebRequest(uri));
            }
        }

        /// <summary>
        /// Validates settings, configures a new proxy, and tests it by listing companies. Only
        /// after that succeeds does it build the policy cache and context. It does not assign
        /// m_service itself; Connect stores the return value.
        /// </summary>
        private DynamicsGP _Connect()
        {
            DynamicsGP service = null;
            string msg = String.Empty;
            if (!_Validate(ref msg))
                throw new Exception(msg);

            if (Compression)
                service = new GzipService();
            else
                service = new DynamicsGP();

            // user agent
            service.UserAgent = Res.Common.LibraryTitle;

            // timeout
            service.Timeout = ServerTimeout * 1000;

            // auth prof
            service.PreAuthenticate = true;

            // url
            service.Url = _GetUrl(ServerHost);

            // user
            if (!String.IsNullOrEmpty(ServerUser))
            {
                string userName = ServerUser;
                // Splits any domain part off the user name before building the credential;
                // userName is updated by reference.
                string domain = Utils.GetDomainFromUser(ref userName);
                service.Credentials = new NetworkCredential(userName, ServerPassword, domain);
            }

            // connection sharing
            service.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;
            // A shared connection group is named only when sharing is enabled.
            if (ConnectionSharing)
                service.ConnectionGroupName = "default";

            // proxy
            if (!String.IsNullOrEmpty(ProxyHost))
            {
                WebProxy webproxy = new WebProxy(ProxyHost, ProxyPort);
                // Without a proxy user the current process credentials are used for the proxy.
                if (String.IsNullOrEmpty(ProxyUser))
                    webproxy.UseDefaultCredentials = true;
                else
                    webproxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
                service.Proxy = webproxy;
            }

            try
            {
                // This first real call checks the host, credentials and proxy; on failure the new
                // proxy is disposed and the original exception is rethrown.
                m_companies = _GetCompanies(service);
            }
            catch
            {
                service.Dispose();
                throw;
            }

            m_opsPolicy = new Hashtable();
            m_ctx = new Service.Context();
            m_ctx.WorkOnBehalfOf = WorkOnBehalfOf;
            m_ctx.CultureName = CultureName;
            m_ctx.CurrencyType = CurrencyType;

            // CompanyName is matched case-insensitively against the fetched list, and an unknown
            // name throws. The company's key then scopes calls made with this context.
            if (!String.IsNullOrEmpty(CompanyName))
            {
                Company company = Array.Find<Company>(
                    m_companies,
                    delegate(Company item)
                    {
                        return item.Name.Equals(
                            CompanyName,
                            StringComparison.OrdinalIgnoreCase);
                    });
                if (null == company)
                    throw new Exception(Res.Connections.InvalidOrganization);
                m_ctx.OrganizationKey = (OrganizationKey)company.Key;
            }
            // A role key is attached only when RoleId is set.
            if (!String.IsNullOrEmpty(RoleId))
            {
                m_ctx.RoleKey = new RoleKey();
                m_ctx.RoleKey.Id = RoleId;
            }

            return service;
        }
    }
}
