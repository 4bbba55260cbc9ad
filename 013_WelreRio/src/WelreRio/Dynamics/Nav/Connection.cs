/*
 * Connects to a Dynamics NAV SOAP web service and exposes its companies, pages, page fields and
 * record operations to SSIS code through IConnection. Connection holds the settings, which can be
 * parsed from or rendered into a semicolon-separated key=value connection string. Connect builds a
 * NavService from those settings and fetches the company list once as a first round trip, and each
 * page call then passes the current CompanyName to NavService. NavService builds SOAP envelopes by
 * string formatting, posts them to URLs under its base Url, and flattens the XPath-selected
 * replies into strings of "name:value" pairs joined by Consts.ColumnSeparator. PageField turns the
 * "name:type" strings from GetPageFields into SSIS column metadata; settings must be in place
 * before Connect, and every query method throws until Connect has succeeded.
 */
using System;
using System.Collections;
using System.IO;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Net;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace WelreRio.Dynamics.Nav
{
    /// <summary>
    /// A non-null navService marks the connected state; Connect and Close change it under a lock on
    /// this instance, while the query methods read it without locking.
    /// </summary>
    internal sealed class Connection : IDisposable, IConnection
    {
        #region Member Variables

        /// <summary>
        /// When true, CreateService builds a GzipService instead of a plain NavService; this is
        /// only read at connect time.
        /// </summary>
        private bool m_compression;
        /// <summary>
        /// Copied into the service's UnsafeAuthenticatedConnectionSharing and, when true, also
        /// gives the service a per-user connection group name.
        /// </summary>
        private bool m_sharing;
        /// <summary>
        /// A value of 0 (Consts.DefaultProxyPort) counts as "not given" in the argument branch of
        /// InitAttributes.
        /// </summary>
        private int m_proxyPort;

        /// <summary>
        /// Non-null exactly while connected; IsConnected tests nothing else.
        /// </summary>
        private NavService navService;
        /// <summary>
        /// Filled by CreateService from the service's company query and returned as is by
        /// GetCompanies; Close sets it back to null.
        /// </summary>
        private string[] navCompanies;

        /// <summary>
        /// Holds either the last string assigned through ConnectionString or, once the getter has
        /// run, the full rendered string, which includes both passwords.
        /// </summary>
        internal string m_connectionString = String.Empty;

        private string m_serverHost = String.Empty;
        private string m_serverUser = String.Empty;
        private string m_serverPassword = String.Empty;
        private string m_companyName = String.Empty;
        /// <summary>
        /// In seconds; CreateService multiplies by 1000 for the service timeout in milliseconds.
        /// </summary>
        private int m_serverTimeout = Consts.DefaultServerTimeout;
        /// <summary>
        /// Initialised straight from the constant; later assignments go through the InstanceName
        /// setter, which maps null or empty back to this default.
        /// </summary>
        private string m_instanceName = Consts.DefaultInstanceName;
        /// <summary>
        /// Defaults to true, which makes Close and therefore Dispose leave the service in place.
        /// </summary>
        private bool m_retainSameConnection = true;

        private string m_proxyHost = String.Empty;
        private string m_proxyUser = String.Empty;
        private string m_proxyPassword = String.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// EnableStrongTls runs here so that it happens before any service or request is created by
        /// this instance.
        /// </summary>
        public Connection()
        {
            // Enable strong TLS, if possible
            WelreRio.SqlServer.SSIS.Utils.EnableStrongTls();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose only delegates to Close, so with RetainSameConnection true it releases nothing.
        /// </summary>
        public void Dispose()
        {
            if (IsConnected ())
            {
                Close ();
            }
        }

        #endregion

        #region IConnection Overridden Members
        /// <summary>
        /// The connected check sits inside the lock so two concurrent callers cannot both build a
        /// service; a second call on a connected instance does nothing.
        /// </summary>
        public void Connect()
        {
            lock (this)
            {
                if (!IsConnected())
                {
                    // If CreateService throws, navService stays null and the instance remains
                    // disconnected.
                    this.navService = CreateService();
                }
            }
        }

        /// <summary>
        /// Only acts when RetainSameConnection is false; otherwise the service and the cached
        /// company list are kept for reuse.
        /// </summary>
        public void Close()
        {
            if (!this.RetainSameConnection)
            {
                lock (this)
                {
                    if (IsConnected())
                    {
                        this.navService.Dispose();
                        this.navService = null;

                        // Cleared with the service so a later Connect fills the company list again
                        // from the new service.
                        this.navCompanies = null;
                    }
                }
            }
        }

        public bool IsConnected()
        {
            return this.navService != null;
        }

        /// <summary>
        /// Returns the array cached at connect time without another request, so every caller gets
        /// that same array instance.
        /// </summary>
        public string[] GetCompanies()
        {
            if (!IsConnected())
            {
                throw new Exception(Res.Connections.ErrNotConnected);
            }
            return this.navCompanies;
        }

        /// <summary>
        /// Like every page method below, this requires a connection and a non-empty CompanyName,
        /// and throws a plain Exception with a resource message otherwise.
        /// </summary>
        public string[] GetPages()
        {
            if (!IsConnected())
            {
                throw new Exception(Res.Connections.ErrNotConnected);
            }

            if (String.IsNullOrEmpty(this.CompanyName))
            {
                throw new Exception(Res.Connections.InvalidOrganization);
            }

            return this.navService.GetPages(this.CompanyName);
        }

        public IPageField[] GetPageFields(string pageName)
        {
            if (!IsConnected())
            {
                throw new Exception(Res.Connections.ErrNotConnected);
            }

            if (String.IsNullOrEmpty(this.CompanyName))
            {
                throw new Exception(Res.Connections.InvalidOrganization);
            }

            // Each result string has the form "name:type", which the PageField constructor splits
            // again at its first colon.
            string[] navFieldsResult = this.navService.GetPageFields(this.CompanyName, pageName);

            int navFieldsLen = navFieldsResult.Length;
            IPageField[] outputFields = new IPageField[navFieldsLen];
            // One PageField per returned string, in the same order; an empty result gives an empty
            // array.
            for(int cnt = 0 ; cnt < navFieldsLen; cnt++)
            {
                outputFields[cnt] = new PageField(navFieldsResult[cnt]);
            }
            return outputFields;
        }

        /// <summary>
        /// bookmarkKey and pageSize are passed on for paging; filters uses the same pair format as
        /// records, with ColumnSeparator between "field:criteria" pairs.
        /// </summary>
        public string[] ReadMultiple(string pageName, string filters, string bookmarkKey, int pageSize)
        {
            if (!IsConnected())
            {
                throw new Exception(Res.Connections.ErrNotConnected);
            }

            if (String.IsNullOrEmpty(this.CompanyName))
            {
                throw new Exception(Res.Connections.InvalidOrganization);
            }

            return this.navService.ReadMultiple(this.CompanyName, pageName, filters, bookmarkKey, pageSize);
        }

        /// <summary>
        /// Records are ColumnSeparator-joined "field:value" strings; the result holds the SystemId
        /// values the service returns for the created rows.
        /// </summary>
        public string[] CreateMultiple(string pageName, string[] records)
        {
            if (!IsConnected())
            {
                throw new Exception(Res.Connections.ErrNotConnected);
            }

            if (String.IsNullOrEmpty(this.CompanyName))
            {
                throw new Exception(Res.Connections.InvalidOrganization);
            }

            return this.navService.CreateMultiple(this.CompanyName, pageName, records);
        }


        /// <summary>
        /// Same record format and result as CreateMultiple, but posted as an UpdateMultiple call.
        /// </summary>
        public string[] UpdateMultiple(string pageName, string[] records)
        {
            if (!IsConnected())
            {
                throw new Exception(Res.Connections.ErrNotConnected);
            }

            if (String.IsNullOrEmpty(this.CompanyName))
            {
                throw new Exception(Res.Connections.InvalidOrganization);
            }

            return this.navService.UpdateMultiple(this.CompanyName, pageName, records);
        }


        /// <summary>
        /// Returns the boolean that the service reports for deleting the record with the given key.
        /// </summary>
        public bool Delete(string pageName, string key)
        {
            if (!IsConnected())
            {
                throw new Exception(Res.Connections.ErrNotConnected);
            }

            if (String.IsNullOrEmpty(this.CompanyName))
            {
                throw new Exception(Res.Connections.InvalidOrganization);
            }

            return this.navService.Delete(this.CompanyName, pageName, key);
        }

        #endregion

        /// <summary>
        /// Shared constants and formats; NavService and PageField read ColumnSeparator and
        /// DefaultStringColumnLen from here.
        /// </summary>
        public static class Consts
        {
            /// <summary>
            /// Seconds, converted to milliseconds in CreateService; also the "not given" marker for
            /// the timeout argument of InitAttributes.
            /// </summary>
            public const int DefaultServerTimeout = 100;
            public const int DefaultProxyPort = 0;
            /// <summary>
            /// Length assigned to every string (DT_WSTR) page field except a field named bookmark.
            /// </summary>
            public const int DefaultStringColumnLen = 250;

            public const string DefaultInstanceName = "DynamicsNAV";
            public const string ValueSeparator = ":";
            public const string BookmarkColumn = "Key";
            // User-Agent of the web-service requests: this assembly's name and version.
            public static readonly string UserAgent = typeof(Connection).Assembly.GetName().Name + "/" + typeof(Connection).Assembly.GetName().Version;
            /// <summary>
            /// Separates "name:value" pairs inside one record string, in filters, read results and
            /// write input alike.
            /// </summary>
            public static string ColumnSeparator = "#|%date%|#";
        }

        /// <summary>
        /// Variant chosen when Compression is on; it differs from NavService only in the two points
        /// below.
        /// </summary>
        private sealed class GzipService : NavService
        {
            public GzipService()
                : base()
            {
                // Lets the protocol accept compressed responses.
                this.EnableDecompression = true;
            }

            protected override WebRequest GetWebRequest(Uri uri)
            {
                // The request made by the base protocol is handed to GzipWebRequest, and that
                // wrapper is what this service uses.
                return new GzipWebRequest(base.GetWebRequest(uri));
            }
        }

        #region Public Properties

        public Boolean Compression
        {
            get { return this.m_compression; }
            set { this.m_compression = value; }
        }

        public Boolean ConnectionSharing
        {
            get { return this.m_sharing; }
            set { this.m_sharing = value; }
        }

        #endregion

        #region IConnection Overridden Properties

        /// <summary>
        /// This is the connection string used to open up a connection to a Dynamics NAV Data Source. 
        /// </summary>
        public string ConnectionString
        {
            // Renders every setting as key=value pairs; the string returned leaves out both
            // passwords, while the copy kept in m_connectionString adds them at the end.
            get
            {
                // Example: host "navhost:7047", timeout 100 and defaults elsewhere give
                // "NavWebService=navhost:7047;NavUser=;NavCompany=;NavTimeout=100;NavInstance=DynamicsNAV;NavRetainSameConnection=True;...".
                string x = "NavWebService=" + this.ServerHost +
                    ";NavUser=" + this.ServerUser +
                    ";NavCompany=" + this.CompanyName +
                    ";NavTimeout=" + this.ServerTimeout +
                    ";NavInstance=" + this.InstanceName +
                    ";NavRetainSameConnection=" + this.RetainSameConnection.ToString() +
                    ";NavCompression=" + this.Compression.ToString() +
                    ";NavConnectionSharing=" + this.ConnectionSharing.ToString() +
                    ";NavProxyHost=" + this.ProxyHost +
                    ";NavProxyPort=" + this.ProxyPort +
                    ";NavProxyUser=" + this.ProxyUser;
                this.m_connectionString =
                    x +
                    ";NavPassword=" + this.ServerPassword +
                    ";NavProxyPassword=" + this.ProxyPassword;

                return x;
            }

            // Stores the string, mapping null to empty, and then parses it into the properties
            // through InitAttributes.
            set
            {
                this.m_connectionString = value;
                if (this.m_connectionString == null)
                {
                    this.m_connectionString = String.Empty;
                }
                // The arguments are all empty or default, so the argument branch of InitAttributes
                // changes no property when the string is empty.
                InitAttributes(String.Empty, String.Empty, String.Empty, String.Empty, Consts.DefaultServerTimeout, Consts.DefaultInstanceName,
                    true, false, false, String.Empty, Consts.DefaultProxyPort, String.Empty, String.Empty);
            }
        }

        /// <summary>
        /// Has two modes: a non-empty m_connectionString is parsed key by key, and otherwise each
        /// argument replaces its property only when it differs from its "not given" value.
        /// </summary>
        private void InitAttributes(string navWebService, string navUser,
            string navPassword, string navCompany, int navTimeout, string navInstance, bool navRetainSameConnection,
            bool navCompression, bool navConnectionSharing, string navProxyHost, int navProxyPort, string navProxyUser,
            string navProxyPassword)
        {
            if (!String.IsNullOrEmpty(this.m_connectionString))
            {
                // Each lookup passes the key name and the property's current value to
                // GetParameter; the typed values are converted afterwards with Convert.
                this.ServerHost = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, "NavWebService", ServerHost);
                this.ServerUser = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, "NavUser", ServerUser);
                this.ServerPassword = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, "NavPassword", ServerPassword);
                this.CompanyName = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, "NavCompany", CompanyName);
                // Convert.ToInt32 throws on a non-numeric NavTimeout value, and the properties
                // after this line are then not assigned.
                this.ServerTimeout = Convert.ToInt32(WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, "NavTimeout", (object)ServerTimeout));
                this.InstanceName = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, "NavInstance", InstanceName);
                // Assigning RetainSameConnection runs its setter, which calls Close, so parsing
                // "False" here drops a live service at once.
                this.RetainSameConnection = Convert.ToBoolean(WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, "NavRetainSameConnection", (object)RetainSameConnection));
                this.Compression = Convert.ToBoolean(WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, "NavCompression", (object)Compression));
                this.ConnectionSharing = Convert.ToBoolean(WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, "NavConnectionSharing", (object)ConnectionSharing));
                this.ProxyHost = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, "NavProxyHost", ProxyHost);
                this.ProxyPort = Convert.ToInt32(WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, "NavProxyPort", (object)ProxyPort));
                this.ProxyUser = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, "NavProxyUser", ProxyUser);
                this.ProxyPassword = WelreRio.SqlServer.SSIS.Utils.GetParameter(this.m_connectionString, "NavProxyPassword", ProxyPassword);
            }
            else
            {
                // Empty strings keep the current value, so a string argument can set a property
                // but never clear it.
                ServerHost = String.IsNullOrEmpty(navWebService) ? ServerHost : navWebService;
                ServerUser = String.IsNullOrEmpty(navUser) ? ServerUser : navUser;
                ServerPassword = String.IsNullOrEmpty(navPassword) ? ServerPassword : navPassword;
                CompanyName = String.IsNullOrEmpty(navCompany) ? CompanyName : navCompany;
                // Passing exactly the default, such as 100 seconds, keeps the current timeout; any
                // other value replaces it.
                ServerTimeout = navTimeout == Consts.DefaultServerTimeout ? ServerTimeout : navTimeout;
                InstanceName = (navInstance == Consts.DefaultInstanceName) ? InstanceName : navInstance;
                // Only false has an effect here: true keeps the current value and false sets the
                // property to false.
                RetainSameConnection = navRetainSameConnection ? RetainSameConnection : navRetainSameConnection;
                // The reverse of the line above: only true has an effect, so these flags can be
                // switched on here but not off.
                Compression = !navCompression ? Compression : navCompression;
                ConnectionSharing = !navConnectionSharing ? ConnectionSharing : navConnectionSharing;
                ProxyHost = String.IsNullOrEmpty(navProxyHost) ? ProxyHost : navProxyHost;
                // Port 0 means "keep the current port", so a port of 0 can never be set through
                // this branch.
                ProxyPort = navProxyPort == Consts.DefaultProxyPort ? ProxyPort : navProxyPort;
                ProxyUser = String.IsNullOrEmpty(navProxyUser) ? ProxyUser : navProxyUser;
                ProxyPassword = String.IsNullOrEmpty(navProxyPassword) ? ProxyPassword : navProxyPassword;
            }
        }

        public string ServerHost
        {
            get { return this.m_serverHost; }
            set { this.m_serverHost = value; }
        }

        public string ServerUser
        {
            get { return this.m_serverUser; }
            set { this.m_serverUser = value; }
        }

        public string ServerPassword
        {
            get { return this.m_serverPassword; }
            set { this.m_serverPassword = value; }
        }

        public string CompanyName
        {
            get { return this.m_companyName; }
            set { this.m_companyName = value; }
        }

        public int ServerTimeout
        {
            get { return this.m_serverTimeout; }
            set { this.m_serverTimeout = value; }
        }

        /// <summary>
        /// The setter maps null or empty to Consts.DefaultInstanceName, so the URL built in
        /// formatServiceUrl always has a non-empty instance segment.
        /// </summary>
        public string InstanceName
        {
            get { return this.m_instanceName; }
            set 
            { 
                m_instanceName = value; 
                if(String.IsNullOrEmpty(m_instanceName))
                {
                    m_instanceName = Consts.DefaultInstanceName;
                }
            }
        }

        public bool RetainSameConnection
        {
            get { return this.m_retainSameConnection; }
            // Close runs after the new value is stored: setting false releases a live service
            // immediately, and setting true makes Close return without acting.
            set 
            { 
                this.m_retainSameConnection = value; 
                Close(); 
            }
        }

        #region NAV Proxy Settings

        public string ProxyHost
        {
            get { return this.m_proxyHost; }
            set { this.m_proxyHost = value; }
        }

        public int ProxyPort
        {
            get { return this.m_proxyPort; }
            set { this.m_proxyPort = value; }
        }

        public string ProxyUser
        {
            get { return this.m_proxyUser; }
            set { this.m_proxyUser = value; }
        }

        public string ProxyPassword
        {
            get { return this.m_proxyPassword; }
            set { this.m_proxyPassword = value; }
        }

        #endregion
        
        #endregion

        #region Dynamics NAV Utilities

        /// <summary>
        /// Only ServerHost is checked; user, password, company and proxy may all be empty when
        /// connecting.
        /// </summary>
        private bool CheckConnectionParams(ref string errMsg)
        {
            bool isOk = false;

            if (String.IsNullOrEmpty(this.ServerHost))
            {
                errMsg = Res.Connections.InvalidServerHost;
            }
            else
            {
                isOk = true;
            }
            return isOk;
        }

        private string formatServiceUrl(string serverHost)
        {
            string url = serverHost;
            if (!url.StartsWith("http"))
            {
                url = "http://" + url;
            }

            // NavService appends its own paths to this, such as "/SystemService" or
            // "/{company}/Page/{page}".
            url = url + String.Format("/{0}/Services", this.InstanceName);
            return url;
        }

        /// <summary>
        /// Validates the settings, configures a new service and proves it with a company request;
        /// the caller only gets a service once that request has succeeded.
        /// </summary>
        private NavService CreateService()
        {
            NavService service = null;

            string errMsg = String.Empty;
            if (!CheckConnectionParams(ref errMsg))
            {
                throw new Exception(errMsg);
            }

            // Compression decides the concrete class; everything configured below applies to both
            // variants.
            if (Compression)
            {
                service = new GzipService();
            }
            else
            {
                service = new NavService();
            }

            service.UserAgent = Consts.UserAgent;
            // Example: the default 100 seconds becomes 100000 milliseconds.
            service.Timeout = ServerTimeout * 1000;
            // Makes the service send credentials with its requests without waiting for a challenge
            // first.
            service.PreAuthenticate = true;
            service.Url = formatServiceUrl(ServerHost);
            // With no ServerUser no credentials are set, and requests go out with whatever the
            // protocol uses by default.
            if (!String.IsNullOrEmpty(ServerUser))
            {
                string userName = ServerUser;
                // The user name is passed by reference to GetDomainFromUser, whose return value
                // becomes the credential's domain.
                string domain = WelreRio.SqlServer.SSIS.Utils.GetDomainFromUser(ref userName);
                service.Credentials = new NetworkCredential(userName, ServerPassword, domain);
            }
            // With sharing on, the authenticated connections of this process go into a "NAV"
            // connection group per server user.
            service.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;
            if (ConnectionSharing)
            {
                // Example: ServerUser "sales" gives the group name "NAV:sales", keeping shared
                // connections apart per user name.
                service.ConnectionGroupName = "NAV:" + ServerUser;
            }

            // The proxy is only set when ProxyHost is given; ProxyPort is ignored otherwise.
            if (!String.IsNullOrEmpty(ProxyHost))
            {
                WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
                if (String.IsNullOrEmpty(ProxyUser))
                {
                    // use default credentials when no proxy user is given
                    proxy.UseDefaultCredentials = true;
                }
                else
                {
                    proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
                }
                service.Proxy = proxy;
            }

            try
            {
                // The company request is the first real round trip, so bad URLs, credentials or
                // proxies fail here, and the result is cached for GetCompanies.
                navCompanies = service.GetCompanies();
            }
            catch
            {
                // The half-built service is disposed before the original exception is rethrown
                // with its stack, so a failed connect leaves nothing open.
                service.Dispose();
                throw;
            }

            return service;
        }

        #endregion
    }

    /// <summary>
    /// Each method builds one HTTP request from Url, writes a SOAP envelope for POSTs, and parses
    /// the XML reply; nothing is cached between calls.
    /// </summary>
    internal class NavService : HttpWebClientProtocol
    {
        private static class Consts
        {
            public const string ActionCompanies = "urn:microsoft-dynamics-schemas/nav/system/:Companies";
            /// <summary>
            /// In these SOAPAction formats {0} is filled with the lowercased, XML-escaped page
            /// name.
            /// </summary>
            public const string ActionReadMulti_1P = "urn:microsoft-dynamics-schemas/page/{0}:ReadMultiple";
            public const string ActionCreateMulti_1P = "urn:microsoft-dynamics-schemas/page/{0}:CreateMultiple";
            public const string ActionUpdateMulti_1P = "urn:microsoft-dynamics-schemas/page/{0}:UpdateMultiple";
            public const string ActionDelete_1P = "urn:microsoft-dynamics-schemas/page/{0}:Delete";

            public const string SystemService = "/SystemService";
            /// <summary>
            /// Formats with {0} as the XML-escaped company name and, for pages, {1} as the
            /// XML-escaped page name, appended to Url.
            /// </summary>
            public const string Services_1P = "/{0}/Services";
            public const string PageService_2P = "/{0}/Page/{1}";

            public const string SoapAction = "SOAPAction";
            /// <summary>
            /// Every POST body is formatted into this envelope, with the operation element as {0},
            /// then sent as UTF-8 bytes.
            /// </summary>
            public const string SoapEnvelope_1P = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>{0}</soap:Body></soap:Envelope>";

            public const string GetCompanies = "<Companies xmlns=\"urn:microsoft-dynamics-schemas/nav/system/\" />";
            public const string ReadMultiple_2P = "<ReadMultiple xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\">{1}</ReadMultiple>";
            public const string Filter_2P = "<filter><Field>{0}</Field><Criteria>{1}</Criteria></filter>";
            public const string Bookmark_1P = "<bookmarkKey>{0}</bookmarkKey>";
            public const string SetSize_1P = "<setSize>{0}</setSize>";

            public const string CreateMultiple_3P = "<CreateMultiple xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\"><{1}_List>{2}</{1}_List></CreateMultiple>";
            public const string UpdateMultiple_3P = "<UpdateMultiple xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\"><{1}_List>{2}</{1}_List></UpdateMultiple>";
            public const string Delete_2P = "<Delete xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\"><Key>{1}</Key></Delete>";
        }

        #region Constructors

        public NavService()
        {
        }
        #endregion

        #region NAV Methods

        /// <summary>
        /// Получить компании NAV
        /// </summary>
        /// <returns>Массив компаний</returns>
        public string[] GetCompanies()
        {
            ArrayList arrayList = new ArrayList();
            // Uses the system service below the instance URL, so this call needs no company name.
            HttpWebRequest httpWebRequest = (HttpWebRequest)base.GetWebRequest(new Uri(this.Url + Consts.SystemService));
            httpWebRequest.Headers.Add(Consts.SoapAction, Consts.ActionCompanies);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "text/xml";
            using (Stream requestStream = httpWebRequest.GetRequestStream())
            {
                // The request stream is closed by the using block before the response is
                // requested.
                byte[] bytes = this.StringToUTF8Array(string.Format(Consts.SoapEnvelope_1P, Consts.GetCompanies));
                requestStream.Write(bytes, 0, bytes.Length);
            }
            // The request goes through Utils.GetWebResponse, and the response is disposed after
            // parsing.
            using (WebResponse webResponse = WelreRio.SqlServer.SSIS.Utils.GetWebResponse(httpWebRequest))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(webResponse.GetResponseStream());
                XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNamespaceManager.AddNamespace("ws", "urn:microsoft-dynamics-schemas/nav/system/");
                xmlNamespaceManager.AddNamespace("Company", "urn:microsoft-dynamics-schemas/nav/system/:Company");
                // The outer Company_List and Company elements are in the system namespace while
                // the inner Company and its Name are matched without one; each matched Name's text
                // becomes one company.
                foreach (object node in xmlDocument.SelectNodes("//ws:Company_List/ws:Company/Company/Name", xmlNamespaceManager))
                {
                    XmlNode xmlNode = (XmlNode)node;
                    arrayList.Add(xmlNode.InnerText);
                }
            }
            return (string[])arrayList.ToArray(typeof(string));
        }

        /// <summary>
        /// Возвращает список страниц WebService
        /// </summary>
        /// <returns>Массив страниц</returns>
        public string[] GetPages(string companyName)
        {
            ArrayList arrayList = new ArrayList();
            // A plain request for the company's service listing, without a SOAP body; the company
            // name is XML-escaped before it is put into the URL.
            using (WebResponse webResponse = WelreRio.SqlServer.SSIS.Utils.GetWebResponse((HttpWebRequest)base.GetWebRequest(new Uri(this.Url + string.Format(Consts.Services_1P, SecurityElement.Escape(companyName))))))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(webResponse.GetResponseStream());
                XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNamespaceManager.AddNamespace("ws", "urn:microsoft-dynamics-schemas/wsdl");
                xmlNamespaceManager.AddNamespace("page", "http://schemas.microsoft.com/nav/2015/page-metadata-dotnet");
                // Each page entry's href ends in the page name, which is the part kept after the
                // last slash.
                foreach (object node in xmlDocument.SelectNodes("//ws:service/page:entry", xmlNamespaceManager))
                {
                    XmlElement xmlElement = (XmlElement)node;
                    string attribute = xmlElement.GetAttribute("href");
                    // Example: an href ending ".../Page/Customer" gives "Customer"; an href
                    // without a slash is kept whole.
                    arrayList.Add(attribute.Substring(attribute.LastIndexOf("/") + 1));
                }
            }
            return (string[])arrayList.ToArray(typeof(string));
        }

        /// <summary>
        /// Возвращает список полей страницы
        /// </summary>
        /// <returns>Массив полей</returns>
        public string[] GetPageFields(string companyName, string pageName)
        {
            ArrayList arrayList = new ArrayList();
            // The escaped page name is used both in the URL and in the XPath view filter below.
            pageName = SecurityElement.Escape(pageName);
            using (WebResponse webResponse = WelreRio.SqlServer.SSIS.Utils.GetWebResponse((HttpWebRequest)base.GetWebRequest(new Uri(this.Url + string.Format(Consts.PageService_2P, SecurityElement.Escape(companyName), pageName)))))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(webResponse.GetResponseStream());
                XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNamespaceManager.AddNamespace("pdn", "http://schemas.microsoft.com/nav/2015/page-metadata-dotnet");
                xmlNamespaceManager.AddNamespace("nav", "http://schemas.microsoft.com/nav/2009/RoleTailoredClient");
                // Matches fields in either metadata format: all pageMetadata fields, or the fields
                // of the nav view named after the page.
                foreach (object node in xmlDocument.SelectNodes(string.Format("//pdn:pageMetadata/pdn:field | //nav:view[@name='{0}']/nav:field", pageName), xmlNamespaceManager))
                {
                    XmlElement xmlElement = (XmlElement)node;
                    string attribute = xmlElement.GetAttribute("type");
                    // The type attribute is read as "prefix:name", and typeName is the part after
                    // the first colon.
                    int colonIndex = attribute.IndexOf(":");
                    string typeName = attribute.Substring(colonIndex + 1);
                    // A field is kept when its type prefix is "nav", or when the document has a
                    // nav:dataItem whose tableID equals typeName.
                    if (!(attribute.Substring(0, colonIndex) != "nav") || xmlDocument.SelectSingleNode(string.Format("//nav:dataItem/@tableID[.='{0}']", typeName), xmlNamespaceManager) != null)
                    {
                        // Example: field "Amount" with type "nav:Decimal" is added as
                        // "Amount:Decimal".
                        arrayList.Add(string.Format("{0}{1}{2}", xmlElement.GetAttribute("name"), ":", typeName));
                    }
                }
            }
            return (string[])arrayList.ToArray(typeof(string));
        }

        public string[] ReadMultiple(string companyName, string pageName, string filters, string bookmarkKey, int pageSize)
        {
            // Returns one string per record in reply order; an empty reply gives an empty array.
            ArrayList arrayList = new ArrayList();
            pageName = SecurityElement.Escape(pageName);
            HttpWebRequest httpWebRequest = (HttpWebRequest)base.GetWebRequest(new Uri(this.Url + string.Format(Consts.PageService_2P, SecurityElement.Escape(companyName), pageName)));
            // The SOAPAction and the request namespace use the lowercased page name, while the
            // result XPath below uses it unchanged.
            httpWebRequest.Headers.Add(Consts.SoapAction, string.Format(Consts.ActionReadMulti_1P, pageName.ToLower()));
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "text/xml";
            using (Stream requestStream = httpWebRequest.GetRequestStream())
            {
                // bookmarkKey and setSize always come first in the body; the filter elements
                // follow them.
                string body = string.Format(Consts.Bookmark_1P, SecurityElement.Escape(bookmarkKey)) + string.Format(Consts.SetSize_1P, pageSize);
                if (!string.IsNullOrEmpty(filters))
                {
                    // Regex.Unescape first turns escape sequences in the filter text into
                    // characters, then the text is split at ColumnSeparator with empty pieces
                    // dropped.
                    string[] pairs = Regex.Unescape(filters).Split(new string[] { Connection.Consts.ColumnSeparator }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string pair in pairs)
                    {
                        int colonIndex = pair.IndexOf(":");
                        // Split at the first colon only, so "Date:01..31" gives field "Date" and
                        // criteria "01..31"; only the criteria is XML-escaped.
                        body += string.Format(Consts.Filter_2P, pair.Substring(0, colonIndex), SecurityElement.Escape(pair.Substring(colonIndex + 1)));
                    }
                }
                // The finished body is wrapped in the ReadMultiple element for the page namespace,
                // then in the SOAP envelope.
                body = string.Format(Consts.ReadMultiple_2P, pageName.ToLower(), body);
                byte[] bytes = this.StringToUTF8Array(string.Format(Consts.SoapEnvelope_1P, body));
                requestStream.Write(bytes, 0, bytes.Length);
            }
            using (WebResponse webResponse = WelreRio.SqlServer.SSIS.Utils.GetWebResponse(httpWebRequest))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(webResponse.GetResponseStream());
                XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNamespaceManager.AddNamespace("ws", "urn:microsoft-dynamics-schemas/nav/system/");
                xmlNamespaceManager.AddNamespace("page", string.Format("urn:microsoft-dynamics-schemas/page/{0}", pageName.ToLower()));
                StringBuilder stringBuilder = new StringBuilder();
                xmlNamespaceManager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
                // Selects the record elements, each named after the page, inside the doubly nested
                // ReadMultiple_Result.
                foreach (object node in xmlDocument.SelectNodes(string.Format("/soap:Envelope/soap:Body/page:ReadMultiple_Result/page:ReadMultiple_Result/page:{0}", pageName), xmlNamespaceManager))
                {
                    XmlElement xmlElement = (XmlElement)node;
                    // The builder is reused per record, so it is reset here before the fields of
                    // the next record are appended.
                    stringBuilder.Length = 0;
                    foreach (object childNode in xmlElement.ChildNodes)
                    {
                        XmlElement child = (XmlElement)childNode;
                        if (stringBuilder.Length > 0)
                        {
                            stringBuilder.Append(Connection.Consts.ColumnSeparator);
                        }
                        // Example: children No=10 and Name=A give "No:10" then the separator then
                        // "Name:A"; the separator goes only between pairs.
                        stringBuilder.Append(string.Format("{0}{1}{2}", child.LocalName, ":", child.InnerText));
                    }
                    arrayList.Add(stringBuilder.ToString());
                }
            }
            return (string[])arrayList.ToArray(typeof(string));
        }

        /// <summary>
        /// Sends all records in one CreateMultiple call and returns the SystemId texts of the rows
        /// in the reply.
        /// </summary>
        public string[] CreateMultiple(string companyName, string pageName, string[] records)
        {
            ArrayList arrayList = new ArrayList();
            pageName = SecurityElement.Escape(pageName);
            HttpWebRequest httpWebRequest = (HttpWebRequest)base.GetWebRequest(new Uri(this.Url + string.Format(Consts.PageService_2P, SecurityElement.Escape(companyName), pageName)));
            httpWebRequest.Headers.Add(Consts.SoapAction, string.Format(Consts.ActionCreateMulti_1P, pageName.ToLower()));
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "text/xml";
            using (Stream requestStream = httpWebRequest.GetRequestStream())
            {
                // When records is empty the body is empty, and the method returns an empty array
                // without reading any response.
                string body = this.addListElements(pageName, records);
                if (string.IsNullOrEmpty(body))
                {
                    return new string[0];
                }
                // The list element is named from the page name as given, such as "Customer_List",
                // while the namespace uses it lowercased.
                body = string.Format(Consts.CreateMultiple_3P, new object[] { pageName.ToLower(), pageName, body });
                byte[] bytes = this.StringToUTF8Array(string.Format(Consts.SoapEnvelope_1P, body));
                requestStream.Write(bytes, 0, bytes.Length);
            }
            using (WebResponse webResponse = WelreRio.SqlServer.SSIS.Utils.GetWebResponse(httpWebRequest))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(webResponse.GetResponseStream());
                XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNamespaceManager.AddNamespace("ws", "urn:microsoft-dynamics-schemas/nav/system/");
                xmlNamespaceManager.AddNamespace("page", string.Format("urn:microsoft-dynamics-schemas/page/{0}", pageName.ToLower()));
                // Only SystemId elements under the page-named records are read; records without
                // one add nothing to the result.
                foreach (object node in xmlDocument.SelectNodes(string.Format("//page:CreateMultiple_Result/page:CreateMultiple_Result/page:{0}/page:SystemId", pageName), xmlNamespaceManager))
                {
                    XmlElement xmlElement = (XmlElement)node;
                    arrayList.Add(xmlElement.InnerText);
                }
            }
            return (string[])arrayList.ToArray(typeof(string));
        }

        /// <summary>
        /// Same request shape as CreateMultiple with UpdateMultiple names, including the early
        /// empty return when there are no records.
        /// </summary>
        public string[] UpdateMultiple(string companyName, string pageName, string[] records)
        {
            ArrayList arrayList = new ArrayList();
            pageName = SecurityElement.Escape(pageName);
            HttpWebRequest httpWebRequest = (HttpWebRequest)base.GetWebRequest(new Uri(this.Url + string.Format(Consts.PageService_2P, SecurityElement.Escape(companyName), pageName)));
            httpWebRequest.Headers.Add(Consts.SoapAction, string.Format(Consts.ActionUpdateMulti_1P, pageName.ToLower()));
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "text/xml";
            using (Stream requestStream = httpWebRequest.GetRequestStream())
            {
                string body = this.addListElements(pageName, records);
                if (string.IsNullOrEmpty(body))
                {
                    return new string[0];
                }
                body = string.Format(Consts.UpdateMultiple_3P, new object[] { pageName.ToLower(), pageName, body });
                byte[] bytes = this.StringToUTF8Array(string.Format(Consts.SoapEnvelope_1P, body));
                requestStream.Write(bytes, 0, bytes.Length);
            }
            using (WebResponse webResponse = WelreRio.SqlServer.SSIS.Utils.GetWebResponse(httpWebRequest))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(webResponse.GetResponseStream());
                XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNamespaceManager.AddNamespace("ws", "urn:microsoft-dynamics-schemas/nav/system/");
                xmlNamespaceManager.AddNamespace("page", string.Format("urn:microsoft-dynamics-schemas/page/{0}", pageName.ToLower()));
                // Returns the SystemId texts from the UpdateMultiple reply, in reply order.
                foreach (object node in xmlDocument.SelectNodes(string.Format("//page:UpdateMultiple_Result/page:UpdateMultiple_Result/page:{0}/page:SystemId", pageName), xmlNamespaceManager))
                {
                    XmlElement xmlElement = (XmlElement)node;
                    arrayList.Add(xmlElement.InnerText);
                }
            }
            return (string[])arrayList.ToArray(typeof(string));
        }


        /// <summary>
        /// Posts one Delete with the XML-escaped key and returns the parsed return_value of the
        /// reply.
        /// </summary>
        public bool Delete(string companyName, string pageName, string key)
        {
            bool b = false;
            pageName = SecurityElement.Escape(pageName);
            HttpWebRequest httpWebRequest = (HttpWebRequest)base.GetWebRequest(new Uri(this.Url + string.Format(Consts.PageService_2P, SecurityElement.Escape(companyName), pageName)));
            httpWebRequest.Headers.Add(Consts.SoapAction, string.Format(Consts.ActionDelete_1P, pageName.ToLower()));
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "text/xml";
            using (Stream requestStream = httpWebRequest.GetRequestStream())
            {
                string body = string.Format(Consts.Delete_2P, pageName.ToLower(), SecurityElement.Escape(key));
                byte[] bytes = this.StringToUTF8Array(string.Format(Consts.SoapEnvelope_1P, body));
                requestStream.Write(bytes, 0, bytes.Length);
            }
            using (WebResponse webResponse = WelreRio.SqlServer.SSIS.Utils.GetWebResponse(httpWebRequest))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(webResponse.GetResponseStream());
                XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNamespaceManager.AddNamespace("ws", "urn:microsoft-dynamics-schemas/nav/system/");
                xmlNamespaceManager.AddNamespace("page", string.Format("urn:microsoft-dynamics-schemas/page/{0}", pageName.ToLower()));
                xmlNamespaceManager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
                XmlNode xmlNode = xmlDocument.SelectSingleNode("/soap:Envelope/soap:Body/page:Delete_Result/page:return_value", xmlNamespaceManager);
                // Convert.ToBoolean reads the text "true" or "false" regardless of case and throws
                // on any other text.
                b = Convert.ToBoolean(xmlNode.InnerText);
            }
            return b;
        }

        /// <summary>
        /// All request bodies go through here as UTF-8, matching the encoding declared in the
        /// envelope.
        /// </summary>
        private byte[] StringToUTF8Array(string valueString)
        {
            return Encoding.UTF8.GetBytes(valueString);
        }


        /// <summary>
        /// Builds the XML records for the write calls: one page-named element per record string,
        /// containing one element per "field:value" pair.
        /// </summary>
        private string addListElements(string pageName, string[] records)
        {
            StringBuilder stringBuilder = new StringBuilder();
            StringBuilder fields = new StringBuilder();
            for (int i = records.Length, j = 0; j < i; j++)
            {
                // Empty pieces are dropped by the split, so a trailing separator adds no field.
                string[] pairs = records[j].Split(new string[] { Connection.Consts.ColumnSeparator }, StringSplitOptions.RemoveEmptyEntries);
                fields.Length = 0;
                for (int k = pairs.Length, l = 0; l < k; l++)
                {
                    string pair = pairs[l];
                    // Split at the first colon, so a value such as "12:30" keeps its own colon;
                    // both the name and the value are XML-escaped.
                    int colonIndex = pair.IndexOf(":");
                    fields.Append(string.Format("<{0}>{1}</{0}>", SecurityElement.Escape(pair.Substring(0, colonIndex)), SecurityElement.Escape(pair.Substring(colonIndex + 1))));
                }
                // Example: page "Customer" and record "No:10" + separator + "Name:A" give
                // "<Customer><No>10</No><Name>A</Name></Customer>".
                stringBuilder.Append(string.Format("<{0}>{1}</{0}>", pageName, fields.ToString()));
            }
            return stringBuilder.ToString();
        }
        #endregion
    }

    #region PageField Class Declarations

    /// <summary>
    /// Column metadata derived from one "name:type" string; every value is fixed in the constructor
    /// and only exposed through getters.
    /// </summary>
    internal sealed class  PageField : IPageField
    {
        private string m_name;
        private DataType m_type;
        private int m_length;
        private int m_precision;
        private int m_scale;

        public PageField(string fieldDesc)
        {
            // The name is everything before the first colon and the type everything after it.
            int sepPos = fieldDesc.IndexOf(":");
            m_name = fieldDesc.Substring(0, sepPos);
            m_precision = 0;
            m_scale = 0;

            // The type text is mapped to an SSIS DataType by GetDataTypeFromXmlType, and the
            // switches below derive the sizes from that result.
            m_type = WelreRio.SqlServer.SSIS.Utils.GetDataTypeFromXmlType(fieldDesc.Substring(sepPos+1));
            switch (m_type)
            {
                // Numeric columns get precision 18 and keep scale 0; every other type keeps
                // precision 0.
                case DataType.DT_NUMERIC:
                    m_precision = 18;
                    break;
            }
            switch (m_name.ToLower())
            {
                // A field named bookmark in any letter case gets length 4000 whatever its type.
                case "bookmark":
                    m_length = 4000;
                    break;
                default:
                    // Other string fields get DefaultStringColumnLen (250); non-string fields keep
                    // length 0.
                    if (m_type == DataType.DT_WSTR)
                    {
                        m_length = Connection.Consts.DefaultStringColumnLen;
                    }
                    break;
            }
        }

        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Exposes the SSIS DataType as its integer value.
        /// </summary>
        public int FieldType
        {
            get { return (int)m_type; }
        }

        public int Length
        {
            get { return m_length; }
        }

        public int Precision
        {
            get { return m_precision; }
        }

        public int Scale
        {
            get { return m_scale; }
        }
    }
    #endregion
}
