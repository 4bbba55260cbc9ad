/*
 * Implements a REST connection driven by an XML configuration whose requests, parameters and
 * result mappings are doT templates run in a Jurassic JavaScript engine. Settings arrive as
 * properties or as a parsed connection string. GetConfiguration loads the configuration once and
 * merges its templates, and Connect builds a RestSharp client whose authenticator adds token and
 * parameter values to each request. ExecuteRequest turns each HTTP response into script values,
 * and the nested Js* classes expose the connection, resources, fields, streams and buffers to
 * scripts. File operations run the per-root FileManager templates and cache listings per root and
 * path, and Close or a new Configuration value resets the shared state.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Data;
using System.Text;
using System.Xml.Xsl;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;


using Jurassic;
using Jurassic.Library;

using RestSharp;
using RestSharp.Deserializers;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Rest
{
	/// <summary>
	/// Holds all connection state in one instance: settings, the lazily loaded configuration and
	/// resource table, the REST client, the token, the caches and the script engine. IsConnected is
	/// true exactly while m_client is set, so Connect and Close both turn on that one field.
	/// </summary>
	internal class Connection : IConnection, WelreRio.SqlServer.SSIS.IFtpClient, IDisposable
	{
		/// <summary>
		/// Names shared by the connection code and by scripts: defaults for settings, template
		/// variable names, keys of the token object and format strings.
		/// </summary>
		public class Consts
		{
			/// <summary>
			/// Seconds; GetRestClient multiplies this by 1000, so the default gives the client a
			/// timeout of 100000 ms.
			/// </summary>
			public const int DefaultServerTimeout = 100;
			public const int DefaultRequestsPerSecond = 5;
			public const int DefaultProxyPort = 0;
            public const int DefaultStringColumnLen = 250;
            /// <summary>
            /// Copied to the client's RetryPause when GetRestClient builds it; _Construct treats
            /// the literal 30 as "not given".
            /// </summary>
            public const int DefaultRetryPause = 30;
            public const string IteratorNotUsed = "_NOT_USED_";
			public const string ComboSeparator = "=";
            public const string FieldSep = ".";
            /// <summary>
            /// Name given to a component field that has no name, so its id becomes the parent id
            /// plus ".{}".
            /// </summary>
            public const string EmptyKey = "{}";
            public const string ConfigurationFolder = "REST";
            public const string JsFolder = "JS";
            public const string JsonContent = "application/json";
            public const string FileExtension = "rcm";
			/// <summary>
			/// Filled by GetErrorMessage with the evaluated code and message of one error item;
			/// several items are joined by new lines.
			/// </summary>
			public const string ErrorTemplate_2P = "Code: {0}, Message: {1}";
            /// <summary>
            /// Width assumed for a composite component without a Length when _SetupComposite sums
            /// up the parent's size.
            /// </summary>
            public const int MinFieldLength = 35;
            /// <summary>
            /// Name of the non-enumerable property that holds response headers on an object result,
            /// so the headers stay out of JSON output and out of emptiness checks.
            /// </summary>
            public const string HeadersResult = "@@@headers@@@";
            /// <summary>
            /// Wraps one Resource XML fragment into a minimal ConnectionManager document so
            /// GetExtendedResource can pass it through the same schema-validating loader as full
            /// files.
            /// </summary>
            public const string ResourceWrapConfigration_1P = "<ConnectionManager Name=\"\" RuntimeVersion=\"\" xmlns=\"http://www.welrerio.com/schema/rcm-config-1.0.xsd\"><Service EndPoint=\"\" /><Resources>{0}</Resources></ConnectionManager>";
            public const string InitialExtendMetadata_1P = "<Resource Name=\"Extended\" Template=\"{0}\">\n</Resource>";
            public const string ConfigItem = "Configuration";
            /// <summary>
            /// Keys of the token object built by LoadToken and the authenticator; SaveToken writes
            /// these four to dedicated fields and all other properties as parameters.
            /// </summary>
            public const string AccessTokenItem = "Access";
            public const string RefreshTokenItem = "Refresh";
            public const string ExpirationItem = "Expiration";
			/// <summary>
			/// Global name under which _InitScriptEngine publishes the JsConnection; _GetListing
			/// reads it back from the engine.
			/// </summary>
			public const string ConnectionRef = "connection";
			/// <summary>
			/// The names from here on are template variable names; EvaluateTemplate passes them to
			/// doT as argument names, so a template reads them directly, e.g. response or token.
			/// </summary>
			public const string ResponseRef = "response";
            public const string TokenRef = "token";
            public const string ExternalRef = "external";
            public const string ResourceRef = "resource";
			public const string ParameterRef = "parameter";
            public const string ItemRef = "item";
            public const string DataRef = "item, valueParent, value, resource, field";
			public const string IteratorRef = "iterator";
			public const string BatchRef = "batch";
			public const string ValueRef = "value";
            public const string FromStreamRef = "fromStream";
            public const string ToPathRef = "toPath";
            public const string PathRef = "path";
            public const string TimeRef = "time";
            public const string OldPathRef = "oldPath";
            public const string NewPathRef = "newPath";
            public const string RequestRef = "request";
            public const string FieldRef = "field";
            public const string FieldsRef = "fields";
            public const string ValueParentRef = "valueParent";
            public const string DefaultCase = "(default)";
		}

		#region Member Variables

        /// <summary>
        /// Public key for configuration signatures; read from resources on first use and then
        /// shared by every instance.
        /// </summary>
        static RSACryptoServiceProvider g_restPublicKey = null;

        /// <summary>
        /// Raw connection string. The setter stores it and _Construct parses it, while the getter
        /// rewrites it with every setting, secret ones included.
        /// </summary>
        internal string m_connectionString = string.Empty;

        private string m_configFile = string.Empty;
		private string m_serverHost = string.Empty;
		private string m_authentication = string.Empty;
        private string m_userConfig = string.Empty;
        private string m_tokenFile = string.Empty;
        private string m_tokenPwd = string.Empty;
		private int m_serverTimeout = Consts.DefaultServerTimeout;
        private bool m_retainSameConnection = true;
        private string m_logFile = string.Empty;
		private int m_requestsPerSecond = Consts.DefaultRequestsPerSecond;
        private int m_retry = 0;
        private int m_retryPause = Consts.DefaultRetryPause;
        private string m_retryError = string.Empty;
		private string m_proxyHost = string.Empty;
		private int m_proxyPort = Consts.DefaultProxyPort;
		private string m_proxyUser = string.Empty;
		private string m_proxyPwd = string.Empty;
		private string m_proxyBypassList = string.Empty;
		private bool m_proxyBypassLocal = false;

        /// <summary>
        /// Configuration loaded and template-merged by GetConfiguration; null means it has to be
        /// loaded again.
        /// </summary>
        private Configuration.ConnectionManager m_config = null;
        /// <summary>
        /// Watches the install's REST folder so that an edited configuration file forces a reload.
        /// </summary>
        private FileSystemWatcher m_watchConfig = null;
        /// <summary>
        /// Resource name to JsResource table built by _GetResources; null until first use and after
        /// each reset.
        /// </summary>
        private Hashtable m_resources = null;
        /// <summary>
        /// Client built by Connect; its presence is what IsConnected reports.
        /// </summary>
        private RestClient m_client = null;
        private StreamWriter m_logWriter = null;
        /// <summary>
        /// Extended resources built by GetExtendedResource, keyed by the hash code of their
        /// metadata text.
        /// </summary>
        private Hashtable m_extended = new Hashtable();
        /// <summary>
        /// Current token object holding access token, refresh token, expiration and extra
        /// parameters; set by the authenticator, by LoadToken or by the Token setter.
        /// </summary>
        private ObjectInstance m_token = null;
        /// <summary>
        /// Authentication parameters captured after an authenticated request when the
        /// authentication is marked Cached; replayed on later requests until a refresh clears them.
        /// </summary>
        private ArrayList m_authenticateCache = new ArrayList();
        /// <summary>
        /// Working directory for file operations; "/" means none has been chosen, and
        /// SetWorkingDirectory always leaves a trailing "/".
        /// </summary>
        private string m_currentDirectory = Path.AltDirectorySeparatorChar.ToString();
        /// <summary>
        /// Directory listings keyed as "root|path"; filled by _GetListing and pre-filled for
        /// subfolders by _AddItem.
        /// </summary>
        private Hashtable m_filesCache = SqlServer.SSIS.Utils.CreateCaseInsensitiveHashtable();
        /// <summary>
        /// Script engine created lazily by the Engine property; dropping it forces a fresh engine
        /// with all modules run again.
        /// </summary>
        private ScriptEngine m_scriptEngine = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Calls EnableStrongTls before any client exists and starts watching the configuration
		/// folder; the change handler compares full paths, so only the file named by Configuration
		/// triggers a reload.
		/// </summary>
		public Connection()
		{
            SqlServer.SSIS.Utils.EnableStrongTls();

            m_watchConfig = new FileSystemWatcher(Path.Combine(SqlServer.SSIS.Utils.GetInstallFolder(), Consts.ConfigurationFolder));
            m_watchConfig.Changed += new FileSystemEventHandler(m_watchConfig_Changed);
            m_watchConfig.EnableRaisingEvents = true;
		}

		#endregion

        #region Public Methods

        /// <summary>
        /// Runs a request without stream mode; see the two-argument overload for the conversion
        /// rules.
        /// </summary>
        public T ExecuteRequest<T>(IRestRequest request)
        {
            return ExecuteRequest<T>(request, false);
        }

        /// <summary>
        /// Executes a request and converts the response to a script value: a JsStream in stream
        /// mode, an empty object for an empty body, parsed objects for JSON, XML or JSON-looking
        /// text, a JS string for other text and raw bytes for anything else. Responses outside the
        /// 200 to 399 range throw. Only object and text results are logged and passed through error
        /// handling; stream and byte results return before that.
        /// </summary>
        public T ExecuteRequest<T>(IRestRequest request, bool stream)
        {
            SqlServer.SSIS.Utils.Requires(!string.IsNullOrEmpty(request.Resource), "request.Resource");

            if (_IsLogEnabled())
            {
                _WriteLog(string.Format("{0} Request URL: {1}", request.Method, request.Resource));

                foreach (Parameter param in request.Parameters)
                    _WriteLog(string.Format("--- Request parameter {0}: {1}", param.Name, param.Value));
            }

            // Set by the response-stream callback; non-null afterwards means RestSharp handed over
            // the body stream instead of reading the body.
            Stream streamResult = null;

            if (stream)
                request.ResponseStream = (responseStream) =>
                {
                    streamResult = responseStream;
                    return true;
                };

            // Before Connect there is no shared client, so a new one without the authenticator is
            // built for this single call.
            IRestClient client = m_client != null ? m_client : GetRestClient();

            IRestResponse response = client.Execute(request);

            // Accepts 200 through 399, so a 304 passes and a 404 throws. The exception text
            // prefers the response body, then the transport exception, then the status
            // description.
            if (response.StatusCode < HttpStatusCode.OK || response.StatusCode > (HttpStatusCode)399)
            {
                if (response.RawBytes != null)
                    throw new Exception(response.Content);
                else if (response.ErrorException != null)
                    throw new Exception(response.ErrorException.ToString());
                else
                    throw new Exception(response.StatusDescription);
            }

            object result = null;

            ObjectInstance headersResult = null;

            // Headers are collected before the body is examined so that even an empty body can
            // carry them.
            if (response.Headers.Count > 0)
            {
                headersResult = Engine.Object.Construct();

                foreach (Parameter header in response.Headers)
                    headersResult[header.Name] = header.Value;
            }

            // Stream results skip parsing, headers and error handling; the caller owns the
            // returned stream.
            if (streamResult != null)
                return (T)(object)new JsStream(Engine, streamResult);

            // An empty body yields an empty object; the headers are non-enumerable, so
            // GetValueAsString still treats it as empty.
            if (response.RawBytes == null || response.RawBytes.Length == 0)
            {
                result = Engine.Object.Construct();

                if (headersResult != null)
                    SetNonEnumProperty((ObjectInstance)result, Consts.HeadersResult, headersResult);

                return (T)result;
            }

            // A byte order mark would break JSON parsing, so it is trimmed from both ends first.
            char[] trimChars = { '\uFEFF' };

            // Content types are matched by substring, so "application/json; charset=utf-8" lands
            // here, and a JSON type is never handled as plain text.
            if (response.ContentType.Contains("json"))
            {
                result = Jurassic.Library.JSONObject.Parse(Engine, response.Content.Trim(trimChars));
            }
            else if (response.ContentType.Contains("/xml"))
            {
                if (_IsLogEnabled())
                    _WriteLog(string.Format("Request result (raw): {0}", response.Content));

                // xml2json comes from the script loaded by _InitScriptEngine; the lock serialises
                // calls into the shared engine, as around the other script calls in this class.
                lock (Engine)
                    result = (ObjectInstance)Engine.CallGlobalFunction("xml2json", response.Content.Trim(trimChars), false);
            }
            else if (response.ContentType.Contains("text"))
            {
                // Text bodies are tried as JSON first; when parsing fails the raw text becomes a
                // JS string object.
                try
                {
                    result = JSONObject.Parse(Engine, response.Content.Trim(trimChars));
                }
                catch
                {
                    result = Engine.String.Construct(response.Content);
                }
            }
            else
            {
                if (_IsLogEnabled())
                    _WriteLog(string.Format("Request result length (bytes): {0}", response.RawBytes.Length));

                // Any other content type returns the raw bytes; if T cannot hold a byte array the
                // cast fails and the body text is thrown instead.
                result = response.RawBytes;

                try
                {
                    return (T)result;
                }
                catch
                {
                    throw new Exception(response.Content);
                }
            }

            // Results that are not script objects, such as a parsed JSON number, get no headers.
            if (result is ObjectInstance && headersResult != null)
                SetNonEnumProperty((ObjectInstance)result, Consts.HeadersResult, headersResult);

            if (_IsLogEnabled())
                _WriteLog(string.Format("Request result: {0}", (this.GetValueAsString(result, 2))));

            // Service-level error handling runs on each converted result, so an API that reports
            // errors inside a successful response still raises an exception.
            Configuration.ConnectionManager config = GetConfiguration();

            if (config.Service.ErrorHandling != null)
                ErrorHandle(config.Service.ErrorHandling, result); 

            return (T)result;
        }

        /// <summary>
        /// Evaluates the Status template with the result as "response"; unless it gives true, the
        /// List template is evaluated and any non-null result is turned into an exception by
        /// GetErrorMessage. Without a Status template a non-null List alone is enough to throw.
        /// </summary>
        public void ErrorHandle(Configuration.ErrorHandling errorHandling, object result)
        {
            Hashtable templateVars = new Hashtable
            {
                { Consts.ResponseRef, result }
            };

            bool stautus = false;

            if (!string.IsNullOrEmpty(errorHandling.Status))
                stautus = EvaluateTemplate<bool>(errorHandling.Status, templateVars);

            if (!stautus)
            {
                object errors = EvaluateTemplate(errorHandling.List, templateVars);

                if (errors != null)
                    throw new Exception(GetErrorMessage(this, errorHandling, (ObjectInstance)errors, templateVars));
            }
        }

        /// <summary>
        /// Builds a new client from the current settings; nothing is cached here, and Connect is
        /// what stores the result in m_client.
        /// </summary>
        public RestClient GetRestClient()
		{
			SqlServer.SSIS.RestClientEx _client_ = new SqlServer.SSIS.RestClientEx();

            _client_.RequestsPerSecond = RequestsPerSecond;
            _client_.Retry = Retry;
            _client_.RetryPause = RetryPause;
            _client_.RetryError = RetryError;

            // Only the JSON deserializer stays registered; ExecuteRequest parses response content
            // itself.
            _client_.ClearHandlers();

            _client_.AddHandler("application/json", new JsonDeserializer());

			WebProxy _proxy_ = null;

			// A proxy is used only when a host is set. Without a proxy user the process's default
			// credentials are used; the bypass list is split on commas with empty entries dropped.
			if (!string.IsNullOrEmpty(ProxyHost))
			{
				_proxy_ = new WebProxy(ProxyHost, ProxyPort);

				if (string.IsNullOrEmpty(ProxyUser))
					_proxy_.UseDefaultCredentials = true;
				else
					_proxy_.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);

				if (!string.IsNullOrEmpty(ProxyBypassList))
					_proxy_.BypassList = ProxyBypassList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

				_proxy_.BypassProxyOnLocal = ProxyBypassLocal;
			}

			_client_.Proxy = _proxy_;
			// Each client gets its own cookie container, so cookies last exactly as long as that
			// client.
			_client_.CookieContainer = new CookieContainer();
			_client_.UserAgent = Res.Common.LibraryTitle;
			// ServerTimeout is in seconds and the client takes milliseconds: 100 becomes 100000.
			_client_.Timeout = ServerTimeout * 1000;
			_client_.KeepAlive = false;

            string _serverHost_ = ServerHost;

            if (!_serverHost_.StartsWith("http")) // more http(s) versions
                _serverHost_ = "https://" + _serverHost_;

            _client_.BaseUrl = _serverHost_;

			return _client_;
        }

        /// <summary>
        /// Untyped form; undefined results come back as null.
        /// </summary>
        public object EvaluateTemplate(string template, Hashtable vars)
        {
            return EvaluateTemplate<object>(template, vars);
        }

        /// <summary>
        /// Runs a doT template with the hashtable entries as named arguments and converts the
        /// result to T. Undefined, null or invalid dates give default(T); string results go through
        /// GetValueAsString; for class types a result of another type becomes null; value types go
        /// through the string form, so JS true becomes "True" and then bool true, and 3 becomes "3"
        /// and then int 3.
        /// </summary>
        public T EvaluateTemplate<T>(string template, Hashtable vars)
		{
            // Keys and values are read from the same unchanged hashtable, so their orders match
            // and template argument i receives value i.
            object result = _EvaluateTemplate(template, string.Join(",", (string[])new ArrayList(vars.Keys).ToArray(typeof(string))), new ArrayList(vars.Values).ToArray());

            if (IsUndefinedValue(result))
                result = default(T);
            else if (typeof(T) == typeof(string))
                result = GetValueAsString(result);
            else if (typeof(T).IsClass)
            {
                if (result is T == false)
                    result = null;
            }
            else
                result = Convert.ChangeType(GetValueAsString(result), typeof(T));

            return (T)result;
		}

        /// <summary>
        /// Compiles the template with doT using varname as its comma-separated argument list, calls
        /// it with defs in the same order and returns the raw script result, with undefined mapped
        /// to null. Compiling and calling happen under the engine lock, and the previous varname is
        /// put back afterwards so later compilations see the old setting.
        /// </summary>
        object _EvaluateTemplate(string template, string varname, params object[] defs)
        {
            ObjectInstance doT = (ObjectInstance)Engine.GetGlobalValue("doT");
            ObjectInstance templateSettings = (ObjectInstance)doT["templateSettings"];

            string prevVarName = Convert.ToString(templateSettings["varname"]);

            lock (Engine)
            {
                try
                {
                    // doT turns varname into the parameter list of the generated function; e.g.
                    // "response,item" yields a template that reads response and item directly.
                    templateSettings["varname"] = varname;

                    FunctionInstance tmplt = (FunctionInstance)doT.CallMemberFunction("template", template);

                    if (_IsLogEnabled())
                    {
                        _WriteLog(string.Format("Evaluate template: {0}", template));

                        string[] parameters = varname.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        
                        // Logs each argument by position, skipping those that stringify to
                        // nothing; defs holds one entry per name.
                        for (int t = 0; t < parameters.Length; t++)
                        {
                            string param = GetValueAsString(defs[t], 2);

                            if (!string.IsNullOrEmpty(param))
                                _WriteLog(string.Format("--- Template parameter {0}: {1}", parameters[t], param));
                        }
                    }

                    object result = tmplt.Call(null, defs);

                    if (IsUndefinedValue(result))
                        result = null;

                    if (_IsLogEnabled())
                        _WriteLog(string.Format("Evaluate template result: {0}", (this.GetValueAsString(result, 2))));

                    return result;
                }
                catch (JavaScriptException e)
                {
                    // Rethrown with the template text and line number attached so the failing
                    // configuration entry can be found.
                    throw new JavaScriptException(Engine, "Error", string.Format("Error: {0}{1}LineNumber:{2}{3}Template:{4}", e.Message, Environment.NewLine, e.LineNumber, Environment.NewLine, template), e);
                }
                finally
                {
                    // Restored even when compilation or the call throws.
                    templateSettings["varname"] = prevVarName;
                }
            }
        }

        /// <summary>
        /// Builds the error text from the errors value. For an array, each element is set as "item"
        /// and its Code and ErrorMessage templates are evaluated into one "Code: ..., Message: ..."
        /// line, lines joined by new lines; any other object is handled as a single item.
        /// templateVars is modified, so the caller's table keeps the last item.
        /// </summary>
        public static string GetErrorMessage(Connection connection, Configuration.ErrorHandling errorConfig, ObjectInstance errors, Hashtable templateVars)
		{
			string message = string.Empty;

			if (errors is ArrayInstance)
			{
				ArrayInstance list = (ArrayInstance)errors;

				foreach (ObjectInstance item in list.ElementValues)
				{
					if (!string.IsNullOrEmpty(message))
						message += Environment.NewLine;

                    templateVars[Consts.ItemRef] = item;

                    string code = connection.GetValueAsString(connection.EvaluateTemplate(errorConfig.Code, templateVars));
                    string msg = connection.GetValueAsString(connection.EvaluateTemplate(errorConfig.ErrorMessage, templateVars));

					message += string.Format(Consts.ErrorTemplate_2P, code, msg);
				}
			}
			else
			{
                templateVars[Consts.ItemRef] = errors;

                string code = connection.GetValueAsString(connection.EvaluateTemplate(errorConfig.Code, templateVars));
                string msg = connection.GetValueAsString(connection.EvaluateTemplate(errorConfig.ErrorMessage, templateVars));

                message = string.Format(Consts.ErrorTemplate_2P, code, msg);
			}

			return message;
		}

        /// <summary>
        /// Finds a field template by name, ignoring case; null when none matches.
        /// </summary>
        public Configuration.Field GetTemplateField(string name)
        {
            return Array.Find(GetConfiguration().Resources.Template.Field, config => (config.Name.Equals(name, StringComparison.OrdinalIgnoreCase)));
        }

		/// <summary>
		/// Fills target from source by calling utils.getDataWithTemplate in the script engine with
		/// the template object and the variable name. The script returns nothing here, so results
		/// arrive only through the arrays passed in. An empty template leaves target untouched.
		/// </summary>
		public void GetDataWithTemplate(ArrayInstance target, ArrayInstance source, string templateVarName, ObjectInstance fieldsTemplate, ResourceManager resourceMan)
		{
			if (_IsObjectEmpty(fieldsTemplate))
				return;

            if (_IsLogEnabled())
            {
                foreach (PropertyNameAndValue prop in fieldsTemplate.Properties)
                    _WriteLog(string.Format("Data extract field {0}: {1}", prop.Name, GetValueAsString(prop.Value, 2)));

                int idx = 1;

                foreach (var value in source.ElementValues)
                    _WriteLog(string.Format("Data extract source {0}: {1}", idx++, GetValueAsString(value, 2)));
            }

            ObjectInstance scriptUtils = (ObjectInstance)Engine.GetGlobalValue("utils");

            lock (Engine)
                scriptUtils.CallMemberFunction("getDataWithTemplate", target, source, templateVarName, fieldsTemplate, resourceMan);

            if (_IsLogEnabled())
            {
                int idx = 1;

                foreach (var value in target.ElementValues)
                    _WriteLog(string.Format("Data extract target {0}: {1}", idx++, GetValueAsString(value, 2)));
            }
        }

        /// <summary>
        /// Lists every configuration file with the rcm extension in the install's REST folder.
        /// </summary>
        public static string[] GetConfigurationFiles()
        {
            return Directory.GetFiles(Path.Combine(SqlServer.SSIS.Utils.GetInstallFolder(), Consts.ConfigurationFolder), string.Format("*.{0}", Consts.FileExtension));
        }

        /// <summary>
        /// Reads a configuration file, checks its XML signature when the license is perpetual,
        /// validates and deserializes it, and rejects it unless RuntimeVersion equals the running
        /// product version exactly.
        /// </summary>
        public static Configuration.ConnectionManager LoadConfiguration(string configFile)
        {
            string config = File.ReadAllText(configFile);
            
            if (SqlServer.SSIS.License.IsPerpetual())
                _VerifySignature(config);

            Configuration.ConnectionManager result = LoadXmlConfiguration(config);

            string productVersion = SqlServer.SSIS.Utils.GetProductVersion();

            if (result.RuntimeVersion != productVersion)
                throw new Exception(string.Format("Configuration requires {0} runtime.", productVersion));

            return result;
        }

        /// <summary>
        /// Looks up a resource by name, building the resource table on first use; unknown names
        /// give null.
        /// </summary>
        public JsResource GetResource(string name)
        {
            return (JsResource)_GetResources()[name];
        }

        /// <summary>
        /// Creates a RestRequest whose path comes from the Url template and whose method comes from
        /// the configuration, then adds the configured parameters. A Url is required; every
        /// template sees templateVars, which callers may fill with response or token values.
        /// </summary>
        public IRestRequest SetupRequest(Configuration.RestRequest request, Hashtable templateVars)
		{
            if (string.IsNullOrEmpty(request.Url))
                throw new Exception(string.Format(Res.Connections.ParameterNotSpecified_1P, "url"));

            string resource = EvaluateTemplate<string>(request.Url, templateVars);
            Method method = GetMethodType(request.Method);

            IRestRequest result = new RestRequest(resource, method);
            
            SetupRequestParameters(result, request.Parameters, templateVars);

            return result;
		}

        /// <summary>
        /// Adds configured parameters to a request. Names are templates, and a name already on the
        /// request or seen earlier in the list is skipped, so earlier entries win. An undefined or
        /// blank value falls back to the Default template, and a null value skips the parameter.
        /// The first Body parameter becomes the body, and GetOrPost parameters listed after it are
        /// written into that body object instead of the form.
        /// </summary>
        public void SetupRequestParameters(IRestRequest request, Configuration.RestParameter[] paramsConfig, Hashtable templateVars)
		{
            if (paramsConfig == null)
                return;

            // Names already on the request block configured parameters of the same name; when the
            // authenticator calls this on a finished request, request parameters therefore keep
            // priority over authentication parameters.
            Hashtable existing = SqlServer.SSIS.Utils.CreateCaseInsensitiveHashtable();

            foreach (Parameter parameter in request.Parameters)
                existing[parameter.Name] = null;

            string bodyName = null;
            object bodyValue = null;

            foreach (Configuration.RestParameter paramConfig in paramsConfig)
			{
                // An unnamed parameter gets the empty name; empty names never count as duplicates,
                // so several nameless entries, such as objects to spread, can coexist.
                string name = !string.IsNullOrEmpty(paramConfig.Name) ? EvaluateTemplate<string>(paramConfig.Name, templateVars) : string.Empty;

                if (!string.IsNullOrEmpty(name) && existing.Contains(name))
                    continue;

                existing[name] = null;

                object value = null;

                if (paramConfig.Value != null)
                    value = EvaluateTemplate(paramConfig.Value, templateVars);

                // Blank means empty after trimming, so a value of "  " also triggers the default.
                if (!string.IsNullOrEmpty(paramConfig.Default))
                    if (IsUndefinedValue(value) || string.IsNullOrEmpty(Convert.ToString(value).Trim()))
                        value = EvaluateTemplate(paramConfig.Default, templateVars);

                if (value == null)
                    continue;

                switch (paramConfig.Type)
                {
                    // Once a body exists, GetOrPost values become properties of the body object
                    // rather than form fields.
                    case WelreRio.Rest.Configuration.RestParameterType.GetOrPost:
                        if (bodyValue != null)
                            _SetupParameters(bodyValue, name, value, existing, ParameterType.GetOrPost);
                        else
                            _SetupParameters(request, name, value, existing, ParameterType.GetOrPost);
                        break;

                    case WelreRio.Rest.Configuration.RestParameterType.QueryString:
                        _SetupParameters(request, name, value, existing, ParameterType.QueryString);
                        break;

                    case WelreRio.Rest.Configuration.RestParameterType.HttpHeader:
                        _SetupParameters(request, name, value, existing, ParameterType.HttpHeader);
                        break;

                    // Only the first Body parameter counts; later ones are ignored.
                    case WelreRio.Rest.Configuration.RestParameterType.Body:
                        if (bodyValue == null)
                        {
                            bodyName = name;
                            bodyValue = value;
                        }
                        break;

                    // File values must be a byte array or a JsStream; a stream is copied into the
                    // request when RestSharp writes it out. FileName and MimeType are optional
                    // templates.
                    case WelreRio.Rest.Configuration.RestParameterType.File:
                        string fileName = !string.IsNullOrEmpty(paramConfig.FileName) ? EvaluateTemplate<string>(paramConfig.FileName, templateVars) : null;
                        string fileContentType = !string.IsNullOrEmpty(paramConfig.MimeType) ? EvaluateTemplate<string>(paramConfig.MimeType, templateVars) : null;

                        if (value is byte[])
                            request.AddFile(name, (byte[])value, fileName, fileContentType);
                        else if (value is JsStream)
                            request.AddFile(name,
                                new RequestStreamHandler((destination) =>
                                {
                                    SqlServer.SSIS.Utils.CopyStream(((JsStream)value).Wrapped, destination);
                                }),
                                fileName, fileContentType);
                        else
                            throw new Exception(string.Format(Res.Common.UnhandledType_1P, value));

                        break;

                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, paramConfig.Type));
                }
			}

            // The body is converted last so GetOrPost values merged into it are included: objects
            // become JSON text, array buffers become bytes, and an empty object produces no body
            // at all.
            if (!string.IsNullOrEmpty(bodyName))
            {
                bodyValue = GetRestParameterValue(Engine, bodyValue);

                if (bodyValue == null)
                    return;

                // Without files the body goes out as the request body named by bodyName; with
                // files it is inserted as the first, unnamed JSON part of the multipart request,
                // with string bodies encoded as UTF-8.
                if (request.Files.Count == 0)
                    request.AddParameter(bodyName, bodyValue, ParameterType.RequestBody);
                else
                {
                    if (bodyValue is string)
                        bodyValue = Encoding.UTF8.GetBytes((string)bodyValue);

                    request.Files.Insert(0, FileParameter.Create(string.Empty, (byte[])bodyValue, string.Empty, Consts.JsonContent));
                }
            }   
		}

        /// <summary>
        /// Maps the configuration's method enum to RestSharp's; any other value throws.
        /// </summary>
        public static Method GetMethodType(Configuration.methodType method)
        {
            Method result = Method.POST;

            switch (method)
            {
                case WelreRio.Rest.Configuration.methodType.GET:
                    result = Method.GET;
                    break;

                case WelreRio.Rest.Configuration.methodType.POST:
                    result = Method.POST;
                    break;

                case WelreRio.Rest.Configuration.methodType.PUT:
                    result = Method.PUT;
                    break;

                case WelreRio.Rest.Configuration.methodType.DELETE:
                    result = Method.DELETE;
                    break;

                case WelreRio.Rest.Configuration.methodType.PATCH:
                    result = Method.PATCH;
                    break;

                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, method));
            }

            return result;
        }

        public string GetValueAsString(object value, object indent = null)
        {
            return GetValueAsString(Engine, value, indent);
        }

        /// <summary>
        /// Turns a script or CLR value into text: undefined, null and invalid dates give null,
        /// objects without enumerable properties give null, dates give their UTC string, streams
        /// keep Convert.ToString, other objects become JSON with the given indent, and primitives
        /// go through Convert.ToString.
        /// </summary>
        public static string GetValueAsString(ScriptEngine engine, object value, object indent = null)
        {
            if (IsUndefinedValue(value))
                return null;

            string result = Convert.ToString(value);

            if (value is ObjectInstance)
            {
                if (_IsObjectEmpty((ObjectInstance)value))
                    result = null;
                else if (value is DateInstance)
                    result = ((DateInstance)value).ToUTCString();
                else if (value is JsStream == false)
                    result = JSONObject.Stringify(engine, value, null, indent);
            }
            
            return result;
        }

		#region IConnection Members

        /// <summary>
        /// Only calls Close, which does nothing while RetainSameConnection is true.
        /// </summary>
        public void Dispose()
        {
            if (IsConnected())
                Close();
        }

        /// <summary>
        /// Connects once under the instance lock: validates settings, builds the client with an
        /// authenticator that calls _AuthenticateRequest before each request, and runs the chosen
        /// authentication's Test request when there is one. The Test Result template's value is
        /// discarded, so it matters only through exceptions it raises. Calling again while
        /// connected does nothing and returns the same instance.
        /// </summary>
        public object Connect()
		{
            lock (this)
            {
                if (!IsConnected())
                {
                    string message = string.Empty;

                    if (_Validate(ref message) == false)
                        throw new Exception(message);

                    // The client is stored before the test request runs, so ExecuteRequest uses it
                    // together with its authenticator.
                    m_client = GetRestClient();

                    Authenticator authenticator = new Authenticator();
                    authenticator.AuthenticateRequest += new Authenticator.AuthenticateHandler(_AuthenticateRequest);
                    m_client.Authenticator = authenticator;

                    Configuration.Authentication authentication = GetAuthentication(GetConfiguration(), this.Authentication);

                    if (authentication != null && authentication.Test != null)
                    {
                        // With a stored-token authentication the token file is read here, so the
                        // test request already finds the token in place.
                        if (m_token == null && authentication.Token != null && authentication.Token.Authorized != null)
                            m_token = LoadToken(TokenFile, TokenPassword);

                        Hashtable templateVars = new Hashtable();

                        ObjectInstance response = ExecuteRequest<ObjectInstance>(SetupRequest(authentication.Test, templateVars));

                        templateVars[Consts.ResponseRef] = response;

                        if (!string.IsNullOrEmpty(authentication.Test.Result))
                            EvaluateTemplate(authentication.Test.Result, templateVars);
                    }
                }
            }

            return this;
		}

		/// <summary>
		/// Resets all per-connection state only when RetainSameConnection is false; otherwise the
		/// call is ignored and client, token and caches survive. The log writer is flushed and
		/// closed, and the next Engine access builds a new engine.
		/// </summary>
		public void Close()
		{
            if (!RetainSameConnection)
            {
                lock (this)
                {
                    m_authenticateCache.Clear();
                    m_token = null;
                    m_client = null;
                    m_resources = null;
                    m_scriptEngine = null;
                    m_filesCache.Clear();
                    m_currentDirectory = Path.AltDirectorySeparatorChar.ToString();
                    m_extended.Clear();

                    if (m_logWriter != null)
                    {
                        m_logWriter.Flush();
                        m_logWriter.Dispose();
                        m_logWriter = null;
                    }
                }
            }
		}

		/// <summary>
		/// True while a client exists, i.e. between Connect and a Close that was not skipped.
		/// </summary>
		public bool IsConnected()
		{
			return !(m_client == null);
		}

		/// <summary>
		/// Hands out the underlying REST client, or null before Connect.
		/// </summary>
		public object GetService()
		{
			return m_client;
		}

		/// <summary>
		/// Lists names of resources that support the operation: read needs a Read block and CanRead
		/// true; create, update, delete and upsert need the action with a Url and the matching Can
		/// flag. The flags are strings, so null counts as false and text other than true or false
		/// throws.
		/// </summary>
		public string[] GetResourceList(uint operation)
		{
            SqlServer.SSIS.Utils.Requires(IsConnected(), Res.Connections.ErrNotConnected);

            ArrayList resources = new ArrayList();

            Hashtable ht = _GetResources();

            foreach (DictionaryEntry entry in ht)
            {
                JsResource resource = (JsResource)entry.Value;

                Configuration.Resource config = resource.Configuration;
                bool supported = false;

                switch (operation)
                {
                    case operationType.read:
                        supported = config.Read != null && Convert.ToBoolean(config.CanRead);
                        break;

                    case operationType.create:
                        supported = config.Create != null && config.Create.Url != null && Convert.ToBoolean(config.CanCreate);
                        break;

                    case operationType.update:
                        supported = config.Update != null && config.Update.Url != null && Convert.ToBoolean(config.CanUpdate);
                        break;

                    case operationType.delete:
                        supported = config.Delete != null && config.Delete.Url != null && Convert.ToBoolean(config.CanDelete);
                        break;

                    case operationType.upsert:
                        supported = config.Upsert != null && config.Upsert.Url != null && Convert.ToBoolean(config.CanUpsert);
                        break;

                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, operation));
                }

                if (supported)
                    resources.Add(config.Name);
            }

            return (string[])resources.ToArray(typeof(string));
        }

		/// <summary>
		/// Requires a connection; every call creates a new ResourceManager for the name.
		/// </summary>
		public IResourceManager GetResourceManager(string name)
		{
            SqlServer.SSIS.Utils.Requires(IsConnected(), Res.Connections.ErrNotConnected);

            return new ResourceManager(this, name);
		}

		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// Setting a different path drops the cached configuration, resources, engine, file and
		/// extended caches and then calls Close; assigning the same path does nothing.
		/// </summary>
		public string Configuration
		{
			get
			{
				return m_configFile;
			}
			set
			{
                if (m_configFile != value)
                {
                    m_configFile = value;
                    m_resources = null;
                    m_config = null;
                    m_scriptEngine = null;
                    m_filesCache.Clear();
                    m_extended.Clear();

                    Close();
                }
			}
		}

		public string ServerHost
		{
			get
			{
				return m_serverHost;
			}
			set
			{
				m_serverHost = value;
			}
		}

		public string Authentication
		{
			get
			{
				return m_authentication;
			}
			set
			{
				m_authentication = value;
			}
		}

        public string UserConfiguration
        {
            get
            {
                return m_userConfig;
            }
            set
            {
                m_userConfig = value;
            }
        }

        public string TokenFile
        {
            get
            {
                return m_tokenFile;
            }
            set
            {
                m_tokenFile = value;
            }
        }

        public string TokenPassword
        {
            get
            {
                return m_tokenPwd;
            }
            set
            {
                m_tokenPwd = value;
            }
        }

		public int ServerTimeout
		{
			get
			{
				return m_serverTimeout;
			}
			set
			{
				m_serverTimeout = value;
			}
		}

        /// <summary>
        /// The setter also calls Close, so switching to false resets the connection at once.
        /// </summary>
        public bool RetainSameConnection
        {
            get
            {
                return m_retainSameConnection;
            }
            set
            {
                m_retainSameConnection = value;
                Close();
            }
        }

        public string LogFile
        {
            get
            {
                return m_logFile;
            }
            set
            {
                m_logFile = value;
            }
        }

		public int RequestsPerSecond
		{
			get
			{
				return m_requestsPerSecond;
			}
			set
			{
				m_requestsPerSecond = value;
			}
		}

        public int Retry
        {
            get
            {
                return m_retry;
            }
            set
            {
                m_retry = value;
            }
        }

        public int RetryPause
        {
            get
            {
                return m_retryPause;
            }
            set
            {
                m_retryPause = value;
            }
        }

        public string RetryError
        {
            get
            {
                return m_retryError;
            }
            set
            {
                m_retryError = value;
            }
        }

		public string ProxyHost
		{
			get
			{
				return m_proxyHost;
			}
			set
			{
				m_proxyHost = value;
			}
		}

		public int ProxyPort
		{
			get
			{
				return m_proxyPort;
			}
			set
			{
				m_proxyPort = value;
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

		public string ProxyBypassList
		{
			get
			{
				return m_proxyBypassList;
			}
			set
			{
				m_proxyBypassList = value;
			}
		}

		public bool ProxyBypassLocal
		{
			get
			{
				return m_proxyBypassLocal;
			}
			set
			{
				m_proxyBypassLocal = value;
			}
		}

		/// <summary>
		/// The getter returns only the non-secret settings and, at the same time, stores the full
		/// string with user configuration, token and proxy passwords and bypass settings in
		/// m_connectionString. The setter stores the text and reapplies every setting from it.
		/// </summary>
		public string ConnectionString
		{
			get
			{
                string connectionString = "Configuration=" + this.Configuration + ";" +
									  "ServerHost=" + ServerHost + ";" +
									  "Authentication=" + Authentication + ";" +
                                      "TokenFile=" + TokenFile + ";" +
									  "ServerTimeout=" + ServerTimeout + ";" +
                                      "LogFile=" + LogFile + ";" +
									  "RequestsPerSecond=" + RequestsPerSecond + ";" +
                                      "Retry=" + Retry + ";" +
                                      "RetryPause=" + RetryPause + ";" +
                                      "RetryError=" + RetryError + ";" +
                                      "RetainSameConnection=" + RetainSameConnection + ";" +
									  "ProxyHost=" + ProxyHost + ";" +
									  "ProxyPort=" + ProxyPort + ";" +
									  "ProxyUser=" + ProxyUser + ";";

                m_connectionString =  connectionString +
                                      "UserConfiguration=" + UserConfiguration + ";" +
                                      "TokenPassword=" + TokenPassword + ";" +
									  "ProxyPassword=" + ProxyPassword + ";" +
									  "ProxyBypassList=" + ProxyBypassList + ";" +
									  "ProxyBypassLocal=" + ProxyBypassLocal + ";";

				return connectionString;
			}

			set
			{
                m_connectionString = value;

                if (m_connectionString == null)
                    m_connectionString = string.Empty;

                // Every argument here equals its default, so _Construct either parses the string
                // or, for an empty one, keeps all current values.
                _Construct(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, Consts.DefaultServerTimeout, true, string.Empty, Consts.DefaultRequestsPerSecond, 0, Consts.DefaultRetryPause, string.Empty, string.Empty, Consts.DefaultProxyPort, string.Empty, string.Empty, string.Empty, false);
			}
		}

        /// <summary>
        /// Creates the engine lazily under the instance lock and runs the configuration's script
        /// modules in order. m_scriptEngine is set before the modules run, so module code that
        /// reaches Engine again gets this same instance instead of recursing.
        /// </summary>
        public ScriptEngine Engine
        {
            get
            {
                lock (this)
                {
                    if (m_scriptEngine == null)
                    {
                        m_scriptEngine = _InitScriptEngine();

                        Configuration.ConnectionManager config = GetConfiguration();

                        if (config.Script != null)
                            foreach (Configuration.Module module in config.Script)
                            {
                                try
                                {
                                    Engine.Execute(module.Value);
                                }
                                catch (JavaScriptException e)
                                {
                                    // Module errors carry the module name and line number.
                                    throw new Exception(string.Format("Module: {0}{1}LineNumber:{2}{3}Error:{4}", module.Name, Environment.NewLine, e.LineNumber, Environment.NewLine, e.Message), e);
                                }
                            }
                    }

                    return m_scriptEngine;
                }
            }
        }

        /// <summary>
        /// Write-only; replaces the current token object, which the authenticator then uses without
        /// loading or requesting one.
        /// </summary>
        public ObjectInstance Token
        {
            set
            {
                m_token = value;
            }
        }

		#endregion

        #region Private Methods

        /// <summary>
        /// Applies settings in one of two ways. With a non-empty m_connectionString each key is
        /// read from it, the current value serving as fallback. Otherwise an argument replaces the
        /// current value only when it differs from its default, e.g. serverTimeout 100 or retry 0
        /// keep what is set. Each assignment runs the property setter, so Configuration and
        /// RetainSameConnection can trigger their resets.
        /// </summary>
        private void _Construct(string configuration, string serverHost, string authentication, string userConfig, string tokenFile, string tokenPwd, int serverTimeout, bool retainSameConnection, 
                                string logFile,  int requestsPerSecond, int retry, int retryPause, string retryError, string proxyHost, int proxyPort, string proxyUser, string proxyPwd, string proxyBypassList, bool proxyBypassLocal)
        {
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                this.Configuration = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "Configuration", this.Configuration);
                ServerHost = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ServerHost", ServerHost);
                Authentication = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "Authentication", Authentication);
                UserConfiguration = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "UserConfiguration", UserConfiguration);
                TokenFile = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "TokenFile", TokenFile);
                TokenPassword = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "TokenPassword", TokenPassword);
                ServerTimeout = Convert.ToInt32(SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));
                LogFile = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "LogFile", LogFile);
                RequestsPerSecond = Convert.ToInt32(SqlServer.SSIS.Utils.GetParameter(m_connectionString, "RequestsPerSecond", RequestsPerSecond));
                Retry = Convert.ToInt32(SqlServer.SSIS.Utils.GetParameter(m_connectionString, "Retry", Retry));
                RetryPause = Convert.ToInt32(SqlServer.SSIS.Utils.GetParameter(m_connectionString, "RetryPause", RetryPause));
                RetryError = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "RetryError", RetryError);
                RetainSameConnection = Convert.ToBoolean(SqlServer.SSIS.Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
                ProxyHost = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
                ProxyPort = Convert.ToInt32(SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
                ProxyUser = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
                ProxyPassword = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
                ProxyBypassList = SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyBypassList", ProxyBypassList);
                ProxyBypassLocal = Convert.ToBoolean(SqlServer.SSIS.Utils.GetParameter(m_connectionString, "ProxyBypassLocal", ProxyBypassLocal));
            }
            else
            {
                this.Configuration = (string.IsNullOrEmpty(configuration) ? this.Configuration : configuration);
                ServerHost = (string.IsNullOrEmpty(serverHost) ? ServerHost : serverHost);
                Authentication = (string.IsNullOrEmpty(authentication) ? Authentication : authentication);
                UserConfiguration = (string.IsNullOrEmpty(userConfig) ? UserConfiguration : userConfig);
                TokenFile = (string.IsNullOrEmpty(tokenFile) ? TokenFile : tokenFile);
                TokenPassword = (string.IsNullOrEmpty(tokenPwd) ? TokenPassword : tokenPwd);
                ServerTimeout = (serverTimeout == 100 ? ServerTimeout : serverTimeout);
                LogFile = (string.IsNullOrEmpty(logFile) ? LogFile : logFile);
                RequestsPerSecond = (requestsPerSecond == 5 ? RequestsPerSecond : requestsPerSecond);
                Retry = (retry == 0 ? Retry : retry);
                RetryPause = (retryPause == 30 ? RetryPause : retryPause);
                RetryError = (string.IsNullOrEmpty(retryError) ? RetryError : retryError);
                RetainSameConnection = (retainSameConnection ? RetainSameConnection : retainSameConnection);
                ProxyHost = (string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost);
                ProxyPort = (proxyPort == 0 ? ProxyPort : proxyPort);
                ProxyUser = (string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser);
                ProxyPassword = (string.IsNullOrEmpty(proxyPwd) ? ProxyPassword : proxyPwd);
                ProxyBypassList = (string.IsNullOrEmpty(proxyBypassList) ? ProxyBypassList : proxyBypassList);
                ProxyBypassLocal = (!proxyBypassLocal ? ProxyBypassLocal : proxyBypassLocal);
            }
        }

        /// <summary>
        /// Checks settings in order and stops at the first problem: configuration, server host,
        /// then either token file and password for a stored-token authentication with no token yet,
        /// or a non-empty value in UserConfiguration for each user parameter. Returns true when no
        /// message was set.
        /// </summary>
        private bool _Validate(ref string message)
        {
            if (string.IsNullOrEmpty(Configuration))
                message = Res.Connections.InvalidConfiguration;
            else if (string.IsNullOrEmpty(ServerHost))
                message = Res.Connections.InvalidServerHost;
            else
            {
                Configuration.Authentication authentication = GetAuthentication(GetConfiguration(), this.Authentication);

                if (authentication != null)
                {
                    if (authentication.Token != null && authentication.Token.Authorized != null)
                    {
                        if (m_token == null)
                        {
                            if (string.IsNullOrEmpty(TokenFile))
                                message = Res.Connections.InvalidTokenFile;
                            else if (string.IsNullOrEmpty(TokenPassword))
                                message = Res.Connections.InvalidTokenPwd;
                        }
                    }
                    else
                    {
                        Hashtable userConfig = SqlServer.SSIS.Utils.LoadSimpleKeyValueList(UserConfiguration);

                        if (authentication.User != null)
                            foreach (Configuration.UserParameter param in authentication.User)
                            {
                                string userPwd = (string)userConfig[param.Name];

                                if (string.IsNullOrEmpty(userPwd))
                                {
                                    message = string.Format(Res.Connections.ParameterNotSpecified_1P, param.Name);
                                    break;
                                }
                            }
                    }
                }
            }

            return string.IsNullOrEmpty(message);
        }

		/// <summary>
		/// Loads and prepares the configuration once: unnamed authentications are named by position
		/// and resource templates are merged in place. The result stays cached until a reset sets
		/// m_config to null.
		/// </summary>
		internal Configuration.ConnectionManager GetConfiguration()
		{
            if (m_config == null)
            {
                Configuration.ConnectionManager config = LoadConfiguration(Configuration);

                if (config.Authentication != null)
                {
                    int idx = 1;

                    // idx counts every entry, so when only the second entry lacks a name it
                    // becomes "Authentication 2".
                    foreach (Configuration.Authentication auth in config.Authentication)
                    {
                        if (string.IsNullOrEmpty(auth.Name))
                            auth.Name = string.Format("Authentication {0}", idx);

                        idx++;
                    }
                }

                if (config.Resources != null)
                    _ApplyTemplates(config);

                m_config = config;
            }

			return m_config;
		}

        /// <summary>
        /// Builds the resource table once under the instance lock. Static resources go in first;
        /// then each external block fetches and/or evaluates a metadata list and yields one cloned
        /// resource per item. Items with an empty name or a name already in the table are skipped,
        /// so static resources and earlier items win.
        /// </summary>
        private Hashtable _GetResources()
        {
            lock (this)
            {
                if (m_resources != null)
                    return m_resources;

                Hashtable resources = SqlServer.SSIS.Utils.CreateCaseInsensitiveHashtable(true);

                Configuration.ConnectionManager config = GetConfiguration();

                if (config.Resources != null && config.Resources.Resource != null)
                    foreach (Configuration.Resource resource in config.Resources.Resource)
                        resources[resource.Name] = new JsResource(this) { Configuration = resource };

                if (config.Resources != null && config.Resources.External != null)
                {
                    Hashtable templateVars = new Hashtable();

                    foreach (Configuration.ExternalResource extResConfig in config.Resources.External)
                    {
                        ObjectInstance metadata = null;

                        // The request result is exposed to the List template as "response";
                        // without a List the response itself must be the array. templateVars is
                        // shared across blocks, so a later block without a Url still sees the
                        // previous response.
                        if (!string.IsNullOrEmpty(extResConfig.Url))
                        {
                            IRestRequest request = SetupRequest(extResConfig, templateVars);

                            metadata = ExecuteRequest<ObjectInstance>(request);

                            templateVars[Consts.ResponseRef] = metadata;
                        }

                        if (!string.IsNullOrEmpty(extResConfig.List))
                            metadata = EvaluateTemplate<ArrayInstance>(extResConfig.List, templateVars);

                        if (metadata == null)
                            continue;

                        // Name and Can flags of the resource configuration serve as per-item
                        // templates that getDataWithTemplate evaluates for each metadata item.
                        ObjectInstance resConfigTemplate = Engine.Object.Construct();

                        resConfigTemplate["Name"] = extResConfig.Resource.Name;
                        resConfigTemplate["CanRead"] = extResConfig.Resource.CanRead;
                        resConfigTemplate["CanCreate"] = extResConfig.Resource.CanCreate;
                        resConfigTemplate["CanUpdate"] = extResConfig.Resource.CanUpdate;
                        resConfigTemplate["CanDelete"] = extResConfig.Resource.CanDelete;
                        resConfigTemplate["CanUpsert"] = extResConfig.Resource.CanUpsert;

                        ArrayInstance metadataArr = (ArrayInstance)metadata;

                        uint arrayLength = (uint)metadataArr.Length;

                        ArrayInstance targetArr = Engine.Array.Construct(new object[0]);
                        ArrayInstance valueParentArr = Engine.Array.Construct(new object[0]);

                        // Each source entry is an object holding the metadata item under
                        // "external", one per target entry.
                        for (int t = 0; t < arrayLength; t++)
                        {
                            targetArr.Push(Engine.Object.Construct());

                            ObjectInstance templateVars2 = Engine.Object.Construct();
                            templateVars2[Consts.ExternalRef] = ((ObjectInstance)metadataArr)[t];

                            valueParentArr.Push(templateVars2);
                        }

                        GetDataWithTemplate(targetArr, valueParentArr, Consts.ResourceRef, resConfigTemplate, null);

                        // a walks the metadata array in step with targetArr, skipped items
                        // included, so External always gets the item its resource came from.
                        int a = 0;

                        foreach (ObjectInstance res in targetArr.ElementValues)
                        {
                            Configuration.Resource resource = (Configuration.Resource)SqlServer.SSIS.Utils.CloneObject(extResConfig.Resource);

                            resource.Name = Convert.ToString(res["Name"]);

                            if (string.IsNullOrEmpty(resource.Name) || resources.Contains(resource.Name))
                            {
                                a++;
                                continue;
                            }

                            resource.CanRead = Convert.ToString(res["CanRead"]);
                            resource.CanCreate = Convert.ToString(res["CanCreate"]);
                            resource.CanUpdate = Convert.ToString(res["CanUpdate"]);
                            resource.CanDelete = Convert.ToString(res["CanDelete"]);
                            resource.CanUpsert = Convert.ToString(res["CanUpsert"]);

                            resources[resource.Name] = new JsResource(this)
                            {
                                External = (ObjectInstance)((ObjectInstance)metadataArr)[a],
                                Configuration = resource
                            };

                            a++;
                        }
                    }
                }

                m_resources = resources;

                return m_resources;
            }
        }

        /// <summary>
        /// Forces a full reload when the active configuration file changes: setting an empty path
        /// and then the path again makes the Configuration setter see two changes and clear its
        /// caches. Events for other files are ignored.
        /// </summary>
        void m_watchConfig_Changed(object sender, FileSystemEventArgs e)
        {
            if (e.FullPath != this.Configuration)
                return;

            this.Configuration = string.Empty;
            this.Configuration = e.FullPath;
        }

        /// <summary>
        /// Text containing "{{" counts as a template expression rather than a template name.
        /// </summary>
        private static bool _IsTemplateExpression(string text)
        {
            return text.Contains("{{");
        }

        /// <summary>
        /// Spreads a value into parameters: each array element becomes a parameter of the same
        /// name, each enumerable object property becomes its own parameter unless that name is
        /// already used, and anything else is one parameter.
        /// </summary>
        private void _SetupParameters(object requestOrBody, string name, object value, Hashtable existing, ParameterType type)
        {
            if (value is ArrayInstance)
            {
                ArrayInstance arr = (ArrayInstance)value;

                foreach (object item in arr.ElementValues)
                    _SetupParameter(requestOrBody, name, item, type);
            }
            else if (value is ObjectInstance)
            {
                ObjectInstance obj = (ObjectInstance)value;

                foreach (PropertyNameAndValue prop in obj.Properties)
                    if (prop.IsEnumerable && !existing.Contains(prop.Name))
                        _SetupParameter(requestOrBody, prop.Name, prop.Value, type);
            }
            else
                _SetupParameter(requestOrBody, name, value, type);
        }

		/// <summary>
		/// Adds one parameter to the request or, when requestOrBody is the body object, sets it as
		/// a property there. Values that convert to null are dropped. Names are trimmed and one
		/// pair of surrounding bars is removed, so " |id| " becomes "id".
		/// </summary>
		private void _SetupParameter(object requestOrBody, string name, object value, ParameterType type)
		{
            object paramValue = GetRestParameterValue(Engine, value);

            if (paramValue == null)
                return;
            
            name = name.Trim();

            if (name.StartsWith("|") && name.EndsWith("|"))
                name = name.Substring(1, name.Length - 2);

            // The body receives the script value itself, so nested objects stay objects in the
            // JSON body; the request receives the converted text or bytes.
            if (requestOrBody is ObjectInstance)
                ((ObjectInstance)requestOrBody)[name] = value;
            else if (requestOrBody is IRestRequest)
                ((IRestRequest)requestOrBody).AddParameter(name, paramValue, type);
            else
                throw new Exception(string.Format(Res.Common.UnhandledType_1P, requestOrBody));
		}

        /// <summary>
        /// Logging is on whenever LogFile is non-empty.
        /// </summary>
        private bool _IsLogEnabled()
        {
            return !string.IsNullOrEmpty(LogFile);
        }

        /// <summary>
        /// Opens the log for appending on first use and writes a Start line; each message is
        /// prefixed with the local time in general format, and line breaks inside it are normalised
        /// to the platform's.
        /// </summary>
        private void _WriteLog(string message)
        {
            if (string.IsNullOrEmpty(message) || string.IsNullOrEmpty(LogFile))
                return;

            if (m_logWriter == null)
            {
                m_logWriter = File.AppendText(LogFile);

                m_logWriter.WriteLine(string.Format("{0}| {1}", DateTime.Now.ToString("G"), "Start"));
            }

            message = message.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);

            m_logWriter.WriteLine(string.Format("{0}| {1}",  DateTime.Now.ToString("G"), message));
        }

        /// <summary>
        /// Dates always count as non-empty; other objects are empty when they have no enumerable
        /// property, so non-enumerable helpers such as the headers property do not count.
        /// </summary>
        private static bool _IsObjectEmpty(ObjectInstance obj)
        {
            bool empty = true;

            if (obj is DateInstance)
                empty = false;
            else
                foreach (PropertyNameAndValue prop in obj.Properties)
                    if (prop.IsEnumerable)
                    {
                        empty = false;
                        break;
                    }

            return empty;
        }

        /// <summary>
        /// Converts a value for sending: array buffers give their byte array, byte arrays pass
        /// through, and everything else becomes text through GetValueAsString, which can be null.
        /// </summary>
        internal static object GetRestParameterValue(ScriptEngine engine, object value)
        {
            if (value is JsArrayBuffer)
                return ((JsArrayBuffer)value).Wrapped;
            else if (value is byte[])
                return value;
            else
                return GetValueAsString(engine, value);
        }

        /// <summary>
        /// Deserializes configuration XML after validating it against the embedded XML signature
        /// schema and the REST schema; any validation error or warning is thrown out of the handler
        /// and stops loading.
        /// </summary>
        internal static Configuration.ConnectionManager LoadXmlConfiguration(string xml)
        {
            XmlReaderSettings validationSettings = new XmlReaderSettings();
            validationSettings.Schemas.Add(null, XmlReader.Create(Res.Connections.XmldsigSchema, validationSettings));
            validationSettings.Schemas.Add(null, XmlReader.Create(Res.Connections.RestSchema, validationSettings));
            validationSettings.ValidationType = ValidationType.Schema;
            validationSettings.ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;
            validationSettings.ValidationEventHandler += delegate(object sender, System.Xml.Schema.ValidationEventArgs args)
            {
                throw args.Exception;
            };

            System.Xml.Serialization.XmlSerializer s = new System.Xml.Serialization.XmlSerializer(typeof(Configuration.ConnectionManager));
            
            using (XmlReader xmlReader = XmlReader.Create(new StringReader(xml), validationSettings))
                return (Configuration.ConnectionManager)s.Deserialize(xmlReader);
        }

        /// <summary>
        /// Checks the XML signature of a configuration with the embedded public key, which is
        /// loaded once and kept in a static field. A missing Signature element and a failing check
        /// throw the same error.
        /// </summary>
        static void _VerifySignature(string configXml)
        {
            if (g_restPublicKey == null)
            {
                RSACryptoServiceProvider publicKey = new RSACryptoServiceProvider();

                using (StreamReader reader = new StreamReader(Res.Connections.RestPublicKey))
                    publicKey.FromXmlString(reader.ReadToEnd());

                g_restPublicKey = publicKey;
            }

            XmlDocument doc = new XmlDocument();
            // No resolver is set, so external entities and DTDs are not fetched while loading, and
            // whitespace is kept because the signature covers the exact text.
            doc.XmlResolver = null;
            doc.PreserveWhitespace = true;
            doc.LoadXml(configXml);

            // Only the first Signature element in the signature namespace is checked.
            XmlElement sig = (XmlElement)doc.GetElementsByTagName("Signature", "http://www.w3.org/2000/09/xmldsig#")[0];

            if (sig == null)
                throw new Exception(Res.Connections.ConfigurationSignature);

            SignedXml sigValidate = new SignedXml(doc);
            sigValidate.LoadXml(sig);

            if (!sigValidate.CheckSignature(g_restPublicKey))
                throw new Exception(Res.Connections.ConfigurationSignature);
        }

        /// <summary>
        /// Builds, once per distinct metadata text, a resource from a Resource XML fragment. A
        /// Template attribute merges settings from template resources or loaded resources and
        /// reuses that resource's External object; template fields are applied after that. Empty
        /// metadata gives null.
        /// </summary>
        internal JsResource GetExtendedResource(string metadata)
        {
            if (string.IsNullOrEmpty(metadata))
                return null;

            int mHash = metadata.GetHashCode();

            JsResource extended = (JsResource)m_extended[mHash];

            if (extended != null)
                return extended;

            // The fragment is wrapped into a full document so normal schema validation applies;
            // only its first resource is used.
            metadata = string.Format(Consts.ResourceWrapConfigration_1P, metadata);

            Configuration.ConnectionManager config = LoadXmlConfiguration(metadata);

            Configuration.Resource resConfig = config.Resources.Resource[0];

            ObjectInstance resource = null;

            Configuration.ConnectionManager nativeConfig = GetConfiguration();

            if (!string.IsNullOrEmpty(resConfig.Template))
            {
                // The name is cleared so _ApplyProps copies the template's name into it.
                resConfig.Name = null;

                Hashtable allResources = SqlServer.SSIS.Utils.CreateCaseInsensitiveHashtable(true);

                // Template resources come first; a loaded resource is added only when no template
                // has its name.
                if (nativeConfig.Resources.Template.Resource != null)
                    foreach (Configuration.Resource templateResource in nativeConfig.Resources.Template.Resource)
                        if (!allResources.Contains(templateResource.Name))
                            allResources[templateResource.Name] = templateResource;

                Hashtable nativeResources = _GetResources();

                foreach (JsResource res in nativeResources.Values)
                    if (!allResources.Contains(res.Configuration.Name))
                        allResources[res.Configuration.Name] = res.Configuration;

                _ApplyTemplate(resConfig, allResources);

                resource = GetResource(resConfig.Template).External;
            }

            if (nativeConfig.Resources.Template.Field != null)
            {
                Hashtable allFields = SqlServer.SSIS.Utils.CreateCaseInsensitiveHashtable(true);

                foreach (Configuration.Field field in nativeConfig.Resources.Template.Field)
                    allFields[field.Name] = field;

                _ApplyTemplateFields(resConfig, allFields);
            }

            extended = new JsResource(this);
            extended.Configuration = resConfig;
            extended.External = resource;

            m_extended[mHash] = extended;

            return extended;
        }

        /// <summary>
        /// Assigns an existing own property as is; otherwise defines it writable and configurable
        /// but not enumerable, so it stays out of JSON output and emptiness checks.
        /// </summary>
        internal static void SetNonEnumProperty(ObjectInstance obj, string name, object value)
        {
            if (ObjectInstance.HasOwnProperty(obj.Engine, obj, name))
                obj[name] = value;
            else
                obj.DefineProperty(name, new PropertyDescriptor(value, PropertyAttributes.Writable | PropertyAttributes.Configurable), false);
        }

        /// <summary>
        /// Picks the authentication with the given name, ignoring case, or the first one when none
        /// matches; null only when the configuration has none.
        /// </summary>
        internal static Configuration.Authentication GetAuthentication(Configuration.ConnectionManager config, string authentication)
        {
            if (config == null || config.Authentication == null)
                return null;

            Configuration.Authentication result = Array.Find(config.Authentication, delegate(Configuration.Authentication item)
            {
                return (string.Compare(item.Name, authentication, true) == 0);
            });

            if (result == null && config.Authentication.Length > 0)
                result = config.Authentication[0];

            return result;
        }

        /// <summary>
        /// Resolves templates in place in a fixed order: field templates among themselves, then
        /// resources, then external resource blocks. Each resource is added to the template table
        /// after it is processed, so a later resource can name an earlier one as template; a name
        /// already held by a template resource is not replaced.
        /// </summary>
        void _ApplyTemplates(Configuration.ConnectionManager config)
        {
            Hashtable resourceFields = SqlServer.SSIS.Utils.CreateCaseInsensitiveHashtable(true);
            Hashtable templateResources = SqlServer.SSIS.Utils.CreateCaseInsensitiveHashtable(true);

            if (config.Resources.Template != null)
            {
                if (config.Resources.Template.Field != null)
                {
                    foreach (Configuration.Field field in config.Resources.Template.Field)
                        if (!resourceFields.Contains(field.Name))
                            resourceFields[field.Name] = field;

                    // Template fields may themselves use templates and compositions, so they are
                    // resolved before any resource uses them.
                    _ApplyComponentsTemplate(config.Resources.Template.Field, resourceFields);
                }

                if (config.Resources.Template.Resource != null)
                    foreach (Configuration.Resource templateResource in config.Resources.Template.Resource)
                        if (!templateResources.Contains(templateResource.Name))
                            templateResources[templateResource.Name] = templateResource;
            }

            if (config.Resources.Resource != null)
                foreach (Configuration.Resource resource in config.Resources.Resource)
                {
                    if (!string.IsNullOrEmpty(resource.Template))
                        _ApplyTemplate(resource, templateResources);

                    _ApplyTemplateFields(resource, resourceFields);

                    if (!templateResources.Contains(resource.Name))
                        templateResources[resource.Name] = resource;
                }

            if (config.Resources.External != null)
                foreach (Configuration.ExternalResource externResource in config.Resources.External)
                {
                    if (!string.IsNullOrEmpty(externResource.Resource.Template))
                        _ApplyTemplate(externResource.Resource, templateResources);

                    _ApplyTemplateFields(externResource.Resource, resourceFields);
                }
        }

        /// <summary>
        /// Merges a template resource into resConfig: templates of templates are resolved first,
        /// then unset properties, service, fields, read settings and the four actions are filled
        /// from the template. The template's own Template is then cleared, so a template reached
        /// again from another resource is not merged into itself a second time.
        /// </summary>
        static void _ApplyTemplate(Configuration.Resource resConfig, Hashtable templateResources)
        {
            Configuration.Resource templateConfig = (Configuration.Resource)templateResources[resConfig.Template];

            if (!string.IsNullOrEmpty(templateConfig.Template))
            {
                // Throws when the template names the same template as the resource itself.
                if (resConfig.Template == templateConfig.Template)
                    throw new Exception(string.Format("'{0}' template circular reference.", resConfig.Template));

                _ApplyTemplate(templateConfig, templateResources);
            }

            _ApplyProps(templateConfig, resConfig);

            if (resConfig.Service == null && templateConfig.Service != null)
                resConfig.Service = templateConfig.Service;

            _ApplyFields(templateConfig, resConfig);
            _ApplyRead(templateConfig, resConfig);

            resConfig.Create = _ApplyAction<Configuration.Create>(templateConfig.Create, resConfig.Create);
            resConfig.Update = _ApplyAction<Configuration.Update>(templateConfig.Update, resConfig.Update);
            resConfig.Delete = _ApplyAction<Configuration.Delete>(templateConfig.Delete, resConfig.Delete);
            resConfig.Upsert = _ApplyAction<Configuration.Upsert>(templateConfig.Upsert, resConfig.Upsert);

            templateConfig.Template = string.Empty;
        }

        /// <summary>
        /// Returns the resource's error handling with unset values filled from the template,
        /// creating one when only the template has it.
        /// </summary>
        static Configuration.ErrorHandling _ApplyErrorHandling(Configuration.ErrorHandling templateHandling, Configuration.ErrorHandling resHandling)
        {
            Configuration.ErrorHandling result = resHandling;

            if (templateHandling == null)
                return result;

            if (result == null)
                result = new Configuration.ErrorHandling();

            _ApplyProps(templateHandling, result);

            return result;
        }

        /// <summary>
        /// Merges field lists: template fields and compositions come before the resource's own, and
        /// composition components are expanded into plain fields appended at the end. External
        /// field settings are copied from the first template external entry into every resource
        /// entry, and a resource without any gets one.
        /// </summary>
        static void _ApplyFields(Configuration.Resource templateConfig, Configuration.Resource resConfig)
        {
            if (resConfig.Fields == null)
                resConfig.Fields = new Configuration.Fields();

            if (templateConfig.Fields != null)
                _ApplyProps(templateConfig.Fields, resConfig.Fields);

            if (templateConfig.Fields != null && templateConfig.Fields.Field != null)
                resConfig.Fields.Field = _MergeArrays(templateConfig.Fields.Field, resConfig.Fields.Field);

            if (templateConfig.Fields != null && templateConfig.Fields.Composition != null)
                resConfig.Fields.Composition = _MergeArrays(templateConfig.Fields.Composition, resConfig.Fields.Composition);

            // _GetCompositionFields returns null for no compositions, which _MergeArrays treats as
            // empty.
            resConfig.Fields.Field = _MergeArrays(resConfig.Fields.Field, _GetCompositionFields(resConfig.Fields.Composition));

            if (templateConfig.Fields == null || templateConfig.Fields.External == null)
                return;

            if (resConfig.Fields.External == null)
                resConfig.Fields.External = new Configuration.ExternalField[] { new Configuration.ExternalField() };

            Configuration.ExternalField templateExtFields = templateConfig.Fields.External[0];

            foreach (Configuration.ExternalField extField in resConfig.Fields.External)
            {
                _ApplyProps(templateExtFields, extField);

                if (templateExtFields.Field != null)
                {
                    // The template's Parameters replace those of the external entry, unlike action
                    // parameters, which are concatenated.
                    extField.Parameters = templateExtFields.Parameters;

                    if (extField.Field == null)
                        extField.Field = new Configuration.Field();

                    ApplyTemplateField(templateExtFields.Field, extField.Field);
                }
            }
        }

        /// <summary>
        /// Applies field templates from the table: a Fields.Template puts that template's
        /// components in front of the fields, and each field or external field with a Template is
        /// merged with it. A missing external field template throws unless its name contains "{{",
        /// in which case it is left in place.
        /// </summary>
        static void _ApplyTemplateFields(Configuration.Resource resConfig, Hashtable templateFields)
        {
            if (resConfig.Fields == null)
                return;

            if (!string.IsNullOrEmpty(resConfig.Fields.Template))
            {
                Configuration.Field templateConfig = (Configuration.Field)templateFields[resConfig.Fields.Template];
                resConfig.Fields.Field = _MergeArrays(templateConfig.Component, resConfig.Fields.Field);
            }

            if (resConfig.Fields.Field != null)
                foreach (Configuration.Field field in resConfig.Fields.Field)
                {
                    if (!string.IsNullOrEmpty(field.Template))
                    {
                        Configuration.Field templateConfig = (Configuration.Field)templateFields[field.Template];
                        ApplyTemplateField(templateConfig, field);
                        field.Template = string.Empty;
                    }
                }

            if (resConfig.Fields.External != null)
                foreach (Configuration.ExternalField field in resConfig.Fields.External)
                    if (!string.IsNullOrEmpty(field.Field.Template))
                    {
                        if (!templateFields.Contains(field.Field.Template))
                        {
                            if (!_IsTemplateExpression(field.Field.Template))
                                throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, field.Field.Template));

                            continue;
                        }

                        Configuration.Field templateConfig = (Configuration.Field)templateFields[field.Field.Template];
                        ApplyTemplateField(templateConfig, field.Field);
                        field.Field.Template = string.Empty;
                    }
        }

        /// <summary>
        /// Fills unset properties and actions of resConfig from a field template and puts the
        /// template's components first. A field with a Template but no Name gets an empty name
        /// first, so the template's name is not copied into it.
        /// </summary>
        public static void ApplyTemplateField(Configuration.Field templateConfig, Configuration.Field resConfig)
        {
            if (!string.IsNullOrEmpty(resConfig.Template) && resConfig.Name == null)
                resConfig.Name = string.Empty;
                
            _ApplyProps(templateConfig, resConfig);

            if (templateConfig.Get != null)
                resConfig.Get = _ApplyAction(templateConfig.Get, resConfig.Get);

            if (templateConfig.Set != null)
                resConfig.Set = _ApplyAction(templateConfig.Set, resConfig.Set);

            if (templateConfig.Create != null)
                resConfig.Create = _ApplyAction(templateConfig.Create, resConfig.Create);

            if (templateConfig.Update != null)
                resConfig.Update = _ApplyAction(templateConfig.Update, resConfig.Update);

            if (templateConfig.Upsert != null)
                resConfig.Upsert = _ApplyAction(templateConfig.Upsert, resConfig.Upsert);

            if (templateConfig.Component != null)
                resConfig.Component = _MergeArrays(templateConfig.Component, resConfig.Component);
        }

        /// <summary>
        /// Get and Set: unset values come from the template, and the template's Parameters, when
        /// present, replace the resource's.
        /// </summary>
        static Configuration.Get _ApplyAction(Configuration.Get templateGet, Configuration.Get resGet)
        {
            Configuration.Get result = resGet;

            if (result == null)
                result = new Configuration.Get();

            _ApplyProps(templateGet, result);

            if (templateGet.Parameters != null)
                result.Parameters = templateGet.Parameters;

            return result;
        }

        static Configuration.Set _ApplyAction(Configuration.Set templateSet, Configuration.Set resSet)
        {
            Configuration.Set result = resSet;

            if (result == null)
                result = new Configuration.Set();

            _ApplyProps(templateSet, result);

            if (templateSet.Parameters != null)
                result.Parameters = templateSet.Parameters;

            return result;
        }

        /// <summary>
        /// Read settings: parameters run resource first then template, switches template first then
        /// resource, the iterator is inherited only when the resource has none, and user parameters
        /// merge by name.
        /// </summary>
        static void _ApplyRead(Configuration.Resource templateConfig, Configuration.Resource resConfig)
        {
            if (templateConfig.Read == null)
                return;

            if (resConfig.Read == null)
                resConfig.Read = new Configuration.Read();

            _ApplyProps(templateConfig.Read, resConfig.Read);

            if (templateConfig.Read.Parameters != null)
                resConfig.Read.Parameters = _MergeArrays(resConfig.Read.Parameters, templateConfig.Read.Parameters);

            if (templateConfig.Read.Switch != null)
                resConfig.Read.Switch = _MergeArrays(templateConfig.Read.Switch, resConfig.Read.Switch);

            if (templateConfig.Read.Iterator != null && resConfig.Read.Iterator == null)
                resConfig.Read.Iterator = templateConfig.Read.Iterator;

            resConfig.Read.User = _ApplyUser(templateConfig.Read.User, resConfig.Read.User);
        }

        /// <summary>
        /// Action merge for create, update, delete and upsert: nothing happens without a template
        /// action; otherwise unset values, error handling and user parameters come from it and its
        /// parameters are appended after the resource's. SetupRequestParameters keeps the first of
        /// duplicate names, so resource parameters win.
        /// </summary>
        static T _ApplyAction<T>(Configuration.Action templateAction, T resAction) where T : Configuration.Action, new()
        {
            T result = resAction;

            if (templateAction == null)
                return result;

            if (result == null)
                result = new T();

            _ApplyProps(templateAction, result);
            result.ErrorHandling = _ApplyErrorHandling(templateAction.ErrorHandling, result.ErrorHandling);
            result.User = _ApplyUser(templateAction.User, result.User);

            if (templateAction.Parameters != null)
                result.Parameters = _MergeArrays(result.Parameters, templateAction.Parameters);

            return result;
        }

        /// <summary>
        /// Copies properties from source to destination using the source type's property list.
        /// Strings are copied only where the destination is null. Primitive and enum values are
        /// copied only when a matching XxxSpecified flag is true on the source and false on the
        /// destination, and the flag is then set; primitives without such a flag are never copied.
        /// </summary>
        static void _ApplyProps(object source, object destination)
        {
            Type type = source.GetType();
            System.Reflection.PropertyInfo[] properties = type.GetProperties();

            foreach (System.Reflection.PropertyInfo prop in properties)
            {
                object srcVal = prop.GetValue(source, null);
                object dstVal = prop.GetValue(destination, null);

                if (prop.PropertyType == typeof(string))
                {
                    if (dstVal == null && srcVal != null)
                        prop.SetValue(destination, srcVal, null);
                }
                else if (prop.PropertyType.IsPrimitive || prop.PropertyType.IsEnum)
                {
                    if (prop.Name.EndsWith("Specified"))
                        continue;

                    System.Reflection.PropertyInfo propSpecified = type.GetProperty(prop.Name + "Specified");

                    if (propSpecified != null && (bool)propSpecified.GetValue(source, null) && !(bool)propSpecified.GetValue(destination, null))
                    {
                        prop.SetValue(destination, srcVal, null);
                        propSpecified.SetValue(destination, true, null);
                    }
                }
            }
        }

        /// <summary>
        /// Concatenates two arrays, treating null as empty; e.g. [a,b] and null give [a,b], and two
        /// nulls give an empty array.
        /// </summary>
        static T[] _MergeArrays<T>(T[] arr1, T[] arr2)
        {
            ArrayList list = new ArrayList();

            if (arr1 != null)
                list.AddRange((ICollection)arr1);

            if (arr2 != null)
                list.AddRange((ICollection)arr2);

            return (T[])list.ToArray(typeof(T));
        }

        /// <summary>
        /// Resolves field templates recursively: each field takes its template, its compositions
        /// become components and are cleared, and its components are processed the same way.
        /// </summary>
        static void _ApplyComponentsTemplate(Configuration.Field[] components, Hashtable templateFields)
        {
            if (components == null)
                return;

            foreach (Configuration.Field field in components)
            {
                if (!string.IsNullOrEmpty(field.Template))
                {
                    Configuration.Field templateConfig = (Configuration.Field)templateFields[field.Template];
                    ApplyTemplateField(templateConfig, field);
                    field.Template = string.Empty;
                }

                if (field.Composition != null)
                {
                    field.Component = _MergeArrays(field.Component, _GetCompositionFields(field.Composition));
                    field.Composition = null;
                }

                _ApplyComponentsTemplate(field.Component, templateFields);
            }
        }

        /// <summary>
        /// Merges user parameters by name: template parameters are copied first, then each resource
        /// parameter either fills the properties still unset in the copy of the same name or is
        /// appended. Names are compared case sensitively.
        /// </summary>
        static Configuration.UserParameter[] _ApplyUser(Configuration.UserParameter[] templateParams, Configuration.UserParameter[] resParams)
        {
            if (templateParams == null)
                return resParams;

            if (resParams == null)
                return templateParams;

            List<Configuration.UserParameter> overrideParams = new List<Configuration.UserParameter>();

            foreach (Configuration.UserParameter templateParam in templateParams)
            {
                Configuration.UserParameter overrideParam = new Configuration.UserParameter();
                _ApplyProps(templateParam, overrideParam);
                overrideParams.Add(overrideParam);
            }

            foreach (Configuration.UserParameter resParam in resParams)
            {
                Configuration.UserParameter overrideParam = overrideParams.Find(item => item.Name.Equals(resParam.Name));

                if (overrideParam == null)
                    overrideParams.Add(resParam);
                else
                    _ApplyProps(resParam, overrideParam);
            }

            return overrideParams.ToArray();
        }

        /// <summary>
        /// Expands compositions into standalone fields: each component is copied into a new field,
        /// then the composition's Get and Set fill what the component leaves unset.
        /// </summary>
        static Configuration.Field[] _GetCompositionFields(Configuration.Composition[] comps)
        {
            if (comps == null)
                return null;

            ArrayList fields = new ArrayList();

            foreach (Configuration.Composition composition in comps)
            {
                foreach (Configuration.Field compField in composition.Component)
                {
                    Configuration.Field field = new Configuration.Field();

                    ApplyTemplateField(compField, field);

                    if (composition.Get != null)
                        field.Get = _ApplyAction(composition.Get, field.Get);

                    if (composition.Set != null)
                        field.Set = _ApplyAction(composition.Set, field.Set);

                    fields.Add(field);
                }
            }

            return (Configuration.Field[])fields.ToArray(typeof(Configuration.Field));
        }

        /// <summary>
        /// Reads a token file, decrypts access and refresh tokens with the password and returns a
        /// script object with configuration name, access, refresh, expiration date and all saved
        /// parameters. Parameters whose key contains "password" in any case are decrypted too; a
        /// parameter that collides with a key already present throws.
        /// </summary>
        internal ObjectInstance LoadToken(string file, string pwd)
        {
            RestToken token = null;

            // Opened with read and write access, so a read-only token file fails here.
            using (FileStream stream = File.Open(file, FileMode.Open, FileAccess.ReadWrite))
            {
                System.Xml.Serialization.XmlSerializer s = new System.Xml.Serialization.XmlSerializer(typeof(RestToken));
                token = (RestToken)s.Deserialize(stream);
            }

            token.Token = _DecryptData(token.Token, pwd);
            token.RefreshToken = _DecryptData(token.RefreshToken, pwd);

            ObjectInstance result = Engine.Object.Construct();
            result[Consts.ConfigItem] = token.Configuration;
            result[Consts.AccessTokenItem] = token.Token;
            result[Consts.RefreshTokenItem] = token.RefreshToken;
            result[Consts.ExpirationItem] = GetJsDate(token.Expiration);

            foreach (KeyValuePair<string, string> param in token.Parameters)
            {
                if (result.HasProperty(param.Key))
                    throw new Exception(string.Format(Res.Common.DuplicateFound_1P, param.Key));

                string parameterName = param.Value;

                if (param.Key.ToLower().Contains("password"))
                    parameterName = _DecryptData(parameterName, pwd);

                result[param.Key] = parameterName;
            }

            return result;
        }

        /// <summary>
        /// Writes the token object to a file: the four fixed items go to their own fields, and
        /// every other defined, non-object property becomes a parameter, encrypted when its name
        /// contains "password". Access and refresh tokens are encrypted, and an existing file is
        /// overwritten.
        /// </summary>
        internal void SaveToken(string file, string pwd, ObjectInstance token)
        {
            RestToken result = new RestToken();
            result.Configuration = token[Consts.ConfigItem].ToString();
            result.Token = token[Consts.AccessTokenItem].ToString();

            if (!IsUndefinedValue(token[Consts.RefreshTokenItem]))
                result.RefreshToken = token[Consts.RefreshTokenItem].ToString();

            if (!IsUndefinedValue(token[Consts.ExpirationItem]))
                result.Expiration = ((DateInstance)token[Consts.ExpirationItem]).Value;

            foreach (PropertyNameAndValue attr in token.Properties)
                if (!IsUndefinedValue(attr.Value) && attr.Value is ObjectInstance == false)
                    switch (attr.Name)
                    {
                        case Consts.ConfigItem:
                        case Consts.AccessTokenItem:
                        case Consts.RefreshTokenItem:
                        case Consts.ExpirationItem:
                            break;

                        default:
                            string value = Convert.ToString(attr.Value);

                            if (attr.Name.ToLower().Contains("password"))
                                value = _EncryptData(value, pwd);

                            result.Parameters.Add(attr.Name, value);
                            break;
                    }

            result.Token = _EncryptData(result.Token, pwd);
            result.RefreshToken = _EncryptData(result.RefreshToken, pwd);

            using (StreamWriter file2 = File.CreateText(file))
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(RestToken));
                serializer.Serialize(file2, result);
            }
        }

        /// <summary>
        /// Converts to a JS date through milliseconds since the Unix epoch in UTC, e.g. one second
        /// after the epoch gives 1000.
        /// </summary>
        internal DateInstance GetJsDate(DateTime dt)
        {
            return Engine.Date.Construct(dt.ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);
        }

        /// <summary>
        /// Encrypts the UTF-16 bytes of the text with Triple DES in the provider's default mode and
        /// padding and returns Base64. The key comes from the password through _TruncateHash; the
        /// IV is derived the same way from an empty string, so it is the same on every call.
        /// </summary>
        static string _EncryptData(string plaintext, string key)
        {
             TripleDESCryptoServiceProvider tdesAlg = new TripleDESCryptoServiceProvider();
             tdesAlg.Key = _TruncateHash(key, tdesAlg.KeySize / 8);
             tdesAlg.IV = _TruncateHash(string.Empty, tdesAlg.BlockSize / 8);

            // Convert the data string to a byte array.
            byte[] toEncrypt = System.Text.Encoding.Unicode.GetBytes(plaintext);
           
            MemoryStream ms = new MemoryStream();
            CryptoStream encStream = new CryptoStream(ms, tdesAlg.CreateEncryptor(), CryptoStreamMode.Write);

            encStream.Write(toEncrypt, 0, toEncrypt.Length);
            encStream.FlushFinalBlock();

            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// Inverse of _EncryptData with the same key and IV derivation; the input must be Base64
        /// produced with the same password.
        /// </summary>
        static string _DecryptData(string encryptedtext, string key)
        {
            TripleDESCryptoServiceProvider tdesAlg = new TripleDESCryptoServiceProvider();
            tdesAlg.Key = _TruncateHash(key, tdesAlg.KeySize / 8);
            tdesAlg.IV = _TruncateHash(string.Empty, tdesAlg.BlockSize / 8);

            // Convert the data string to a byte array.
            byte[] toDecrypt = Convert.FromBase64String(encryptedtext);

            MemoryStream ms = new MemoryStream();
            CryptoStream decStream = new CryptoStream(ms, tdesAlg.CreateDecryptor(), CryptoStreamMode.Write);

            decStream.Write(toDecrypt, 0, toDecrypt.Length);
            decStream.FlushFinalBlock();

            return System.Text.Encoding.Unicode.GetString(ms.ToArray());
        }

        /// <summary>
        /// Derives bytes of the requested length from text: SHA-1 of its UTF-16 bytes gives 20
        /// bytes, which Array.Resize then pads with zeros or cuts. For Triple DES the 24-byte key
        /// gets four zero bytes appended and the 8-byte IV keeps the first eight hash bytes.
        /// </summary>
        static byte[] _TruncateHash(string key, int length)
        {
            //Initialize hashing algorithm class
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();

            //Hash the key
            byte[] keyBytes = System.Text.Encoding.Unicode.GetBytes(key);
            byte[] hash = sha.ComputeHash(keyBytes);

            //Truncate or pad the hash
            Array.Resize<byte>(ref hash, length);

            return hash;
        }

        /// <summary>
        /// Runs before each request of the connected client. For token authentication it first
        /// makes sure a token exists, requesting one or loading it from TokenFile, and refreshes it
        /// once its expiration has passed. It then adds the authentication parameters, evaluated
        /// with "request" and "token", or replays the cached ones.
        /// </summary>
        void _AuthenticateRequest(IRestRequest request)
        {
            Configuration.ConnectionManager config = GetConfiguration();

            Configuration.Authentication authentication = GetAuthentication(config, Authentication);

            if (authentication == null)
                return;

            Configuration.TokenAuthentication tokenAuth = authentication.Token;

            if (tokenAuth != null)
            {
                IAuthenticator authenticator = m_client.Authenticator;

                Hashtable templateVars = new Hashtable();

                DateInstance expDate = null;

                // A token is obtained once per connection; later requests reuse m_token until
                // Close clears it.
                if (m_token == null)
                {
                    ObjectInstance token = Engine.Object.Construct();

                    if (tokenAuth.Authorized == null)
                    {
                        IRestRequest authRequest = SetupRequest(tokenAuth, templateVars);
                        // The authenticator is detached during the token request so that request
                        // is not itself authenticated, which would re-enter this method; finally
                        // puts it back even when the request throws.
                        m_client.Authenticator = null;

                        try
                        {
                            object apiResponse = ExecuteRequest<object>(authRequest);

                            templateVars[Consts.ResponseRef] = apiResponse;

                            if (apiResponse is ObjectInstance)
                                token = (ObjectInstance)apiResponse;
                        }
                        finally
                        {
                            m_client.Authenticator = authenticator;
                        }

                        templateVars[Consts.TokenRef] = token;

                        // With a refresh section the Expiration template must give milliseconds
                        // since the epoch, which become the token's Expiration date.
                        if (tokenAuth.Refresh != null)
                        {
                            expDate = Engine.Date.Construct(Convert.ToDouble(EvaluateTemplate(tokenAuth.Refresh.Expiration, templateVars)));
                            token[Consts.ExpirationItem] = expDate;
                        }

                        // The access token is the Result template's value, evaluated with
                        // "response" and "token".
                        token[Consts.AccessTokenItem] = EvaluateTemplate<string>(tokenAuth.Result, templateVars);

                        m_token = token;
                    }
                    else
                    {
                        token = LoadToken(TokenFile, TokenPassword);

                        // A stored token must belong to this configuration; a token saved for
                        // another configuration name throws.
                        if (Convert.ToString(token[Consts.ConfigItem]) != config.Name)
                            throw new Exception(string.Format(Res.Common.Mismatch_2P, config.Name, token[Consts.ConfigItem]));

                        m_token = token;
                    }
                }

                Configuration.TokenRefresh tokenRefresh = tokenAuth.Refresh;

                if (tokenRefresh != null)
                {
                    expDate = (DateInstance)m_token[Consts.ExpirationItem];

                    // Compared in UTC; once the expiration time is reached the token is refreshed
                    // before this request goes out.
                    if (DateTime.UtcNow >= expDate.Value)
                    {
                        templateVars[Consts.TokenRef] = m_token;
                        IRestRequest refreshreq = SetupRequest(tokenRefresh, templateVars);
                        m_client.Authenticator = null;

                        bool refreshFailed = false;

                        try
                        {
                            object refreshresp = ExecuteRequest<object>(refreshreq);

                            templateVars[Consts.ResponseRef] = refreshresp;
                        }
                        catch
                        {
                            // A failed refresh is swallowed, so this request goes out with the old
                            // token.
                            refreshFailed = true;
                        }
                        finally
                        {
                            m_client.Authenticator = authenticator;
                        }

                        // After a successful refresh, expiration and access token are re-evaluated
                        // with the refresh response, the refresh token is replaced only when the
                        // refresh Result is non-empty, the token file is rewritten when one is
                        // set, and cached parameters are cleared so they are rebuilt with the new
                        // token.
                        if (!refreshFailed)
                        {
                            expDate = Engine.Date.Construct(Convert.ToDouble(EvaluateTemplate(tokenRefresh.Expiration, templateVars)));
                            m_token[Consts.ExpirationItem] = expDate;

                            m_token[Consts.AccessTokenItem] = EvaluateTemplate<string>(tokenAuth.Result, templateVars);

                            string accessToken = EvaluateTemplate<string>(tokenRefresh.Result, templateVars);

                            if (!string.IsNullOrEmpty(accessToken))
                                m_token[Consts.RefreshTokenItem] = accessToken;

                            if (!string.IsNullOrEmpty(TokenFile))
                                SaveToken(TokenFile, TokenPassword, m_token);

                            m_authenticateCache.Clear();
                        }
                    }
                }
            }

            // Cached parameters are added as captured, without evaluating their templates again.
            if (m_authenticateCache.Count > 0)
            {
                foreach (Parameter param in m_authenticateCache)
                    request.AddParameter(param);
            }
            else
            {
                Hashtable templateVars = new Hashtable();
                templateVars.Add(Consts.RequestRef, JsConnection.GetJsRequest(Engine, request));
                templateVars.Add(Consts.TokenRef, m_token);

                SetupRequestParameters(request, authentication.Parameters, templateVars);

                // Captures, for each configured parameter name, the request parameter of that name
                // just added; names are compared ignoring case.
                if (authentication.Cached && authentication.Parameters != null)
                    foreach (Configuration.RestParameter parameter in authentication.Parameters)
                    {
                        int idx = request.Parameters.FindIndex(item => item.Name.Equals(parameter.Name, StringComparison.OrdinalIgnoreCase));
                        m_authenticateCache.Add(request.Parameters[idx]);
                    }
            }
        }

        #region IFtpClient Members

        /// <summary>
        /// Sets the working directory: from "/" or when the current directory contains path, path
        /// replaces it; otherwise path is appended. A trailing "/" is added, e.g. "/" then "data"
        /// gives "data/", and then "sub" gives "data/sub/".
        /// </summary>
        public void SetWorkingDirectory(string path)
        {
            if (m_currentDirectory == Path.AltDirectorySeparatorChar.ToString() || m_currentDirectory.Contains(path))
                m_currentDirectory = path;
            else
                m_currentDirectory += path;

            if (!m_currentDirectory.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                m_currentDirectory = m_currentDirectory + Path.AltDirectorySeparatorChar;
        }

        public string GetWorkingDirectory()
        {
            return m_currentDirectory;
        }

        /// <summary>
        /// Lists the path and reports whether an entry with exactly that full name, ignoring case,
        /// is a directory; any error, listing failures included, yields false.
        /// </summary>
        public bool IsDirectory(string path)
        {
            bool isDir = false;

            try
            {
                SqlServer.SSIS.IFileInfo[] files = GetListing(path, false, true);

                foreach (SqlServer.SSIS.IFileInfo fi in files)
                    if (fi.FullName.Equals(path, StringComparison.OrdinalIgnoreCase))
                    {
                        isDir = fi.IsDirectory;
                        break;
                    }
            }
            catch { }

            return isDir;
        }

        /// <summary>
        /// Opens the local file and uploads it through SendStream; returns the byte count the
        /// upload template reports.
        /// </summary>
        public long SendFile(string src, string dest, bool overwrite)
        {
            long bytes = 0;

            using (Stream source = File.OpenRead(src))
                bytes = SendStream(source, dest, overwrite);

            return bytes;
        }

        /// <summary>
        /// Uploads a stream to dest, taken relative to the working directory, through the root's
        /// UploadFile template, which receives "fromStream" and "toPath". Without overwrite an
        /// existing remote entry makes it return 0 before uploading. The template result is parsed
        /// as the byte count; text that is not a number gives 0.
        /// </summary>
        public long SendStream(object src, string dest, bool overwrite)
        {
            dest = Path.Combine(GetWorkingDirectory(), dest);

            if (!overwrite && GetListing(dest, false, false).Length > 0)
                return 0;

            long size = 0;

            // The root is chosen from the working directory, not from dest.
            int r = _GetRoot(GetWorkingDirectory());

            Hashtable templateVars = new Hashtable
            {
                { Consts.FromStreamRef, new JsStream(Engine, (Stream)src) },
                { Consts.ToPathRef, _GetPath(r, dest) }
            };

            string bytes = EvaluateTemplate<string>(_GetFileTemplate(r, "UploadFile"), templateVars);

            long.TryParse(bytes, out size);

            return size;
        }

        /// <summary>
        /// Downloads to a local file; an existing file without overwrite returns 0 and is left
        /// alone. Source and target streams are both disposed.
        /// </summary>
        public long ReceiveFile(string src, string dest, bool overwrite)
        {
            long bytes = 0;

            if (!overwrite && File.Exists(dest))
                return bytes;

            using (Stream source = (Stream)ReceiveStream(src))
            using (Stream destination = File.Create(dest))
                bytes = SqlServer.SSIS.Utils.CopyStream(source, destination);

            return bytes;
        }

        /// <summary>
        /// Runs the root's DownloadFile template with "path" and returns the CLR stream of the
        /// JsStream the template has to return.
        /// </summary>
        public object ReceiveStream(string path)
        {
            int r = _GetRoot(GetWorkingDirectory());

            object p = _GetPath(r, Path.Combine(GetWorkingDirectory(), path));

            Hashtable templateVars = new Hashtable
            {
                { Consts.PathRef, p}
            };

            JsStream stream = EvaluateTemplate<JsStream>(_GetFileTemplate(r, "DownloadFile"), templateVars);

            return stream.Wrapped;
        }

        public void SetFileTime(string path, System.DateTime time)
        {
            int r = _GetRoot(GetWorkingDirectory());

            object p = _GetPath(r, Path.Combine(GetWorkingDirectory(), path));
            // The time reaches the SetFileTime template as an XML dateTime string in UTC.
            string value = XmlConvert.ToString(time, XmlDateTimeSerializationMode.Utc);

            Hashtable templateVars = new Hashtable
            {
                { Consts.PathRef, p}, { Consts.TimeRef, value }
            };

            EvaluateTemplate(_GetFileTemplate(r, "SetFileTime"), templateVars);
        }

        public void CreateDirectory(string path)
        {
            // The root is picked from the parent directory of path.
            int r = _GetRoot(Path.GetDirectoryName(path));

            Hashtable templateVars = new Hashtable
            {
                { Consts.PathRef, _GetPath(r, path) }
            };

            EvaluateTemplate(_GetFileTemplate(r, "CreateDirectory"), templateVars);
        }

        public void DeleteDirectory(string path)
        {
            int r = _GetRoot(path);

            Hashtable templateVars = new Hashtable
            {
                { Consts.PathRef, _GetPath(r, path) }
            };

            EvaluateTemplate(_GetFileTemplate(r, "DeleteDirectory"), templateVars);
        }

        public void DeleteFile(string path)
        {
            int r = _GetRoot(path);

            Hashtable templateVars = new Hashtable
            {
                { Consts.PathRef, _GetPath(r, path) }
            };

            EvaluateTemplate(_GetFileTemplate(r, "DeleteFile"), templateVars);
        }

        public void RenameFile(string oldFile, string newFile)
        {
            // Both paths are mapped with the root of the old path.
            int r = _GetRoot(oldFile);

            Hashtable templateVars = new Hashtable
            {
                { Consts.OldPathRef, _GetPath(r, oldFile) }, { Consts.NewPathRef, _GetPath(r, newFile) }
            };

            EvaluateTemplate(_GetFileTemplate(r, "RenameFile"), templateVars);
        }

        /// <summary>
        /// Non-recursive listing with no filter expression.
        /// </summary>
        public SqlServer.SSIS.IFileInfo[] GetListing(string path, bool isWildcard, bool includeDir)
        {
            return GetListing(path, isWildcard, includeDir, false, string.Empty);
        }

        /// <summary>
        /// Lists entries under a path. A path not ending in "/", or a wildcard path when isWildcard
        /// is set, is split into a directory and a lower-case name pattern; otherwise the pattern
        /// is "*". Files must match the pattern and, if given, the Flee filter evaluated against
        /// each file; directories are kept only with includeDir, and with recursive their contents
        /// are listed and inserted right after them.
        /// </summary>
        public SqlServer.SSIS.IFileInfo[] GetListing(string path, bool isWildcard, bool includeDir, bool recursive, string filter)
        {
            path = _CorrectPath(path);

            string pattern = "*";

            if (!path.EndsWith(Path.AltDirectorySeparatorChar.ToString()) || (isWildcard && SqlServer.SSIS.Utils.IsWildcard(path)))
            {
                pattern = Path.GetFileName(path).ToLower();

                path = Path.GetDirectoryName(path).Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

                if (!path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                    path = path + Path.AltDirectorySeparatorChar;
            }

            Ciloci.Flee.IGenericExpression<bool> filterExpr = null;

            if (!string.IsNullOrEmpty(filter))
            {
                Ciloci.Flee.ExpressionContext context = SqlServer.SSIS.Utils.GetFLEEContext(new FileInfo());
                filterExpr = context.CompileGeneric<bool>(filter);
            }

            ArrayList list = _GetListing(path);

            int count = list.Count;

            // Walks backwards so removals and inserted subdirectory entries only touch positions
            // already visited; inserted entries are not examined again, since the recursive call
            // filtered them already.
            for (int t = count - 1; t >= 0; t--)
            {
                SqlServer.SSIS.IFileInfo fi = (SqlServer.SSIS.IFileInfo)list[t];

                if (fi.IsDirectory)
                {
                    if (recursive)
                    {
                        SqlServer.SSIS.IFileInfo[] dir = GetListing(fi.FullName, false, includeDir, true, filter);
                        list.InsertRange(t + 1, dir);
                    }

                    // Directories are checked only against includeDir, never against the pattern
                    // or the filter.
                    if (!includeDir)
                        list.RemoveAt(t);
                }
                else if (!SqlServer.SSIS.Utils.IsWildcardMatch(pattern, 0, fi.Name.ToLower(), 0))
                    list.RemoveAt(t);
                else if (filterExpr != null)
                {
                    filterExpr.Owner = fi;

                    if (!filterExpr.Evaluate())
                        list.RemoveAt(t);
                }
            }

            return (SqlServer.SSIS.IFileInfo[])list.ToArray(typeof(SqlServer.SSIS.IFileInfo));
        }

        #endregion

        /// <summary>
        /// Selects the FileManager root whose Name followed by "/" starts the path, ignoring case.
        /// With a single root the answer is 0 whatever the path; with several, a path matching none
        /// gives -1.
        /// </summary>
        int _GetRoot(string path)
        {
            Configuration.ConnectionManager config = GetConfiguration();

            SqlServer.SSIS.Utils.Requires(config.FileManager != null, "Config.FileManager");

            if (config.FileManager.Length == 1)
                return 0;

            path = _CorrectPath(path);

            return Array.FindIndex(config.FileManager, item =>
            {
                SqlServer.SSIS.Utils.Requires(!string.IsNullOrEmpty(item.Name), "Config.FileManager.Root.Name");

                return path.StartsWith(item.Name + Path.AltDirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
            });
        }

        /// <summary>
        /// Returns a root's configuration after checking that roots exist and the index is below
        /// their count.
        /// </summary>
        Configuration.FileManagerRoot _GetConfigRoot(int root)
        {
            Configuration.ConnectionManager config = GetConfiguration();

            SqlServer.SSIS.Utils.Requires(config.FileManager != null, "Config.FileManager");
            SqlServer.SSIS.Utils.Requires(root < config.FileManager.Length, "root out of range");

            return config.FileManager[root];
        }

        /// <summary>
        /// Reads the named operation's template from the root by property name and requires it to
        /// be set; e.g. "DeleteFile" reads the root's DeleteFile template.
        /// </summary>
        string _GetFileTemplate(int root, string templateRef)
        {
            Configuration.FileManagerRoot config = _GetConfigRoot(root);

            string template = Convert.ToString(SqlServer.SSIS.Utils.GetProperty(config, templateRef));

            SqlServer.SSIS.Utils.Requires(!string.IsNullOrEmpty(template), string.Format("Config.FileManager.Root[{0}].{1}", root, templateRef));

            return template;
        }

        /// <summary>
        /// Trims and turns backslashes into forward slashes.
        /// </summary>
        string _CorrectPath(string path)
        {
            return path.Trim().Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Maps a path for the templates: the corrected path, or the value of the root's GetPath
        /// template given the uncorrected path as "path", which may be any script value.
        /// </summary>
        object _GetPath(int root, string path)
        {
            object p = _CorrectPath(path);

            Configuration.FileManagerRoot fileManager = _GetConfigRoot(root);

            if (!string.IsNullOrEmpty(fileManager.GetPath))
            {
                Hashtable templateVars = new Hashtable
                {
                    { Consts.PathRef, path }
                };

                p = EvaluateTemplate(fileManager.GetPath, templateVars);
            }

            return p;
        }

        /// <summary>
        /// Returns a copy of the cached listing for one root and directory, building it on a miss
        /// from the root's GetListing template and from each resource-based listing. Callers get
        /// copies, so their filtering never changes the cache.
        /// </summary>
        ArrayList _GetListing(string path)
        {
            int r = _GetRoot(path);
            // Keys combine root index and path, e.g. "0|docs/".
            string key = string.Format("{0}|{1}", r, path);
            ArrayList result = (ArrayList)m_filesCache[key];

            if (result != null)
                return new ArrayList(result);

            result = new ArrayList();

            Configuration.FileManagerRoot fileManager = _GetConfigRoot(r);

            if (!string.IsNullOrEmpty(fileManager.GetListing))
            {
                Hashtable templateVars = new Hashtable
                {
                    { Consts.PathRef, _GetPath(r, path) }
                };

                ObjectInstance filesObj = EvaluateTemplate<ArrayInstance>(_GetFileTemplate(r, "GetListing"), templateVars);

                // Names from the template are relative to the root, so a named root's name and "/"
                // are put in front.
                string root = string.IsNullOrEmpty(fileManager.Name) ? string.Empty : fileManager.Name + Path.AltDirectorySeparatorChar;

                foreach (ObjectInstance file in ((ArrayInstance)filesObj).ElementValues)
                {
                    FileInfo fi = new FileInfo();
                    fi.FullName = root + Convert.ToString(file["fullName"]);
                    fi.Size = Convert.ToInt64(file["size"]);

                    string modifiedTime = GetValueAsString(file["modifiedTime"]);

                    if (!string.IsNullOrEmpty(modifiedTime))
                        fi.ModifiedTime = Convert.ToDateTime(modifiedTime);

                    fi.IsDirectory = Convert.ToBoolean(file["isDirectory"]);

                    _AddItem(path, result, fi);
                }
            }

            // Resource-backed listings are appended after the template listing.
            if (fileManager.Listing != null)
                foreach (Configuration.FileManagerListing listing in fileManager.Listing)
                {
                    ArrayList contents = _GetListing(path, listing);
                    result.AddRange(contents);
                }

            // Stored even when empty, so an empty directory is not fetched again.
            m_filesCache[key] = result;

            return new ArrayList(result);
        }

        /// <summary>
        /// Reads entries for a directory from a resource: the Query template gives the request
        /// object, the resource manager's getData is called until it returns nothing, and each row
        /// is mapped to fullName, size, modifiedTime and isDirectory through the listing's Item
        /// settings.
        /// </summary>
        ArrayList _GetListing(string path, Configuration.FileManagerListing listing)
        {
            ArrayList result = new ArrayList();

            int r = _GetRoot(path);

            Configuration.FileManagerRoot fileManager = _GetConfigRoot(r);

            string root = string.IsNullOrEmpty(fileManager.Name) ? string.Empty : fileManager.Name + Path.AltDirectorySeparatorChar;

            // Mapping template: each property holds the configured expression for one file
            // attribute.
            ObjectInstance fileObj = Engine.Object.Construct();
            fileObj["fullName"] = listing.Item.FullName;
            fileObj["size"] = listing.Item.Size;
            fileObj["modifiedTime"] = listing.Item.ModifiedTime;
            fileObj["isDirectory"] = listing.Item.IsDirectory;

            JsConnection connection = (JsConnection)Engine.GetGlobalValue(Consts.ConnectionRef);
            JsResourceManager resman = (JsResourceManager)connection.ResourceManager[listing.Resource];

            Hashtable templateVars2 = new Hashtable();
            templateVars2[Consts.PathRef] = _GetPath(r, path);

            // The first getData call, made without an iterator, reads all pages and stores the
            // iterator it ends with in this request object; following calls continue one page at a
            // time from it until a page comes back empty.
            ObjectInstance request = EvaluateTemplate<ObjectInstance>(listing.Query, templateVars2);

            while (true)
            {
                ArrayInstance list = resman.GetData(request);

                if (list == null || list.Length == 0)
                    break;

                // The rows are passed as both source and target of the mapping.
                GetDataWithTemplate(list, list, Consts.ItemRef, fileObj, null);

                foreach (ObjectInstance item in list.ElementValues)
                {
                    string fullName = Convert.ToString(item["fullName"]);

                    if (!string.IsNullOrEmpty(fullName))
                    {
                        FileInfo fi = new FileInfo();
                        fi.FullName = root + fullName;
                        fi.Size = Convert.ToInt64(item["size"]);
                        fi.ModifiedTime = Convert.ToDateTime(item["modifiedTime"]);
                        fi.IsDirectory = Convert.ToBoolean(item["isDirectory"]);

                        _AddItem(path, result, fi);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Files the entry into the list being built when its parent directory is the requested
        /// path, or otherwise into the cache entry of its own parent directory without duplicates,
        /// so a deep listing pre-fills subfolder listings. For path "docs/" on root 0, "docs/a.txt"
        /// goes into the list and "docs/sub/b.txt" into the cache under "0|docs/sub/".
        /// </summary>
        void _AddItem(string path, ArrayList list, FileInfo fi)
        {
            int r = _GetRoot(path);
            string pkey = string.Format("{0}|{1}", r, path);
            // The key is built before directories get their trailing "/", so "docs/sub" still
            // counts as a child of "docs/".
            string key = string.Format("{0}|{1}", r, Path.GetDirectoryName(fi.FullName).Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)) + Path.AltDirectorySeparatorChar;

            if (fi.IsDirectory && !fi.FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                fi.FullName = fi.FullName + Path.AltDirectorySeparatorChar;
            
            // Keys compare ignoring case, so requested paths differing only in case match.
            if (!key.Equals(pkey, StringComparison.OrdinalIgnoreCase))
            {
                ArrayList list2 = (ArrayList)m_filesCache[key];

                if (list2 == null)
                    m_filesCache[key] = list2 = new ArrayList();

                bool exists = false;

                foreach (FileInfo fi2 in list2)
                    if (fi2.FullName.Equals(fi.FullName, StringComparison.OrdinalIgnoreCase))
                    {
                        exists = true;
                        break;
                    }

                if (!exists)
                    list2.Add(fi);
            }
            else
                list.Add(fi);
        }

        /// <summary>
        /// null, undefined, JS null and invalid dates all count as no value.
        /// </summary>
        public static bool IsUndefinedValue(object value)
        {
            return value == null || value == Undefined.Value || value == Null.Value ||
                    (value is DateInstance && ((DateInstance)value).IsValid == false);
        }

        /// <summary>
        /// Wraps a CLR exception as a script Error with the same message so scripts can catch it.
        /// </summary>
        public static JavaScriptException WrapException(ScriptEngine engine, Exception e)
        {
            return new JavaScriptException(engine, "Error", e.Message, e);
        }

        /// <summary>
        /// Creates the script engine: exposes CLR types, registers alert, log, require and
        /// getClrType, loads doT.js, utils.js and xml2json.js from the install's JS folder, and
        /// publishes the connection, DataType and ArrayBuffer as globals. Template evaluation and
        /// the utils calls in this class depend on these helper scripts being loaded.
        /// </summary>
        Jurassic.ScriptEngine _InitScriptEngine()
        {
            ScriptEngine engine = new ScriptEngine();
            engine.EnableExposedClrTypes = true;

            engine.SetGlobalFunction("alert", new Action<object>(message =>
            {
                MessageBox.Show(GetValueAsString(message), Res.Common.LibraryTitle);
            }));

            engine.SetGlobalFunction("log", new Action<object>(message =>
            {
                _WriteLog(GetValueAsString(message));
            }));

            string jsPath = Path.Combine(SqlServer.SSIS.Utils.GetInstallFolder(), Consts.JsFolder);

            // require appends ".js" when missing and runs the file through the Engine property,
            // i.e. the connection's current engine.
            engine.SetGlobalFunction("require", new Action<string>(jsFile =>
            {
                if (!jsFile.EndsWith(".js"))
                    jsFile += ".js";

                Engine.ExecuteFile(Path.Combine(jsPath, jsFile));
            }));

            // ClrStaticTypeWrapper.FromCache is reached by reflection; both must exist in the
            // loaded Jurassic assembly or engine creation fails here.
            Type csr_STC_type = Type.GetType("Jurassic.Library.ClrStaticTypeWrapper, " + typeof(ScriptEngine).Assembly.FullName);
            SqlServer.SSIS.Utils.Requires(csr_STC_type != null, "ClrStaticTypeWrapper");

            System.Reflection.MethodInfo fromCache = csr_STC_type.GetMethod("FromCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            SqlServer.SSIS.Utils.Requires(fromCache != null, "FromCache");

            // getClrType resolves a type name as Type.GetType does and returns its static wrapper;
            // unknown names raise a script error.
            engine.SetGlobalFunction("getClrType", new Func<string, ObjectInstance>(typeName =>
            {
                Type type = Type.GetType(typeName);

                if (type == null)
                    throw WrapException(engine, new Exception(string.Format(Res.Common.ObjectNotFound_1P, typeName)));

                return (ObjectInstance)fromCache.Invoke(null, new object[] { engine, type });
            }));

            engine.ExecuteFile(Path.Combine(jsPath, "doT.js"));
            engine.ExecuteFile(Path.Combine(jsPath, "utils.js"));
            engine.ExecuteFile(Path.Combine(jsPath, "xml2json.js"));

            engine.SetGlobalValue(Consts.ConnectionRef, new JsConnection(engine, this));
            engine.SetGlobalValue("DataType", typeof(DataType));
            engine.SetGlobalValue("ArrayBuffer", new JsArrayBuffer.Constructor(engine));

            return engine;
        }
        #endregion

        #region Component Classes

        /// <summary>
        /// RestSharp authenticator that forwards every request to its AuthenticateRequest event;
        /// Connect attaches _AuthenticateRequest to it.
        /// </summary>
        public class Authenticator : IAuthenticator
        {
            public delegate void AuthenticateHandler(IRestRequest request);

            public event AuthenticateHandler AuthenticateRequest;

            public Authenticator() { }

            #region IAuthenticator Members

            public void Authenticate(IRestClient client, IRestRequest request)
            {
                AuthenticateRequest(request);
            }

            #endregion
        }

        /// <summary>
        /// File entry built from listings; FullName uses "/" separators and directories end with
        /// "/".
        /// </summary>
        class FileInfo : SqlServer.SSIS.IFileInfo
        {
            public FileInfo() { }

            public string Name
            {
                get
                {
                    // Name is the last path segment, keeping a directory's trailing "/": "a/b/"
                    // gives "b/", "a/c.txt" gives "c.txt", and a name without "/" comes back
                    // whole.
                    int pos = FullName.LastIndexOf(Path.AltDirectorySeparatorChar);

                    if (FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))  // For folders
                        pos = FullName.LastIndexOf(Path.AltDirectorySeparatorChar, pos - 1);

                    return FullName.Substring(pos + 1);
                }
            }

            public string FullName { get; set; }
            public long Size { get; set; }
            public DateTime ModifiedTime { get; set; }
            public bool IsDirectory { get; set; }
        }

        /// <summary>
        /// Script-side "connection" object: lets scripts run raw requests and read server host,
        /// user settings, token and resource managers.
        /// </summary>
        public class JsConnection : ObjectInstance
        {
            Connection m_wrapped;
            Jurassic.Library.ObjectInstance m_user;
            JsResourceManagerList m_resourcesList;
            string m_prevUserConfiguration = string.Empty;

            public JsConnection(ScriptEngine engine, Connection connection)
                : base(engine)
            {
                this.PopulateFunctions();
                m_wrapped = connection;
            }

            /// <summary>
            /// execute(request) builds a REST request from a plain script object and returns the
            /// converted response; request.stream true returns a stream. CLR errors become script
            /// errors.
            /// </summary>
            [Jurassic.Library.JSFunctionAttribute(Name = "execute")]
            public object Execute(ObjectInstance request)
            {
                try
                {
                    IRestRequest restRequest = _GetRestRequest(request);
                    object stream = request["stream"];
                    bool result = !IsUndefinedValue(stream) && System.Convert.ToBoolean(stream);

                    return m_wrapped.ExecuteRequest<object>(restRequest, result);
                }
                catch (JavaScriptException) { throw; }
                catch (Exception e) { throw WrapException(Engine, e); }
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "wrapped")]
            public Connection Wrapped { get { return m_wrapped; } }

            [Jurassic.Library.JSPropertyAttribute(Name = "serverHost")]
            public string ServerHost { get { return m_wrapped.ServerHost; } }

            /// <summary>
            /// User settings parsed from UserConfiguration into a script object, rebuilt only when
            /// that text changes.
            /// </summary>
            [Jurassic.Library.JSPropertyAttribute(Name = "user")]
            public ObjectInstance User
            {
                get
                {
                    if (m_wrapped.UserConfiguration != m_prevUserConfiguration)
                    {
                        m_user = null;
                        m_prevUserConfiguration = m_wrapped.UserConfiguration;
                    }

                    if (m_user != null)
                        return m_user;

                    m_user = Engine.Object.Construct();

                    Hashtable list = SqlServer.SSIS.Utils.LoadSimpleKeyValueList(m_wrapped.UserConfiguration);

                    foreach (DictionaryEntry entry in list)
                        m_user[(string)entry.Key] = entry.Value;

                    return m_user;
                }
            }

            /// <summary>
            /// Created once per JsConnection; its missing-property hook yields a manager for any
            /// resource name.
            /// </summary>
            [Jurassic.Library.JSPropertyAttribute(Name = "resourceManager")]
            public Jurassic.Library.ObjectInstance ResourceManager
            {
                get
                {
                    if (m_resourcesList != null)
                        return m_resourcesList;

                    m_resourcesList = new JsResourceManagerList(m_wrapped);

                    return m_resourcesList;
                }
            }

            /// <summary>
            /// The connection's current token object; null before one is obtained.
            /// </summary>
            [Jurassic.Library.JSPropertyAttribute(Name = "token")]
            public Jurassic.Library.ObjectInstance Token { get { return m_wrapped.m_token; } }

            /// <summary>
            /// Builds a RestRequest from a script object with url (required), method (default GET,
            /// spelled as in RestSharp's Method enum), cookie, header, query and parameter maps, an
            /// optional body with content and contentType, and an optional file array. Undefined
            /// map values are skipped.
            /// </summary>
            IRestRequest _GetRestRequest(ObjectInstance request)
            {
                RestRequest result = new RestRequest();

                result.Resource = Convert.ToString(_GetParameter(request["url"]));
                SqlServer.SSIS.Utils.Requires(!string.IsNullOrEmpty(result.Resource), "request.url");

                string method = Convert.ToString(_GetParameter(request["method"]));
                result.Method = string.IsNullOrEmpty(method) ? Method.GET : (Method)Enum.Parse(typeof(Method), method);

                ObjectInstance cookie = request["cookie"] as ObjectInstance;
                ObjectInstance header = request["header"] as ObjectInstance;
                ObjectInstance query = request["query"] as ObjectInstance;
                ObjectInstance parameter = request["parameter"] as ObjectInstance;
                ObjectInstance body = request["body"] as ObjectInstance;
                ArrayInstance file = request["file"] as ArrayInstance;

                if (cookie != null)
                    foreach (PropertyNameAndValue prop in cookie.Properties)
                        if (!IsUndefinedValue(prop.Value))
                            result.AddCookie(prop.Name, m_wrapped.GetValueAsString(prop.Value));

                if (header != null)
                    foreach (PropertyNameAndValue prop in header.Properties)
                        if (!IsUndefinedValue(prop.Value))
                            result.AddHeader(prop.Name, m_wrapped.GetValueAsString(prop.Value));

                if (query != null)
                    foreach (PropertyNameAndValue prop in query.Properties)
                        if (!IsUndefinedValue(prop.Value))
                            result.AddParameter(prop.Name, m_wrapped.GetValueAsString(prop.Value), ParameterType.QueryString);

                if (parameter != null)
                    foreach (PropertyNameAndValue prop in parameter.Properties)
                        if (!IsUndefinedValue(prop.Value))
                            result.AddParameter(prop.Name, GetRestParameterValue(Engine, prop.Value));

                // A body without files becomes the request body named by its content type; with
                // files it becomes the first, unnamed multipart part, with string content encoded
                // as UTF-8.
                if (body != null)
                {
                    object content = GetRestParameterValue(Engine, body["content"]);

                    SqlServer.SSIS.Utils.Requires(content != null, "request.body.content");

                    string contentType = Convert.ToString(_GetParameter(body["contentType"]));

                    SqlServer.SSIS.Utils.Requires(!string.IsNullOrEmpty(contentType), "request.body.contentType");

                    if (file == null)
                        result.AddParameter(contentType, content, ParameterType.RequestBody);
                    else
                    {
                        if (content is string)
                            content = Encoding.UTF8.GetBytes((string)content);

                        result.AddFile(string.Empty, (byte[])content, string.Empty, contentType);
                    }
                }

                // Each file needs a name and byte content; fileName defaults to the name and
                // contentType to application/octet-stream.
                if (file != null)
                    foreach (ObjectInstance fileObj in file.ElementValues)
                    {
                        string name = Convert.ToString(_GetParameter(fileObj["name"]));

                        SqlServer.SSIS.Utils.Requires(!string.IsNullOrEmpty(name), "request.file.name");

                        byte[] content = GetRestParameterValue(Engine, fileObj["content"]) as byte[];

                        SqlServer.SSIS.Utils.Requires(content != null, "request.file.content");

                        string fileName = Convert.ToString(_GetParameter(fileObj["fileName"]));

                        if (string.IsNullOrEmpty(fileName))
                            fileName = name;

                        string contentType = Convert.ToString(_GetParameter(fileObj["contentType"]));

                        if (string.IsNullOrEmpty(contentType))
                            contentType = "application/octet-stream";

                        result.AddFile(name, content, fileName, contentType);
                    }

                return result;
            }

            object _GetParameter(object parameter)
            {
                if (!IsUndefinedValue(parameter))
                    return parameter;

                return null;
            }

            /// <summary>
            /// Converts a RestRequest back into the script shape read by _GetRestRequest: url,
            /// method, a body with contentType and content, and cookie, parameter, header and query
            /// maps. Parameters with null values are left out; other parameter types throw.
            /// </summary>
            internal static ObjectInstance GetJsRequest(ScriptEngine engine, IRestRequest request)
            {
                ObjectInstance result = engine.Object.Construct();

                result["url"] = request.Resource;
                result["method"] = Convert.ToString(request.Method);

                foreach (Parameter p2 in request.Parameters)
                    if (p2.Value != null)
                    {
                        switch (p2.Type)
                        {
                            // RequestBody parameters carry the content type as their name, as
                            // _GetRestRequest adds them; a later body replaces an earlier one.
                            case ParameterType.RequestBody:
                                ObjectInstance body = engine.Object.Construct();
                                body["contentType"] = p2.Name;
                                body["content"] = p2.Value;
                                result["body"] = body;
                                continue;

                            default:
                                string propName = string.Empty;

                                switch (p2.Type)
                                {
                                    case ParameterType.Cookie:          propName = "cookie"; break;
                                    case ParameterType.GetOrPost:       propName = "parameter"; break;
                                    case ParameterType.HttpHeader:      propName = "header"; break;
                                    case ParameterType.QueryString:     propName = "query"; break;

                                    default:
                                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, p2.Type));
                                }

                                ObjectInstance prop = result[propName] as ObjectInstance;

                                if (prop == null)
                                    result[propName] = prop = engine.Object.Construct();

                                // Values are stored as text; a repeated name keeps the last value.
                                prop[p2.Name] = Convert.ToString(p2.Value);
                                break;
                        }
                    }

                return result;
            }
        }

        /// <summary>
        /// Script object for one resource: its configuration is kept on it as a hidden property,
        /// configured properties are copied onto it, and getFields returns the field map built from
        /// static and external definitions, cached per cache key.
        /// </summary>
        public class JsResource : ObjectInstance
        {
            Hashtable m_fields = SqlServer.SSIS.Utils.CreateCaseInsensitiveHashtable();
            Connection m_connection;

            public JsResource(Connection connection) : base(connection.Engine)
            {
                this.PopulateFunctions();
                m_connection = connection;
            }

            [Jurassic.Library.JSFunctionAttribute(Name = "getFields")]
            public Jurassic.Library.ObjectInstance GetFields(object parameters)
            {
                Hashtable templateVars = new Hashtable
                {
                    { Consts.ResourceRef, this }, { Consts.ParameterRef, parameters }
                };

                // Without a CacheKey template every call shares the empty key, so fields are built
                // once per resource object. The key is evaluated outside the lock; only lookup and
                // build are serialised.
                string key = string.IsNullOrEmpty(Configuration.Fields.CacheKey) ? string.Empty : m_connection.EvaluateTemplate<string>(Configuration.Fields.CacheKey, templateVars);

                lock (this)
                {
                    ObjectInstance result = (ObjectInstance)m_fields[key];

                    if (result != null)
                        return result;

                    result = m_connection.Engine.Object.Construct();

                    _AddStaticFields(result);
                    _AddExternalFields(result, templateVars);

                    m_fields[key] = result;

                    return result;
                }
            }

            /// <summary>
            /// Setting the configuration also evaluates its Properties template with "resource" and
            /// copies every resulting property plus "name" onto this object; without a template
            /// only "name" is set.
            /// </summary>
            public Configuration.Resource Configuration
            {
                get { return (Configuration.Resource)base["configuration"]; }

                set
                {
                    SetNonEnumProperty(this, "configuration", value);

                    ObjectInstance props = m_connection.Engine.Object.Construct();

                    if (!string.IsNullOrEmpty(Configuration.Properties))
                    {
                        Hashtable templateVars = new Hashtable
                        {
                            { Consts.ResourceRef, this }
                        };

                        props = m_connection.EvaluateTemplate<ObjectInstance>(Configuration.Properties, templateVars);
                    }

                    props["name"] = Configuration.Name;

                    foreach (PropertyNameAndValue prop in props.Properties)
                        base[prop.Name] = prop.Value;
                }
            }

            public string KeyField
            {
                get { return Convert.ToString(base["keyField"]); }
                set { base["keyField"] = value; }
            }

            public Jurassic.Library.ObjectInstance External
            {
                get { return (ObjectInstance)base["external"]; }
                set { base["external"] = value; }
            }

            /// <summary>
            /// Creates a JsField for each configured field, keyed by lower-case id, then its
            /// components, then applies type and flags. The first key field found sets KeyField
            /// unless it is already set.
            /// </summary>
            void _AddStaticFields(ObjectInstance fields)
            {
                if (Configuration.Fields.Field == null)
                    return;

                foreach (Configuration.Field fld in Configuration.Fields.Field)
                {
                    JsField field = new JsField(base.Engine);

                    SqlServer.SSIS.Utils.Requires(!string.IsNullOrEmpty(fld.Name), "Config.Field.Name");

                    field.Name = fld.Name;
                    field.Id = string.IsNullOrEmpty(fld.Id) ? field.Name : fld.Id;
                    field.Configuration = fld;
                    fields[field.Id.ToLower()] = field;

                    // Components come before the field's own settings so the data type and length
                    // that _SetupComposite computes for the parent are what gets applied.
                    _AddComponentFields(field, fields);
                    _ApplyFieldConfiguration(fld, field);

                    if (field.IsKey && string.IsNullOrEmpty(this.KeyField))
                        this.KeyField = field.Name;
                }
            }

            /// <summary>
            /// Recursively creates fields for parent's components. Ids chain with ".", e.g.
            /// component "city" of "address" gets "address.city"; unnamed components use "{}".
            /// Components share the parent's External, inherit ReadOnly when unset, and their
            /// merged configuration replaces the original entry in the parent's Component array.
            /// </summary>
            void _AddComponentFields(JsField parent, ObjectInstance fields)
            {
                if (parent.Configuration.Component == null)
                    return;

                for (int count = parent.Configuration.Component.Length, t = 0; t < count; t++)
                {
                    Configuration.Field compField = parent.Configuration.Component[t];

                    JsField field = new JsField(base.Engine);
                    field.Name = string.IsNullOrEmpty(compField.Name) ? Consts.EmptyKey : compField.Name;
                    field.Id = string.Format("{0}{1}{2}", parent.Id, Consts.FieldSep, string.IsNullOrEmpty(compField.Id) ? field.Name : compField.Id);
                    field.Parent = parent;
                    field.External = parent.External;
                    field.Configuration = new Configuration.Field();

                    Connection.ApplyTemplateField(compField, field.Configuration);

                    if (!string.IsNullOrEmpty(compField.Template))
                        _ApplyTemplateField(compField.Template, field);

                    if (string.IsNullOrEmpty(field.Configuration.ReadOnly))
                        field.Configuration.ReadOnly = parent.Configuration.ReadOnly;

                    fields[field.Id.ToLower()] = field;

                    _AddComponentFields(field, fields);
                    _ApplyFieldConfiguration(field.Configuration, field);

                    if (field.IsKey && string.IsNullOrEmpty(this.KeyField))
                        this.KeyField = field.Name;

                    parent.Configuration.Component[t] = field.Configuration;
                }

                // Runs after all components are set up so their final types and lengths are
                // summed.
                _SetupComposite(parent.Configuration);
            }

            /// <summary>
            /// Copies data type and flags from configuration text onto the field. String lengths
            /// above 4000 switch to text types with length 0: DT_WSTR becomes DT_NTEXT and DT_STR
            /// becomes DT_TEXT. Empty settings leave the field's current values.
            /// </summary>
            void _ApplyFieldConfiguration(Configuration.Field config, JsField field)
            {
                if (!string.IsNullOrEmpty(config.DataType))
                    field.DataType = (DataType)Enum.Parse(typeof(DataType), config.DataType);

                if (!string.IsNullOrEmpty(config.Length))
                    if (field.DataType == DataType.DT_STR || field.DataType == DataType.DT_WSTR)
                    {
                        field.Length = Convert.ToInt32(config.Length);

                        if (field.Length > 4000)
                        {
                            field.Length = 0;

                            switch (field.DataType)
                            {
                                case DataType.DT_WSTR:
                                    field.DataType = DataType.DT_NTEXT;
                                    break;

                                case DataType.DT_STR:
                                    field.DataType = DataType.DT_TEXT;
                                    break;
                            }
                        }
                    }

                if (!string.IsNullOrEmpty(config.Precision))
                    field.Precision = Convert.ToInt32(config.Precision);

                if (!string.IsNullOrEmpty(config.Scale))
                    field.Scale = Convert.ToInt32(config.Scale);

                if (!string.IsNullOrEmpty(config.IsKey))
                    field.IsKey = Convert.ToBoolean(config.IsKey);

                if (!string.IsNullOrEmpty(config.ReadOnly))
                    field.ReadOnly = Convert.ToBoolean(config.ReadOnly);

                if (!string.IsNullOrEmpty(config.Default))
                    field.Default = config.Default;

                if (!string.IsNullOrEmpty(config.Composite))
                    field.Composite = Convert.ToBoolean(config.Composite);

                if (!string.IsNullOrEmpty(config.IsArray))
                    field.IsArray = Convert.ToBoolean(config.IsArray);
            }

            /// <summary>
            /// Sizes a composite parent once, marking it Composite so later calls return at once.
            /// The estimate adds each component's name length and its Length, or 35 when unset; an
            /// NTEXT component forces NTEXT; arrays multiply by 10. E.g. "id" with length 10 and
            /// "name" without: 2+10+4+35 = 51, so DT_WSTR 51, or 510 as an array; 4000 or more
            /// gives DT_NTEXT.
            /// </summary>
            static void _SetupComposite(Configuration.Field parent)
            {
                if (Convert.ToBoolean(parent.Composite))
                    return;

                parent.Composite = Convert.ToString(true);

                int actLen = 0;

                foreach (Configuration.Field component in parent.Component)
                {
                    if (component.DataType == Convert.ToString(DataType.DT_NTEXT))
                    {
                        actLen = 4001;
                        break;
                    }

                    // The sum stops early once it is past 4000.
                    if (actLen > 4000)
                        break;

                    if (!string.IsNullOrEmpty(component.Name))
                        actLen += component.Name.Length;

                    actLen += string.IsNullOrEmpty(component.Length) ? Consts.MinFieldLength : Convert.ToInt32(component.Length);
                }

                if (Convert.ToBoolean(parent.IsArray))
                    actLen *= 10;

                if (actLen < 4000)
                {
                    parent.DataType = Convert.ToString(DataType.DT_WSTR);
                    parent.Length = actLen.ToString();
                }
                else
                {
                    parent.DataType = Convert.ToString(DataType.DT_NTEXT);
                    parent.Length = null;
                }
            }

            /// <summary>
            /// Adds fields described by external metadata: each External entry gets its metadata
            /// from its request, optionally narrowed by the List template, or from the List
            /// template alone. Responses are cached by full URI within this call, so entries
            /// resolving to the same URI fetch once.
            /// </summary>
            void _AddExternalFields(ObjectInstance fields, Hashtable templateVars)
            {
                if (Configuration.Fields.External == null)
                    return;

                RestClient client = (RestClient)m_connection.GetService();

                Hashtable metadataCache = SqlServer.SSIS.Utils.CreateCaseInsensitiveHashtable();

                foreach (Configuration.ExternalField extField in Configuration.Fields.External)
                {
                    ObjectInstance metadata = null;

                    if (!string.IsNullOrEmpty(extField.Url))
                    {
                        IRestRequest request = m_connection.SetupRequest(extField, templateVars);
                        string uri = client.BuildUri(request).ToString();
                        metadata = (ObjectInstance)metadataCache[uri];

                        if (metadata == null)
                        {
                            metadata = m_connection.ExecuteRequest<ObjectInstance>(request);
                            metadataCache[uri] = metadata;
                        }

                        templateVars[Consts.ResponseRef] = metadata;

                        if (!string.IsNullOrEmpty(extField.List))
                            metadata = m_connection.EvaluateTemplate<ObjectInstance>(extField.List, templateVars);
                    }
                    else if (!string.IsNullOrEmpty(extField.List))
                        metadata = m_connection.EvaluateTemplate<ObjectInstance>(extField.List, templateVars);

                    if (metadata == null)
                        continue;

                    // Evaluates the field template's string properties for each metadata item,
                    // giving one description per item.
                    ArrayInstance metadataArr = _ExtractFieldsMetadata(extField.Field, (ArrayInstance)metadata);

                    for (int count = (int)metadataArr.Length, t = 0; t < count; t++)
                    {
                        ObjectInstance result = (ObjectInstance)((ObjectInstance)metadataArr)[t];

                        JsField field = _AddExternalField(extField.Field, result, fields);

                        // Index t links each created field to its raw metadata item, which is the
                        // List result when there is one.
                        if (field != null)
                            field.External = (ObjectInstance)((ObjectInstance)metadata)[t];
                    }
                }
            }

            /// <summary>
            /// Turns each metadata item into a field description: every non-empty string property
            /// of the template field becomes a template evaluated with the item as "external".
            /// </summary>
            ArrayInstance _ExtractFieldsMetadata(Configuration.Field config, ArrayInstance list)
            {
                ArrayInstance result = m_connection.Engine.Array.Construct(new object[0]);

                ObjectInstance props = m_connection.Engine.Object.Construct();

                System.Reflection.PropertyInfo[] properties = config.GetType().GetProperties();

                foreach (System.Reflection.PropertyInfo prop in properties)
                    if (prop.PropertyType == typeof(string))
                    {
                        string propVal = (string)prop.GetValue(config, null);

                        if (!string.IsNullOrEmpty(propVal))
                            props[prop.Name] = propVal;
                    }

                for (int count = (int)list.Length, t = 0; t < count; t++)
                    result.Push(m_connection.Engine.Object.Construct());

                m_connection.GetDataWithTemplate(result, list, Consts.ExternalRef, props, null);

                return result;
            }

            /// <summary>
            /// Creates one field from an evaluated description, unless it has no Name or its id,
            /// which defaults to the name, is already taken. Every description property naming a
            /// Field property is copied as text; a Template is applied next, then the external
            /// field template fills what is still unset.
            /// </summary>
            JsField _AddExternalField(Configuration.Field templateConfig, ObjectInstance metadata, ObjectInstance fields)
            {
                string name = Convert.ToString(metadata["Name"]);

                if (string.IsNullOrEmpty(name))
                    return null;

                string id = Convert.ToString(metadata["Id"]);

                if (string.IsNullOrEmpty(id))
                    id = name;

                if (fields.HasProperty(id.ToLower()))
                    return null;

                JsField field = new JsField(base.Engine);
                field.Id = id;
                field.Name = name;
                field.Configuration = new Configuration.Field();

                System.Type configType = field.Configuration.GetType();

                foreach (PropertyNameAndValue prop in metadata.Properties)
                {
                    System.Reflection.PropertyInfo p = configType.GetProperty(prop.Name);

                    if (p != null)
                        p.SetValue(field.Configuration, Convert.ToString(prop.Value), null);
                }

                if (!string.IsNullOrEmpty(field.Configuration.Template))
                    _ApplyTemplateField(field.Configuration.Template, field);

                Connection.ApplyTemplateField(templateConfig, field.Configuration);

                fields[field.Id.ToLower()] = field;

                _AddComponentFields(field, fields);
                _ApplyFieldConfiguration(field.Configuration, field);

                // Without an explicit IsKey the field is a key exactly when its name equals the
                // current KeyField, ignoring case.
                if (string.IsNullOrEmpty(templateConfig.IsKey))
                    field.IsKey = field.Name.Equals(this.KeyField, StringComparison.OrdinalIgnoreCase);

                if (field.IsKey && string.IsNullOrEmpty(this.KeyField))
                    this.KeyField = field.Name;

                return field;
            }

            /// <summary>
            /// Merges a named field template into the field's configuration; an unknown name
            /// throws.
            /// </summary>
            void _ApplyTemplateField(string template, JsField field)
            {
                Configuration.Field templateField = m_connection.GetTemplateField(template);

                if (templateField == null)
                    throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, template));

                Connection.ApplyTemplateField(templateField, field.Configuration);
            }
        }

        /// <summary>
        /// Script field object; each value lives in a non-enumerable property with a capitalised
        /// name, read back by the CLR properties.
        /// </summary>
        public class JsField : ObjectInstance, IField, ICloneable
        {
            public JsField(ScriptEngine engine) : base(engine)
            {
                this.PopulateFunctions();

                // New fields default to DT_WSTR.
                this.DataType = DataType.DT_WSTR;
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "id")]
            public string Id
            {
                get { return Convert.ToString(base["Id"]); }
                set { Connection.SetNonEnumProperty(this, "Id", value); }
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "name")]
            public string Name
            {
                get { return Convert.ToString(base["Name"]); }
                set { Connection.SetNonEnumProperty(this, "Name", value); }
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "isKey")]
            public bool IsKey
            {
                get { return Convert.ToBoolean(base["IsKey"]); }
                set { Connection.SetNonEnumProperty(this, "IsKey", value); }
            }

            /// <summary>
            /// fieldType exposes DataType as its integer value.
            /// </summary>
            [Jurassic.Library.JSPropertyAttribute(Name = "fieldType")]
            public int FieldType
            {
                get { return (int)this.DataType; }
                set { this.DataType = (DataType)value; }
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "length")]
            public int Length
            {
                get { return Convert.ToInt32(base["Length"]); }
                set { Connection.SetNonEnumProperty(this, "Length", value); }
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "precision")]
            public int Precision
            {
                get { return Convert.ToInt32(base["Precision"]); }
                set { Connection.SetNonEnumProperty(this, "Precision", value); }
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "scale")]
            public int Scale
            {
                get { return Convert.ToInt32(base["Scale"]); }
                set { Connection.SetNonEnumProperty(this, "Scale", value); }
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "readOnly")]
            public bool ReadOnly
            {
                get { return Convert.ToBoolean(base["ReadOnly"]); }
                set { Connection.SetNonEnumProperty(this, "ReadOnly", value); }
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "default")]
            public string Default
            {
                get { return Convert.ToString(base["Default"]); }
                set { Connection.SetNonEnumProperty(this, "Default", value); }
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "composite")]
            public bool Composite
            {
                get { return Convert.ToBoolean(base["Composite"]); }
                set { Connection.SetNonEnumProperty(this, "Composite", value); }
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "isArray")]
            public bool IsArray
            {
                get { return Convert.ToBoolean(base["IsArray"]); }
                set { Connection.SetNonEnumProperty(this, "IsArray", value); }
            }

            #region IField Members

            /// <summary>
            /// Copies identity, type, sizes and flags; Configuration, External and Parent refer to
            /// the same objects as this field.
            /// </summary>
            public object Clone()
            {
                return new JsField(base.Engine)
                {
                    Id = this.Id,
                    Name = this.Name,
                    IsKey = this.IsKey, 
                    FieldType = this.FieldType,
                    Length = this.Length,
                    Precision = this.Precision, 
                    Scale = this.Scale, 
                    ReadOnly = this.ReadOnly,
                    Configuration = this.Configuration,
                    External = this.External, 
                    Parent = this.Parent
                };
            }

            internal DataType DataType
            {
                get { return (DataType)Convert.ToInt32(base["DataType"]); }
                set { Connection.SetNonEnumProperty(this, "DataType", value); }
            }

            internal Configuration.Field Configuration
            {
                get { return (Configuration.Field)base["Configuration"]; }
                set { Connection.SetNonEnumProperty(this, "Configuration", value); }
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "external")]
            public object External
            {
                get { return base["External"]; }
                set { Connection.SetNonEnumProperty(this, "External", value); }
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "parent")]
            public object Parent
            {
                get { return base["Parent"]; }
                set { Connection.SetNonEnumProperty(this, "Parent", value); }
            }

            #endregion
        }

        /// <summary>
        /// Script wrapper around one ResourceManager: getData, create, update, delete and upsert
        /// run under a lock on that manager, with parameters set just before each call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public class JsResourceManager : ObjectInstance
        {
            delegate IStatus[] Action(object[] list);
            
            ResourceManager m_resourceMan;

            public JsResourceManager(ScriptEngine engine, ResourceManager resourceMan) : base(engine)
            {
                this.PopulateFunctions();

                m_resourceMan = resourceMan;
            }

            /// <summary>
            /// getData(query) reads rows. Without query.iterator it pages through all data and
            /// returns everything; with one it returns a single page starting there. Either way the
            /// final iterator is written back into the query, so calling again with the same query
            /// continues.
            /// </summary>
            [Jurassic.Library.JSFunctionAttribute(Name = "getData")]
            public ArrayInstance GetData(ObjectInstance query)
            {
                try
                {
                    object[] data = null;

                    lock (m_resourceMan)
                    {
                        m_resourceMan.SetParameters(_GetStringArray(query["parameters"]));

                        string[] fieldsArray = _GetStringArray(query["fields"]);
            
                        // When no fields are named, all fields of the resource are read by id.
                        if (fieldsArray == null)
                            fieldsArray = Array.ConvertAll(m_resourceMan.GetFields(), field => field.Id);
                         
                        // batchSize defaults to 2000.
                        int batchSize = IsUndefinedValue(query["batchSize"]) ? 2000 : Convert.ToInt32(query["batchSize"]);

                        if (IsUndefinedValue(query["iterator"]))
                        {
                            ArrayList list = new ArrayList();

                            object[] result = null;
                            string iterator = string.Empty;  // like a cursor, must be initially empty.

                            // Pages are requested until a page is null or shorter than batchSize;
                            // e.g. pages of 2000, 2000 and 150 take three calls and give 4150
                            // rows. A batchSize of 1 or less keeps going until a null page.
                            do
                            {
                                result = m_resourceMan.GetData(fieldsArray, batchSize, ref iterator);

                                if (result != null)
                                    list.AddRange(result);
                            }
                            while (result != null && (batchSize <= 1 || result.Length >= batchSize));

                            query[Consts.IteratorRef] = iterator;

                            data = list.ToArray();
                        }
                        else
                        {
                            string iter = Convert.ToString(query["iterator"]);
                            data = m_resourceMan.GetData(fieldsArray, batchSize, ref iter);
                            query[Consts.IteratorRef] = iter;
                        }
                    }

                    ArrayInstance result2 = Engine.Array.Construct();

                    if (data != null)
                        result2 = Engine.Array.Construct(data);

                    return result2;
                }
                catch (JavaScriptException) { throw; }
                catch (Exception e) { throw WrapException(Engine, e); }
            }

            /// <summary>
            /// Sends rows through the resource manager's Create in batches of the action's
            /// BatchLimit and returns one status object per returned status.
            /// </summary>
            [Jurassic.Library.JSFunctionAttribute(Name = "create")]
            public ArrayInstance Create(ArrayInstance list, object parameters)
            {
                ArrayInstance result;

                lock (m_resourceMan)
                {
                    var actionConfig = m_resourceMan.Resource.Configuration.Create;

                    m_resourceMan.SetParameters(_GetStringArray(parameters));

                    result = _ExecuteAction(new Action(m_resourceMan.Create), actionConfig, list);
                }

                return result;
            }

            /// <summary>
            /// Same pattern as create, using the Update action and its BatchLimit.
            /// </summary>
            [Jurassic.Library.JSFunctionAttribute(Name = "update")]
            public ArrayInstance Update(ArrayInstance list, object parameters)
            {
                ArrayInstance result;

                lock (m_resourceMan)
                {
                    var actionConfig = m_resourceMan.Resource.Configuration.Update;

                    m_resourceMan.SetParameters(_GetStringArray(parameters));

                    result = _ExecuteAction(new Action(m_resourceMan.Update), actionConfig, list);
                }

                return result;
            }

            /// <summary>
            /// Same pattern as create, using the Delete action and its BatchLimit.
            /// </summary>
            [Jurassic.Library.JSFunctionAttribute(Name = "delete")]
            public ArrayInstance Delete(ArrayInstance list, object parameters)
            {
                ArrayInstance result;

                lock (m_resourceMan)
                {
                    var actionConfig = m_resourceMan.Resource.Configuration.Delete;

                    m_resourceMan.SetParameters(_GetStringArray(parameters));

                    result = _ExecuteAction(new Action(m_resourceMan.Delete), actionConfig, list);
                }

                return result;
            }

            /// <summary>
            /// Same pattern as create, using the Upsert action and its BatchLimit.
            /// </summary>
            [Jurassic.Library.JSFunctionAttribute(Name = "upsert")]
            public ArrayInstance Upsert(ArrayInstance list, ArrayInstance parameters)
            {
                ArrayInstance result;

                lock (m_resourceMan)
                {
                    var actionConfig = m_resourceMan.Resource.Configuration.Upsert;

                    m_resourceMan.SetParameters(_GetStringArray(parameters));

                    result = _ExecuteAction(new Action(m_resourceMan.Upsert), actionConfig, list);
                }

                return result;
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "resource")]
            public ObjectInstance Resource { get { return m_resourceMan.Resource; } }

            /// <summary>
            /// Anything other than a script array, undefined included, gives null; elements become
            /// strings.
            /// </summary>
            string[] _GetStringArray(object input)
            {
                if (IsUndefinedValue(input) || input is ArrayInstance == false)
                    return null;

                ArrayList list = new ArrayList();

                foreach (object value in ((ArrayInstance)input).ElementValues)
                    list.Add(Convert.ToString(value));

                return (string[])list.ToArray(typeof(string));
            }

            /// <summary>
            /// Runs an action on the rows: a BatchLimit of 1 or less sends all rows in one call,
            /// otherwise consecutive chunks of at most BatchLimit, e.g. 250 rows with a limit of
            /// 100 go as 100, 100 and 50. Statuses are collected in order; CLR errors become script
            /// errors.
            /// </summary>
            ArrayInstance _ExecuteAction(Action action, Configuration.Action config, ArrayInstance arr)
            {
                try
                {
                    ArrayInstance result = Engine.Array.Construct();

                    ArrayList list = new ArrayList(new List<object>(arr.ElementValues));

                    if (config.BatchLimit <= 1)
                    {
                        IStatus[] actionResult = action(list.ToArray());

                        _AddActionResult(result, actionResult);

                        return result;
                    }

                    int count = list.Count;
                    int index = 0;

                    while (index < count)
                    {
                        int batchLen = Math.Min(config.BatchLimit, count - index);

                        IStatus[] actionResult = action(list.GetRange(index, batchLen).ToArray());

                        _AddActionResult(result, actionResult);

                        index += batchLen;
                    }

                    return result;
                }
                catch (JavaScriptException) { throw; }
                catch (Exception e) { throw WrapException(Engine, e); }
            }

            /// <summary>
            /// Each status becomes an object with result, id, code and message.
            /// </summary>
            void _AddActionResult(ArrayInstance result, IStatus[] actionResult)
            {
                foreach (IStatus status in actionResult)
                {
                    ObjectInstance tmpStatus = Engine.Object.Construct();
                    tmpStatus["result"] = status.Result;
                    tmpStatus["id"] = status.ID;
                    tmpStatus["code"] = status.Code;
                    tmpStatus["message"] = status.Message;

                    result.Push(tmpStatus);
                }
            }
        }

        /// <summary>
        /// Script wrapper over a CLR stream; reads and writes go through JsArrayBuffer byte arrays,
        /// and CLR errors become script errors.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public class JsStream : ObjectInstance
        {
            Stream m_stream;

            public JsStream(ScriptEngine engine, Stream stream) : base(engine)
            {
                this.PopulateFunctions();

                m_stream = stream;
            }

            [Jurassic.Library.JSFunctionAttribute(Name = "close")]
            public void Close()
            {
                try
                {
                    m_stream.Close();
                }
                catch (JavaScriptException) { throw; }
                catch (Exception e) { throw WrapException(Engine, e); }
            }

            [Jurassic.Library.JSFunctionAttribute(Name = "flush")]
            public void Flush()
            {
                try
                {
                    m_stream.Flush();
                }
                catch (JavaScriptException) { throw; }
                catch (Exception e) { throw WrapException(Engine, e); }
            }

            /// <summary>
            /// Reads at most count bytes into the buffer at offset and returns how many were read,
            /// 0 at the end of the stream.
            /// </summary>
            [Jurassic.Library.JSFunctionAttribute(Name = "read")]
            public int Read(JsArrayBuffer buffer, int offset, int count)
            {
                try
                {
                    return m_stream.Read(buffer.Wrapped, offset, count);
                }
                catch (JavaScriptException) { throw; }
                catch (Exception e) { throw WrapException(Engine, e); }
            }

            [Jurassic.Library.JSFunctionAttribute(Name = "readByte")]
            public int ReadByte()
            {
                return m_stream.ReadByte();
            }

            [Jurassic.Library.JSFunctionAttribute(Name = "seek")]
            public void Seek(double offset, int seekOrigin)
            {
                try
                {
                    m_stream.Seek(Convert.ToInt64(offset), (SeekOrigin)seekOrigin);
                }
                catch (JavaScriptException) { throw; }
                catch (Exception e) { throw WrapException(Engine, e); }
            }

            [Jurassic.Library.JSFunctionAttribute(Name = "write")]
            public void Write(JsArrayBuffer buffer, int offset, int count)
            {
                try
                {
                    m_stream.Write(buffer.Wrapped, offset, count);
                }
                catch (JavaScriptException) { throw; }
                catch (Exception e) { throw WrapException(Engine, e); }
            }

            [Jurassic.Library.JSFunctionAttribute(Name = "writeByte")]
            public void WriteByte(int value)
            {
                m_stream.WriteByte(Convert.ToByte(value));
            }

            /// <summary>
            /// Copies the stream through CopyStream into a new byte array and returns it.
            /// </summary>
            [Jurassic.Library.JSFunctionAttribute(Name = "readAll")]
            public object readAll()
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    SqlServer.SSIS.Utils.CopyStream(m_stream, ms);
                    return ms.ToArray();
                }
            }

            public Stream Wrapped { get { return m_stream; } }

            [Jurassic.Library.JSPropertyAttribute(Name = "length")]
            public double Length { get { return m_stream.Length; } }

            [Jurassic.Library.JSPropertyAttribute(Name = "position")]
            public double Position { get { return m_stream.Position; } }
        }

        /// <summary>
        /// Script ArrayBuffer backed by a CLR byte array; new ArrayBuffer(n) gives n zero bytes.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public class JsArrayBuffer : ObjectInstance
        {
            /// <summary>
            /// Constructor function registered as the global ArrayBuffer; its prototype instance
            /// holds no buffer.
            /// </summary>
            public class Constructor : ClrFunction
            {
                public Constructor(ScriptEngine engine) : base(engine.Function.InstancePrototype, "ArrayBuffer", new JsArrayBuffer(engine))
                {
                }

                [Jurassic.Library.JSConstructorFunction]
                public JsArrayBuffer Construct(int length)
                {
                    return new JsArrayBuffer(Engine, length);
                }
            }

            byte[] m_buffer;

            public JsArrayBuffer(ScriptEngine engine) : base(engine)
            {
                this.PopulateFunctions();
            }

            public JsArrayBuffer(ScriptEngine engine, int length) : this(engine)
            {
                m_buffer = new byte[length];
            }

            public JsArrayBuffer(ScriptEngine engine, byte[] buffer) : this(engine)
            {
                m_buffer = buffer;
            }

            /// <summary>
            /// Copies bytes from begin up to end, exclusive, into a new buffer; end defaults to the
            /// length. E.g. slice(2, 5) of 10 bytes gives 3 bytes. end above the length or begin
            /// above end throws.
            /// </summary>
            [Jurassic.Library.JSFunctionAttribute(Name = "slice")]
            public JsArrayBuffer Slice(int begin, object endParameter)
            {
                int end = IsUndefinedValue(endParameter) ? this.ByteLength : Convert.ToInt32(endParameter);
  
                if (end > ByteLength)
                    throw new ArgumentOutOfRangeException("end");

                if (begin > end)
                    throw new ArgumentOutOfRangeException("begin");

                byte[] b = new byte[end - begin];

                Array.Copy(m_buffer, begin, b, 0, b.Length);

                return new JsArrayBuffer(Engine, b);
            }

            [Jurassic.Library.JSPropertyAttribute(Name = "byteLength")]
            public int ByteLength { get { return m_buffer.Length; } }

            internal byte[] Wrapped { get { return m_buffer; } }
        }

        /// <summary>
        /// Script object whose properties are resource managers: reading any property not set on it
        /// creates a JsResourceManager for the resource of that name.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public class JsResourceManagerList : ObjectInstance
        {
            Connection m_connection;

            public JsResourceManagerList(Connection connection) : base(connection.Engine)
            {
                this.PopulateFunctions();
                m_connection = connection;
            }

            /// <summary>
            /// Nothing is cached, so each read of such a property creates a new manager.
            /// </summary>
            protected override object GetMissingPropertyValue(string propertyName)
            {
                try
                {
                    return new JsResourceManager(m_connection.Engine, (ResourceManager)m_connection.GetResourceManager(propertyName));
                }
                catch (JavaScriptException) { throw; }
                catch (Exception e) { throw WrapException(Engine, e); }
            }
        }

        /// <summary>
        /// Script object that throws on reads of unknown properties instead of giving undefined;
        /// get(name, default) is the non-throwing lookup.
        /// </summary>
        public class JsObjectMissingPropertyFail : ObjectInstance
        {
            public JsObjectMissingPropertyFail(ScriptEngine engine) : base(engine)
            {
                this.PopulateFunctions();
            }

            [Jurassic.Library.JSFunctionAttribute(Name = "get")]
            public object Get(string propertyName, object defValue)
            {
                if (!ObjectInstance.HasOwnProperty(Engine, this, propertyName))
                    return defValue;

                return base[propertyName];
            }

            protected override object GetMissingPropertyValue(string propertyName)
            {
                // Empty names, toJSON and length still give undefined, so JSON.stringify and
                // length probes work on this object without those properties being set.
                if (string.IsNullOrEmpty(propertyName) || propertyName == "toJSON" || propertyName == "length")
                    return Undefined.Value;

                throw new JavaScriptException(Engine, "Error", string.Format(Res.Connections.PropertyNotFound_1P, propertyName));
            }
        }
        #endregion
    }
}
