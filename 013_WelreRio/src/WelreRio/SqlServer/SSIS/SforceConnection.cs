/*
 * Holds the settings for a Salesforce connection, converts them to and from a semicolon-separated
 * key=value string, and builds a signed-in SOAP service object from them on demand. Connect calls
 * DoConnect only when no service is cached. DoConnect validates the settings with CheckParams,
 * configures a GzipSforceService with timeout, proxy, optional headers and retry settings, and
 * then signs in. It uses either a SOAP login or a REST connection whose OAuth access token becomes
 * the SOAP session id. The main service, a lazily created tooling service and the REST connection
 * stay in fields until Dispose releases them, under the same lock that Connect takes.
 */
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using WelreRio.Rest;
using WelreRio.Sforce.Service;
using WelreRio.Sforce.ToolingService;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Implements Salesforce.com connection
    /// </summary>
    internal sealed class SforceConnection : BaseConnection, ISforceConnection
    {
        #region public consts class
        /// <summary>
        /// Limits and defaults shared with other code: the timeout and the retry pause are in
        /// seconds, and the upload size is in megabytes.
        /// </summary>
        public static class Consts
        {
            public const int DefaultServerTimeout =  60;    // in seconds
            public const int DefaultProxyPort = 0;
            public const int DefaultRetryPause = 30;    // in seconds
            public const int DefaultMultipartUploadSizeMb = 30; // 30 MB

            public static readonly Regex UrlRegex = new Regex(@"^((https)(://[\-a-z0-9\./]+/)|(http)(://localhost:\d+[\./]))Soap/", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            public const long MaxRestContentVersionRequestSize = 2000000000L; // The maximum size for a request body is 2 GB.
            public const long MaxRestContentVersionUploadSize = 1999000000L; // The maximum file size is 2 gigabytes (GB), 
                                                                             // but the endpoint URL contains a Data parameter that requires the file to be base-64 encoded and URL-encoded, 
                                                                             // so the file size must be less than 1.99 GB.
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public SforceConnection()
        {
            // Enable all supported TLS versions
            Utils.EnableStrongTls();
            // ServerUrl starts as the generated service's default endpoint, so a connection that
            // never sets URL still passes CheckParams, and DoConnect has an address to sign in to
            // and a version segment to read.
            ServerUrl = new WelreRio.Sforce.Service.SforceService().Url;
            ServerTimeout = Consts.DefaultServerTimeout;
            ProxyPort = Consts.DefaultProxyPort;
        }

        #region Implementation of BaseConnection
        /// <summary>
        /// Connect
        /// </summary>
        public override object Connect()
        {
            // Locking the instance makes concurrent callers share one service: only a caller that
            // finds no service runs DoConnect, and later callers get the cached m_svc.
            lock (this)
            {
                if (!IsConnected())
                {
                    // If DoConnect throws, m_svc stays null, so the next call to Connect tries
                    // again from the start.
                    m_svc = DoConnect();
                }
                return m_svc;
            }
        }
        #endregion

        #region Implementation of ISforceConnection

        /// <summary>
        /// Get service object according to service type
        /// </summary>
        /// <returns></returns>
        public object GetService(int serviceType)
        {
            switch (serviceType)
            {
                // Type 0 is the main SOAP service, created lazily through Connect.
                case 0:
                    return Connect();
                case 1:
                    // The tooling service is created once and then cached. It logs in with
                    // ServerUser and ServerPassword whatever AuthType is, starts from its own
                    // default URL rather than ServerUrl, and then switches to the server URL
                    // returned by login.
                    if (m_toolingSvc == null)
                    {
                        SforceToolingService toolingSvc = new SforceToolingService();
                        WelreRio.Sforce.ToolingService.LoginResult result = toolingSvc.login(ServerUser, ServerPassword);
                        toolingSvc.SessionHeaderValue = new WelreRio.Sforce.ToolingService.SessionHeader();
                        toolingSvc.SessionHeaderValue.sessionId = result.sessionId;
                        toolingSvc.Url = result.serverUrl;
                        m_toolingSvc = toolingSvc;
                    }
                    return m_toolingSvc;
                default:
                    // Any other service number throws, with the number placed into the formatted
                    // message.
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, serviceType));
            }
        }
        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            // After Dispose, all three references are null, so IsConnected returns false and a
            // later Connect builds and signs in a new service.
            lock (this)
            {
                if (m_svc != null)
                {
                    m_svc.Dispose();
                    m_svc = null;
                }

                if (m_toolingSvc != null)
                {
                    m_toolingSvc.Dispose();
                    m_toolingSvc = null;
                }

                if (m_rest != null)
                {
                    m_rest.Dispose();
                    m_rest = null;
                }
            }
        }

        #endregion

        #region Public Properties

        public bool IsConnected()
        {
            // Only the main SOAP service counts; the tooling service and the REST connection are
            // not considered.
            return m_svc != null;
        }

        public string ServerUser
        {
            get { return m_serverUser; }
            set { m_serverUser = value; }
        }
        public string ServerPassword
        {
            get { return m_serverPwd; }
            set { m_serverPwd = value; }
        }
        public int ServerTimeout
        {
            get { return m_serverTimeout; }
            set { m_serverTimeout = value; }
        }
        public string KeyFile
        {
            get { return m_keyFile; }
            set { m_keyFile = value; }
        }

        public string OAuthClientId
        {
            get { return m_oauthClientId; }
            set { m_oauthClientId = value; }
        }

        public string TokenStoreType
        {
            get { return m_tokenStoreType; }
            set { m_tokenStoreType = value; }
        }

        public string TokenId
        {
            get { return m_tokenId; }
            set { m_tokenId = value; }
        }

        public string ServerUrl
        {
            get { return m_serverUrl; }
            set { m_serverUrl = value; }
        }
        public string OrganizationId
        {
            get { return m_organizationId; }
            set { m_organizationId = value; }
        }
        public string PortalId
        {
            get { return m_portalId; }
            set { m_portalId = value; }
        }
        public bool AllowDuplicatesSave
        {
            get { return m_allowDuplicatesSave; }
            set { m_allowDuplicatesSave = value; }
        }
        public bool AllowFieldTruncation
        {
            get { return m_allowFieldTruncation; }
            set { m_allowFieldTruncation = value; }
        }
        public bool CommitAllOrNone
        {
            get { return m_commitAllOrNone; }
            set { m_commitAllOrNone = value; }
        }
        public string AssignmentRule
        {
            get { return m_assignmentRule; }
            set { m_assignmentRule = value; }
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
            get { return m_proxyPwd; }
            set { m_proxyPwd = value; }
        }

        public int Retry
        {
            get { return m_retry; }
            set { m_retry = value; }
        }
        public int RetryPause
        {
            get { return m_retryPause; }
            set { m_retryPause = value; }
        }
        public string RetryError
        {
            get { return m_retryError; }
            set { m_retryError = value; }
        }

        public int MultipartUploadSize
        {
            get { return m_multipartUploadSize; }
            // Negative sizes are clamped: -5 is stored as 0, while 50 is stored as 50.
            set { m_multipartUploadSize = value < 0 ? 0 : value; }
        }
        #endregion

        #region Public Properties overrides

        /// <summary>
        /// The getter and setter use the same key names, so a string from the getter, together with
        /// the passwords kept in m_connectionString, can be fed back to the setter.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                string cs;

                // The leading keys depend on AuthType: JWT writes User, Key and ClientId;
                // web-server OAuth writes User, TokenStoreType and TokenId; client credentials
                // writes only ClientId. Any other type writes only User and no AuthType key, which
                // the setter reads back as Basic.
                if (AuthType == SforceConnectionManager.AuthTypes.OAuth2JWT)
                    cs = "AuthType=" + AuthType + ";" +
                        "User=" + ServerUser + ";" +
                        "Key=" + KeyFile + ";" +
                        "ClientId=" + OAuthClientId + ";";
                else if (AuthType == SforceConnectionManager.AuthTypes.OAuth2WS)
                    cs = "AuthType=" + AuthType + ";" +
                        "User=" + ServerUser + ";" +
                        "TokenStoreType=" + TokenStoreType + ";" +
                        "TokenId=" + TokenId + ";";
                else if (AuthType == SforceConnectionManager.AuthTypes.OAuth2CC)
                    cs = "AuthType=" + AuthType + ";" +
                        "ClientId=" + OAuthClientId + ";";
                else
                    cs = "User=" + ServerUser + ";";

                // MultipartUploadSize is written only when it differs from 30. For example, 30
                // adds nothing after AssignmentRule, while 10 adds ";MultipartUploadSize=10".
                // Booleans are concatenated as True or False, which Convert.ToBoolean in the
                // setter reads back.
                cs += "Timeout=" + ServerTimeout + ";" +
                        "URL=" + ServerUrl + ";" +
                        "RetainSameConnection=" + RetainSameConnection + ";" +
                        "OrganizationId=" + OrganizationId + ";" +
                        "PortalId=" + PortalId + ";" +
                        "AllowDuplicatesSave=" + AllowDuplicatesSave + ";" +
                        "AllowFieldTruncation=" + AllowFieldTruncation + ";" +
                        "CommitAllOrNone=" + CommitAllOrNone + ";" +
                        "AssignmentRule=" + AssignmentRule +
                        (MultipartUploadSize == Consts.DefaultMultipartUploadSizeMb ? string.Empty : ";MultipartUploadSize=" + MultipartUploadSize) +
                        ";";
                cs += "ProxyHost=" + ProxyHost + ";" +
                        "ProxyPort=" + ProxyPort + ";" +
                        "ProxyUser=" + ProxyUser + ";";
                cs += "Retry=" + Retry + ";" +
                        "RetryPause=" + RetryPause + ";" +
                        "RetryError=" + RetryError + ";";
                // The returned string leaves out Password and ProxyPassword. Each read of this
                // getter stores the full string, including both passwords, in m_connectionString.
                m_connectionString = cs + 
                    "Password=" + ServerPassword + ";" +
                    "ProxyPassword=" + ProxyPassword + ";";
                return cs;
            }
            set // called by column dropdown list form and importer script
            {
                // A null value is stored as an empty string. An empty value returns at once and
                // leaves every property as it was.
                m_connectionString = value == null ? string.Empty : value;

                if(string.IsNullOrEmpty(m_connectionString))
                    return;

                if (!string.IsNullOrEmpty(m_connectionString))
                {
                    // Each key is looked up with the property's current value passed as the
                    // default, and Basic for AuthType. Enum.Parse throws on a name that is not an
                    // AuthTypes member, and the Convert calls throw on text they cannot parse.
                    AuthType = (SforceConnectionManager.AuthTypes)Enum.Parse(typeof(SforceConnectionManager.AuthTypes), Utils.GetParameter(m_connectionString, "AuthType", SforceConnectionManager.AuthTypes.Basic));
                    ServerUser = Utils.GetParameter(m_connectionString, "User", ServerUser);
                    // Both passwords are read here even though the getter does not output them, so
                    // a string taken from m_connectionString restores them.
                    ServerPassword = Utils.GetParameter(m_connectionString, "Password", ServerPassword);
                    ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "Timeout", ServerTimeout));
                    ServerUrl = Utils.GetParameter(m_connectionString, "URL", ServerUrl);
                    KeyFile = Utils.GetParameter(m_connectionString, "Key", KeyFile);
                    OAuthClientId = Utils.GetParameter(m_connectionString, "ClientId", OAuthClientId);
                    TokenStoreType = Utils.GetParameter(m_connectionString, "TokenStoreType", TokenStoreType);
                    // An empty or missing token store type falls back to "File", the value that
                    // CheckParams compares against to choose its message.
                    if (string.IsNullOrEmpty(TokenStoreType)) TokenStoreType = "File";
                    TokenId = Utils.GetParameter(m_connectionString, "TokenId", TokenId);
                    RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
                    OrganizationId = Utils.GetParameter(m_connectionString, "OrganizationId", OrganizationId);
                    PortalId = Utils.GetParameter(m_connectionString, "PortalId", PortalId);
                    AllowDuplicatesSave = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "AllowDuplicatesSave", AllowDuplicatesSave));
                    AllowFieldTruncation = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "AllowFieldTruncation", AllowFieldTruncation));
                    CommitAllOrNone = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "CommitAllOrNone", CommitAllOrNone));
                    AssignmentRule = Utils.GetParameter(m_connectionString, "AssignmentRule", AssignmentRule);
                    // The value goes through the property setter, so a negative size becomes 0.
                    MultipartUploadSize = Convert.ToInt32(Utils.GetParameter(m_connectionString, "MultipartUploadSize", MultipartUploadSize));
                    ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
                    ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
                    ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
                    ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
                    Retry = Convert.ToInt32(Utils.GetParameter(m_connectionString, "Retry", Retry));
                    RetryPause = Convert.ToInt32(Utils.GetParameter(m_connectionString, "RetryPause", RetryPause));
                    RetryError = Utils.GetParameter(m_connectionString, "RetryError", RetryError);
                }
            }
        }
        #endregion // Public Properties overrides

        #region Private Properties

        public SforceConnectionManager.AuthTypes AuthType
        {
            get { return m_authType; }
            set { m_authType = value; }
        }

        #endregion // Private Properties

        #region Private Methods

        /// <summary>
        /// Validates the connection parameters.
        /// returns false on error.
        /// </summary>
        /// <returns></returns>
        private bool CheckParams(ref string errorInstruction)
        {
            // Each case checks its required fields in order and stops at the first missing one,
            // putting its message into errorInstruction. An AuthType with no case leaves res
            // false, so DoConnect refuses it.
            bool res = false;
            switch (AuthType)
            {
                case SforceConnectionManager.AuthTypes.Basic:
                    if (string.IsNullOrEmpty(ServerUser))
                        errorInstruction = Res.Connections.InvalidServerUser;
                    else if (string.IsNullOrEmpty(ServerPassword))
                        errorInstruction = Res.Connections.InvalidServerPwd;
                    else
                        res = true;
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2JWT:
                    // The key file must be named and must exist on disk when the check runs.
                    if (string.IsNullOrEmpty(KeyFile) || !File.Exists(KeyFile))
                        errorInstruction = Res.Connections.InvalidCertificateFilePath;
                    else if (string.IsNullOrEmpty(OAuthClientId))
                        errorInstruction = Res.Connections.InvalidClientId;
                    else if (string.IsNullOrEmpty(ServerUser))
                        errorInstruction = Res.Connections.InvalidServerUser;
                    else
                        res = true;
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2WS:
                    // For web-server OAuth, ServerUser holds the token store location and
                    // ServerPassword the token password (see DoConnect). A missing store is
                    // therefore reported as a token file or a token connection string problem,
                    // depending on TokenStoreType.
                    if (string.IsNullOrEmpty(ServerUser))
                        errorInstruction = TokenStoreType == "File" ? Res.Connections.InvalidTokenFile : Res.Connections.InvalidTokenConnectionString;
                    else if (string.IsNullOrEmpty(ServerPassword))
                        errorInstruction = Res.Connections.InvalidTokenPwd;
                    else
                        res = true;
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2CC:
                    // For client credentials, ServerPassword is sent after the client id in the
                    // REST configuration string, so both are required.
                    if (string.IsNullOrEmpty(OAuthClientId))
                        errorInstruction = Res.Connections.InvalidClientId;
                    else if (string.IsNullOrEmpty(ServerPassword))
                        errorInstruction = Res.Connections.InvalidTokenPwd;
                    else
                        res = true;
                    break;
            }
            // This check runs after the authentication checks and overrides their result. An empty
            // URL passes, but a non-matching one fails even when the credentials are complete.
            if (!string.IsNullOrEmpty(ServerUrl) && !Consts.UrlRegex.IsMatch(ServerUrl))
            {
                errorInstruction = Res.Connections.InvalidServerHost;
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Convert Sf data type to dts
        /// </summary>
        internal static void GetDtsTypeFromField(WelreRio.Sforce.Service.Field field,
            out Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType type,
            out int length, out int precision, out int scale, out int codePage)
        {
            // length is copied from the field for every type; only the string-like cases and the
            // default case change it.
            length = field.length;
            precision = 0;
            scale = 0;
            codePage = 0;

            // Precision and scale are set only for doubles. The code page stays 0 because every
            // text type chosen here is Unicode.
            switch (field.soapType)
            {
                case WelreRio.Sforce.Service.soapType.xsdbase64Binary:
                    type = DataType.DT_IMAGE;
                    break;
                case WelreRio.Sforce.Service.soapType.xsdboolean:
                    type = DataType.DT_BOOL;
                    break;
                case WelreRio.Sforce.Service.soapType.xsddouble:
                    type = DataType.DT_NUMERIC;
                    precision = field.precision;
                    scale = field.scale;
                    break;
                case WelreRio.Sforce.Service.soapType.xsdint:
                    type = DataType.DT_I4;
                    break;
                case WelreRio.Sforce.Service.soapType.xsdlong:
                    type = DataType.DT_I8;
                    break;
                case WelreRio.Sforce.Service.soapType.tnsID:
                case WelreRio.Sforce.Service.soapType.xsdstring:
                case WelreRio.Sforce.Service.soapType.urnJunctionIdListNames:
                    type = DataType.DT_WSTR;
                    // Lengths of 4000 or more switch to DT_NTEXT with length 0. For example, 255
                    // stays DT_WSTR(255), while 4000 or 32000 becomes DT_NTEXT.
                    if (length >= 4000)
                    {
                        type = DataType.DT_NTEXT;
                        length = 0;
                    }
                    break;
                case WelreRio.Sforce.Service.soapType.xsddate:
                    type = DataType.DT_DBDATE;
                    break;
                case WelreRio.Sforce.Service.soapType.xsddateTime:
                    type = DataType.DT_DBTIMESTAMP;
                    break;
                case WelreRio.Sforce.Service.soapType.xsdtime:
                    type = DataType.DT_DBTIME;
                    break;
                // These types get DT_WSTR with length 4000, whatever length the field reports.
                case WelreRio.Sforce.Service.soapType.xsdanyType:
                case WelreRio.Sforce.Service.soapType.urnaddress:
                    type = DataType.DT_WSTR;
                    length = 4000;
                    break;
                default:
                    type = DataType.DT_WSTR;
                    // Unlisted types become DT_WSTR and keep the field's length, or get 250 when
                    // that length is 0.
                    if (length == 0) length = 250;
                    break;
            }
        }

        // Reads the client identifier sent in the call options header
        private string GetCallOptionsClient()
        {
            // Any exception from the registry read is swallowed and the empty string kept. A null
            // result from the cast is also handled, because the caller tests with IsNullOrEmpty.
            var client = string.Empty;
            try
            {
                client = (string)Utils.GetRegistryValue(@"Software\WelreRio\Salesforce Connection", null);
            }
            catch (Exception) { }

            return client;
        }

        /// <summary>
        /// Creates the service and signs in according to the authentication type
        /// </summary>
        private WelreRio.Sforce.Service.SforceService DoConnect()
        {
            string errorInstruction = string.Empty;
            // Validation fails before any network object is created, and the exception message is
            // the instruction chosen by CheckParams.
            if (!CheckParams(ref errorInstruction))
                throw new Exception(errorInstruction);

            GzipSforceService svc = new GzipSforceService();
            svc.UserAgent = UserAgentName;
            // The setting is in seconds and the service expects milliseconds, so 60 becomes 60000.
            // A ServerTimeout of 0 stays 0 here; only the OAuth branches replace it later.
            svc.Timeout = ServerTimeout * 1000;
            svc.MultipartUploadSize = MultipartUploadSize;
            // Without a ServerUrl, the service keeps its default endpoint.
            if (!string.IsNullOrEmpty(ServerUrl))
                svc.Url = ServerUrl;

            // A proxy is set only when ProxyHost is given. Without ProxyUser it uses the process's
            // default credentials; otherwise it uses ProxyUser and ProxyPassword.
            if (!string.IsNullOrEmpty(ProxyHost))
            {
                WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
                if (string.IsNullOrEmpty(ProxyUser))
                    proxy.UseDefaultCredentials = true;
                else
                    proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
                svc.Proxy = proxy;
            }

            string client = GetCallOptionsClient();
            if (!string.IsNullOrEmpty(client))
            {
                CallOptions callOptions = new CallOptions();
                callOptions.client = client;
                svc.CallOptionsValue = callOptions;
            }

            // The login scope header is always attached, even when both ids are null or empty.
            LoginScopeHeader loginScope = new LoginScopeHeader();
            loginScope.organizationId = OrganizationId;
            loginScope.portalId = PortalId;
            svc.LoginScopeHeaderValue = loginScope;

            // The duplicate, truncation, all-or-none and assignment headers are attached only when
            // their setting is true or non-empty; otherwise none of them is sent.
            if (AllowDuplicatesSave)
            {
                DuplicateRuleHeader duplicateRule = new DuplicateRuleHeader();
                duplicateRule.allowSave = true;
                svc.DuplicateRuleHeaderValue = duplicateRule;
            }

            if (AllowFieldTruncation)
            {
                AllowFieldTruncationHeader fieldTruncation = new AllowFieldTruncationHeader();
                fieldTruncation.allowFieldTruncation = true;
                svc.AllowFieldTruncationHeaderValue = fieldTruncation;
            }

            if (CommitAllOrNone)
            {
                AllOrNoneHeader allOrNone = new AllOrNoneHeader();
                allOrNone.allOrNone = true;
                svc.AllOrNoneHeaderValue = allOrNone;
            }

            if (!string.IsNullOrEmpty(AssignmentRule))
            {
                AssignmentRuleHeader assignmentRule = new AssignmentRuleHeader();
                assignmentRule.assignmentRuleId = AssignmentRule;
                svc.AssignmentRuleHeaderValue = assignmentRule;
            }

            // The retry count, the pause (30 becomes a 30-second TimeSpan) and the error pattern
            // are handed to the service as given.
            svc.MaxRetries = Retry;
            svc.RetryInterval = TimeSpan.FromSeconds(RetryPause);
            svc.RetryErrorRegex = RetryError;

            Uri serviceUri = new Uri(svc.Url);
            switch (AuthType)
            {
                case SforceConnectionManager.AuthTypes.Basic:
                    try
                    {
                        // Basic sign-in: after a SOAP login, the service switches to the server
                        // URL returned by login and sends the returned session id with later
                        // calls.
                        WelreRio.Sforce.Service.LoginResult result = svc.login(ServerUser, ServerPassword);
                        if (result.passwordExpired)
                            throw new Exception(Res.Connections.SforcePasswordExpired);

                        svc.Url = result.serverUrl;
                        svc.SessionHeaderValue = new WelreRio.Sforce.Service.SessionHeader();
                        svc.SessionHeaderValue.sessionId = result.sessionId;
                    }
                    catch
                    {
                        // Any failure, including an expired password, disposes the half-built
                        // service before rethrowing, so m_svc stays unset.
                        svc.Dispose();
                        throw;
                    }
                    // Basic returns here and skips the REST steps below, so m_rest is never set
                    // for it.
                    return svc;
                case SforceConnectionManager.AuthTypes.OAuth2JWT:
                    // The JWT configuration is user;key file;client id;password, for example
                    // u;key.pem;cid;pw.
                    m_rest = GetRestConnection(serviceUri.Authority, JwtAuthentication);
                    m_rest.UserConfiguration = string.Format(JwtConfigurationFormat, ServerUser, KeyFile, OAuthClientId, ServerPassword);
                    m_rest.Connect();
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2WS:
                    // The token store location comes from ServerUser and its password from
                    // ServerPassword, as CheckParams expects.
                    m_rest = GetRestConnection(serviceUri.Authority, WebServerAuthentication);
                    m_rest.TokenStoreType = TokenStoreType;
                    m_rest.TokenStore = ServerUser;
                    m_rest.TokenId = TokenId;
                    m_rest.TokenPassword = ServerPassword;
                    m_rest.Connect();
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2CC:
                    // The configuration is client id;ServerPassword;host, for example
                    // cid;pw;host:8443.
                    m_rest = GetRestConnection(serviceUri.Authority, ClientCredentialsAuthentication);
                    string host = serviceUri.Authority;
                    m_rest.UserConfiguration = string.Format(ClientCredentialsConfigurationFormat, OAuthClientId, ServerPassword, host);
                    m_rest.Connect();
                    break;
            }

            // The last path segment of the original URL is taken as the version: for .../Soap/u/x
            // it is "x", which replaces {version} in the ServiceUrl value evaluated by the REST
            // connection's engine.
            string version = serviceUri.Segments[serviceUri.Segments.Length - 1];
            svc.Url = m_rest.Engine.Evaluate(ServiceUrlExpression).ToString().Replace(VersionPlaceholder, version);

            Jurassic.Library.ObjectInstance token = m_rest.Token;
            svc.SessionHeaderValue = new WelreRio.Sforce.Service.SessionHeader();
            // A null token gives a null session id; otherwise the token's AccessToken value
            // becomes the SOAP session id.
            svc.SessionHeaderValue.sessionId = token == null ? null : (string)token[AccessTokenKey];
            svc.SupportsRestContentVersionUpload = true;
            // Here a ServerTimeout of 0 falls back to the 60-second default, or 60000 ms; any
            // other value is converted as before.
            svc.Timeout = ServerTimeout == 0 ? Consts.DefaultServerTimeout * 1000 : ServerTimeout * 1000;
            return svc;
        }

        /// <summary>
        /// Builds a REST connection for the given host, loads its configuration from a resource XML
        /// and sets the authentication name. The caller then sets the credentials and calls
        /// Connect.
        /// </summary>
        internal static WelreRio.Rest.Connection GetRestConnection(string host, string auth)
        {
            var result = new WelreRio.Rest.Connection(true)
            {
                ServerHost = host
            };

            result.InitConfigurationFromXml(Res.Connections.SforceRcm);
            result.Authentication = auth;
            return result;
        }
        #endregion

        #region Data members

        private const string UserAgentName = "SSISPlus";
        /// <summary>
        /// These three names are assigned to the REST connection's Authentication property, one for
        /// each OAuth type.
        /// </summary>
        private const string JwtAuthentication = "OAuth2JWT";
        private const string WebServerAuthentication = "OAuth2WS";
        private const string ClientCredentialsAuthentication = "OAuth2CC";
        /// <summary>
        /// Placeholders are filled in the order shown in DoConnect; the values are joined by
        /// semicolons.
        /// </summary>
        private const string JwtConfigurationFormat = "{0};{1};{2};{3}";
        private const string ClientCredentialsConfigurationFormat = "{0};{1};{2}";
        private const string ServiceUrlExpression = "ServiceUrl";
        private const string VersionPlaceholder = "{version}";
        private const string AccessTokenKey = "AccessToken";

        /// <summary>
        /// Set by the ConnectionString setter and, on each read of the getter, set to the full
        /// string including both passwords.
        /// </summary>
        internal string m_connectionString = string.Empty;
        private string m_serverUser;
        private string m_serverPwd;
        /// <summary>
        /// Defaults to 60 seconds, which ConnectionString writes out even when it is unchanged.
        /// </summary>
        private int m_serverTimeout = Consts.DefaultServerTimeout;

        // OAuth 2.0
        private string m_keyFile;
        private string m_oauthClientId;
        private string m_tokenStoreType;
        private string m_tokenId;

        private string m_serverUrl;
        private string m_organizationId;
        private string m_portalId;
        private bool m_allowDuplicatesSave;
        private bool m_allowFieldTruncation;
        private bool m_commitAllOrNone;
        private string m_assignmentRule;
        private string m_proxyHost;
        private int m_proxyPort;
        private string m_proxyUser;
        private string m_proxyPwd;
        private int m_retry;
        /// <summary>
        /// The pause defaults to 30 seconds and becomes a TimeSpan in DoConnect.
        /// </summary>
        private int m_retryPause = Consts.DefaultRetryPause;
        private string m_retryError;
        /// <summary>
        /// Defaults to 30 MB, the value that ConnectionString omits from its output.
        /// </summary>
        private int m_multipartUploadSize = Consts.DefaultMultipartUploadSizeMb;

        private SforceConnectionManager.AuthTypes m_authType;

        // SforceService
        private WelreRio.Sforce.Service.SforceService m_svc;
        // SforceToolingService
        private WelreRio.Sforce.ToolingService.SforceToolingService m_toolingSvc;
        // RestConnection
        private WelreRio.Rest.Connection m_rest;
        #endregion
    }
}
