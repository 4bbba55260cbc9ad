/*
 * Holds the Salesforce SOAP login settings and owns at most one logged-in SforceService in
 * m_service, created lazily by Connect under a lock. _Connect validates the settings, builds a
 * gzip-enabled service with proxy, client id and optional SOAP headers, logs in, then moves to the
 * server URL and session id returned by login. Close disposes the service only while
 * RetainSameConnection is false, and setting that flag calls Close. The ConnectionString getter
 * returns the settings without passwords and caches a full copy with them in m_connectionString;
 * the setter parses all fields back through _Construct. GetDtsTypeFromField maps Salesforce field
 * SOAP types to SSIS column types.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Protocols;
using WelreRio.Sforce;
using WelreRio.Sforce.Service;

namespace WelreRio.SqlServer.SSIS
{
    internal class SforceConnection : IDisposable, ISforceConnection
    {
        #region Constructor

        /// <summary>
        /// Strong TLS is enabled before the first SforceService is built, and that service is
        /// created only to read its default endpoint Url; the timeout starts at 60 seconds and the
        /// proxy port at 0, while m_retainSameConnection starts true.
        /// </summary>
        public SforceConnection()
            : base()
        {
            Utils.EnableStrongTls();
            ServerUrl = new SforceService().Url;
            ServerTimeout = 60;
            ProxyPort = 0;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Because Close does nothing while RetainSameConnection is true, disposing then leaves
        /// m_service in place.
        /// </summary>
        public void Dispose()
        {
            if (IsConnected())
                Close();
        }

        #endregion

        #region ISforceConnection Members

        /// <summary>
        /// The lock makes concurrent first calls create only one service; later calls return the
        /// same object until Close clears it.
        /// </summary>
        public object Connect()
        {
            lock (this)
            {
                if (!IsConnected())
                    m_service = _Connect();

                return m_service;
            }
        }

        public void Close()
        {
            // The retain flag is checked before taking the lock; when it is true the service is
            // kept and this call returns at once.
            if (!RetainSameConnection)
            {
                lock (this)
                {
                    if (m_service != null)
                    {
                        m_service.Dispose();
                        m_service = null;
                    }
                }
            }
        }

        /// <summary>
        /// A non-null m_service is the only sign of being connected; no login state is checked.
        /// </summary>
        public bool IsConnected()
        {
            return m_service != null;
        }

        public bool RetainSameConnection
        {
            get { return m_retainSameConnection; }
            // Setting false disposes any open service straight away through Close; setting true
            // leaves it open.
            set
            {
                m_retainSameConnection = value;
                Close();
            }
        }

        public string ServerUser { get; set; }

        public string ServerPassword { get; set; }

        public int ServerTimeout { get; set; }

        public string ServerUrl { get; set; }

        public string OrganizationId { get; set; }

        public string PortalId { get; set; }

        public bool AllowDuplicatesSave { get; set; }

        public bool AllowFieldTruncation { get; set; }

        public bool CommitAllOrNone { get; set; }

        public string AssignmentRule { get; set; }

        public string ProxyHost { get; set; }
        
        public int ProxyPort { get; set; }

        public string ProxyUser { get; set; }

        public string ProxyPassword { get; set; }

        public string ConnectionString
        {
            get
            {
                // Passwords are left out of the returned text. For user u with defaults the result
                // begins "ServerUser=u;ServerTimeout=60;ServerUrl=…;RetainSameConnection=True;",
                // with bools written by ToString as True or False.
                string connectionString =
                    "ServerUser=" + ServerUser + ";"
                    + "ServerTimeout=" + ServerTimeout + ";"
                    + "ServerUrl=" + ServerUrl + ";"
                    + "RetainSameConnection=" + RetainSameConnection + ";"
                    + "OrganizationId=" + OrganizationId + ";"
                    + "PortalId=" + PortalId + ";"
                    + "AllowDuplicatesSave=" + AllowDuplicatesSave + ";"
                    + "AllowFieldTruncation=" + AllowFieldTruncation + ";"
                    + "CommitAllOrNone=" + CommitAllOrNone + ";"
                    + "AssignmentRule=" + AssignmentRule + ";"
                    + "ProxyHost=" + ProxyHost + ";"
                    + "ProxyPort=" + ProxyPort + ";"
                    + "ProxyUser=" + ProxyUser + ";";
                // Every read of the getter refreshes this full copy with ServerPassword and
                // ProxyPassword appended; the connection managers read the getter first and then
                // use this field to clone a connection.
                m_connectionString = connectionString
                    + "ServerPassword=" + ServerPassword + ";"
                    + "ProxyPassword=" + ProxyPassword + ";";
                return connectionString;
            }
            set
            {
                m_connectionString = value;

                // Null is stored as empty so later IsNullOrEmpty checks and parsing see a string.
                if (m_connectionString == null) 
                    m_connectionString = string.Empty;

                // The arguments are all the "not supplied" values that _Construct tests for, so an
                // empty string goes to its else branch and every property keeps its current value.
                _Construct(
                    string.Empty,
                    string.Empty,
                    60,
                    string.Empty,
                    true,
                    string.Empty,
                    string.Empty,
                    false,
                    false,
                    false,
                    string.Empty,
                    string.Empty,
                    0,
                    string.Empty,
                    string.Empty);
            }
        }

        #endregion

        #region Public consts

        /// <summary>
        /// The two defaults double as "not supplied" markers in _Construct: a timeout of 60 or a
        /// port of 0 passed there keeps the current value instead.
        /// </summary>
        public class Consts
        {
            public const int DefaultServerTimeout = 60;
            public const int DefaultProxyPort = 0;
            public const string UrlRegex = @"^https://[^/?]+\.(sales|visual\.)force\.com/services/(S|s)(O|o)(A|a)(P|p)/(u|c)/.*";
        }

        #endregion

        #region Private implementation

        void _Construct(
            string serverUser,
            string serverPwd,
            int    serverTimeout,
            string serverUrl,
            bool   retainSameConnection,
            string orgId,
            string portalId,
            bool allowDuplicatesSave,
            bool allowFieldTruncation,
            bool commitAllOrNone,
            string assignmentRule,
            string proxyHost,
            int    proxyPort,
            string proxyUser,
            string proxyPwd)
        {
            // A non-empty string wins: each key is read from it, with the current property value
            // passed as the fallback, and the arguments are ignored.
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                ServerUser = Utils.GetParameter(m_connectionString, "ServerUser",
                    ServerUser);
                ServerPassword = Utils.GetParameter(m_connectionString,
                    "ServerPassword", ServerPassword);
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));
                ServerUrl = Utils.GetParameter(m_connectionString, "ServerUrl", ServerUrl);
                // Assigning RetainSameConnection runs its setter, so parsing
                // "RetainSameConnection=False" closes any service that is open at that moment.
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
                OrganizationId = Utils.GetParameter(m_connectionString, "OrganizationId", OrganizationId);
                PortalId = Utils.GetParameter(m_connectionString, "PortalId", PortalId);
                AllowDuplicatesSave = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "AllowDuplicatesSave", AllowDuplicatesSave));
                AllowFieldTruncation = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "AllowFieldTruncation", AllowFieldTruncation));
                CommitAllOrNone = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "CommitAllOrNone", CommitAllOrNone));
                AssignmentRule = Utils.GetParameter(m_connectionString, "AssignmentRule", AssignmentRule);
                ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
                ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
                ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
                ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
            }
            else
            {
                // Each argument replaces the current value only when it differs from its "not
                // supplied" marker: empty strings, timeout 60, port 0, false for the three flags
                // and true for retain, which can therefore only switch retain off.
                ServerUser = string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
                ServerPassword = string.IsNullOrEmpty(serverPwd) ? ServerPassword : serverPwd;
                ServerTimeout = serverTimeout == Consts.DefaultServerTimeout ? ServerTimeout : serverTimeout;
                ServerUrl = string.IsNullOrEmpty(serverUrl) ? ServerUrl : serverUrl;
                RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
                OrganizationId = string.IsNullOrEmpty(orgId) ? OrganizationId : orgId;
                PortalId = string.IsNullOrEmpty(portalId) ? PortalId : portalId;
                AllowDuplicatesSave = !allowDuplicatesSave ? AllowDuplicatesSave : allowDuplicatesSave;
                AllowFieldTruncation = !allowFieldTruncation ? AllowFieldTruncation : allowFieldTruncation;
                CommitAllOrNone = !commitAllOrNone ? CommitAllOrNone : commitAllOrNone;
                AssignmentRule = string.IsNullOrEmpty(assignmentRule) ? AssignmentRule : assignmentRule;
                ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
                ProxyPort = proxyPort == Consts.DefaultProxyPort ? ProxyPort : proxyPort;
                ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
                ProxyPassword = string.IsNullOrEmpty(proxyPwd) ? ProxyPassword : proxyPwd;
            }
        }

        /// <summary>
        /// Checks run in order and only the first failure sets message: an empty user, then a
        /// non-empty ServerUrl that fails UrlRegex, then an empty password. An empty ServerUrl
        /// passes, since the service default is used.
        /// </summary>
        bool _Validate(ref string message)
        {
            bool isValid = false;

            if (string.IsNullOrEmpty(ServerUser))
                message = Res.Connections.InvalidServerUser;

            else if (!string.IsNullOrEmpty(ServerUrl) && !Regex.IsMatch(ServerUrl, Consts.UrlRegex))
                message = Res.Connections.InvalidServerHost;

            else if (string.IsNullOrEmpty(ServerPassword))
                message = Res.Connections.InvalidServerPwd;

            else
                isValid = true;

            return isValid;
        }

        internal static void GetDtsTypeFromField(
            WelreRio.Sforce.Service.Field field,
            out Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType DtsType,
            out int Length,
            out int Precision,
            out int Scale,
            out int CodePage)
        {
            // Length comes from field.length for every type, so non-string columns carry it too;
            // precision and scale are filled only for doubles and CodePage is always 0.
            Length = field.length;
            Precision = 0;
            Scale = 0;
            CodePage = 0;

            switch (field.soapType)
            {
                case soapType.xsdboolean:
                    DtsType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL;
                    break;
                case soapType.xsddouble:
                    DtsType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC;
                    Precision = field.precision;
                    Scale = field.scale;
                    break;
                case soapType.xsddate:
                    DtsType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE;
                    break;
                case soapType.tnsID:
                case soapType.xsdstring:
                case soapType.xsdanyType:
                    DtsType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
                    // Strings of 4000 characters or more become DT_NTEXT with length 0, so a
                    // 4000-length field maps to ntext while 3999 stays DT_WSTR.
                    if (Length >= 4000)
                    {
                        DtsType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT;
                        Length = 0;
                    }
                    break;
                case soapType.xsddateTime:
                    DtsType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP;
                    break;
                case soapType.xsdtime:
                    DtsType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME;
                    break;
                case soapType.xsdbase64Binary:
                    DtsType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE;
                    break;
                case soapType.xsdint:
                    DtsType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4;
                    break;
                default:
                    // Any SOAP type not listed above throws, naming the type in the message.
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, field.soapType));
            }
        }

        /// <summary>
        /// Returns the registry's SforceClientId value; any failure, including a value that is not
        /// a string, is swallowed and leaves the empty string.
        /// </summary>
        string _GetClientID()
        {
            string clientID = string.Empty;

            try
            {
                clientID = (string)Utils.GetRegistryValue("SforceClientId");
            }
            catch (Exception)
            {
            }

            return clientID;
        }

        SforceService _Connect()
        {
            SforceService service = null;
            string errMsg = string.Empty;

            // Validation runs before any service object is built, so invalid settings throw with
            // the resource message and nothing needs disposing.
            if (!_Validate(ref errMsg))
                throw new Exception(errMsg);

            service = new GzipSforceService();
            service.UserAgent = Res.Common.LibraryTitle;
            // The setting is in seconds and the SOAP client's Timeout in milliseconds, so 60
            // becomes 60000.
            service.Timeout = ServerTimeout* 1000; // Set login timeout is in seconds.

            // With no ServerUrl the endpoint stays at the service's built-in default.
            if (!string.IsNullOrEmpty(ServerUrl))
                service.Url = ServerUrl;

            if (!string.IsNullOrEmpty(ProxyHost))
            {
                WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);

                // Without a proxy user the proxy authenticates with the process's default
                // credentials; otherwise ProxyUser and ProxyPassword are sent.
                if (string.IsNullOrEmpty(ProxyUser))
                {
                    proxy.UseDefaultCredentials = true;
                }
                else
                    proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);

                service.Proxy = proxy;
            }

            string clientID = _GetClientID();

            if (!string.IsNullOrEmpty(clientID))
            {
                // The client id is attached to calls only when the registry supplied a non-empty
                // one.
                CallOptions callOptions = new CallOptions();
                callOptions.client = clientID;
                service.CallOptionsValue = callOptions;
            }

            // The login scope header is set on every connection, even when both ids are empty.
            LoginScopeHeader loginScopeHeader = new LoginScopeHeader();
            loginScopeHeader.organizationId = OrganizationId;
            loginScopeHeader.portalId       = PortalId;
            service.LoginScopeHeaderValue   = loginScopeHeader;

            if (AllowDuplicatesSave)
            {
                // Allow saving records flagged by duplicate rules
                DuplicateRuleHeader duplicateRuleHeader = new DuplicateRuleHeader();
                duplicateRuleHeader.allowSave           = true;
                service.DuplicateRuleHeaderValue        = duplicateRuleHeader;
            }

            if (AllowFieldTruncation)
            {
                // Allow fields to be truncated if they exceed the field length
                AllowFieldTruncationHeader allowFieldTruncationHeader = new AllowFieldTruncationHeader();
                allowFieldTruncationHeader.allowFieldTruncation = true;
                service.AllowFieldTruncationHeaderValue = allowFieldTruncationHeader;
            }

            if (CommitAllOrNone)
            {
                // Commit changes only if all records succeed
                AllOrNoneHeader allOrNoneHeader = new AllOrNoneHeader();
                allOrNoneHeader.allOrNone = true;
                service.AllOrNoneHeaderValue = allOrNoneHeader;
            }

            if (!string.IsNullOrEmpty(AssignmentRule))
            {
                AssignmentRuleHeader assignmentRuleHeader = new AssignmentRuleHeader();
                assignmentRuleHeader.assignmentRuleId = AssignmentRule;
                service.AssignmentRuleHeaderValue = assignmentRuleHeader;
            }

            // Handle expired password error 
            try
            {
                // Login goes to the configured endpoint; an expired password counts as a failure
                // even though login returned.
                LoginResult loginResult = service.login(ServerUser, ServerPassword);
                if (loginResult.passwordExpired)
                {
                    throw new Exception(Res.Connections.SforcePasswordExpired);
                }
                // Later calls must go to the server URL and session that login returned, so both
                // replace the login endpoint state.
                service.Url = loginResult.serverUrl;
                service.SessionHeaderValue = new SessionHeader();
                service.SessionHeaderValue.sessionId = loginResult.sessionId;
            }
            catch
            {
                // On any failure the half-built service is disposed and the original exception is
                // rethrown with its stack trace.
                service.Dispose();
                throw;
            }

            return service;
        }

        #endregion

        #region GzipSforceService

        /// <summary>
        /// SforceService variant used for every connection, with response decompression switched on
        /// in its constructor.
        /// </summary>
        class GzipSforceService : SforceService
        {
            public GzipSforceService()
            {
                EnableDecompression = true;
            }

            protected override WebRequest GetWebRequest(Uri uri)
            {
                HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(uri);
                // Each request has keep-alive turned off and is wrapped in GzipWebRequest before
                // the SOAP client uses it.
                request.KeepAlive = false;
                return new GzipWebRequest(request);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Null means not connected; it is set only by Connect and cleared only by Close.
        /// </summary>
        WelreRio.Sforce.Service.SforceService
                        m_service      = null;
        /// <summary>
        /// Internal so the connection managers can read the full string, passwords included, that
        /// the ConnectionString getter caches here.
        /// </summary>
        internal string    m_connectionString = string.Empty;
        /// <summary>
        /// Starts true, so a fresh connection keeps its service open across Close calls until the
        /// flag is cleared.
        /// </summary>
        private bool       m_retainSameConnection = true;

        #endregion
    }
}
