/*
 * Connects to an SData server and exposes its schema as named entities. Settings arrive either as
 * separate properties or as a semicolon-separated connection string, which SetProperties parses.
 * Connect then checks the settings, builds the service URL, sets the timeout and proxy, and reads
 * the resource schema. The service reference, the schema and a per-connection entity cache are
 * shared state, and GetEntityList and GetEntity throw until Connect has succeeded. Requests go out
 * through the nested SDataServiceEx, which adds the proxy to each request it builds.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Collections;
using System.Net;

using WelreRio.SqlServer.SSIS;
using Sage.SData.Client.Core;
using Sage.SData.Client.Framework;
using Sage.SData.Client.Metadata;

namespace WelreRio.Sage
{
    internal sealed class Connection : BaseConnection, IConnection
    {
        /// <summary>
        /// Several of these defaults also act as 'not given' markers in SetProperties, so an
        /// argument equal to its default there never overrides the current setting.
        /// </summary>
        public static class Consts
        {
            /// <summary>
            /// In seconds. InitConnection multiplies it by 1000 for the service timeout, so 100
            /// becomes 100000 ms.
            /// </summary>
            public const int DefaultServerTimeout = 100; //sec
            public const int DefaultProxyPort = 0;
            public const string DefaultVirtDirectory = "sdata";
            public const string DefaultDataSet = "-";

            public const int DefaultStringColumnLen = 500;

            public const string KeyProperty = "Key";
            public const string PropertySep = ".";
            /// <summary>
            /// Separates the name=value pairs in the connection string that the ConnectionString
            /// getter builds.
            /// </summary>
            public const string ParamSep = ";";
        }

        /// <summary>
        /// Holds the last string given to the ConnectionString setter, or the one rebuilt by the
        /// getter, which also includes both passwords. SetProperties parses it when it is not
        /// empty.
        /// </summary>
        internal string m_connectionString = string.Empty;
        private string m_serverHost = string.Empty;
        private string m_appName = string.Empty;
        private string m_contrName = string.Empty;
        private string m_dataSet = Consts.DefaultDataSet;
        private string m_serverUser = string.Empty;
        private string m_serverPass = string.Empty;
        private int m_serverTimeout = Consts.DefaultServerTimeout;
        private string m_virtDir = Consts.DefaultVirtDirectory;
        private string m_proxyHost = string.Empty;
        private int m_proxyPort = Consts.DefaultProxyPort;
        private string m_proxyUser = string.Empty;
        private string m_proxyPass = string.Empty;

        /// <summary>
        /// Set by InitConnection through Connect and cleared by Dispose; null means not connected.
        /// </summary>
        private SDataServiceEx m_sdataServiceEx;
        /// <summary>
        /// The schema read on the last successful connect, which is given to every Entity that
        /// GetEntity creates.
        /// </summary>
        private SDataSchema m_schema;
        /// <summary>
        /// Cache of entities keyed by lower-cased name, emptied each time Connect creates a new
        /// service.
        /// </summary>
        private Hashtable m_entityList = new Hashtable();

        /// <summary>
        /// These numeric values are what GetEntityList expects in its operations argument: 0 is
        /// read, 1 is update and 2 is delete.
        /// </summary>
        internal enum OperationTypes : int
        {
            Read = 0,
            Update,
            Delete,
        }

        public Connection()
        {
        }

        /// <summary>
        /// Locks on the instance so that concurrent callers run at most one InitConnection while
        /// unconnected. An instance that is already connected returns the existing service
        /// unchanged and keeps its entity cache.
        /// </summary>
        public override object Connect()
        {
            lock (this)
            {
                if (!IsConnected())
                {
                    // If InitConnection throws, m_sdataServiceEx stays null and the cache is not
                    // cleared, so IsConnected remains false.
                    m_sdataServiceEx = InitConnection();
                    m_entityList.Clear();
                }
                return m_sdataServiceEx;
            }
        }

        public override void Dispose()
        {
            // Only the service reference is dropped. The schema and cached entities remain until
            // the next Connect, which drops the entities.
            m_sdataServiceEx = null;
        }

        /// <summary>
        /// Filters every resource type in the schema by the capability that the operation needs,
        /// and update accepts types that allow either POST or PUT. An operations value other than
        /// 0, 1 or 2 throws, and a schema with no resource types yields an empty array.
        /// </summary>
        public string[] GetEntityList(uint operations)
        {
            EnsureConnected();

            ArrayList entities = new ArrayList();

            // get entities which support read operation
            foreach (SDataSchemaResourceType entityType in m_schema.ResourceTypes)
            {
                string entityName = entityType.ElementName;
                bool supported = false;
                switch ((OperationTypes)operations)
                {
                    case OperationTypes.Read:
                        supported = entityType.CanGet;
                        break;
                    case OperationTypes.Update:
                        supported = entityType.CanPost || entityType.CanPut;
                        break;
                    case OperationTypes.Delete:
                        supported = entityType.CanDelete;
                        break;
                    default:
                        throw new Exception("Invalid operation type!");
                }
                if (supported)
                    entities.Add(entityName);
            }
            return (string[])entities.ToArray(typeof(string));
        }

        /// <summary>
        /// Returns the root name plus the names of nested collection entities, built as dotted
        /// paths and sorted. It reads the schema loaded by the last successful Connect.
        /// </summary>
        public string[] GetCompositeEntityList(string rootEntityName)
        {
            ArrayList list = new ArrayList();
            list.Add(rootEntityName);
            SDataSchemaResourceType complexType = m_schema.ResourceTypes[rootEntityName];
            // The prefix ends with the separator, so a child name is formed as, for example, Order
            // + . + Lines = Order.Lines.
            GetChildEntityNames(rootEntityName + Consts.PropertySep, complexType.QualifiedName.Name, list);
            list.Sort();
            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// Lookups ignore case: Customer and customer share one cached Entity, whose Name keeps the
        /// casing of the first request. That Entity gets the current service and schema and is
        /// dropped on the next Connect that creates a service.
        /// </summary>
        public IEntity GetEntity(string name)
        {
            EnsureConnected();

            // get entity from the list
            string key = name.ToLower();
            if (!m_entityList.Contains(key))
            {
                // entity does not exist - create it
                Entity obj = new Entity(m_sdataServiceEx);
                obj.Schema = m_schema;
                obj.Name = name;
                // add to list
                m_entityList[key] = obj;
            }
            return (IEntity)m_entityList[key];
        }

        /// <summary>
        /// True from a successful Connect until Dispose.
        /// </summary>
        public bool IsConnected()
        {
            return (m_sdataServiceEx != null);
        }

        public string ServerHost
        {
            get { return m_serverHost; }
            set { m_serverHost = value; }
        }
        public string ApplicationName
        {
            get { return m_appName; }
            set { m_appName = value; }
        }
        public string ContractName
        {
            get { return m_contrName; }
            set { m_contrName = value; }
        }
        public string DataSet
        {
            get { return m_dataSet; }
            set { m_dataSet = value; }
        }
        public string ServerUser
        {
            get { return m_serverUser; }
            set { m_serverUser = value; }
        }
        public string ServerPassword
        {
            get { return m_serverPass; }
            set { m_serverPass = value; }
        }
        public int ServerTimeout
        {
            get { return m_serverTimeout; }
            set { m_serverTimeout = value; }
        }
        public string VirtualDirectory
        {
            get { return m_virtDir; }
            set { m_virtDir = value; }
        }
        public string ProxyHost
        {
            get { return m_proxyHost; }
            set { m_proxyHost = value; }
        }
        public int ProxyPort
        {
            get { return m_proxyPort; }
            set { m_proxyPort = value; }
        }
        public string ProxyUser
        {
            get { return m_proxyUser; }
            set { m_proxyUser = value; }
        }
        public string ProxyPassword
        {
            get { return m_proxyPass; }
            set { m_proxyPass = value; }
        }

        /// <summary>
        /// Rebuilds the string from the current properties, with each name=value pair followed by a
        /// semicolon and a semicolon at the start. The returned text leaves out both passwords,
        /// while m_connectionString is overwritten with the same text plus ServerPassword and
        /// ProxyPassword, so reading this property also replaces the stored string.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                string connStr;
                // first let's build with properties
                connStr = Consts.ParamSep + "Host=" + this.ServerHost + Consts.ParamSep +
                    "Application=" + this.ApplicationName + Consts.ParamSep +
                    "Contract=" + this.ContractName + Consts.ParamSep +
                    "DataSet=" + this.DataSet + Consts.ParamSep +
                    "ServerUsername=" + this.ServerUser + Consts.ParamSep +
                    "ServerTimeout=" + this.ServerTimeout + Consts.ParamSep;
                // append the rest
                connStr += "RetainSameConnection=" + this.RetainSameConnection.ToString() + Consts.ParamSep +
                    "VirtualDirectory=" + this.VirtualDirectory + Consts.ParamSep;
                // append proxy info ...
                connStr += "ProxyHost=" + this.ProxyHost + Consts.ParamSep +
                    "ProxyPort=" + this.ProxyPort + Consts.ParamSep +
                    "ProxyUsername=" + this.ProxyUser + Consts.ParamSep;
                // the stored connection string also holds the passwords
                m_connectionString = connStr + "ServerPassword=" + this.ServerPassword + Consts.ParamSep +
                    "ProxyPassword=" + this.ProxyPassword + Consts.ParamSep;
                return (connStr);
            }
            // Null is stored as empty. A non-empty value is parsed into the properties. An empty
            // one takes the other branch of SetProperties, where every argument passed here equals
            // its 'not given' marker, so all properties keep their current values.
            set
            {
                m_connectionString = (value != null ? value : string.Empty);
                SetProperties(string.Empty, string.Empty, string.Empty, Consts.DefaultServerTimeout, Consts.DefaultVirtDirectory,
                    string.Empty, string.Empty, Consts.DefaultDataSet, true, string.Empty, Consts.DefaultProxyPort,
                    string.Empty, string.Empty);
            }
        }

        // local methods
        #region Local methods
        private void SetProperties(string host, string serverUser, string serverPass, int serverTimeout,
            string virtDir, string appName, string contrName, string dataSet, bool retConn,
            string proxyHost, int proxyPort, string proxyUser, string proxyPass)
        {
            // Each key is looked up in the stored string and passed along with the property's
            // current value.
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                // parse the parameters and set them straight
                this.ServerHost = Utils.GetParameter(m_connectionString, "Host", this.ServerHost);
                this.ApplicationName = Utils.GetParameter(m_connectionString, "Application", this.ApplicationName);
                this.ContractName = Utils.GetParameter(m_connectionString, "Contract", this.ContractName);
                this.DataSet = Utils.GetParameter(m_connectionString, "DataSet", this.DataSet);
                this.ServerUser = Utils.GetParameter(m_connectionString, "ServerUsername", this.ServerUser);
                this.ServerPassword = Utils.GetParameter(m_connectionString, "ServerPassword", this.ServerPassword);
                // ServerTimeout, RetainSameConnection and ProxyPort go through Convert, which
                // throws FormatException when the text is not a valid number or boolean.
                this.ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", this.ServerTimeout));
                this.RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", this.RetainSameConnection));
                this.VirtualDirectory = Utils.GetParameter(m_connectionString, "VirtualDirectory", this.VirtualDirectory);
                this.ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", this.ProxyHost);
                this.ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", this.ProxyPort));
                this.ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUsername", this.ProxyUser);
                this.ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", this.ProxyPassword);
            }
            else
            {
                // Each argument replaces the property only when it differs from its marker: empty
                // text, the Consts defaults for timeout, port, data set and virtual directory, and
                // true for RetainSameConnection. For example, serverTimeout 100 keeps the current
                // timeout while 30 sets it to 30, and retConn false sets false while true changes
                // nothing.
                this.ServerHost = (string.IsNullOrEmpty(host) ? this.ServerHost : host);
                this.ApplicationName = (string.IsNullOrEmpty(appName) ? this.ApplicationName : appName);
                this.ContractName = (string.IsNullOrEmpty(contrName) ? this.ContractName : contrName);
                this.DataSet = (dataSet == Consts.DefaultDataSet ? this.DataSet : dataSet);
                this.ServerUser = (string.IsNullOrEmpty(serverUser) ? this.ServerUser : serverUser);
                this.ServerPassword = (string.IsNullOrEmpty(serverPass) ? this.ServerPassword : serverPass);
                this.ServerTimeout = (serverTimeout == Consts.DefaultServerTimeout ? this.ServerTimeout : serverTimeout);
                this.RetainSameConnection = (retConn == true ? this.RetainSameConnection : retConn);
                this.VirtualDirectory = (virtDir == Consts.DefaultVirtDirectory ? this.VirtualDirectory : virtDir);
                this.ProxyHost = (string.IsNullOrEmpty(proxyHost) ? this.ProxyHost : proxyHost);
                this.ProxyPort = (proxyPort == Consts.DefaultProxyPort ? this.ProxyPort : proxyPort);
                this.ProxyUser = (string.IsNullOrEmpty(proxyUser) ? this.ProxyUser : proxyUser);
                this.ProxyPassword = (string.IsNullOrEmpty(proxyPass) ? this.ProxyPassword : proxyPass);
            }
        }
        /// <summary>
        /// Checks the host and then the application name and reports only the first one that is
        /// missing. Contract, data set and credentials are optional here.
        /// </summary>
        private bool CheckParameters(out string errText)
        {
            bool rc = false;
            errText = string.Empty;
            // check host
            if (string.IsNullOrEmpty(this.ServerHost))
                errText = Res.Connections.InvalidServerHost;
            // check application
            else if (string.IsNullOrEmpty(this.ApplicationName))
                errText = Res.Connections.InvalidApplication;
            else
                rc = true;
            return rc;
        }
        /// <summary>
        /// A host that does not start with the HttpScheme resource gets the HttpsScheme resource
        /// put in front. The resource-kind path, formatted from VirtualDirectory and
        /// ApplicationName, is then appended.
        /// </summary>
        private string MakeURL(string host)
        {
            string url = host;
            // append host
            if (!url.StartsWith(Res.Consts.HttpScheme))
                url = Res.Consts.HttpsScheme + url;
            // append directory
            url += String.Format(Res.Connections.URL_ResourceKind, this.VirtualDirectory, this.ApplicationName);
            // append contract and data set
            if (!string.IsNullOrEmpty(this.ContractName))
            {
                // The data set is appended only inside this branch, so without a contract it is
                // left out of the URL even when set. The default data set is not empty, so it is
                // appended whenever a contract is.
                url += String.Format(Res.Connections.URL_PathPart, this.ContractName);
                if (!string.IsNullOrEmpty(this.DataSet))
                    url += String.Format(Res.Connections.URL_PathPart, this.DataSet);
            }
            return url;
        }
        /// <summary>
        /// Walks the properties of a complex type recursively. entityName is the dotted prefix and
        /// already ends in the separator. Throws when the type is missing from the schema.
        /// </summary>
        private void GetChildEntityNames(string entityName, string complexTypeName, ArrayList list)
        {
            // get referenced type
            SDataSchemaComplexType complexType = m_schema.ComplexTypes[complexTypeName];
            if (complexType == null)
                throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, complexTypeName));
            // identify collections
            foreach (SDataSchemaProperty prop in complexType.Properties)
            {
                // Only relationship properties marked as collections qualify, and their target
                // must itself be a complex type in the schema; the CompositeDepth check applies as
                // well.
                SDataSchemaRelationshipProperty rprop = prop as SDataSchemaRelationshipProperty;
                // check if it is a coolection
                if (rprop != null && rprop.IsCollection &&
                    // check if maximum composite depth is reached
                    CompositeDepth(entityName) <= 1 &&
                    // check if it is a complex type
                    m_schema.ComplexTypes[rprop.Type.QualifiedName.Name] != null)
                {
                    // add child entity to the list
                    string name = entityName + rprop.Name;
                    // Recursing with the new name plus the separator extends the path by one
                    // level, so Order.Lines. becomes the prefix for its own collections.
                    list.Add(name);
                    // check subcollections
                    GetChildEntityNames(name + Consts.PropertySep, rprop.Type.QualifiedName.Name, list);
                }
            }
        }
        private void EnsureConnected()
        {
            // make sure connection is enabled
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);
        }
        /// <summary>
        /// The order of steps matters. The parameters are checked before anything is built, the
        /// service is configured before the schema request uses it, and m_schema is replaced only
        /// when Read returns, so a failed read leaves the previous schema in place.
        /// </summary>
        private SDataServiceEx InitConnection()
        {
            SDataServiceEx sdata = null;

            // let's check if parameters are fine
            string errText = string.Empty;
            if (!CheckParameters(out errText))
                throw new Exception(errText);

            // assemble the URL string
            string URL = MakeURL(this.ServerHost);
            // finally connect
            sdata = new SDataServiceEx(URL, this.ServerUser, this.ServerPassword);
            // set connection params
            sdata.UserAgent = Res.Connections.UserAgent;
            sdata.Timeout = this.ServerTimeout * 1000; // convert to ms
            // setup proxy info
            if (!string.IsNullOrEmpty(this.ProxyHost))
            {
                // With no proxy user the proxy uses default credentials; otherwise the proxy user
                // and password are sent. Without a ProxyHost no proxy is assigned.
                var proxy = new WebProxy(this.ProxyHost, this.ProxyPort);
                if (string.IsNullOrEmpty(this.ProxyUser))
                    proxy.UseDefaultCredentials = true;
                else
                    proxy.Credentials = new NetworkCredential(this.ProxyUser, this.ProxyPassword);
                sdata.Proxy = proxy;
            }

            // try to read schema
            SDataResourceSchemaRequest request = new SDataResourceSchemaRequest(sdata);
            m_schema = request.Read();
            // done
            return sdata;
        }

        internal static int CompositeDepth(string compositeName)
        {
            return Regex.Matches(compositeName, Consts.PropertySep).Count;
        }
        #endregion

        #region Helper classes
        /// <summary>
        /// Service subclass whose ExecuteRequest builds each request itself, so that the Proxy
        /// assigned in InitConnection is applied to it.
        /// </summary>
        public sealed class SDataServiceEx : SDataService
        {
            public SDataServiceEx(string serverUrl, string userName, string password) :
                base(serverUrl, userName, password)
            {
            }

            /// <summary>
            /// Copies the credentials, timeout, cookies and user agent from the service onto a new
            /// request for the single requested operation. The proxy is set only when one was
            /// assigned.
            /// </summary>
            protected override ISDataResponse ExecuteRequest(string resourceKind, RequestOperation requestOperation, params MediaType[] acceptTypes)
            {
                SDataRequest request = new SDataRequest(resourceKind, new[] { requestOperation });

                request.Accept = acceptTypes;

                request.UserName = this.UserName;
                request.Password = this.Password;
                request.Timeout = this.Timeout;
                request.Cookies = this.Cookies;

                request.UserAgent = this.UserAgent;

                if (m_proxy != null)
                    request.Proxy = m_proxy;

                return request.GetResponse();
            }

            private System.Net.IWebProxy m_proxy;

            public System.Net.IWebProxy Proxy
            {
                get { return m_proxy; }
                set { m_proxy = value; }
            }
        }
        #endregion
    }
}
