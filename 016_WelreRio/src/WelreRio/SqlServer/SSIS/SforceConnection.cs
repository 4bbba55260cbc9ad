/*
 * Holds the settings of one Sforce connection, converts them to and from a semicolon-separated
 * key=value string, and opens the SOAP service from them. Connect validates the settings, then
 * ConnectService either logs in with user and password or, for the three OAuth kinds, builds a
 * REST connection whose token supplies the SOAP URL and session id. The service is cached until
 * Dispose clears it, together with the tooling service and the REST connection.
 * GetDtsTypeFromField is a static helper that maps a field's SOAP type to a DTS column type.
 */
using System;
using System.Text.RegularExpressions;
using AlroRa_2016;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Salesforce connection.
    /// </summary>
    internal sealed class SforceConnection : BaseConnection, ISforceConnection
    {
        #region Constatnts

        /// <summary>
        /// Defaults used by the field initializers and the constructor. Timeout and retry pause are
        /// in seconds, and the multipart default is also the value that ConnectionString leaves out
        /// of the string.
        /// </summary>
        public static class Consts
        {
            public const int DefaultServerTimeout = 60;
            public const int DefaultProxyPort = 0;
            public const int DefaultRetryPause = 30;
            public const int DefaultMultipartUploadSizeMb = 30;

            public const long MaxRestContentVersionRequestSize = 2000000000L;
            public const long MaxRestContentVersionUploadSize =  1999000000L;

            public static readonly Regex UrlRegex = new Regex(@"^([a-z]+?:(?://)?)[a-zA-Z0-9]((\.?[a-zA-Z0-9-]+)*)\.(?:[a-z]{2,})(?::\d*)?/?.*$",
                RegexOptions.Compiled | RegexOptions.IgnoreCase);
        }

        #endregion

        #region Interface implementation

        public string ServerUser { get { return m_UserName; } set { m_UserName = value; } }
        public string ServerPassword { get { return m_Password; } set { m_Password = value; } }
        public int ServerTimeout { get { return m_Timeout; } set { m_Timeout = value; } }
        public string KeyFile { get { return m_KeyFile; } set { m_KeyFile = value; } }
        public string OAuthClientId { get { return m_OAuthClientId; } set { m_OAuthClientId = value; } }
        public string TokenStoreType { get { return m_TokenStoreType; } set { m_TokenStoreType = value; } }
        public string TokenId { get { return m_TokenId; } set { m_TokenId = value; } }
        public string ServerUrl { get { return m_Url; } set { m_Url = value; } }
        public string OrganizationId { get { return m_OrganizationId; } set { m_OrganizationId = value; } }
        public string PortalId { get { return m_PortalId; } set { m_PortalId = value; } }
        public bool AllowDuplicatesSave { get { return m_AllowDuplicatesSave; } set { m_AllowDuplicatesSave = value; } }
        public bool AllowFieldTruncation { get { return m_AllowFieldTruncation; } set { m_AllowFieldTruncation = value; } }
        public bool CommitAllOrNone { get { return m_CommitAllOrNone; } set { m_CommitAllOrNone = value; } }
        public string AssignmentRule { get { return m_AssignmentRule; } set { m_AssignmentRule = value; } }
        public string ProxyHost { get { return m_ProxyHost; } set { m_ProxyHost = value; } }
        public int ProxyPort { get { return m_ProxyPort; } set { m_ProxyPort = value; } }
        public string ProxyUser { get { return m_ProxyUser; } set { m_ProxyUser = value; } }
        public string ProxyPassword { get { return m_ProxyPassword; } set { m_ProxyPassword = value; } }
        public int Retry { get { return m_Retry; } set { m_Retry = value; } }
        public int RetryPause { get { return m_RetryPause; } set { m_RetryPause = value; } }
        public string RetryError { get { return m_RetryError; } set { m_RetryError = value; } }
        /// <summary>
        /// Negative values are clamped, so -5 is stored as 0; this also applies to values read from
        /// a connection string.
        /// </summary>
        public int MultipartUploadSize
        {
            get => m_MultipartUploadSize;
            set => m_MultipartUploadSize = value < 0 ? 0 : value;
        }

        public string ConnectionString
        {
            // Builds the string in four sections: auth-specific keys, common settings, proxy, then
            // retry. Basic auth writes no auth_type key, which the setter reads back as Basic. The
            // returned string carries no passwords, but m_connectionString is left holding the
            // same text with password and proxy_password appended.
            get
            {
                string cs;
                if (AuthType == SforceConnectionManager.AuthTypes.OAuth2JWT)
                {
                    cs = @"auth_type=" + AuthType +
                         @";server_user=" + ServerUser +
                         @";key_file=" + KeyFile +
                         @";oauth_client_id=" + OAuthClientId +
                         @";";
                }
                else if (AuthType == SforceConnectionManager.AuthTypes.OAuth2WS)
                {
                    cs = @"auth_type=" + AuthType +
                         @";server_user=" + ServerUser +
                         @";token_store_type=" + TokenStoreType +
                         @";token_id=" + TokenId +
                         @";";
                }
                else if (AuthType == SforceConnectionManager.AuthTypes.OAuth2CC)
                {
                    cs = @"auth_type=" + AuthType +
                         @";oauth_client_id=" + OAuthClientId +
                         @";";
                }
                else
                {
                    // For Basic the string starts with server_user=U, and the common block adds
                    // its own leading semicolon, giving
                    // server_user=U;server_timeout=60;server_url=...
                    cs = @"server_user=" + ServerUser;
                }

                // multipart_upload_size is written only when it differs from the 30 default. A
                // value of 50 adds ;multipart_upload_size=50, while 30 adds nothing, and the
                // setter then keeps the current value, which starts at 30.
                cs +=
                    @";server_timeout=" + ServerTimeout +
                    @";server_url=" + ServerUrl +
                    @";retain_same_connection=" + RetainSameConnection +
                    @";organization_id=" + OrganizationId +
                    @";portal_id=" + PortalId +
                    @";allow_duplicates_save=" + AllowDuplicatesSave +
                    @";allow_field_truncation=" + AllowFieldTruncation +
                    @";commit_all_or_none=" + CommitAllOrNone +
                    @";assignment_rule=" + AssignmentRule +
                    (MultipartUploadSize != Consts.DefaultMultipartUploadSizeMb ?
                    @";multipart_upload_size=" + MultipartUploadSize : string.Empty) +
                    @";";

                // The common block already ends with a semicolon, so the proxy section begins
                // directly with its key.
                cs +=
                    @"proxy_host=" + ProxyHost +
                    @";proxy_port=" + ProxyPort +
                    @";proxy_user=" + ProxyUser +
                    @";";

                cs +=
                    @"retry=" + Retry +
                    @";retry_pause=" + RetryPause +
                    @";retry_error=" + RetryError +
                    @";";

                m_connectionString = cs +
                    @"password=" + ServerPassword +
                    @";proxy_password=" + ProxyPassword +
                    @";";

                return cs;
            }
            set
            {
                // Null becomes empty, and an empty string returns at once, leaving every property
                // as it was.
                m_connectionString = value ?? string.Empty;

                if (string.IsNullOrEmpty(m_connectionString)) return;

                if (!string.IsNullOrEmpty(m_connectionString))
                {
                    // A missing auth_type falls back to Basic, and a name that is not an enum
                    // member makes Enum.Parse throw. Each key below passes the current property
                    // value as its fallback. Numeric and boolean keys go through Convert, which
                    // throws on text it cannot parse.
                    AuthType = (SforceConnectionManager.AuthTypes)Enum.Parse(typeof(SforceConnectionManager.AuthTypes), Utils.GetParameter(m_connectionString, "auth_type", SforceConnectionManager.AuthTypes.Basic));

                    ServerUser = Utils.GetParameter(m_connectionString, "server_user", ServerUser);
                    ServerPassword = Utils.GetParameter(m_connectionString, "password", ServerPassword);
                    ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "server_timeout", ServerTimeout));
                    ServerUrl = Utils.GetParameter(m_connectionString, "server_url", ServerUrl);
                    KeyFile = Utils.GetParameter(m_connectionString, "key_file", KeyFile);
                    OAuthClientId = Utils.GetParameter(m_connectionString, "oauth_client_id", OAuthClientId);
                    TokenStoreType = Utils.GetParameter(m_connectionString, "token_store_type", TokenStoreType);
                    // An empty or missing token_store_type becomes the file-based default, which
                    // CheckValidConnection compares against to choose its error message.
                    if (string.IsNullOrEmpty(TokenStoreType))
                    {
                        TokenStoreType = DefaultTokenStoreType;
                    }
                    TokenId = Utils.GetParameter(m_connectionString, "token_id", TokenId);
                    RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "retain_same_connection", RetainSameConnection));
                    OrganizationId = Utils.GetParameter(m_connectionString, "organization_id", OrganizationId);
                    PortalId = Utils.GetParameter(m_connectionString, "portal_id", PortalId);
                    AllowDuplicatesSave = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "allow_duplicates_save", AllowDuplicatesSave));
                    AllowFieldTruncation = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "allow_field_truncation", AllowFieldTruncation));
                    CommitAllOrNone = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "commit_all_or_none", CommitAllOrNone));
                    AssignmentRule = Utils.GetParameter(m_connectionString, "assignment_rule", AssignmentRule);
                    // Goes through the property setter, so a negative value in the string is
                    // stored as 0.
                    MultipartUploadSize = Convert.ToInt32(Utils.GetParameter(m_connectionString, "multipart_upload_size", MultipartUploadSize));

                    ProxyHost = Utils.GetParameter(m_connectionString, "proxy_host", ProxyHost);
                    ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "proxy_port", ProxyPort));
                    ProxyUser = Utils.GetParameter(m_connectionString, "proxy_user", ProxyUser);
                    ProxyPassword = Utils.GetParameter(m_connectionString, "proxy_password", ProxyPassword);

                    Retry = Convert.ToInt32(Utils.GetParameter(m_connectionString, "retry", Retry));
                    RetryPause = Convert.ToInt32(Utils.GetParameter(m_connectionString, "retry_pause", RetryPause));
                    RetryError = Utils.GetParameter(m_connectionString, "retry_error", RetryError);
                }
            }
        }

        public SforceConnectionManager.AuthTypes AuthType { get { return m_AuthType; } set { m_AuthType = value; } }

        /// <summary>
        /// Checks the fields each auth type needs, stopping at the first gap and putting its
        /// resource message in errorMessage. An AuthType outside the four cases leaves valid false
        /// and the message unchanged. The URL test runs afterwards for every type and overrides
        /// both the result and any earlier message.
        /// </summary>
        private bool CheckValidConnection(ref string errorMessage)
        {
            var valid = false;

            switch (AuthType)
            {
                case SforceConnectionManager.AuthTypes.Basic:
                    if (string.IsNullOrEmpty(ServerUser))
                        errorMessage = Res.Connections.InvalidServerUser;
                    else if (string.IsNullOrEmpty(ServerPassword))
                        errorMessage = Res.Connections.InvalidServerPwd;
                    else
                        valid = true;
                    break;

                case SforceConnectionManager.AuthTypes.OAuth2JWT:
                    // JWT also requires the key file to exist on disk at the moment of the check.
                    if (string.IsNullOrEmpty(KeyFile) || !File.Exists(KeyFile))
                        errorMessage = Res.Connections.InvalidCertificateFilePath;
                    else if (string.IsNullOrEmpty(OAuthClientId))
                        errorMessage = Res.Connections.InvalidClientId;
                    else if (string.IsNullOrEmpty(ServerUser))
                        errorMessage = Res.Connections.InvalidServerUser;
                    else
                        valid = true;
                    break;

                case SforceConnectionManager.AuthTypes.OAuth2WS:
                    // For the token store, ServerUser holds the token file name or store
                    // connection string, so the message depends on which store type is set.
                    // ServerPassword is the token password.
                    if (string.IsNullOrEmpty(ServerUser))
                        errorMessage = TokenStoreType == DefaultTokenStoreType ? Res.Connections.InvalidTokenFile : Res.Connections.InvalidTokenConnectionString;
                    else if (string.IsNullOrEmpty(ServerPassword))
                        errorMessage = Res.Connections.InvalidTokenPwd;
                    else
                        valid = true;
                    break;

                case SforceConnectionManager.AuthTypes.OAuth2CC:
                    // Client credentials use ServerPassword as the client secret.
                    if (string.IsNullOrEmpty(OAuthClientId))
                        errorMessage = Res.Connections.InvalidClientId;
                    else if (string.IsNullOrEmpty(ServerPassword))
                        errorMessage = Res.Connections.InvalidTokenPwd;
                    else
                        valid = true;
                    break;
            }

            // An empty ServerUrl passes this check; ConnectService then keeps the service's
            // default URL.
            if (!string.IsNullOrEmpty(ServerUrl) && !SforceConnection.Consts.UrlRegex.IsMatch(ServerUrl))
            {
                errorMessage = Res.Connections.InvalidServerHost;
                valid = false;
            }

            return valid;
        }

        #endregion

        #region Expert calls

        /// <summary>
        /// Connect to API object
        /// </summary>
        /// <returns></returns>
        public override object Connect()
        {
            // The lock serialises callers so only one ConnectService runs while no service exists.
            // Later calls return the cached instance until Dispose clears it. Validation or login
            // failures propagate and leave nothing cached.
            lock (this)
            {
                if (!IsConnected())
                {
                    m_serviceSforce = ConnectService();
                }

                return m_serviceSforce;
            }
        }

        /// <summary>
        /// Return service of arbitrary type.
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public object GetService(int serviceType)
        {
            // 0 returns the main service through Connect. 1 creates the tooling service on first
            // use, logs it in with ServerUser and ServerPassword whatever AuthType is set, points
            // it at the URL from the login result and caches it. Any other number throws with the
            // number in the message.
            switch (serviceType)
            {
                case 0:
                    return Connect();
                case 1:
                    if (m_serviceSforceTooling == null)
                    {
                        var serviceSforceTooling = new WelreRio.Sforce.ToolingService.SforceToolingService();

                        var loginResult = serviceSforceTooling.login(ServerUser, ServerPassword);

                        serviceSforceTooling.SessionHeaderValue = new WelreRio.Sforce.ToolingService.SessionHeader();
                        serviceSforceTooling.SessionHeaderValue.sessionId = loginResult.sessionId;
                        serviceSforceTooling.Url = loginResult.serverUrl;
                        m_serviceSforceTooling = serviceSforceTooling;
                    }
                    return m_serviceSforceTooling;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, serviceType));
            }
        }

        /// <summary>
        /// Disconnect existing connection.
        /// </summary>
        public override void Dispose()
        {
            // Disposes and nulls each of the three cached objects under the same lock as Connect,
            // so a later Connect or GetService call builds fresh ones.
            lock (this)
            {
                if (m_serviceSforce != null)
                {
                    m_serviceSforce.Dispose();
                    m_serviceSforce = null;
                }

                if (m_serviceSforceTooling != null)
                {
                    m_serviceSforceTooling.Dispose();
                    m_serviceSforceTooling = null;
                }

                if (restConnection != null)
                {
                    restConnection.Dispose();
                    restConnection = null;
                }
            }
        }

        /// <summary>
        /// Only the main SOAP service counts; the tooling service and the REST connection are not
        /// checked.
        /// </summary>
        public bool IsConnected()
        {
            return m_serviceSforce != null;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Get a DTS type from a Saleforce type.
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dataType"></param>
        /// <param name="length"></param>
        /// <param name="precision"></param>
        /// <param name="scale"></param>
        /// <param name="codePage"></param>
        internal static void GetDtsTypeFromField(WelreRio.Sforce.Service.Field field, out Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType,
            out int length, out int precision, out int scale, out int codePage)
        {
            // Starts from the field's length, with precision, scale and code page at 0. Only
            // doubles take precision and scale, and code page stays 0 for every type because
            // strings map to Unicode types.
            length = field.length;
            precision = 0;
            scale = 0;
            codePage = 0;

            switch (field.soapType)
            {
                case WelreRio.Sforce.Service.soapType.xsd_base64Binary:
                    dataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE;
                    break;

                case WelreRio.Sforce.Service.soapType.xsd_boolean:
                    dataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL;
                    break;

                case WelreRio.Sforce.Service.soapType.xsd_double:
                    dataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC;
                    precision = field.precision;
                    scale = field.scale;
                    break;

                case WelreRio.Sforce.Service.soapType.xsd_int:
                    dataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4;
                    break;

                case WelreRio.Sforce.Service.soapType.xsd_long:
                    dataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8;
                    break;

                case WelreRio.Sforce.Service.soapType.tns_ID:
                case WelreRio.Sforce.Service.soapType.xsd_string:
                case WelreRio.Sforce.Service.soapType.tns_location:
                    dataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;

                    // 4000 is the cutoff: a string of length 255 stays DT_WSTR with length 255,
                    // while 4000 or more becomes DT_NTEXT with length 0, since that type has no
                    // length.
                    if (length >= 4000)
                    {
                        dataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT;
                        length = 0;
                    }
                    break;

                case WelreRio.Sforce.Service.soapType.xsd_date:
                    dataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE;
                    break;

                case WelreRio.Sforce.Service.soapType.xsd_dateTime:
                    dataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP;
                    break;

                case WelreRio.Sforce.Service.soapType.xsd_time:
                    dataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME;
                    break;

                case WelreRio.Sforce.Service.soapType.xsd_anyType:
                case WelreRio.Sforce.Service.soapType.tns_address:
                    dataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
                    // These types get a fixed length of 4000, whatever length the field reports.
                    length = 4000;
                    break;

                default:
                    dataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
                    // Unlisted SOAP types fall back to DT_WSTR, and a reported length of 0 becomes
                    // 250 so the column has a width.
                    if (length == 0)
                    {
                        length = 250;
                    }
                    break;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Reads the client id from the registry. Any exception is swallowed and leaves the empty
        /// string, and an empty or null result makes ConnectService skip the CallOptions header.
        /// </summary>
        private string GetClientID()
        {
            string value = string.Empty;
            try
            {
                value = (string)Utils.GetRegistryValue(@"SOFTWARE\AlroRa 2016\Sforce\1.0\ClientID", null);
            }
            catch(Exception) { }
            return value;
        }

        /// <summary>
        /// Validates first and throws with the collected message, so no client is created for bad
        /// settings. It then sets timeout, proxy, optional headers and retry policy on the SOAP
        /// client before choosing a login path by AuthType. Basic returns right after its SOAP
        /// login. The OAuth kinds fall through to the shared tail, which takes the URL and session
        /// from the REST connection's token.
        /// </summary>
        private WelreRio.Sforce.Service.SforceService ConnectService()
        {
            string msg = string.Empty;

            if (!CheckValidConnection(ref msg))
            {
                throw new Exception(msg);
            }

            var ss = new GzipSforceService();
            ss.UserAgent = @"WelreRio.Sforce.1.0";
            // ServerTimeout is in seconds, so the default 60 becomes 60000 ms.
            ss.Timeout = ServerTimeout * 1000; //	In milliseconds
            ss.MultipartUploadSize = MultipartUploadSize;

            if (!string.IsNullOrEmpty(ServerUrl))
            {
                ss.Url = ServerUrl;
            }

            //Active proxy
            if (!string.IsNullOrEmpty(ProxyHost))
            {
                var proxy = new System.Net.WebProxy(ProxyHost, ProxyPort);

                // Without a proxy user the proxy uses the process's default credentials; otherwise
                // ProxyUser and ProxyPassword are sent.
                if (string.IsNullOrEmpty(ProxyUser))
                {
                    proxy.UseDefaultCredentials = true;
                }
                else
                {
                    proxy.Credentials = new System.Net.NetworkCredential(ProxyUser, ProxyPassword); ;
                }
                ss.Proxy = proxy;
            }

            // Set optionals headers
            var clientID = GetClientID();
            if (!string.IsNullOrEmpty(clientID))
            {
                var co = new WelreRio.Sforce.Service.CallOptions();
                co.client = clientID;
                ss.CallOptionsValue = co;
            }

            // The login scope header is set on every connection, even when the organization and
            // portal ids are empty.
            var lsh = new WelreRio.Sforce.Service.LoginScopeHeader();
            lsh.organizationId = OrganizationId;
            lsh.portalId = PortalId;
            ss.LoginScopeHeaderValue = lsh;

            if (AllowDuplicatesSave)
            {
                var h = new WelreRio.Sforce.Service.DuplicateRuleHeader();
                h.allowSave = true;
                ss.DuplicateRuleHeaderValue = h;
            }

            if (AllowFieldTruncation)
            {
                var h = new WelreRio.Sforce.Service.AllowFieldTruncationHeader();
                h.allowFieldTruncation = true;
                ss.AllowFieldTruncationHeaderValue = h;
            }

            if (CommitAllOrNone)
            {
                var h = new WelreRio.Sforce.Service.AllOrNoneHeader();
                h.allOrNone = true;
                ss.AllOrNoneHeaderValue = h;
            }

            if (!string.IsNullOrEmpty(AssignmentRule))
            {
                var h = new WelreRio.Sforce.Service.AssignmentRuleHeader();
                h.assignmentRuleId = AssignmentRule;
                ss.AssignmentRuleHeaderValue = h;
            }

			// Set retry parameters
			ss.MaxRetries = Retry;
			// Retry defaults to 0 and RetryPause to 30, giving a 30-second interval.
			ss.RetryInterval = TimeSpan.FromSeconds(RetryPause);
			ss.RetryErrorRegex = RetryError;

            // connect to Force.com.
            var uri = new Uri(ss.Url);

            // The URI comes from ServerUrl or the service default before any login. The OAuth
            // paths use its Authority (host plus any non-default port) as the REST host and its
            // last path segment as the API version.
            switch (AuthType)
            {
                case SforceConnectionManager.AuthTypes.Basic: // username/password
                    try
                    {
                        // On any failure, including an expired password, the half-built client is
                        // disposed before the exception is rethrown. On success, calls go to the
                        // server URL returned by login and carry its session id.
                        WelreRio.Sforce.Service.LoginResult lr = ss.login(ServerUser, ServerPassword);

                        if (lr.passwordExpired)
                        {
                            throw new Exception(Res.Connections.SforcePasswordExpired);
                        }

                        ss.Url = lr.serverUrl;
                        ss.SessionHeaderValue = new WelreRio.Sforce.Service.SessionHeader();
                        ss.SessionHeaderValue.sessionId = lr.sessionId; ;
                    }
                    catch
                    {
                        ss.Dispose();
                        throw;
                    }
                    return ss;

                case SforceConnectionManager.AuthTypes.OAuth2JWT: // Certificate/client/user
                    {
                        // The JWT settings are placed in CDATA sections, and ServerPassword is
                        // sent as the key file's passphrase.
                        restConnection = GetRestConnection(uri.Authority, "jwt");
                        restConnection.UserConfiguration = string.Format(@"
                                <OAuth>
                                    <Type>jwt</Type>
                                    <Username><![CDATA[{0}]]></Username>
                                    <KeyFile><![CDATA[{1}]]></KeyFile>
                                    <ClientId><![CDATA[{2}]]></ClientId>
                                    <Passphrase><![CDATA[{3}]]></Passphrase>
                                </OAuth>",
                            ServerUser,
                            KeyFile,
                            OAuthClientId,
                            ServerPassword
                        );
                        restConnection.Connect();
                    }
                    break;

                case SforceConnectionManager.AuthTypes.OAuth2WS: // Token store
                    {
                        // ServerPassword is sent as the password of the token store rather than as
                        // a user password.
                        restConnection = GetRestConnection(uri.Authority, "ws");
                        restConnection.TokenStoreType = TokenStoreType;
                        restConnection.TokenStore = ServerUser; // connection string or FileName
                        restConnection.TokenId = TokenId;
                        restConnection.TokenPassword = ServerPassword;
                        restConnection.Connect();
                    }
                    break;

                case SforceConnectionManager.AuthTypes.OAuth2CC: // client/user
                    {
                        restConnection = GetRestConnection(uri.Authority, "cc");
                        var host = uri.Authority;
                        restConnection.UserConfiguration = string.Format(@"
                                <OAuth>
                                    <Type>cc</Type>
                                    <ClientId><![CDATA[{0}]]></ClientId>
                                    <ClientSecret><![CDATA[{1}]]></ClientSecret>
                                    <Endpoint>https://{2}/services/oauth2/token</Endpoint>
                                </OAuth>",
                            OAuthClientId,
                            ServerPassword,
                            host);
                        restConnection.Connect();
                    }
                    break;
            }

            // The last segment of the original URL is reused as the API version. For a URL ending
            // in /services/Soap/u/X, the script result becomes the token's instance_url followed
            // by /services/Soap/u/X.
            var versionName = uri.Segments[uri.Segments.Length-1];
            ss.Url = restConnection.Engine.Evaluate(@"
              vars
              {
                version = authentication['token'] != null ? authentication['token']['instance_url'] : null;
              }
              return authentication['token'] != null ? authentication['token']['instance_url'] + '/services/Soap/u/{version}' : null;

            ").ToString().Replace(@"{version}", versionName);

            var oAuth = restConnection.Token;

            ss.SessionHeaderValue = new WelreRio.Sforce.Service.SessionHeader();
            // The OAuth access token serves as the SOAP session id; without a token the header
            // holds null.
            ss.SessionHeaderValue.sessionId = oAuth == null ? null : (string)oAuth["access_token"];

            ss.SupportsRestContentVersionUpload = true;
            // On the OAuth paths a ServerTimeout of 0 falls back to 60000 ms; any other value is
            // converted from seconds as before.
            ss.Timeout = ServerTimeout == 0 ? 60000 : ServerTimeout * 1000;

            return ss;
        }

        /// <summary>
        /// Creates a REST connection for the given host, loads its configuration from the embedded
        /// resource XML, then selects the authentication mode (jwt, ws or cc) that ConnectService
        /// sets up afterwards.
        /// </summary>
        internal static WelreRio.Rest.Connection GetRestConnection(string host, string authentication)
        {
            var restConnection = new WelreRio.Rest.Connection(true) { ServerHost = host};

            restConnection.InitConfigurationFromXml(Res.Connections.SforceRcm);
            restConnection.Authentication = authentication;
            return restConnection;
        }

        #endregion

        #region Data members

        /// <summary>
        /// Fallback store type set by the ConnectionString setter when none is given;
        /// CheckValidConnection compares against it.
        /// </summary>
        private const string DefaultTokenStoreType = "TokenStoreFile";

        private string m_UserName;
        private string m_Password;
        private int m_Timeout = Consts.DefaultServerTimeout;
        private string m_KeyFile;
        private string m_OAuthClientId;
        private string m_TokenStoreType;
        private string m_TokenId;
        private string m_Url;
        private bool m_AllowDuplicatesSave = false;
        private bool m_AllowFieldTruncation = false;
        private bool m_CommitAllOrNone = false;
        private string m_AssignmentRule;
        private string m_OrganizationId;
        private string m_PortalId;
        private string m_ProxyHost;
        private int m_ProxyPort = Consts.DefaultProxyPort;
        private string m_ProxyUser;
        private string m_ProxyPassword;
        private int m_Retry;
        private int m_RetryPause = Consts.DefaultRetryPause;
        private string m_RetryError;
        private int m_MultipartUploadSize = Consts.DefaultMultipartUploadSizeMb;

        /// <summary>
        /// Holds the last string given to the setter, or the last string built by the getter with
        /// both passwords appended.
        /// </summary>
        internal string m_connectionString = string.Empty;
        private SforceConnectionManager.AuthTypes m_AuthType;
        private WelreRio.Sforce.Service.SforceService m_serviceSforce; // Use to handle the Sforce Web Service
        private WelreRio.Sforce.ToolingService.SforceToolingService m_serviceSforceTooling; // Use to handle the Sforce Web Service
        /// <summary>
        /// Set only by the OAuth login paths, and disposed together with the services.
        /// </summary>
        private WelreRio.Rest.Connection restConnection;

        #endregion

        #region Constructor

        /// <summary>
        /// Turns on strong TLS before any service is built. It also seeds ServerUrl with the
        /// generated service's default URL, so ConnectService has a URL to parse even when none is
        /// configured.
        /// </summary>
        public SforceConnection()
        {
            Utils.EnableStrongTls();

            ServerUrl = new WelreRio.Sforce.Service.SforceService().Url;
            ServerTimeout = Consts.DefaultServerTimeout;
            ProxyPort = Consts.DefaultProxyPort;
        }
        #endregion
    }
}
