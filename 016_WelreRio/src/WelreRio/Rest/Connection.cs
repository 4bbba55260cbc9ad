/*
 * Core of the REST connection. It holds the connection-string settings and lazily loads,
 * schema-checks and template-resolves the XML configuration, then caches it with the script engine
 * and the resource list. Connect builds the RestSharp client and attaches per-request
 * authentication, which obtains, loads, refreshes and stores tokens. ExecuteRequest runs each call
 * and converts the response by content type into a script value carrying hidden headers and raw
 * bytes, then applies configured error handling. Templates are JavaScript expressions evaluated
 * with named Hashtable arguments. The file-manager members implement IFtpClient through per-root
 * expressions, with a per-directory listing cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Ciloci.Flee;
using WelreRio.Rest.Configuration;
using WelreRio.SqlServer.SSIS;
using Jurassic;
using Jurassic.Library;
using RestSharp;
using RestSharp.Deserializers;
using RestRequest = WelreRio.Rest.Configuration.RestRequest;

namespace WelreRio.Rest
{
	internal sealed partial class Connection : BaseConnection, IConnection, IFtpClient
	{
		/// <summary>
		/// Loaded from the embedded key on the first signature check and reused by every instance
		/// afterwards.
		/// </summary>
		private static RSACryptoServiceProvider s_publicKey;

		private int m_requestsPerMinute;
		private int m_retry;
		private bool m_ignoreCertificateErrors;
		private int m_proxyPort;
		private bool m_proxyBypassLocal;
		private CertificateStorageType m_certificateStorageType;
		/// <summary>
		/// The parsed configuration. GetConfiguration fills it from file or inline XML,
		/// InitConfigurationFromXml fills it directly, and ResetConfiguration clears it.
		/// </summary>
		private ConnectionManager m_connectionManager;
		private FileSystemWatcher m_fileSystemWatcher;
		/// <summary>
		/// Case-insensitive map from resource name to JsResource, built on first use by
		/// EnsureResourceList and discarded whenever the configuration changes.
		/// </summary>
		private Hashtable m_resources;
		/// <summary>
		/// A non-null client is what IsConnected reports. ExecuteRequest uses a throwaway client
		/// when this is null.
		/// </summary>
		private RestClient m_restClient;
		/// <summary>
		/// The current token object. Scripts see it as token, OnAuthenticateRequest fills and
		/// refreshes it, and Dispose clears it.
		/// </summary>
		private ObjectInstance m_authenticatorToken;
		private ScriptEngine m_jsEngine;

		/// <summary>
		/// The getter of ConnectionString stores the full text here, including the secret entries
		/// it does not return.
		/// </summary>
		internal string m_connectionString = string.Empty;
		private string m_tag = string.Empty;
		private string m_configurationFile = string.Empty;
		private string m_embeddedConfiguration = string.Empty;
		private string m_serverHost = string.Empty;
		private string m_authentication = string.Empty;
		private string m_userConfiguration = string.Empty;
		private string m_tokenStoreType = string.Empty;
		private string m_tokenStore = string.Empty;
		private string m_tokenId = string.Empty;
		private string m_tokenPassword = string.Empty;
		private string m_userAgent = ProductTitle;
		private int m_serverTimeout = Consts.DefaultServerTimeout;
		private string m_logFile = string.Empty;
		private int m_retryPause = Consts.DefaultRetryPause;
		private string m_retryError = string.Empty;
		private string m_proxyHost = string.Empty;
		private string m_proxyUser = string.Empty;
		private string m_proxyPassword = string.Empty;
		private string m_proxyBypassList = string.Empty;
		private string m_certificateStorage = string.Empty;
		private string m_certificatePassword = string.Empty;
		/// <summary>
		/// Cache for GetExtendedResource, keyed by the hash code of the metadata text.
		/// </summary>
		private Hashtable m_searchResultItems = new Hashtable();
		/// <summary>
		/// Authentication parameters kept when the authentication is marked Cached. They are
		/// re-added to later requests without evaluating templates again, until a successful
		/// refresh or Dispose clears them.
		/// </summary>
		private readonly List<Parameter> m_persistedHeaders = new List<Parameter>();
		/// <summary>
		/// Directory listing cache keyed by GetCacheKey. Every access locks on this table.
		/// </summary>
		private readonly Hashtable m_fileList = Utils.CreateCaseInsensitiveHashtable();

		public Connection(bool withEvents = true)
		{
			if (withEvents)
			{
				// FileSystemWatcher requires the configuration folder to exist, so constructing
				// with events fails when it is missing. Change and rename events make the
				// connection reload its configuration file.
				m_fileSystemWatcher = new FileSystemWatcher(GetConfigurationsFolder());
				m_fileSystemWatcher.Changed += delegate(object s, FileSystemEventArgs e) { OnChanged(s, e); };
				m_fileSystemWatcher.Renamed += OnRenamed;
				m_fileSystemWatcher.EnableRaisingEvents = true;
			}

			// The identity hash tags this instance's lines in a shared log file.
			m_tag = RuntimeHelpers.GetHashCode(this).ToString();
		}

		public T ExecuteRequest<T>(IRestRequest restRequest)
		{
			return ExecuteRequest<T>(restRequest, false);
		}

		/// <summary>
		/// A resource is required. Parameters are logged with secrets masked. Without a connected
		/// client, a new client is built for this single call and not kept, so that call carries no
		/// authenticator.
		/// </summary>
		public T ExecuteRequest<T>(IRestRequest restRequest, bool rawResult)
		{
			Utils.Requires(!string.IsNullOrEmpty(restRequest.Resource), "Missing resource");

			if (IsLogEvent())
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendLine($"Request: {restRequest.Method} {restRequest.Resource}");
				foreach (var p in restRequest.Parameters)
				{
					sb.AppendLine($"{p.Name}: {MaskSecret(p.Name, p.Value)}");
				}

				LogEvent("Request headers and parameters", sb.ToString());
			}

			// Setup stream result
			Stream streamResult = null;
			// In raw mode the stream callback keeps the response stream, and the method returns a
			// JsStream around it before any parsing or error handling.
			if (rawResult)
			{
				restRequest.ResponseStream = delegate(Stream stream) {
					streamResult = stream;
					return true;
				};
			}

			if (m_restClient == null)
			{
				LogEvent("Create REST client");
			}

			OnRequestExecuting?.Invoke();

			// Execute REST call and retrieve result
			IRestResponse restResponse = (m_restClient ?? GetRestClient()).Execute(restRequest);

			object result = null;
			// The headers are copied first, so any result that is a script object can carry them.
			var headers = Engine.Object.Construct();
			foreach (var h in restResponse.Headers)
			{
				headers[h.Name] = h.Value;
			}

			// Raw stream result, no need to deserialize
			if (streamResult != null)
			{
				return (T) (object) new JsStream(Engine, streamResult);
			}

			// No response
			if (restResponse.RawBytes == null || restResponse.RawBytes.Length == 0)
			{
				result = Engine.Object.Construct();
				SetNonEnumProperty((ObjectInstance) result, Consts.HeadersResult, headers);
				return (T) result;
			}

			// A leading or trailing U+FEFF byte order mark is trimmed before parsing. If JSON
			// parsing fails, the wrapped raw bytes are returned with no headers and no error
			// handling.
			var deserializeChar = new[] {(char) 0xFEFF};
			if (restResponse.ContentType.Contains("application/json"))
			{
				try
				{
					result = JSONObject.Parse(Engine, restResponse.Content.Trim(deserializeChar), null);
				}
				catch
				{
					return (T) (object) TypeUtilities.WrapClrValues(Engine, restResponse.RawBytes, false);
				}
			}
			else if (restResponse.ContentType.Contains("application/xml") || restResponse.ContentType.Contains("text/xml") ||
			         restResponse.Content.Length > 4 && restResponse.Content.Substring(0, 5) == "<?xml")
			{
				if (IsLogEvent())
				{
					LogEvent("XML response", restResponse.Content);
				}

				// XML is recognised by content type or by a body that starts with <?xml; the
				// length test keeps Substring in range. Parsing is done by the script global
				// $parseXML.
				result = (ObjectInstance) Engine.CallGlobalFunction("$parseXML", restResponse.Content.Trim(deserializeChar), false);
			}
			else
			{
				if (IsLogEvent())
				{
					LogEvent(
						$"Unknown ContentType \"{restResponse.ContentType}\" . Assuming binary. Check summary in log for implementation details.",
						$"Returned binary data of length {restResponse.RawBytes.Length}");
				}

				// For other content types, JSON is tried first, then strict UTF-8 text, and
				// finally the wrapped raw bytes. The strict decoder throws on invalid bytes, so
				// binary content falls through to the wrapped form.
				if (!string.IsNullOrEmpty(restResponse.Content))
				{
					// The content type may not be resolved correctly, try JSON first
					try
					{
						result = JSONObject.Parse(Engine, restResponse.Content.Trim(deserializeChar), null);
					}
					catch
					{
					}
				}

				if (result == null &&
				    restResponse.ContentType.Contains("application/json") ||
				    restResponse.ContentType.Contains("application/octet-stream"))
				{
					try
					{
						var str = new UTF8Encoding(false, true).GetString(restResponse.RawBytes);
						result = Engine.String.Construct(str.Trim(deserializeChar));
					}
					catch
					{
					}
				}

				if (result == null)
				{
					try
					{
						result = (T) (object) TypeUtilities.WrapClrValues(Engine, restResponse.RawBytes, false);
					}
					catch
					{
						throw new Exception(restResponse.Content);
					}
				}
			}

			// Only object results receive the hidden headers and raw bytes. Strings and other
			// primitive results do not.
			if (result is ObjectInstance instance)
			{
				SetNonEnumProperty(instance, Consts.HeadersResult, headers);
				SetNonEnumProperty(instance, Consts.RawResult, TypeUtilities.WrapClrValues(Engine, restResponse.RawBytes, false));
			}

			if (IsLogEvent())
			{
				// In case response is native
				string sval = GetValueAsString(result, 2);
				if (string.IsNullOrEmpty(sval))
				{
					sval = "Native result";
				}

				LogEvent("Response", sval);
			}

			// Service-level error handling runs on every parsed result and may throw, so a
			// successful HTTP status can still become an exception.
			var connectionConfiguration = GetConfiguration();
			if (connectionConfiguration?.Service.ErrorHandling != null)
			{
				ErrorHandle(connectionConfiguration.Service.ErrorHandling, result);
			}

			return (T) result;
		}

		/// <summary>
		/// When Status is set and evaluates to true, the List check is skipped. Otherwise List is
		/// evaluated, and any non-null result becomes an exception whose text comes from
		/// GetErrorMessage. A null List expression always gives null, so nothing is thrown in that
		/// case.
		/// </summary>
		public void ErrorHandle(ErrorHandling errorHandle, object data)
		{
			var hData = new Hashtable
			{
				{Variables.Item, data}
			};

			// Status
			var hasErrors = false;
			if (!string.IsNullOrEmpty(errorHandle.Status))
			{
				hasErrors = EvaluateTemplate<bool>(errorHandle.Status, hData);
			}

			// List
			if (!hasErrors)
			{
				var result = EvaluateTemplate(errorHandle.List, hData);
				if (result != null)
				{
					throw new Exception(GetErrorMessage(this, errorHandle, (ObjectInstance) result, hData));
				}
			}
		}

		public RestClient GetRestClient()
		{
			var restClient = new RestClientEx();

			restClient.RequestsPerMinute = RequestsPerMinute;
			restClient.Retry = Retry;
			restClient.RetryPause = RetryPause;
			restClient.RetryError = RetryError;
			restClient.KeepAlive = true;
			restClient.OnErrorResponse += OnErrorResponse;

			// The built-in handlers are cleared, and only the JSON deserializer is registered for
			// application/json.
			restClient.ClearHandlers();
			restClient.AddHandler("application/json", new JsonDeserializer());

			// A proxy is created only when ProxyHost is set. Without a user it uses the default
			// credentials. The bypass list is split on commas with empty entries dropped.
			WebProxy proxy = null;
			if (!string.IsNullOrEmpty(ProxyHost))
			{
				proxy = new WebProxy(ProxyHost, ProxyPort);
				if (string.IsNullOrEmpty(ProxyUser))
				{
					proxy.UseDefaultCredentials = true;
				}
				else
				{
					proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
				}

				if (!string.IsNullOrEmpty(ProxyBypassList))
				{
					proxy.BypassList = ProxyBypassList.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
				}

				proxy.BypassProxyOnLocal = ProxyBypassLocal;
			}

			restClient.Proxy = proxy;
			restClient.CookieContainer = new CookieContainer();
			restClient.UserAgent = UserAgent;
			restClient.Timeout = ServerTimeout * 1000;
			restClient.KeepAlive = false;

			restClient.ClientCertificates = new X509CertificateCollection();

			var baseUrl = ServerHost;
			if (!baseUrl.StartsWith("http"))
			{
				baseUrl = "https://" + baseUrl;
			}

			restClient.BaseUrl = baseUrl;

			// File storage loads a certificate file using the password. Store storage expects a
			// store name and a thumbprint separated by a comma, with the first part parsed as
			// StoreName. Exactly one certificate must match the thumbprint; zero or several
			// matches throw.
			if (!string.IsNullOrWhiteSpace(ClientCertificateStorage))
			{
				switch (ClientCertificateStorageType)
				{
					case CertificateStorageType.File:
						var cert = new X509Certificate2(ClientCertificateStorage, ClientCertificatePassword);
						restClient.ClientCertificates.Add(cert);
						break;
					case CertificateStorageType.CurrentUser:
					case CertificateStorageType.LocalMachine:
						var location = ClientCertificateStorageType == CertificateStorageType.CurrentUser
							? StoreLocation.CurrentUser
							: StoreLocation.LocalMachine;
						var split = ClientCertificateStorage.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
						if (split.Length == 2)
						{
							StoreName name;
							if (Enum.TryParse(split[0].Trim(), out name))
							{
								X509Store store = new X509Store(name, location);
								store.Open(OpenFlags.ReadOnly);
								X509Certificate2Collection fcollection = store.Certificates.Find(
									X509FindType.FindByThumbprint,
									split[1].Trim(),
									false);
								store.Close();

								if (fcollection.Count == 1)
								{
									restClient.ClientCertificates.Add(fcollection[0]);
								}
								else if (fcollection.Count > 1)
								{
									throw new Exception(Res.Connections.MoreThanOneCertificateFound);
								}
								else
								{
									throw new Exception(Res.Connections.NoCertificateFound);
								}
							}
							else
							{
								throw new Exception(string.Format(Res.Connections.UnknownCertificateStoreName_1P, split[0].Trim()));
							}
						}
						else
						{
							throw new Exception(Res.Connections.InvalidFormatStoreNameThumbprint);
						}

						break;
				}
			}

			LogEvent("REST Client",
				$"URL: {restClient.BaseUrl}, KeepAlive: {RetainSameConnection}" +
				(restClient.Retry > 0 ? $", Retry count: {restClient.Retry}, Retry pause: {restClient.RetryPause}, error codes retry: *" : string.Empty));

			return restClient;
		}

		private void OnErrorResponse(object sender, IRestResponse response)
		{
			LogErrorResponse(response);
		}

		/// <summary>
		/// The log text is the response body followed by the request parameters, each passed
		/// through MaskSecret.
		/// </summary>
		private void LogErrorResponse(IRestResponse response)
		{
			var logString = string.IsNullOrEmpty(response.Content) ? string.Empty : response.Content;

			if (response != null)
			{
				if (response.Request?.Parameters?.Count > 0)
				{
					logString += "\n\nParameters:\n";
					foreach (var item in response.Request.Parameters)
					{
						logString +=
							item.Name + " : " + GetValueAsString(MaskSecret(item.Name, item.Value)) + "\n";
					}
				}
			}

			LogEvent("Provider error response",
				$"Error Status Code: {(int) response.StatusCode}\nError Status Description: {response.StatusCode}\n\nResult: {logString}");
		}

		/// <summary>
		/// Masks Authorization and any name containing the password or secret keywords. This
		/// applies only to log output; the values sent are unchanged.
		/// </summary>
		private static object MaskSecret(string name, object value)
		{
			if (!string.IsNullOrEmpty(name) &&
			    (name.Equals("Authorization", StringComparison.OrdinalIgnoreCase) || IsSecretParameter(name)))
			{
				return "***";
			}

			return value;
		}

		public object EvaluateTemplate(string expression, Hashtable data)
		{
			return EvaluateTemplate<object>(expression, data);
		}

		/// <summary>
		/// The keys of data become the parameter names of the generated function, and the values
		/// are passed in the same Hashtable enumeration order. Undefined gives default(T). For a
		/// class T, a result of another type gives null; asking for ArrayInstance when a plain
		/// object is returned, for example, gives null. For value types the text is converted, so
		/// 42 or true parse into int or bool.
		/// </summary>
		public T EvaluateTemplate<T>(string expression, Hashtable data)
		{
			// Ensure a console logger is always available to the template
			if (!data.ContainsKey(Variables.Console) || data[Variables.Console] == null)
			{
				// The console entry is added to the caller's own Hashtable, so it stays there for
				// any later evaluation that reuses the same data.
				data[Variables.Console] = ResourceManager.GetNewConsoleLogger(Engine, TemplateLoggerName);
			}

			object result = CallTemplateFunction(expression, string.Join(",", (string[]) (new ArrayList(data.Keys).ToArray(typeof(string)))),
				new ArrayList(data.Values).ToArray());
			if (JavaScriptUtils.IsUndefinedValue(result))
			{
				result = default(T);
			}
			else if (typeof(T) == typeof(string))
			{
				result = GetValueAsString(result);
			}
			else if (typeof(T).IsClass)
			{
				if (!(result is T))
				{
					result = default(T);
				}
			}
			else
			{
				result = Convert.ChangeType(GetValueAsString(result), typeof(T));
			}

			return (T) result;
		}

		/// <summary>
		/// A null expression gives null. The TemplateRef global's call member compiles the
		/// expression into a function whose parameter list is args, for example item,console. That
		/// function is then called with the values positionally and with a null this. Script errors
		/// are rethrown with a message that includes the expression.
		/// </summary>
		private object CallTemplateFunction(string expression, string args, object[] values)
		{
			if (expression == null)
			{
				return null;
			}

			// Parameter and result logging happens only for expressions that mention both
			// $parseError and $parseResult.
			var hasReporting = expression.Contains("$parseError") && expression.Contains("$parseResult");

			// A fresh options object is built from the prototype of the template helper for each
			// call, so setting arguments here never changes the shared prototype.
			var headers = (ObjectInstance) Engine.GetGlobalValue(TemplateRef);
			var newHeaders = Engine.Object.Construct();
			foreach (var prop in ((ObjectInstance) headers["prototype"]).Properties)
			{
				newHeaders[prop.Key] = prop.Value;
			}

			newHeaders["arguments"] = args;

			try
			{
				// Result
				var fVal = (FunctionInstance) headers.CallMemberFunction("call", expression, newHeaders);
				if (hasReporting && IsLogEvent())
				{
					StringBuilder sb = new StringBuilder();
					sb.AppendLine(expression);
					var argv = args.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i < argv.Length; i++)
					{
						var log = GetValueAsString(values[i], 2);
						if (!string.IsNullOrEmpty(log))
						{
							sb.AppendLine($"{argv[i]}: {log}");
						}
					}

					LogEvent("Template parameters", sb.ToString());
				}

				// result can be undefined
				var result = fVal.Call(null, values);
				if (JavaScriptUtils.IsUndefinedValue(result))
				{
					result = null;
				}

				if (hasReporting && IsLogEvent())
				{
					LogEvent("Template result", GetValueAsString(result, 2));
				}

				return result;
			}
			catch (JavaScriptException x)
			{
				var errorMessages = JavaScriptUtils.GetExceptionMessage(expression, x);
				throw new JavaScriptException(Engine, ErrorType.Error, errorMessages, x);
			}
		}

		/// <summary>
		/// For an array, each element is evaluated in turn as the parent variable, and the lines
		/// are joined with newlines, giving for example Code: 401, Message: Denied followed by a
		/// second line. Any other object is evaluated once. The caller's Hashtable keeps the last
		/// parent.
		/// </summary>
		public static string GetErrorMessage(Connection conn, ErrorHandling errHandling, ObjectInstance errObject, Hashtable hData)
		{
			var errMsg = string.Empty;
			if (errObject is ArrayInstance array)
			{
				foreach (ObjectInstance errInstance in array.ElementValues)
				{
					if (!string.IsNullOrEmpty(errMsg))
					{
						errMsg += Environment.NewLine;
					}

					hData[Variables.Parent] = errInstance;
					// Code
					var code = conn.GetValueAsString(conn.EvaluateTemplate(errHandling.Code, hData));
					// Error message
					var message = conn.GetValueAsString(conn.EvaluateTemplate(errHandling.ErrorMessage, hData));

					errMsg += string.Format(Consts.ErrorTemplate_2P, code, message);
				}
			}
			else
			{
				hData[Variables.Parent] = errObject;
				// Code
				var code = conn.GetValueAsString(conn.EvaluateTemplate(errHandling.Code, hData));
				// Error message
				var message = conn.GetValueAsString(conn.EvaluateTemplate(errHandling.ErrorMessage, hData));

				errMsg = string.Format(Consts.ErrorTemplate_2P, code, message);
			}

			return errMsg;
		}

		/// <summary>
		/// Looks up a field template by case-insensitive name and returns the first match. The
		/// configuration is expected to define field templates.
		/// </summary>
		public Field GetTemplateField(string name)
		{
			return Array.Find(GetConfiguration().Resources.Template.Field, delegate(Field f) { return f.Name.Equals(name, StringComparison.OrdinalIgnoreCase); });
		}

		/// <summary>
		/// An empty template leaves the target unchanged. Otherwise the script $API.executeTemplate
		/// fills the target in place from the data, using key as the variable name for each source
		/// item. The before and after logging is built only when logging is active.
		/// </summary>
		public void GetDataWithTemplate(ArrayInstance target, ArrayInstance data, string key, ObjectInstance template, ResourceManager manager, ObjectInstance parameters)
		{
			if (JavaScriptUtils.IsObjectEmpty(template))
			{
				return;
			}

			if (IsLogEvent())
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendLine($"Fields '{key}'");

				foreach (var property in template.Properties)
				{
					sb.AppendLine($"{property.Key} => {GetValueAsString(property.Value, 2)}");
				}

				int cnt = 1;
				foreach (var item in data.ElementValues)
				{
					sb.AppendLine($"Item ({cnt}) => {GetValueAsString(item, 2)}");
					cnt++;
				}

				LogEvent("Get data with template", sb.ToString());
			}

			((ObjectInstance) Engine.GetGlobalValue("$API"))
				.CallMemberFunction("executeTemplate", target, data, key, template, manager, parameters);

			if (IsLogEvent())
			{
				StringBuilder sb = new StringBuilder();
				int cnt = 1;
				foreach (var item in target.ElementValues)
				{
					sb.AppendLine($"Item ({cnt}) => {GetValueAsString(item, 2)}");
					cnt++;
				}

				LogEvent("Get data with result", sb.ToString());
			}
		}

		/// <summary>
		/// The configuration, template and authentication-template folders are nested under the
		/// install folder.
		/// </summary>
		public static string GetConfigurationsFolder()
		{
			return Path.Combine(Utils.GetInstallFolder(), "REST");
		}

		public static string GetTemplatesFolder()
		{
			return Path.Combine(GetConfigurationsFolder(), "Templates");
		}

		public static string GetAuthenticationTemplatesFolder()
		{
			return Path.Combine(GetTemplatesFolder(), "Authentication");
		}

		internal static string ReadBasicConfigurationXml()
		{
			return ReadBuildInConfigurationXml(BasicTemplate);
		}

		internal static string ReadGraphQLConfigurationXml()
		{
			return ReadBuildInConfigurationXml(GraphQLTemplate);
		}

		internal static string ReadODataConfigurationXml()
		{
			return ReadBuildInConfigurationXml(ODataTemplate);
		}

		/// <summary>
		/// The built-in template goes through schema validation and is re-serialized, which
		/// normalises indentation and wraps script elements in CDATA.
		/// </summary>
		private static string ReadBuildInConfigurationXml(string buildIn)
		{
			return SerializeConfiguration(LoadXmlConfiguration(File.ReadAllText(Path.Combine(GetTemplatesFolder(), buildIn))));
		}

		public static string[] GetConfigurationFiles()
		{
			return Directory.GetFiles(GetConfigurationsFolder(), $@"*.{Consts.FileExtension}");
		}

		/// <summary>
		/// A relative path is resolved against the configuration folder. A missing absolute path
		/// falls back to the same file name in that folder when such a file exists.
		/// </summary>
		public static ConnectionManager LoadConfigurationFromFile(string path)
		{
			if (!Path.IsPathRooted(path))
			{
				path = Path.Combine(GetConfigurationsFolder(), path);
			}
			else if (!File.Exists(path))
			{
				// If file was moved input is correct but obsolete, look in the default installation folder.
				string tmpFile = Path.Combine(GetConfigurationsFolder(), Path.GetFileName(path));
				if (File.Exists(tmpFile))
				{
					path = tmpFile;
				}
			}

			var xml = File.ReadAllText(path);

			// Check signature
			if (License.IsPerpetual())
			{
				// The signature is checked only when the license is perpetual.
				CheckSignatures(xml);
			}

			var configuration = LoadXmlConfiguration(xml);

			// Version check
			var requiredRuntime = configuration.RuntimeVersion;
			// The RuntimeVersion in the configuration must equal the product major.minor text
			// exactly. For example, 2.1 against 2.2 throws, and so does an empty RuntimeVersion.
			var currentRuntime = Utils.GetProductMajorMinorVersion();
			if (requiredRuntime != currentRuntime)
			{
				throw new Exception(string.Format(
					"Configuration requires product version {0} to run correctly. Current version is {1}", requiredRuntime, currentRuntime));
			}

			return configuration;
		}

		public JsResource GetResource(string name)
		{
			return (JsResource) EnsureResourceList()[name];
		}

		/// <summary>
		/// The Url template is required. It is evaluated against data, the method is mapped, and
		/// then the configured parameters are added.
		/// </summary>
		public IRestRequest SetupRequest(RestRequest restReq, Hashtable data)
		{
			if (string.IsNullOrEmpty(restReq.Url))
			{
				throw new Exception(string.Format(Res.Connections.ParameterNotSpecified_1P, ResourceRefName));
			}

			string url = EvaluateTemplate<string>(restReq.Url, data);
			var method = GetMethodType(restReq.Method);

			IRestRequest restRequest = new RestSharp.RestRequest(url, method);
			SetupRequestParameters(restRequest, restReq.Parameters, data);

			return restRequest;
		}

		/// <summary>
		/// Names already on the request are recorded case-insensitively, so configured parameters
		/// never replace them. Within the configuration the first parameter with a name wins. A
		/// Default value is used when the value is undefined or only whitespace.
		/// </summary>
		public void SetupRequestParameters(IRestRequest request, RestParameter[] parameters, Hashtable data)
		{
			if (parameters == null)
			{
				return;
			}

			var existingParamaters = Utils.CreateCaseInsensitiveHashtable();
			foreach (var p in request.Parameters)
			{
				existingParamaters[p.Name] = null;
			}

			// Iterate parameters
			string bodyParamName = null;
			object bodyParamValue = null;
			foreach (var param in parameters)
			{
				var paramName = string.IsNullOrEmpty(param.Name) ? string.Empty : EvaluateTemplate<string>(param.Name, data);

				if (!string.IsNullOrEmpty(paramName) && existingParamaters.Contains(paramName))
				{
					LogEvent($"Unable to add {paramName}, value already specified");
					continue;
				}

				existingParamaters[paramName] = null;

				// Value can be null.
				object paramValue = null;
				if (param.Value != null)
				{
					paramValue = EvaluateTemplate(param.Value, data);
				}

				if (!string.IsNullOrEmpty(param.Default))
				{
					if (JavaScriptUtils.IsUndefinedValue(paramValue) || string.IsNullOrEmpty(Convert.ToString(paramValue).Trim()))
					{
						paramValue = EvaluateTemplate(param.Default, data);
					}
				}

				if (paramValue == null)
				{
					LogEvent($"No value for parameter {paramName}");
					continue;
				}

				LogEvent($"Request parameter '{paramName}', value: {GetValueAsString(MaskSecret(paramName, paramValue))}");

				switch (param.Type)
				{
					// Order matters here. A GetOrPost parameter that comes after a Body parameter
					// is added into the body value instead of onto the request; when the body is a
					// script object, it becomes a property of that object.
					case RestParameterType.GetOrPost:
						if (bodyParamValue != null)
						{
							AddParameter(bodyParamValue, paramName, paramValue, existingParamaters, ParameterType.GetOrPost);
						}
						else
						{
							AddParameter(request, paramName, paramValue, existingParamaters, ParameterType.GetOrPost);
						}

						break;
					case RestParameterType.QueryString:
						AddParameter(request, paramName, paramValue, existingParamaters, ParameterType.QueryString);
						break;
					case RestParameterType.HttpHeader:
						AddParameter(request, paramName, paramValue, existingParamaters, ParameterType.HttpHeader);
						break;
					case RestParameterType.Cookie:
						AddParameter(request, paramName, paramValue, existingParamaters, ParameterType.Cookie);
						break;
					// Only the first Body parameter is kept. Later Body parameters are ignored.
					case RestParameterType.Body:
						if (bodyParamValue == null)
						{
							bodyParamName = paramName;
							bodyParamValue = paramValue;
						}

						break;
					case RestParameterType.File:
						string fileName = null;
						if (!string.IsNullOrEmpty(param.FileName))
						{
							fileName = EvaluateTemplate<string>(param.FileName, data);
						}

						string mimeType = null;
						if (!string.IsNullOrEmpty(param.MimeType))
						{
							mimeType = EvaluateTemplate<string>(param.MimeType, data);
						}

						// File values may be byte arrays, ArrayBuffers or JsStreams. A JsStream is
						// copied into the request stream at send time rather than buffered now.
						if (paramValue is byte[])
						{
							request.AddFile(paramName, (byte[]) paramValue, fileName, mimeType);
						}
						else if (paramValue is JsStream)
						{
							request.AddFile(paramName, delegate(Stream outStream) { Utils.CopyStream(((JsStream) paramValue).Wrapped, outStream); }, fileName, mimeType);
						}
						else if (paramValue is ArrayBufferInstance)
						{
							request.AddFile(paramName, ((ArrayBufferInstance) paramValue).Buffer, fileName, mimeType);
						}
						else
						{
							throw (new Exception(string.Format(Res.Common.UnhandledType_1P, paramValue)));
						}

						break;
					default:
						throw (new Exception(string.Format(Res.Common.UnhandledType_1P, param.Type)));
				}
			}

			// Request can contain at most one body param. If there are also file params, body param is made the first file part.
			if (!string.IsNullOrEmpty(bodyParamName))
			{
				// The body is converted to bytes or text, and a null result adds nothing. Without
				// files it becomes the request body, with the parameter name acting as the content
				// type. With files it is inserted as the first multipart part with
				// application/json, and a string body is encoded as UTF-8.
				bodyParamValue = GetRestParameterValue(Engine, bodyParamValue);
				if (bodyParamValue == null)
				{
					return;
				}

				if (request.Files.Count == 0)
				{
					request.AddParameter(bodyParamName, bodyParamValue, ParameterType.RequestBody);
					return;
				}

				if (bodyParamValue is string)
				{
					bodyParamValue = Encoding.UTF8.GetBytes((string) bodyParamValue);
				}

				// Move body to the front.
				request.Files.Insert(0, FileParameter.Create(string.Empty, (byte[]) bodyParamValue, string.Empty, "application/json"));
			}
		}

		/// <summary>
		/// Newlines are turned into separators and the text is split on pipes with empty entries
		/// removed. For example, a|b followed by a newline and c gives a, b and c.
		/// </summary>
		internal static string[] GetParametersArray(string parameters)
		{
			return parameters.Replace("\\|", "||").Replace("\n", "|").Split(new[] {"|"}, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// Variable values have their pipes doubled, so a|b becomes a||b. Values of a parameter
		/// that starts with the no-authenticate marker are inserted unchanged.
		/// </summary>
		internal static VariableValueFormatter.StringFormatter EscapeRestParameterVariable(string parameterValue)
		{
			return new VariableValueFormatter.StringFormatter(delegate(string s)
			{
				return parameterValue.StartsWith(Consts.ParamNoAuthenticate) ? s : s.Replace("|", "||");
			});
		}

		/// <summary>
		/// Every supported value overwrites the initial POST; any other configuration method
		/// throws.
		/// </summary>
		public static Method GetMethodType(methodType method)
		{
			Method methodType = Method.POST;
			switch (method)
			{
				case methodType.GET:
					methodType = Method.GET;
					break;
				case methodType.POST:
					methodType = Method.POST;
					break;
				case methodType.PUT:
					methodType = Method.PUT;
					break;
				case methodType.DELETE:
					methodType = Method.DELETE;
					break;
				case methodType.PATCH:
					methodType = Method.PATCH;
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, method));
			}

			return methodType;
		}

		public string GetValueAsString(object value, object type = null, System.Globalization.CultureInfo culture = null)
		{
			return JavaScriptUtils.GetValueAsString(Engine, value, type, culture);
		}

		/// <summary>
		/// Any one of the four markers is enough to return true.
		/// </summary>
		internal static bool DoesConfigurationLookLikePrebuilt(string xml, ConnectionManager configuration)
		{
			if (xml.Contains(PrebuiltSignatureMarker))
			{
				return true;
			}

			if (xml.Contains(PrebuiltNamespaceMarker))
			{
				return true;
			}

			if (!string.IsNullOrEmpty(configuration.RuntimeVersion))
			{
				return true;
			}

			if (configuration.Signature != null)
			{
				return true;
			}

			return false;
		}

		#region Helpers

		/// <summary>
		/// Text containing $parseError counts as a script expression. ApplyFieldTemplates therefore
		/// accepts it in place of a template name.
		/// </summary>
		public static bool IsTemplateExpression(string text)
		{
			return text.Contains("$parseError");
		}

		#endregion

		#region Proxy

		/// <summary>
		/// Runs under the instance lock and does nothing when a client already exists. Validation
		/// runs first. Then the client and authenticator are set up and a stored token is loaded
		/// when an Authorized token is configured. Outside design mode the test request runs next,
		/// which triggers authentication.
		/// </summary>
		public override object Connect()
		{
			lock (this)
			{
				if (!IsConnected())
				{
					string cause = string.Empty;
					if (!VerifyConnection(ref cause))
					{
						throw new Exception(cause);
					}

					// ServicePointManager callbacks apply to every HttpWebRequest in the process.
					// OnValidateCertificate relaxes checks only for this connection's host.
					ServicePointManager.ServerCertificateValidationCallback += OnValidateCertificate;

					m_restClient = GetRestClient();

					Authenticator authenticator = new Authenticator();
					authenticator.AuthenticateRequest += OnAuthenticateRequest;

					m_restClient.Authenticator = authenticator;

					LogEvent("Authenticator");

					// Pre authentication
					if (m_authenticatorToken == null)
					{
						var connectionConfiguration = GetConnectionoConfigurationOAuth();
						if (connectionConfiguration?.Token?.Authorized != null)
						{
							bool isRefreshable = connectionConfiguration.Token.Refresh != null;
							m_authenticatorToken = TokenStoreType == Consts.TokenStoreFile
								? LoadToken(TokenStore, TokenPassword, isRefreshable)
								: LoadDatabaseToken(TokenStore, TokenId, TokenPassword);
						}
					}

					if (!Utils.IsRunningInDesignMode())
					{
						// Preauthenticate
						SendTestRequest();
					}
				}
			}

			return this;
		}

		public bool HasTestEndpoint()
		{
			return GetConnectionoConfigurationOAuth() != null;
		}

		/// <summary>
		/// Returns false when no Test is configured. The optional URL call stores its result as the
		/// item variable for the Result template. Any failure is rethrown with the test URL and the
		/// inner message.
		/// </summary>
		public bool SendTestRequest()
		{
			var auth = GetConnectionoConfigurationOAuth();
			if (auth?.Test == null)
			{
				return false;
			}

			Telemetry.TrackEvent("REST Test connection",
				new Dictionary<string, string>
				{
					{"Url", auth.Test.Url},
					{ServerHostItem, ServerHost},
					{"Configuration Source Type", SourceType.ToString()},
					{ConfigurationItem, PreBuiltConfigurationName},
					{AuthenticationItem, Authentication}
				}, null);

			// Test / Load final token
			try
			{
				var hData = new Hashtable();
				if (!string.IsNullOrEmpty(auth.Test.Url))
				{
					var request = SetupRequest(auth.Test, hData);
					var result = ExecuteRequest<ObjectInstance>(request);
					hData[Variables.Item] = result;
				}

				if (!string.IsNullOrEmpty(auth.Test.Result))
				{
					EvaluateTemplate(auth.Test.Result, hData);
				}
			}
			catch (Exception x)
			{
				throw (new Exception(string.Format(Res.Connections.TestConnectionFailure_2P, auth.Test.Url, x.Message), x));
			}

			return true;
		}

		/// <summary>
		/// Clears the client, token, resources, engine and caches, so IsConnected becomes false.
		/// Touching Engine again rebuilds it and reruns the configuration modules.
		/// </summary>
		public override void Dispose()
		{
			lock (this)
			{
				LogEvent("Release Client");
				m_persistedHeaders.Clear();
				m_authenticatorToken = null;
				m_restClient = null;
				m_resources = null;
				m_jsEngine = null;
				m_fileList.Clear();
				m_searchResultItems.Clear();
			}
		}

		public bool IsConnected()
		{
			return m_restClient != null;
		}

		public object GetService()
		{
			return m_restClient;
		}

		/// <summary>
		/// Requires a connection. Read needs only a Read definition; the other operations also need
		/// a Url. The Can flag must parse as true: a missing flag excludes the resource, and text
		/// that is not a boolean throws.
		/// </summary>
		public string[] GetResourceList(uint p)
		{
			Utils.Requires(IsConnected(), Res.Connections.ErrNotConnected);

			ArrayList resourceList = new ArrayList();
			foreach (DictionaryEntry entry in EnsureResourceList())
			{
				Resource resource = ((JsResource) entry.Value).Configuration;
				bool isConfigured = false;
				switch (p)
				{
					case 0:
						isConfigured = (resource.Read != null && Convert.ToBoolean(resource.CanRead));
						break;
					case 1:
						isConfigured = (resource.Create != null && resource.Create.Url != null && Convert.ToBoolean(resource.CanCreate));
						break;
					case 2:
						isConfigured = (resource.Update != null && resource.Update.Url != null && Convert.ToBoolean(resource.CanUpdate));
						break;
					case 3:
						isConfigured = (resource.Delete != null && resource.Delete.Url != null && Convert.ToBoolean(resource.CanDelete));
						break;
					case 4:
						isConfigured = (resource.Upsert != null && resource.Upsert.Url != null && Convert.ToBoolean(resource.CanUpsert));
						break;
					default:
						throw (new Exception(string.Format(Res.Common.UnhandledType_1P, p)));
				}

				if (isConfigured)
				{
					resourceList.Add(resource.Name);
				}
			}

			return (string[]) resourceList.ToArray(typeof(string));
		}

		public void ClearResourceCache()
		{
			m_resources = null;
		}

		/// <summary>
		/// Requires a connection and returns a new ResourceManager on every call.
		/// </summary>
		public IResourceManager GetResourceManager(string resource)
		{
			Utils.Requires(IsConnected(), Res.Connections.ErrNotConnected);

			return new ResourceManager(this, resource);
		}

		#endregion

		#region Properties

		public string ConfigurationFile
		{
			get { return m_sourceType == ConfigurationSourceType.File ? m_configurationFile : string.Empty; }
		}

		/// <summary>
		/// Unlike ConfigurationFile, this resolves the stored file path whatever the current source
		/// type.
		/// </summary>
		public string ConfigurationFileFullPath
		{
			get
			{
				if (!Path.IsPathRooted(m_configurationFile))
				{
					return Path.Combine(GetConfigurationsFolder(), m_configurationFile);
				}

				return m_configurationFile;
			}
		}

		public string PreBuiltConfigurationName
		{
			get { return m_sourceType == ConfigurationSourceType.File ? Path.GetFileNameWithoutExtension(m_configurationFile) : string.Empty; }
		}

		public string EmbeddedConfiguration
		{
			get { return m_sourceType == ConfigurationSourceType.Embedded ? m_embeddedConfiguration : string.Empty; }
		}

		public string Configuration
		{
			get
			{
				switch (m_sourceType)
				{
					case ConfigurationSourceType.None:
						return string.Empty;
					case ConfigurationSourceType.File:
						return m_configurationFile;
					case ConfigurationSourceType.Embedded:
						return m_embeddedConfiguration;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
			// Text starting with <?xml is inline configuration, empty text means none, and
			// anything else is a file path. Changing the type or the value resets the caches and
			// closes the connection. Setting the same value keeps them.
			set
			{
				var value_sourceType = ParseSourceType(value);
				if (value_sourceType != m_sourceType)
				{
					ResetConfiguration();
				}
				else if (value_sourceType == ConfigurationSourceType.File && m_configurationFile != value)
				{
					ResetConfiguration();
				}
				else if (value_sourceType == ConfigurationSourceType.Embedded && m_embeddedConfiguration != value)
				{
					ResetConfiguration();
				}

				m_sourceType = value_sourceType;
				if (value_sourceType == ConfigurationSourceType.File)
				{
					m_configurationFile = value;
				}
				else if (value_sourceType == ConfigurationSourceType.Embedded)
				{
					m_embeddedConfiguration = value;
				}
			}
		}

		/// <summary>
		/// Clear caches and close
		/// </summary>
		private void ResetConfiguration()
		{
			// Clears every cache derived from the configuration and closes the connection, so the
			// next use reloads the XML, rebuilds the engine and reruns its modules.
			m_resources = null;
			m_connectionManager = null;
			m_jsEngine = null;
			lock (m_fileList)
			{
				m_fileList.Clear();
			}

			m_searchResultItems.Clear();
			Close();
		}

		private static ConfigurationSourceType ParseSourceType(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return ConfigurationSourceType.None;
			}

			if (value.StartsWith("<?xml"))
			{
				return ConfigurationSourceType.Embedded;
			}

			return ConfigurationSourceType.File;
		}

		public ConfigurationSourceType SourceType
		{
			get { return m_sourceType; }
		}

		public string ServerHost
		{
			get { return m_serverHost; }
			set { m_serverHost = value; }
		}

		public string Authentication
		{
			get { return m_authentication; }
			set { m_authentication = value; }
		}

		public string UserConfiguration
		{
			get { return m_userConfiguration; }
			set { m_userConfiguration = value; }
		}

		public string TokenStoreType
		{
			get { return m_tokenStoreType; }
			set { m_tokenStoreType = value; }
		}

		public string TokenStore
		{
			get { return m_tokenStore; }
			set { m_tokenStore = value; }
		}

		public string TokenId
		{
			get { return m_tokenId; }
			set { m_tokenId = value; }
		}

		public string TokenPassword
		{
			get { return m_tokenPassword; }
			set { m_tokenPassword = value; }
		}

		public string UserAgent
		{
			get { return m_userAgent; }
			set { m_userAgent = value; }
		}

		public int ServerTimeout
		{
			get { return m_serverTimeout; }
			set { m_serverTimeout = value; }
		}

		public string LogFile
		{
			get { return m_logFile; }
			set { m_logFile = value; }
		}

		public int RequestsPerMinute
		{
			get { return m_requestsPerMinute; }

			set { m_requestsPerMinute = value; }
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

		public bool IgnoreCertificateErrors
		{
			get { return m_ignoreCertificateErrors; }
			set { m_ignoreCertificateErrors = value; }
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
			get { return m_proxyPassword; }
			set { m_proxyPassword = value; }
		}

		public string ProxyBypassList
		{
			get { return m_proxyBypassList; }
			set { m_proxyBypassList = value; }
		}

		public bool ProxyBypassLocal
		{
			get { return m_proxyBypassLocal; }

			set { m_proxyBypassLocal = value; }
		}

		public CertificateStorageType ClientCertificateStorageType
		{
			get { return m_certificateStorageType; }

			set { m_certificateStorageType = value; }
		}

		public string ClientCertificateStorage
		{
			get { return m_certificateStorage; }

			set { m_certificateStorage = value; }
		}

		public string ClientCertificatePassword
		{
			get { return m_certificatePassword; }

			set { m_certificatePassword = value; }
		}

		/// <summary>
		/// Builds Key=value; pairs. The returned text leaves out the user configuration, token
		/// store, passwords, proxy bypass settings and certificate password; the full text with
		/// those entries is stored in m_connectionString. Inline configuration is omitted because
		/// ConfigurationFile is empty for it.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				string connectionString = ConfigurationItem + "=" + ConfigurationFile + ";"
				                          + ServerHostItem + "=" + ServerHost + ";"
				                          + AuthenticationItem + "=" + Authentication + ";"
				                          + TokenStoreTypeItem + "=" + TokenStoreType + ";"
				                          + AccessTokenItem + "=" + TokenId + ";"
				                          + ServerTimeoutItem + "=" + ServerTimeout + ";"
				                          + UserAgentItem + "=" + UserAgent + ";";

				connectionString += LogFileItem + "=" + LogFile + ";"
				                                + RequestsPerMinuteItem + "=" + RequestsPerMinute + ";"
				                                + RetryItem + "=" + Retry + ";"
				                                + RetryPauseItem + "=" + RetryPause + ";"
				                                + RetryErrorItem + "=" + RetryError + ";"
				                                + IgnoreCertificateErrorsItem + "=" + IgnoreCertificateErrors.ToString() + ";";

				connectionString += KeepConnectionOpenItem + "=" + RetainSameConnection.ToString() + ";";

				connectionString += ProxyHostItem + "=" + ProxyHost + ";"
				                                   + ProxyPortItem + "=" + ProxyPort + ";"
				                                   + ProxyUserItem + "=" + ProxyUser + ";";

				connectionString += ClientCertificateStorageTypeItem + "=" + ClientCertificateStorageType.ToString() + ";"
				                                                     + ClientCertificateStorageItem + "=" + ClientCertificateStorage + ";";

				// Semicolons in the token store are written as ||, so a database connection string
				// fits in one value. For example, Server=x;Database=y becomes
				// Server=x||Database=y, and the setter reverses this.
				m_connectionString = connectionString + UserConfigurationItem + "=" + UserConfiguration + ";"
				                                      + TokenStoreFileItem + "=" + TokenStore.Replace(";", "||") + ";"
				                                      + TokenPasswordItem + "=" + TokenPassword + ";"
				                                      + ProxyPasswordItem + "=" + ProxyPassword + ";"
				                                      + ProxyBypassListItem + "=" + ProxyBypassList + ";"
				                                      + ProxyBypassLocalItem + "=" + ProxyBypassLocal.ToString() + ";"
				                                      + ClientCertificatePasswordItem + "=" + ClientCertificatePassword + ";";
				return connectionString;
			}
			// Null or empty text changes nothing. Each key is read with the current value as its
			// default, so keys that are missing keep their previous value. The Configuration is
			// replaced only when its key is present and not empty.
			set
			{
				m_connectionString = value ?? string.Empty;
				if (string.IsNullOrEmpty(m_connectionString))
				{
					return;
				}

				var valueConfig = Utils.GetParameter(m_connectionString, ConfigurationItem, ConfigurationFile);
				if (!string.IsNullOrEmpty(valueConfig))
				{
					Configuration = valueConfig;
				}

				ServerHost = Utils.GetParameter(m_connectionString, ServerHostItem, ServerHost);
				Authentication = Utils.GetParameter(m_connectionString, AuthenticationItem, Authentication);
				UserConfiguration = Utils.GetParameter(m_connectionString, UserConfigurationItem, UserConfiguration);
				TokenStoreType = Utils.GetParameter(m_connectionString, TokenStoreTypeItem, TokenStoreType);
				var valueTokenStoreFile = Utils.GetParameter(m_connectionString, TokenStoreFileItem, TokenStore);
				TokenStore = valueTokenStoreFile.Replace("||", ";");

				// Backward compatibility before DB token store
				if (string.IsNullOrEmpty(TokenStoreType))
				{
					// When the token store type is empty, the File store type is assumed and the
					// token file path is read from its own key.
					TokenStoreType = Consts.TokenStoreFile;
					TokenStore = Utils.GetParameter(m_connectionString, TokenFileItem, TokenStore);
				}

				TokenId = Utils.GetParameter(m_connectionString, AccessTokenItem, TokenId);
				TokenPassword = Utils.GetParameter(m_connectionString, TokenPasswordItem, TokenPassword);
				UserAgent = Utils.GetParameter(m_connectionString, UserAgentItem, UserAgent);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, ServerTimeoutItem, ServerTimeout));

				LogFile = Utils.GetParameter(m_connectionString, LogFileItem, LogFile);

				// Backward compatibility
				RequestsPerMinute = Convert.ToInt32(Utils.GetParameter(m_connectionString, RequestsPerMinuteItem, RequestsPerMinute));
				string oldRPS = Utils.GetParameter(m_connectionString, RequestsPerSecondItemOld, null);
				if (!string.IsNullOrEmpty(oldRPS))
				{
					// The requests-per-second key overrides the per-minute value, multiplied by
					// 60, so 2 becomes 120.
					RequestsPerMinute = Convert.ToInt32(oldRPS) * 60;
				}

				Retry = Convert.ToInt32(Utils.GetParameter(m_connectionString, RetryItem, Retry));
				RetryPause = Convert.ToInt32(Utils.GetParameter(m_connectionString, RetryPauseItem, RetryPause));
				RetryError = Utils.GetParameter(m_connectionString, RetryErrorItem, RetryError);
				IgnoreCertificateErrors = Convert.ToBoolean(Utils.GetParameter(m_connectionString, IgnoreCertificateErrorsItem, IgnoreCertificateErrors));

				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, KeepConnectionOpenItem, RetainSameConnection));

				ProxyHost = Utils.GetParameter(m_connectionString, ProxyHostItem, ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, ProxyPortItem, ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, ProxyUserItem, ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, ProxyPasswordItem, ProxyPassword);
				ProxyBypassList = Utils.GetParameter(m_connectionString, ProxyBypassListItem, ProxyBypassList);
				ProxyBypassLocal = Convert.ToBoolean(Utils.GetParameter(m_connectionString, ProxyBypassLocalItem, ProxyBypassLocal));

				CertificateStorageType certificateStorageType;
				// A storage type that does not parse leaves the previous
				// ClientCertificateStorageType in place.
				if (Enum.TryParse(Utils.GetParameter(m_connectionString, ClientCertificateStorageTypeItem, ClientCertificateStorageType),
					out certificateStorageType))
				{
					ClientCertificateStorageType = certificateStorageType;
				}

				ClientCertificateStorage = Utils.GetParameter(m_connectionString, ClientCertificateStorageItem, ClientCertificateStorage);

				ClientCertificatePassword = Utils.GetParameter(m_connectionString, ClientCertificatePasswordItem, ClientCertificatePassword);
			}
		}

		/// <summary>
		/// The engine is created lazily under the lock, and then the configuration Script modules
		/// run in order. Inside the loop, Engine re-enters the lock and finds m_jsEngine already
		/// set, so no second engine is created. A failing module throws with its name.
		/// </summary>
		public ScriptEngine Engine
		{
			get
			{
				lock (this)
				{
					if (m_jsEngine == null)
					{
						m_jsEngine = CreateEngine();

						// Execute modules after initialization
						var connectionConfiguration = GetConfiguration();
						if (connectionConfiguration?.Script != null)
						{
							foreach (WelreRio.Rest.Configuration.Module m in connectionConfiguration.Script)
							{
								try
								{
									Engine.Execute(m.Value ?? string.Empty);
								}
								catch (JavaScriptException x)
								{
									throw new Exception(JavaScriptUtils.GetExceptionMessage(m.Name, x), x);
								}
							}
						}
					}

					return m_jsEngine;
				}
			}
		}

		public ObjectInstance Token
		{
			get { return m_authenticatorToken; }

			set { m_authenticatorToken = value; }
		}

		internal RestClient Client
		{
			get { return m_restClient; }

			set { m_restClient = value; }
		}

		public event ExecutionLogEventHandler OnExecutionLogEvent;

		public event RequestEventHandler OnRequestExecuting;

		#endregion

		#region Configuration

		/// <summary>
		/// Stops at the first rule that fails: missing configuration, missing host, or a host that
		/// still contains a placeholder, named in the cause. Then come the authentication
		/// requirements. Returns true when no cause was set.
		/// </summary>
		private bool VerifyConnection(ref string cause)
		{
			if (m_connectionManager == null && string.IsNullOrEmpty(Configuration))
			{
				cause = Res.Connections.InvalidConfiguration;
			}
			else if (string.IsNullOrEmpty(ServerHost))
			{
				cause = Res.Connections.InvalidServerHost;
			}
			else if (Regex.IsMatch(ServerHost, PlaceholderPattern))
			{
				Match match = Regex.Match(ServerHost, PlaceholderPattern);
				cause = string.Format(Res.Connections.InvalidServerHostPlaceholder_1P, match.Value);
			}
			else
			{
				var authentication = GetConnectionoConfigurationOAuth();
				if (authentication != null)
				{
					// An Authorized token needs a token store and password unless a token is
					// already loaded. Otherwise every required user parameter must have a
					// non-empty value, and the cause becomes that parameter's Documentation text.
					if (authentication.Token?.Authorized != null)
					{
						if (m_authenticatorToken == null)
						{
							if (string.IsNullOrEmpty(TokenStore))
							{
								cause = TokenStoreType == Consts.TokenStoreFile
									? Res.Connections.InvalidTokenFile
									: Res.Connections.InvalidTokenConnectionString;
							}
							else if (string.IsNullOrEmpty(TokenPassword))
							{
								cause = Res.Connections.InvalidTokenPwd;
							}
						}
					}
					else
					{
						Hashtable userValues = Utils.LoadSimpleKeyValueList(UserConfiguration);
						if (authentication.User != null)
						{
							foreach (UserParameter parameter in authentication.User)
							{
								if (string.IsNullOrEmpty((string) userValues[parameter.Name]) && IsRequiredParameter(parameter))
								{
									cause = parameter.Documentation;
									break;
								}
							}
						}
					}
				}
			}

			return string.IsNullOrEmpty(cause);
		}

		/// <summary>
		/// Loads and caches the configuration. With an empty Configuration it returns whatever
		/// InitConfigurationFromXml set. Unnamed authentications are named by their 1-based
		/// position among all entries; for example, in A, unnamed, B the second gets index 2.
		/// Template resolution changes the loaded objects in place.
		/// </summary>
		internal ConnectionManager GetConfiguration()
		{
			if (!string.IsNullOrEmpty(Configuration) && m_connectionManager == null)
			{
				ConnectionManager configuration;
				if (m_sourceType == ConfigurationSourceType.File)
				{
					configuration = LoadConfigurationFromFile(m_configurationFile);
				}
				else if (m_sourceType == ConfigurationSourceType.Embedded)
				{
					configuration = LoadXmlConfiguration(m_embeddedConfiguration);
				}
				else
				{
					return null;
				}

				if (configuration.Authentication != null)
				{
					int index = 1;
					foreach (WelreRio.Rest.Configuration.Authentication authentication in configuration.Authentication)
					{
						if (string.IsNullOrEmpty(authentication.Name))
						{
							authentication.Name = string.Format(DefaultAuthenticationName_1P, index);
						}

						index++;
					}
				}

				if (configuration.Resources != null)
				{
					ResolveTemplates(configuration);
				}

				m_connectionManager = configuration;
			}

			return m_connectionManager;
		}

		/// <summary>
		/// Bypasses authentication naming and template resolution. ResetConfiguration discards the
		/// result.
		/// </summary>
		internal void InitConfigurationFromXml(string xml)
		{
			m_connectionManager = LoadXmlConfiguration(xml);
		}

		/// <summary>
		/// Built once under the lock. Fixed resources are added first. Then each external source
		/// fetches a list by URL, List template or both, and maps every element through the
		/// resource template to get its name and Can flags. Elements with an empty name, or a name
		/// already present, are skipped, so fixed resources win.
		/// </summary>
		private Hashtable EnsureResourceList()
		{
			lock (this)
			{
				if (m_resources != null)
				{
					return m_resources;
				}

				Hashtable resources = Utils.CreateCaseInsensitiveHashtable(true);
				ConnectionManager configuration = GetConfiguration();
				if (configuration.Resources?.Resource != null)
				{
					foreach (Resource resource in configuration.Resources.Resource)
					{
						resources[resource.Name] = new JsResource(this) {Configuration = resource};
					}
				}

				if (configuration.Resources?.External != null)
				{
					// This data table is shared across the external sources, so an item fetched
					// for one source stays visible to the next source's templates.
					Hashtable data = new Hashtable();
					foreach (ExternalResource external in configuration.Resources.External)
					{
						ObjectInstance list = null;
						if (!string.IsNullOrEmpty(external.Url))
						{
							IRestRequest request = SetupRequest(external, data);
							list = ExecuteRequest<ObjectInstance>(request);
							data[Variables.Item] = list;
						}

						if (!string.IsNullOrEmpty(external.List))
						{
							list = EvaluateTemplate<ArrayInstance>(external.List, data);
						}

						if (list == null)
						{
							continue;
						}

						ObjectInstance template = Engine.Object.Construct();
						template[NameField] = external.Resource.Name;
						template[CanReadRef] = external.Resource.CanRead;
						template[CanCreateRef] = external.Resource.CanCreate;
						template[CanUpdateRef] = external.Resource.CanUpdate;
						template[CanDeleteRef] = external.Resource.CanDelete;
						template[CanUpsertRef] = external.Resource.CanUpsert;

						ArrayInstance items = (ArrayInstance) list;
						int count = (int) items.Length;
						ArrayInstance target = Engine.Array.Construct();
						ArrayInstance source = Engine.Array.Construct();
						for (int i = 0; i < count; i++)
						{
							target.Push(Engine.Object.Construct());
							// Each element is wrapped as an object with an external member, so the
							// template expressions reach it under ExternalRef.
							ObjectInstance wrapper = Engine.Object.Construct();
							wrapper[ExternalRef] = items[i];
							source.Push(wrapper);
						}

						GetDataWithTemplate(target, source, Variables.Resource, template, null, null);

						// Index counts every mapped item, including skipped ones, so items[index]
						// stays the source element that matches this target entry.
						int index = 0;
						foreach (ObjectInstance item in target.ElementValues)
						{
							Resource resource = (Resource) Utils.CloneObject(external.Resource);
							ApplySelfTemplates(resource);
							resource.Name = Convert.ToString(item[NameField]);
							if (!string.IsNullOrEmpty(resource.Name) && !resources.Contains(resource.Name))
							{
								resource.CanRead = Convert.ToString(item[CanReadRef]);
								resource.CanCreate = Convert.ToString(item[CanCreateRef]);
								resource.CanUpdate = Convert.ToString(item[CanUpdateRef]);
								resource.CanDelete = Convert.ToString(item[CanDeleteRef]);
								resource.CanUpsert = Convert.ToString(item[CanUpsertRef]);
								resources[resource.Name] = new JsResource(this) {External = (ObjectInstance) items[index], Configuration = resource};
							}

							index++;
						}
					}
				}

				m_resources = resources;
			}

			return m_resources;
		}

		private void OnChanged(object sender, FileSystemEventArgs e)
		{
			if (e.FullPath != ConfigurationFileFullPath)
			{
				return;
			}

			Configuration = string.Empty;
			// Clearing and then setting the name forces a reset even though the value is
			// unchanged. The watcher only watches the configuration folder, so e.Name resolves
			// back to the same file.
			Configuration = e.Name;
		}

		/// <summary>
		/// An array becomes one parameter per element under the same name, so ids of [1,2] in a
		/// query become two ids entries. A non-empty object adds each enumerable property under its
		/// own name, skipping names already present. Anything else becomes a single parameter.
		/// </summary>
		private void AddParameter(object target, string name, object value, Hashtable existing, ParameterType type)
		{
			if (value is ArrayInstance)
			{
				foreach (object item in ((ArrayInstance) value).ElementValues)
				{
					AddParameterValue(target, name, item, type);
				}
			}
			else if (value is ObjectInstance && new List<PropertyNameAndValue>(((ObjectInstance) value).Properties).Count > 0)
			{
				foreach (PropertyNameAndValue property in ((ObjectInstance) value).Properties)
				{
					if (property.IsEnumerable && !existing.Contains(property.Key))
					{
						AddParameterValue(target, property.Key.ToString(), property.Value, type);
					}
				}
			}
			else
			{
				AddParameterValue(target, name, value, type);
			}
		}

		/// <summary>
		/// Values that convert to null are dropped. Names are trimmed, and a name wrapped in
		/// QuoteMark on both ends is unwrapped. A script object target receives the original value,
		/// while a request receives the converted text or bytes.
		/// </summary>
		private void AddParameterValue(object target, string name, object value, ParameterType type)
		{
			object parameterValue = GetRestParameterValue(Engine, value);
			if (parameterValue == null)
			{
				return;
			}

			name = name.Trim();
			if (name.StartsWith(QuoteMark) && name.EndsWith(QuoteMark))
			{
				name = name.Substring(1, name.Length - 2);
			}

			if (target is ObjectInstance)
			{
				((ObjectInstance) target)[name] = value;
				return;
			}

			if (target is IRestRequest)
			{
				if (value is ArrayInstance)
				{
					foreach (object item in ((ArrayInstance) value).ElementValues)
					{
						AddParameterValue(target, name, item, type);
					}
				}
				else
				{
					((IRestRequest) target).AddParameter(name, parameterValue, type);
				}
			}
			else
			{
				throw new Exception(string.Format(Res.Common.UnhandledType_1P, target));
			}
		}

		/// <summary>
		/// Checked before building expensive log text, so formatting is skipped when nothing
		/// listens.
		/// </summary>
		private bool IsLogEvent()
		{
			return OnExecutionLogEvent != null || !string.IsNullOrEmpty(LogFile);
		}

		/// <summary>
		/// Listeners get the raw message. For the file, newlines and pipes both become line breaks,
		/// so a\nb|c is logged as three lines. A failure writing the file is printed to the console
		/// and does not stop the request.
		/// </summary>
		private void LogEvent(string title, string message = null)
		{
			message = message ?? string.Empty;
			OnExecutionLogEvent?.Invoke(title, message);

			if (!string.IsNullOrEmpty(LogFile))
			{
				message = message.Replace("\n", "|").Replace("|", Environment.NewLine);
				if (message.EndsWith(Environment.NewLine))
				{
					message = message.Substring(0, message.Length - 1);
				}

				try
				{
					LogFileRegistry.Log(LogFile, m_tag, title, message);
				}
				catch (Exception x)
				{
					Console.WriteLine(string.Format(LogFailureFormat_3P, title, title, x));
				}
			}
		}

		/// <summary>
		/// ArrayBuffers and JsStreams become byte arrays, with a stream read completely. Other
		/// values become text through JavaScriptUtils.
		/// </summary>
		internal static object GetRestParameterValue(ScriptEngine engine, object value)
		{
			if (value is ArrayBufferInstance)
			{
				value = ((ArrayBufferInstance) value).Buffer;
			}
			else if (value is JsStream)
			{
				value = ((JsStream) value).readAll().Buffer;
			}

			if (value is byte[])
			{
				return value;
			}

			return JavaScriptUtils.GetValueAsString(engine, value, null, null);
		}

		/// <summary>
		/// Validates against the XML signature schema and the REST schema. Because warnings are
		/// reported and the handler throws, any validation warning or error aborts loading.
		/// </summary>
		internal static ConnectionManager LoadXmlConfiguration(string xml)
		{
			XmlReaderSettings settings = Utils.GetDefaultXmlReaderSettings();
			settings.Schemas.Add(null, XmlReader.Create(Res.Connections.XmldsigSchema, settings));
			settings.Schemas.Add(null, XmlReader.Create(Res.Connections.RestSchema, settings));
			settings.ValidationType = ValidationType.Schema;
			settings.ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings;
			settings.ValidationEventHandler += delegate(object sender, ValidationEventArgs e) { throw e.Exception; };

			XmlSerializer serializer = new XmlSerializer(typeof(ConnectionManager));
			using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
			{
				return (ConnectionManager) serializer.Deserialize(reader);
			}
		}

		internal static string SerializeConfiguration(ConnectionManager configuration)
		{
			string xml = SerializeToXml(configuration);
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			WrapScriptsInCData(document);
			return FormatXml(document);
		}

		private static string SerializeToXml(ConnectionManager configuration)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ConnectionManager));
			using (StringWriter writer = new StringWriter())
			{
				serializer.Serialize(writer, configuration);
				return writer.ToString();
			}
		}

		/// <summary>
		/// Only elements with exactly one child are rewritten. Setting IsEmpty removes the existing
		/// text, and the same text is then appended as CDATA.
		/// </summary>
		private static void WrapScriptsInCData(XmlDocument document)
		{
			foreach (XmlElement element in document.GetElementsByTagName(ScriptElementName))
			{
				if (element.ChildNodes.Count == 1)
				{
					string value = element.ChildNodes[0].Value;
					if (!string.IsNullOrEmpty(value))
					{
						XmlCDataSection cdata = document.CreateCDataSection(value);
						element.IsEmpty = true;
						element.AppendChild(cdata);
					}
				}
			}
		}

		private static string FormatXml(XmlDocument document)
		{
			StringBuilder sb = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings {Indent = true};
			using (XmlWriter writer = XmlWriter.Create(sb, settings))
			{
				document.Save(writer);
			}

			return sb.ToString();
		}

		/// <summary>
		/// PreserveWhitespace is required because whitespace is part of the signed content. The
		/// first Signature element in SignatureNamespace is verified against the embedded key. A
		/// missing or invalid signature throws the same exception.
		/// </summary>
		private static void CheckSignatures(string xml)
		{
			if (s_publicKey == null)
			{
				RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
				using (StreamReader reader = new StreamReader(Res.Connections.RestPublicKey))
				{
					rsa.FromXmlString(reader.ReadToEnd());
				}

				s_publicKey = rsa;
			}

			XmlDocument document = new XmlDocument {PreserveWhitespace = true};
			document.LoadXml(xml);
			XmlElement signature = (XmlElement) document.GetElementsByTagName(SignatureElementName, SignatureNamespace)[0];
			if (signature == null)
			{
				throw new Exception(Res.Connections.ConfigurationSignature);
			}

			SignedXml signedXml = new SignedXml(document);
			signedXml.LoadXml(signature);
			if (!signedXml.CheckSignature(s_publicKey))
			{
				throw new Exception(Res.Connections.ConfigurationSignature);
			}
		}

		/// <summary>
		/// The metadata is a Resource snippet that is wrapped and validated, and a missing Read
		/// becomes an empty one. Results are cached by the text's hash code.
		/// </summary>
		internal JsResource GetExtendedResource(string metadata)
		{
			if (string.IsNullOrEmpty(metadata))
			{
				return null;
			}

			int hash = metadata.GetHashCode();
			JsResource jsResource = (JsResource) m_searchResultItems[hash];
			if (jsResource != null)
			{
				return jsResource;
			}

			metadata = string.Format(Consts.ResourceWrapConfigration_1P, metadata);
			Resource resource = LoadXmlConfiguration(metadata).Resources.Resource[0];
			if (resource.Read == null)
			{
				resource.Read = new[] {new Read()};
			}

			ObjectInstance external = null;
			ConnectionManager configuration = GetConfiguration();
			if (!string.IsNullOrEmpty(resource.Template))
			{
				// Clearing the name lets CopyProperties fill it from the template. Configured
				// template resources take precedence over existing resources with the same name.
				// External is borrowed from the resource named as the template.
				resource.Name = null;
				Hashtable templates = Utils.CreateCaseInsensitiveHashtable(true);
				if (configuration.Resources.Template.Resource != null)
				{
					foreach (Resource template in configuration.Resources.Template.Resource)
					{
						if (!templates.Contains(template.Name))
						{
							templates[template.Name] = template;
						}
					}
				}

				foreach (JsResource existing in EnsureResourceList().Values)
				{
					if (!templates.Contains(existing.Configuration.Name))
					{
						templates[existing.Configuration.Name] = existing.Configuration;
					}
				}

				ApplyResourceTemplate(resource, templates);
				external = GetResource(resource.Template).External;
			}

			if (configuration.Resources.Template.Field != null)
			{
				Hashtable fieldTemplates = Utils.CreateCaseInsensitiveHashtable(true);
				foreach (Field field in configuration.Resources.Template.Field)
				{
					fieldTemplates[field.Name] = field;
				}

				ApplyFieldTemplates(resource, fieldTemplates);
			}

			jsResource = new JsResource(this);
			jsResource.Configuration = resource;
			jsResource.External = external;
			m_searchResultItems[hash] = jsResource;
			return jsResource;
		}

		/// <summary>
		/// An existing own property is simply assigned and keeps its attributes. A new one is
		/// defined as writable and configurable but not enumerable, so CreateRequest and other
		/// IsEnumerable filters skip it.
		/// </summary>
		internal static void SetNonEnumProperty(ObjectInstance target, object key, object value)
		{
			if (ObjectInstance.HasOwnProperty(target.Engine, target, key))
			{
				target[key] = value;
				return;
			}

			target.DefineProperty(key, new PropertyDescriptor(value, PropertyAttributes.Writable | PropertyAttributes.Configurable), false);
		}

		/// <summary>
		/// Matches the name case-insensitively and falls back to the first entry, for example when
		/// the name is empty. Returns null when no authentications exist.
		/// </summary>
		internal static WelreRio.Rest.Configuration.Authentication GetAuthentication(ConnectionManager configuration, string authentication)
		{
			if (configuration?.Authentication == null)
			{
				return null;
			}

			WelreRio.Rest.Configuration.Authentication result = Array.Find(configuration.Authentication,
				delegate(WelreRio.Rest.Configuration.Authentication a) { return string.Compare(a.Name, authentication, true) == 0; });
			if (result == null && configuration.Authentication.Length != 0)
			{
				result = configuration.Authentication[0];
			}

			return result;
		}

		/// <summary>
		/// Uses reflection to call UriParser's non-public method named by GetSyntaxMethodName for
		/// http and clears one bit in its non-public flags field. The same flags value is then
		/// written to the https parser, so https ends up with a copy of http's adjusted flags. It
		/// runs once, from the static constructor.
		/// </summary>
		private static void FixHackyCrazyStuff()
		{
			Type uriParserType = typeof(UriParser);
			UriParser parser = (UriParser) uriParserType.InvokeMember(GetSyntaxMethodName,
				BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, null, new object[] {"http"});
			int flags = (int) uriParserType.InvokeMember(FlagsFieldName,
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, parser, new object[0]);
			flags &= ~0x2000000;
			uriParserType.InvokeMember(FlagsFieldName,
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, null, parser, new object[] {flags});

			parser = (UriParser) uriParserType.InvokeMember(GetSyntaxMethodName,
				BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, null, new object[] {"https"});
			uriParserType.InvokeMember(FlagsFieldName,
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, null, parser, new object[] {flags});
		}

		/// <summary>
		/// The Documentation text, trimmed, must start with RequiredParameterPrefix, compared
		/// without regard to case.
		/// </summary>
		internal static bool IsRequiredParameter(UserParameter parameter)
		{
			return (parameter.Documentation ?? string.Empty).Trim().StartsWith(RequiredParameterPrefix, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Field templates are registered first, with the first of each name winning, then stripped
		/// of direct self-references and resolved against each other. Each resource then applies
		/// its resource template, expands compositions and applies field templates. Afterwards it
		/// registers itself, so later resources, but not earlier ones, can use it as a template.
		/// </summary>
		private void ResolveTemplates(ConnectionManager configuration)
		{
			Hashtable fieldTemplates = Utils.CreateCaseInsensitiveHashtable(true);
			Hashtable resourceTemplates = Utils.CreateCaseInsensitiveHashtable(true);

			if (configuration.Resources.Template != null)
			{
				if (configuration.Resources.Template.Field != null)
				{
					foreach (Field field in configuration.Resources.Template.Field)
					{
						ClearRecursiveTemplate(field.Component, field.Name);
						if (!fieldTemplates.Contains(field.Name))
						{
							fieldTemplates[field.Name] = field;
						}
					}

					ResolveFieldTemplates(configuration.Resources.Template.Field, fieldTemplates, null);
				}

				if (configuration.Resources.Template.Resource != null)
				{
					foreach (Resource resource in configuration.Resources.Template.Resource)
					{
						if (!resourceTemplates.Contains(resource.Name))
						{
							resourceTemplates[resource.Name] = resource;
						}
					}
				}
			}

			if (configuration.Resources.Resource != null)
			{
				foreach (Resource resource in configuration.Resources.Resource)
				{
					if (!string.IsNullOrEmpty(resource.Template))
					{
						ApplyResourceTemplate(resource, resourceTemplates);
					}

					if (resource.Fields?.Composition != null)
					{
						resource.Fields.Field = Concat(resource.Fields.Field, ExpandCompositions(resource.Fields.Composition));
						resource.Fields.Composition = null;
					}

					ApplyFieldTemplates(resource, fieldTemplates);
					if (!resourceTemplates.Contains(resource.Name))
					{
						resourceTemplates[resource.Name] = resource;
					}
				}
			}

			if (configuration.Resources.External != null)
			{
				foreach (ExternalResource external in configuration.Resources.External)
				{
					if (!string.IsNullOrEmpty(external.Resource.Template))
					{
						ApplyResourceTemplate(external.Resource, resourceTemplates);
					}

					ApplyFieldTemplates(external.Resource, fieldTemplates);
				}
			}
		}

		/// <summary>
		/// A nested field inside template T that refers to T itself becomes a leaf with the
		/// Recursive values. Without this, expansion would never end.
		/// </summary>
		private static void ClearRecursiveTemplate(Field[] fields, string templateName)
		{
			if (fields == null)
			{
				return;
			}

			foreach (Field field in fields)
			{
				if (field.Template == templateName)
				{
					field.Template = null;
					field.DataType = RecursiveFieldDataType;
					field.Composite = RecursiveFieldComposite;
					field.IsArray = RecursiveFieldIsArray;
					field.Component = null;
				}

				ClearRecursiveTemplate(field.Component, templateName);
			}
		}

		/// <summary>
		/// An unknown template name does nothing. The template's own template is applied first, so
		/// chains resolve bottom-up, and a template naming itself throws. The resource keeps its
		/// own non-null strings, gets Service only when it has none, and has fields, reads and
		/// actions merged. Clearing the template's Template prevents reapplying it.
		/// </summary>
		private static void ApplyResourceTemplate(Resource resource, Hashtable templates)
		{
			if (!templates.ContainsKey(resource.Template))
			{
				return;
			}

			Resource template = (Resource) templates[resource.Template];
			if (!string.IsNullOrEmpty(template.Template))
			{
				if (resource.Template == template.Template)
				{
					throw new Exception(string.Format(RecursiveTemplate_1P, resource.Template));
				}

				ApplyResourceTemplate(template, templates);
			}

			CopyProperties(template, resource);
			if (resource.Service == null && template.Service != null)
			{
				resource.Service = template.Service;
			}

			MergeFields(template, resource);
			MergeRead(template, resource);
			resource.Create = MergeAction(template.Create, resource.Create);
			resource.Update = MergeAction(template.Update, resource.Update);
			resource.Delete = MergeAction(template.Delete, resource.Delete);
			resource.Upsert = MergeAction(template.Upsert, resource.Upsert);
			template.Template = string.Empty;
		}

		/// <summary>
		/// Creates the target when it is missing. Only gaps in it are filled from the template.
		/// </summary>
		private static ErrorHandling MergeErrorHandling(ErrorHandling source, ErrorHandling target)
		{
			ErrorHandling result = target;
			if (source == null)
			{
				return result;
			}

			if (result == null)
			{
				result = new ErrorHandling();
			}

			CopyProperties(source, result);
			return result;
		}

		/// <summary>
		/// Template fields and compositions come before the resource's own, and compositions are
		/// expanded into fields. When the template has external fields, the resource gets at least
		/// one. Every resource external is gap-filled from the template's first external, and its
		/// Parameters are replaced when that external has a Field.
		/// </summary>
		private static void MergeFields(Resource source, Resource target)
		{
			if (target.Fields == null)
			{
				target.Fields = new Fields();
			}

			if (source.Fields != null)
			{
				CopyProperties(source.Fields, target.Fields);
			}

			if (source.Fields?.Field != null)
			{
				target.Fields.Field = Concat(source.Fields.Field, target.Fields.Field);
			}

			if (source.Fields?.Composition != null)
			{
				target.Fields.Composition = Concat(source.Fields.Composition, target.Fields.Composition);
			}

			target.Fields.Field = Concat(target.Fields.Field, ExpandCompositions(target.Fields.Composition));
			if (source.Fields?.External == null)
			{
				return;
			}

			if (target.Fields.External == null)
			{
				target.Fields.External = new[] {new ExternalField()};
			}

			ExternalField sourceExternal = source.Fields.External[0];
			foreach (ExternalField targetExternal in target.Fields.External)
			{
				CopyProperties(sourceExternal, targetExternal);
				if (sourceExternal.Field != null)
				{
					targetExternal.Parameters = sourceExternal.Parameters;
					if (targetExternal.Field == null)
					{
						targetExternal.Field = new Field();
					}

					ApplyTemplateField(sourceExternal.Field, targetExternal.Field);
				}
			}
		}

		/// <summary>
		/// A Fields.Template prepends that template's components. Each field template is applied
		/// and then cleared. An external field template must exist unless it is a script
		/// expression, otherwise ObjectNotFound is thrown.
		/// </summary>
		private static void ApplyFieldTemplates(Resource resource, Hashtable templates)
		{
			if (resource.Fields == null)
			{
				return;
			}

			if (!string.IsNullOrEmpty(resource.Fields.Template))
			{
				Field template = (Field) templates[resource.Fields.Template];
				resource.Fields.Field = Concat(template.Component, resource.Fields.Field);
			}

			if (resource.Fields.Field != null)
			{
				foreach (Field field in resource.Fields.Field)
				{
					if (!string.IsNullOrEmpty(field.Template))
					{
						ApplyTemplateField((Field) templates[field.Template], field);
						field.Template = string.Empty;
					}
				}
			}

			if (resource.Fields.External != null)
			{
				foreach (ExternalField external in resource.Fields.External)
				{
					if (!string.IsNullOrEmpty(external.Field?.Template))
					{
						if (!templates.Contains(external.Field.Template))
						{
							if (!IsTemplateExpression(external.Field.Template))
							{
								throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, external.Field.Template));
							}
						}
						else
						{
							ApplyTemplateField((Field) templates[external.Field.Template], external.Field);
							external.Field.Template = string.Empty;
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills only gaps in field. Giving an unnamed templated field an empty name stops
		/// CopyProperties from copying the template's name, because only null strings are filled.
		/// Components are concatenated with the template's first.
		/// </summary>
		public static void ApplyTemplateField(Field template, Field field)
		{
			if (!string.IsNullOrEmpty(field.Template) && field.Name == null)
			{
				field.Name = string.Empty;
			}

			CopyProperties(template, field);
			if (template.Get != null)
			{
				field.Get = MergeGet(template.Get, field.Get);
			}

			if (template.Set != null)
			{
				field.Set = MergeSet(template.Set, field.Set);
			}

			if (template.Create != null)
			{
				field.Create = MergeSet(template.Create, field.Create);
			}

			if (template.Update != null)
			{
				field.Update = MergeSet(template.Update, field.Update);
			}

			if (template.Upsert != null)
			{
				field.Upsert = MergeSet(template.Upsert, field.Upsert);
			}

			if (template.Component != null)
			{
				field.Component = Concat(template.Component, field.Component);
			}
		}

		/// <summary>
		/// Gap-fills the target, which is created when missing. Template parameters replace the
		/// field's own parameters instead of merging with them.
		/// </summary>
		private static Get MergeGet(Get source, Get target)
		{
			Get result = target;
			if (result == null)
			{
				result = new Get();
			}

			CopyProperties(source, result);
			if (source.Parameters != null)
			{
				result.Parameters = source.Parameters;
			}

			return result;
		}

		/// <summary>
		/// As in MergeGet, but Regular defaults to true when neither side specified it.
		/// </summary>
		private static Set MergeSet(Set source, Set target)
		{
			Set result = target;
			if (result == null)
			{
				result = new Set();
			}

			CopyProperties(source, result);
			if (!result.RegularSpecified)
			{
				result.Regular = true;
			}

			if (source.Parameters != null)
			{
				result.Parameters = source.Parameters;
			}

			return result;
		}

		/// <summary>
		/// Reads are keyed by Id, with empty meaning the default read. A template read missing from
		/// the resource is added. An existing default read is skipped in the loop; the template's
		/// default read then fills gaps in every read. For example, resource reads default and byId
		/// with template reads default and byDate give three reads.
		/// </summary>
		private static void MergeRead(Resource source, Resource target)
		{
			if (source.Read == null)
			{
				return;
			}

			Hashtable reads = new Hashtable();
			if (target.Read != null)
			{
				foreach (Read read in target.Read)
				{
					reads[read.Id ?? string.Empty] = read;
				}
			}

			foreach (Read read in source.Read)
			{
				string id = read.Id ?? string.Empty;
				Read existing = (Read) reads[id];
				if (existing == null)
				{
					reads[id] = existing = new Read();
				}
				else if (string.IsNullOrEmpty(id))
				{
					continue;
				}

				MergeRead(read, existing);
			}

			Read defaultRead = Array.Find(source.Read, delegate(Read r) { return string.IsNullOrEmpty(r.Id); });
			if (defaultRead != null)
			{
				foreach (DictionaryEntry entry in reads)
				{
					MergeRead(defaultRead, (Read) entry.Value);
				}
			}

			// The array order follows Hashtable enumeration, not configuration order.
			target.Read = (Read[]) new ArrayList(reads.Values).ToArray(typeof(Read));
		}

		/// <summary>
		/// The target's own parameters come first, followed by the template's. The Iterator is
		/// taken only when missing.
		/// </summary>
		private static void MergeRead(Read source, Read target)
		{
			CopyProperties(source, target);
			if (source.Parameters != null)
			{
				target.Parameters = Concat(target.Parameters, source.Parameters);
			}

			if (source.Iterator != null && target.Iterator == null)
			{
				target.Iterator = source.Iterator;
			}

			target.User = MergeUserParameters(source.User, target.User);
		}

		/// <summary>
		/// Creates the action when missing. BodyRequired defaults to true for every action type
		/// except Delete. Parameters are the target's followed by the template's.
		/// </summary>
		private static T MergeAction<T>(WelreRio.Rest.Configuration.Action source, T target) where T : WelreRio.Rest.Configuration.Action, new()
		{
			T result = target;
			if (source == null)
			{
				return result;
			}

			if (result == null)
			{
				result = new T();
			}

			CopyProperties(source, result);
			if (!result.BodyRequiredSpecified)
			{
				result.BodyRequired = typeof(T) != typeof(Delete);
			}

			result.ErrorHandling = MergeErrorHandling(source.ErrorHandling, result.ErrorHandling);
			result.User = MergeUserParameters(source.User, result.User);
			if (source.Parameters != null)
			{
				result.Parameters = Concat(result.Parameters, source.Parameters);
			}

			return result;
		}

		/// <summary>
		/// Reflects over the source's runtime type, so the target must have the same properties. A
		/// string is copied only when the target's value is null, so an empty string counts as set.
		/// A primitive or enum is copied only when its Specified flag is true on the source and
		/// false on the target. Arrays and objects are never copied.
		/// </summary>
		private static void CopyProperties(object source, object target)
		{
			Type type = source.GetType();
			foreach (PropertyInfo property in type.GetProperties())
			{
				object sourceValue = property.GetValue(source, null);
				object targetValue = property.GetValue(target, null);
				if (property.PropertyType == typeof(string))
				{
					if (targetValue == null && sourceValue != null)
					{
						property.SetValue(target, sourceValue, null);
					}
				}
				else if (property.PropertyType.IsPrimitive || property.PropertyType.IsEnum)
				{
					if (!property.Name.EndsWith("Specified"))
					{
						PropertyInfo specified = type.GetProperty(property.Name + "Specified");
						if (specified != null && (bool) specified.GetValue(source, null) && !(bool) specified.GetValue(target, null))
						{
							property.SetValue(target, sourceValue, null);
							specified.SetValue(target, true, null);
						}
					}
				}
			}
		}

		/// <summary>
		/// A null array on either side counts as empty. The result is always a new array and is
		/// never null.
		/// </summary>
		private static T[] Concat<T>(T[] first, T[] second)
		{
			ArrayList result = new ArrayList();
			if (first != null)
			{
				result.AddRange(first);
			}

			if (second != null)
			{
				result.AddRange(second);
			}

			return (T[]) result.ToArray(typeof(T));
		}

		/// <summary>
		/// The path stack holds the root field's name and the templates being expanded on the
		/// current branch. A field whose template is already on the stack becomes a recursive leaf,
		/// which stops indirect cycles such as A→B→A.
		/// </summary>
		private static void ResolveFieldTemplates(Field[] fields, Hashtable templates, Stack<string> path)
		{
			if (fields == null)
			{
				return;
			}

			if (path == null)
			{
				path = new Stack<string>();
			}

			bool isRoot = false;
			foreach (Field field in fields)
			{
				if (path.Count == 0)
				{
					path.Push(field.Name);
					isRoot = true;
				}

				bool hasTemplate = false;
				if (!string.IsNullOrEmpty(field.Template) && templates.ContainsKey(field.Template))
				{
					hasTemplate = true;
					bool isRecursive = false;
					if (path.Contains(field.Template))
					{
						isRecursive = true;
					}
					else
					{
						path.Push(field.Template);
					}

					Field template = (Field) templates[field.Template];
					if (isRecursive)
					{
						field.Component = null;
						field.DataType = RecursiveFieldDataType;
						field.Composite = RecursiveFieldComposite;
					}
					else
					{
						ApplyTemplateField(template, field);
					}

					field.Template = string.Empty;
				}

				if (field.Composition != null)
				{
					field.Component = Concat(field.Component, ExpandCompositions(field.Composition));
					field.Composition = null;
				}

				ResolveFieldTemplates(field.Component, templates, path);
				// Pops what this level pushed, so sibling branches do not inherit each other's
				// path.
				if (hasTemplate && path.Count > 0)
				{
					path.Pop();
				}
				else if (isRoot && path.Count == 1)
				{
					path.Pop();
				}
			}
		}

		/// <summary>
		/// Template parameters are copied rather than shared. For a resource parameter with the
		/// same case-sensitive name, the copy keeps its own non-null strings and only takes missing
		/// ones from it. Other resource parameters are appended.
		/// </summary>
		private static UserParameter[] MergeUserParameters(UserParameter[] source, UserParameter[] target)
		{
			if (source == null)
			{
				return target;
			}

			if (target == null)
			{
				return source;
			}

			List<UserParameter> result = new List<UserParameter>();
			foreach (UserParameter parameter in source)
			{
				UserParameter copy = new UserParameter();
				CopyProperties(parameter, copy);
				result.Add(copy);
			}

			foreach (UserParameter resParam in target)
			{
				UserParameter existing = result.Find(delegate(UserParameter p) { return p.Name.Equals(resParam.Name); });
				if (existing == null)
				{
					result.Add(resParam);
				}
				else
				{
					CopyProperties(resParam, existing);
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// Each component becomes a new field carrying the composition's Get and Set.
		/// </summary>
		private static Field[] ExpandCompositions(Composition[] compositions)
		{
			if (compositions == null)
			{
				return null;
			}

			ArrayList fields = new ArrayList();
			foreach (Composition composition in compositions)
			{
				foreach (Field component in composition.Component)
				{
					Field field = new Field();
					ApplyTemplateField(component, field);
					if (composition.Get != null)
					{
						field.Get = MergeGet(composition.Get, field.Get);
					}

					if (composition.Set != null)
					{
						field.Set = MergeSet(composition.Set, field.Set);
					}

					fields.Add(field);
				}
			}

			return (Field[]) fields.ToArray(typeof(Field));
		}

		/// <summary>
		/// Merges a cloned resource's fields and actions with themselves, which applies the action
		/// defaults such as BodyRequired.
		/// </summary>
		private void ApplySelfTemplates(Resource resource)
		{
			if (resource.Fields != null && resource.Fields.Field != null)
			{
				foreach (Field field in resource.Fields.Field)
				{
					ApplyTemplateField(field, field);
				}
			}

			resource.Create = MergeAction(resource.Create, resource.Create);
			resource.Update = MergeAction(resource.Update, resource.Update);
			resource.Delete = MergeAction(resource.Delete, resource.Delete);
			resource.Upsert = MergeAction(resource.Upsert, resource.Upsert);
		}

		#endregion

		#region Token

		/// <summary>
		/// Opened with ReadWrite sharing so other processes can keep updating the file. Requesting
		/// write access makes a read-only file fail. The access and refresh tokens are decrypted
		/// with the password.
		/// </summary>
		internal ObjectInstance LoadToken(string path, string password, bool writable = false)
		{
			RestToken token = null;
			using (FileStream stream = File.Open(path, FileMode.Open, writable ? FileAccess.ReadWrite : FileAccess.Read, FileShare.ReadWrite))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(RestToken));
				token = (RestToken) serializer.Deserialize(stream);
			}

			token.Token = Decrypt(token.Token, password);
			token.RefreshToken = Decrypt(token.RefreshToken, password);
			return CreateJsToken(token, password);
		}

		/// <summary>
		/// Reads the token XML by id from the database store and decrypts it like the file variant.
		/// </summary>
		internal ObjectInstance LoadDatabaseToken(string connectionString, string tokenId, string password)
		{
			RestToken token = null;
			using (TokenDatabaseStorage storage = new TokenDatabaseStorage(connectionString))
			{
				string xml = storage.LoadToken(tokenId);
				XmlSerializer serializer = new XmlSerializer(typeof(RestToken));
				using (StringReader reader = new StringReader(xml))
				{
					token = (RestToken) serializer.Deserialize(reader);
				}
			}

			token.Token = Decrypt(token.Token, password);
			token.RefreshToken = Decrypt(token.RefreshToken, password);
			return CreateJsToken(token, password);
		}

		/// <summary>
		/// On an IOException, such as a lock held by another process, it waits one second. If the
		/// file's last-write time changed in the meantime, another writer saved a token, so that
		/// token is loaded and returned instead; otherwise the exception is rethrown.
		/// </summary>
		internal ObjectInstance SaveToken(string path, string password, ObjectInstance token)
		{
			Utils.Requires(!string.IsNullOrEmpty(path), FilesRef);
			Utils.Requires(!string.IsNullOrEmpty(password), TokenPasswordRequired);

			ObjectInstance result = token;
			string xml = SerializeToken(token, password);
			DateTime lastWrite = File.GetLastWriteTime(path);
			try
			{
				File.WriteAllText(path, xml);
			}
			catch (IOException)
			{
				Thread.Sleep(1000);
				if (lastWrite != File.GetLastWriteTime(path))
				{
					result = LoadToken(path, password, false);
				}
				else
				{
					throw;
				}
			}

			return result;
		}

		/// <summary>
		/// CheckNameExist returns the transaction under which the update or insert runs, and the
		/// transaction is committed afterwards.
		/// </summary>
		internal void SaveDatabaseToken(string connectionString, string tokenId, string password, ObjectInstance token)
		{
			Utils.Requires(!string.IsNullOrEmpty(connectionString), TokenConnectionRequired);
			Utils.Requires(!string.IsNullOrEmpty(tokenId), TokenIdRequired);
			Utils.Requires(!string.IsNullOrEmpty(password), TokenPasswordRequired);

			string xml = SerializeToken(token, password);
			using (TokenDatabaseStorage storage = new TokenDatabaseStorage(connectionString))
			{
				SqlTransaction transaction;
				if (storage.CheckNameExist(tokenId, out transaction))
				{
					storage.UpdateToken(tokenId, xml, transaction);
				}
				else
				{
					storage.InsertToken(tokenId, xml, transaction);
				}

				transaction.Commit();
				transaction.Dispose();
			}
		}

		/// <summary>
		/// DateTime.MinValue means no expiration and maps to undefined. Any other date becomes a
		/// script Date from epoch milliseconds.
		/// </summary>
		internal object GetJsDate(DateTime date)
		{
			object result = Undefined.Value;
			if (date != DateTime.MinValue)
			{
				result = Engine.Date.Construct(date.ToUnixTimeMilliseconds());
			}

			return result;
		}

		/// <summary>
		/// The four standard entries come first. An extra parameter with the same name as one
		/// already present throws. Secret-named values are decrypted, and a value that fails to
		/// decrypt is kept as stored.
		/// </summary>
		private ObjectInstance CreateJsToken(RestToken token, string password)
		{
			ObjectInstance result = Engine.Object.Construct();
			result[ConfigurationItem] = token.Configuration;
			result[AccessTokenRef] = token.Token;
			result[RefreshTokenRef] = token.RefreshToken;
			result[ExpirationRef] = GetJsDate(token.Expiration);
			foreach (KeyValuePair<string, string> parameter in token.Parameters)
			{
				if (result.HasProperty(parameter.Key))
				{
					throw new Exception(string.Format(Res.Common.DuplicateFound_1P, parameter.Key));
				}

				string value = parameter.Value;
				if (IsSecretParameter(parameter.Key))
				{
					try
					{
						value = Decrypt(value, password);
					}
					catch (Exception)
					{
					}
				}

				result[parameter.Key] = value;
			}

			return result;
		}

		/// <summary>
		/// Compares the lower-cased name against the password and secret keywords, so any name that
		/// contains either one counts as secret.
		/// </summary>
		private static bool IsSecretParameter(string name)
		{
			return name.ToLower().Contains(PasswordKeyword) || name.ToLower().Contains(SecretKeyword);
		}

		/// <summary>
		/// Every defined, non-object property apart from the four standard ones is saved, with
		/// secret-named values encrypted. The access and refresh tokens are encrypted last.
		/// </summary>
		private static string SerializeToken(ObjectInstance token, string password)
		{
			RestToken restToken = new RestToken();
			restToken.Configuration = Convert.ToString(token[ConfigurationItem]);
			restToken.Token = Convert.ToString(token[AccessTokenRef]);
			if (!JavaScriptUtils.IsUndefinedValue(token[RefreshTokenRef]))
			{
				restToken.RefreshToken = Convert.ToString(token[RefreshTokenRef]);
			}

			if (!JavaScriptUtils.IsUndefinedValue(token[ExpirationRef]))
			{
				restToken.Expiration = ((DateInstance) token[ExpirationRef]).Value;
			}

			foreach (PropertyNameAndValue property in token.Properties)
			{
				if (!JavaScriptUtils.IsUndefinedValue(property.Value) && !(property.Value is ObjectInstance))
				{
					string name = property.Key.ToString();
					if (name != ConfigurationItem && name != AccessTokenRef && name != RefreshTokenRef && name != ExpirationRef)
					{
						string value = Convert.ToString(property.Value);
						if (IsSecretParameter(name))
						{
							value = Encrypt(value, password);
						}

						restToken.Parameters.Add(name, value);
					}
				}
			}

			restToken.Token = Encrypt(restToken.Token, password);
			restToken.RefreshToken = Encrypt(restToken.RefreshToken, password);
			return Utils.SerializeObject(restToken, null);
		}

		/// <summary>
		/// The key is the SHA-1 hash of the UTF-16 password resized to the 3DES key size, and the
		/// IV is derived the same way from an empty string. Encrypt and Decrypt must use identical
		/// derivations for values to round-trip.
		/// </summary>
		private static string Encrypt(string value, string password)
		{
			TripleDESCryptoServiceProvider provider = new TripleDESCryptoServiceProvider();
			provider.Key = DeriveKey(password, provider.KeySize / 8);
			provider.IV = DeriveKey(string.Empty, provider.BlockSize / 8);
			byte[] data = Encoding.Unicode.GetBytes(value);
			MemoryStream output = new MemoryStream();
			CryptoStream stream = new CryptoStream(output, provider.CreateEncryptor(), CryptoStreamMode.Write);
			stream.Write(data, 0, data.Length);
			stream.FlushFinalBlock();
			return Convert.ToBase64String(output.ToArray());
		}

		private static string Decrypt(string value, string password)
		{
			TripleDESCryptoServiceProvider provider = new TripleDESCryptoServiceProvider();
			provider.Key = DeriveKey(password, provider.KeySize / 8);
			provider.IV = DeriveKey(string.Empty, provider.BlockSize / 8);
			byte[] data = Convert.FromBase64String(value);
			MemoryStream output = new MemoryStream();
			CryptoStream stream = new CryptoStream(output, provider.CreateDecryptor(), CryptoStreamMode.Write);
			stream.Write(data, 0, data.Length);
			try
			{
				// A wrong password normally shows up as a padding error at the final block, which
				// is reported as an invalid token password.
				stream.FlushFinalBlock();
			}
			catch (CryptographicException x)
			{
				throw new Exception(Res.Connections.InvalidTokenPwd, x);
			}

			return Encoding.Unicode.GetString(output.ToArray());
		}

		private static byte[] DeriveKey(string password, int length)
		{
			SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
			byte[] data = Encoding.Unicode.GetBytes(password);
			byte[] hash = sha.ComputeHash(data);
			// SHA-1 gives 20 bytes. Array.Resize pads with zero bytes to reach a 24-byte key and
			// truncates to reach an 8-byte IV.
			Array.Resize(ref hash, length);
			return hash;
		}

		private WelreRio.Rest.Configuration.Authentication GetConnectionoConfigurationOAuth()
		{
			return GetAuthentication(GetConfiguration(), Authentication);
		}

		/// <summary>
		/// Runs for every request that is not marked as no-authenticate. Retries only log, so
		/// parameters added on the first attempt stay on the request. The steps are: set default
		/// credentials, obtain the token, refresh it when expired, then add authentication
		/// parameters from the cache or from templates.
		/// </summary>
		private void OnAuthenticateRequest(IRestRequest request)
		{
			if (request.Attempts > 0)
			{
				LogEvent(AuthenticateTitle, AuthenticateAttempt + request.Attempts);
				return;
			}

			request.Credentials = CredentialCache.DefaultCredentials;
			var auth = GetConnectionoConfigurationOAuth();
			if (auth == null)
			{
				LogEvent(AuthenticateTitle, AuthenticateNone);
				return;
			}

			LogEvent(AuthenticateStart);

			TokenAuthentication tokenAuth = auth.Token;
			if (tokenAuth != null)
			{
				Hashtable data = new Hashtable();
				DateInstance expiration = null;
				if (m_authenticatorToken == null)
				{
					ObjectInstance token = Engine.Object.Construct();
					// Without a stored Authorized token, the token is requested with the
					// no-authenticate marker so this handler is skipped. Expiration must evaluate
					// to epoch milliseconds. Result gives the access token.
					if (tokenAuth.Authorized == null)
					{
						IRestRequest tokenRequest = SetupRequest(tokenAuth, data);
						tokenRequest.Parameters.Insert(0, new Parameter {Name = Consts.ParamNoAuthenticate});
						object tokenResult = ExecuteRequest<object>(tokenRequest);
						data[Variables.Item] = tokenResult;
						if (tokenResult is ObjectInstance)
						{
							token = (ObjectInstance) tokenResult;
						}

						data[Consts.TokenRef] = token;
						if (tokenAuth.Refresh != null)
						{
							expiration = Engine.Date.Construct(Convert.ToDouble(EvaluateTemplate(tokenAuth.Refresh.Expiration, data)));
							token[ExpirationRef] = expiration;
						}

						token[AccessTokenRef] = EvaluateTemplate<string>(tokenAuth.Result, data);
						m_authenticatorToken = token;
					}
					else
					{
						token = TokenStoreType == Consts.TokenStoreFile
							? LoadToken(TokenStore, TokenPassword, false)
							: LoadDatabaseToken(TokenStore, TokenId, TokenPassword);
						m_authenticatorToken = token;
					}
				}

				TokenRefresh refresh = tokenAuth.Refresh;
				if (refresh != null)
				{
					expiration = (DateInstance) m_authenticatorToken[ExpirationRef];
					// A refresh happens once the current UTC time reaches the expiration. A failed
					// refresh reloads the token from the store, where another process may already
					// have refreshed it, and continues without saving.
					if (!(DateTime.UtcNow < expiration.Value))
					{
						data[Consts.TokenRef] = m_authenticatorToken;
						IRestRequest refreshRequest = SetupRequest(refresh, data);
						bool refreshed = true;
						try
						{
							refreshRequest.Parameters.Insert(0, new Parameter {Name = Consts.ParamNoAuthenticate});
							object refreshResult = ExecuteRequest<object>(refreshRequest);
							data[Variables.Item] = refreshResult;
						}
						catch (Exception x)
						{
							LogEvent(RefreshTitle, RefreshFailed + x.Message);
							if (!string.IsNullOrEmpty(TokenStore))
							{
								m_authenticatorToken = TokenStoreType == Consts.TokenStoreFile
									? LoadToken(TokenStore, TokenPassword, false)
									: LoadDatabaseToken(TokenStore, TokenId, TokenPassword);
							}

							refreshed = false;
						}

						if (refreshed)
						{
							expiration = Engine.Date.Construct(Convert.ToDouble(EvaluateTemplate(refresh.Expiration, data)));
							m_authenticatorToken[ExpirationRef] = expiration;
							m_authenticatorToken[AccessTokenRef] = EvaluateTemplate<string>(tokenAuth.Result, data);
							string refreshToken = EvaluateTemplate<string>(refresh.Result, data);
							if (!string.IsNullOrEmpty(refreshToken))
							{
								m_authenticatorToken[RefreshTokenRef] = refreshToken;
							}

							// A refreshed token is persisted only when it carries a Configuration
							// value. Clearing the persisted headers makes them rebuild from the
							// new token.
							if (!string.IsNullOrEmpty(Convert.ToString(m_authenticatorToken[ConfigurationItem])))
							{
								if (TokenStoreType == Consts.TokenStoreFile)
								{
									m_authenticatorToken = SaveToken(TokenStore, TokenPassword, m_authenticatorToken);
								}
								else
								{
									SaveDatabaseToken(TokenStore, TokenId, TokenPassword, m_authenticatorToken);
								}
							}

							LogEvent(RefreshTitle, RefreshSucceeded);
							m_persistedHeaders.Clear();
						}
					}
				}
			}

			// Cached parameters are reused without evaluating templates.
			if (m_persistedHeaders.Count > 0)
			{
				foreach (Parameter parameter in m_persistedHeaders)
				{
					request.AddParameter(parameter);
				}

				LogEvent(PersistedTitle, PersistedPrefix + m_persistedHeaders.Count + PersistedSuffix);
				return;
			}

			// Authentication parameters are evaluated with the outgoing request as a script object
			// and with the token. Each one replaces a parameter of the same name, ignoring case,
			// or is appended; only appended ones are kept when the authentication is Cached.
			var authRequest = new RestSharp.RestRequest();
			SetupRequestParameters(authRequest, auth.Parameters, new Hashtable
			{
				{Consts.RequestRef, JsConnection.GetJsRequest(Engine, request)},
				{Consts.TokenRef, m_authenticatorToken}
			});

			foreach (Parameter parameter in authRequest.Parameters)
			{
				int index = request.Parameters.FindIndex(delegate(Parameter p) { return p.Name.Equals(parameter.Name, StringComparison.OrdinalIgnoreCase); });
				if (index != -1)
				{
					request.Parameters[index] = parameter;
				}
				else
				{
					request.AddParameter(parameter);
					if (auth.Cached)
					{
						m_persistedHeaders.Add(parameter);
					}
				}
			}
		}

		#endregion

		#region File manager

		/// <summary>
		/// An empty path or one made only of slashes is a directory. Roots marked for directory
		/// suffixes decide by a trailing slash. Otherwise the parent is listed and a matching entry
		/// flagged as a directory is searched for. Any exception gives false.
		/// </summary>
		public bool IsDirectory(string path)
		{
			try
			{
				path = NormalizePath(path);
				string trimmed = path.TrimEnd(Path.AltDirectorySeparatorChar);
				if (string.IsNullOrEmpty(trimmed))
				{
					return true;
				}

				if (IsDirectorySuffixed())
				{
					return path.EndsWith(Path.AltDirectorySeparatorChar.ToString());
				}

				string parent = NormalizePath(Utils.GetDirectoryName(trimmed));
				if (!parent.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				{
					parent += Path.AltDirectorySeparatorChar;
				}

				foreach (IFileInfo info in GetListing(parent, false, true))
				{
					if (info.FullName.Equals(path, StringComparison.OrdinalIgnoreCase) && info.IsDirectory)
					{
						return true;
					}
				}
			}
			catch
			{
			}

			return false;
		}

		public long SendFile(string localPath, string remotePath, bool overwrite)
		{
			long size = 0;
			using (Stream stream = File.OpenRead(localPath))
			{
				size = SendStream(stream, remotePath, overwrite);
			}

			return size;
		}

		/// <summary>
		/// Without overwrite, an existing listing entry makes it return 0 without sending. The Send
		/// expression returns the size, and unparsable text counts as 0. A positive size drops the
		/// cached listings of the parent and of the path.
		/// </summary>
		public long SendStream(Stream stream, string remotePath, bool overwrite)
		{
			remotePath = EnsureRootPath(remotePath);
			if (!overwrite && GetListing(remotePath, false, false).Length != 0)
			{
				return 0;
			}

			long size = 0;
			int root = GetRootIndex(remotePath);
			Hashtable data = new Hashtable
			{
				{Consts.FromStreamRef, new JsStream(Engine, stream)},
				{Consts.ToPathRef, GetRemotePath(root, remotePath)}
			};
			long.TryParse(EvaluateTemplate<string>(GetRootExpression(root, SendOperation), data), out size);
			if (size > 0)
			{
				string parent = NormalizePath(Utils.GetDirectoryName(remotePath)) + Path.AltDirectorySeparatorChar;
				lock (m_fileList)
				{
					m_fileList.Remove(GetCacheKey(parent));
					m_fileList.Remove(GetCacheKey(remotePath));
				}
			}

			return size;
		}

		/// <summary>
		/// An existing local file without overwrite returns 0. The Receive expression must produce
		/// a JsStream.
		/// </summary>
		public long ReceiveFile(string remotePath, string localPath, bool overwrite)
		{
			long size = 0;
			if (!overwrite && File.Exists(localPath))
			{
				return size;
			}

			using (Stream source = ReceiveStream(remotePath))
			{
				using (Stream target = File.Create(localPath))
				{
					size = Utils.CopyStream(source, target);
				}
			}

			return size;
		}

		public Stream ReceiveStream(string remotePath)
		{
			int root = GetRootIndex(remotePath);
			object path = GetRemotePath(root, remotePath);
			Hashtable data = new Hashtable {{Consts.PathRef, path}};
			return (Stream) EvaluateTemplate<JsStream>(GetRootExpression(root, ReceiveOperation), data).Wrapped;
		}

		public void SetFileTime(string remotePath, DateTime time)
		{
			int root = GetRootIndex(remotePath);
			object path = GetRemotePath(root, remotePath);
			// The time is passed as ISO 8601 UTC text.
			string value = XmlConvert.ToString(time, XmlDateTimeSerializationMode.Utc);
			Hashtable data = new Hashtable {{Consts.PathRef, path}, {Consts.TimeRef, value}};
			EvaluateTemplate(GetRootExpression(root, SetFileTimeOperation), data);
		}

		public void CreateDirectory(string remotePath)
		{
			// The root is chosen from the parent directory, because the new directory itself
			// cannot appear in any listing yet.
			int root = GetRootIndex(NormalizePath(Utils.GetDirectoryName(remotePath)));
			Hashtable data = new Hashtable {{Consts.PathRef, GetRemotePath(root, remotePath)}};
			EvaluateTemplate(GetRootExpression(root, CreateDirectoryOperation), data);
			string parent = NormalizePath(Utils.GetDirectoryName(remotePath)) + Path.AltDirectorySeparatorChar;
			lock (m_fileList)
			{
				m_fileList.Remove(GetCacheKey(parent));
			}
		}

		public void DeleteDirectory(string remotePath)
		{
			int root = GetRootIndex(remotePath);
			Hashtable data = new Hashtable {{Consts.PathRef, GetRemotePath(root, remotePath)}};
			EvaluateTemplate(GetRootExpression(root, DeleteDirectoryOperation), data);
			// Drops the directory's own cache entry, its entry in the parent listing and every
			// cached listing below it.
			RemoveFromCache(remotePath);
			RemoveDirectoryFromCache(remotePath);
		}

		public void DeleteFile(string remotePath)
		{
			int root = GetRootIndex(remotePath);
			Hashtable data = new Hashtable {{Consts.PathRef, GetRemotePath(root, remotePath)}};
			EvaluateTemplate(GetRootExpression(root, DeleteFileOperation), data);
			RemoveFromCache(remotePath);
		}

		public void RenameFile(string oldPath, string newPath)
		{
			int root = GetRootIndex(oldPath);
			Hashtable data = new Hashtable
			{
				{Consts.OldPathRef, GetRemotePath(root, oldPath)},
				{Consts.NewPathRef, GetRemotePath(root, newPath)}
			};
			EvaluateTemplate(GetRootExpression(root, RenameOperation), data);
			RemoveFromCache(oldPath);
			RemoveDirectoryFromCache(oldPath);
			string parent = NormalizePath(Utils.GetDirectoryName(newPath)) + Path.AltDirectorySeparatorChar;
			lock (m_fileList)
			{
				m_fileList.Remove(GetCacheKey(parent));
				m_fileList.Remove(GetCacheKey(newPath));
			}
		}

		public IFileInfo[] GetListing(string path, bool mask, bool includeDirectories)
		{
			return GetListing(path, mask, includeDirectories, false, string.Empty);
		}

		public IFileInfo[] GetListing(string path, bool mask, bool includeDirectories, bool recursive, string filter)
		{
			path = NormalizePath(path);
			path = EnsureRootPath(path);
			string fileMask = AllFilesMask;

			bool isFile = IsDirectorySuffixed() && !path.EndsWith(Path.AltDirectorySeparatorChar.ToString());
			if (!isFile || mask && Utils.IsWildcard(path))
			{
				string name = Utils.GetFileName(path).ToLower();
				if (!string.IsNullOrEmpty(name))
				{
					fileMask = name;
				}

				path = NormalizePath(Utils.GetDirectoryName(path));
				if (!path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				{
					path += Path.AltDirectorySeparatorChar;
				}
			}

			IGenericExpression<bool> filterExpression = null;
			if (!string.IsNullOrEmpty(filter))
			{
				filterExpression = Utils.GetFLEEContext(new FileInfo()).CompileGeneric<bool>(filter);
			}

			ArrayList list = LoadListing(path);
			// The loop runs backward, so removing an entry or inserting recursive children after
			// index i never shifts entries not yet visited. The inserted children were already
			// filtered by the recursive call. Recursion descends into every directory whatever the
			// mask.
			for (int i = list.Count - 1; i >= 0; i--)
			{
				IFileInfo info = (IFileInfo) list[i];
				bool matches = Utils.IsWildcardMatch(fileMask.ToLower(), 0, info.Name.ToLower(), 0);
				if (matches && filterExpression != null)
				{
					((IExpression) filterExpression).Owner = info;
					matches = filterExpression.Evaluate();
				}

				if (info.IsDirectory)
				{
					if (recursive)
					{
						IFileInfo[] children = GetListing(info.FullName, false, includeDirectories, true, filter);
						list.InsertRange(i + 1, children);
					}

					if (!includeDirectories || !matches)
					{
						list.RemoveAt(i);
					}
				}
				else if (!matches)
				{
					list.RemoveAt(i);
				}
			}

			return (IFileInfo[]) list.ToArray(typeof(IFileInfo));
		}

		/// <summary>
		/// Options go to the SetOptions expression of the root chosen for the slash path. Null
		/// options pass null.
		/// </summary>
		public void SetOptions(IDictionary options)
		{
			ObjectInstance jsOptions = null;
			if (options != null)
			{
				jsOptions = Engine.Object.Construct();
				foreach (DictionaryEntry entry in options)
				{
					jsOptions[entry.Key] = entry.Value;
				}
			}

			Hashtable data = new Hashtable {{Consts.OptionsRef, jsOptions}};
			int root = GetRootIndex(Path.AltDirectorySeparatorChar.ToString());
			EvaluateTemplate(GetRootExpression(root, SetOptionsOperation), data);
		}

		/// <summary>
		/// With a single root the index is always 0. Otherwise it is the first root whose name plus
		/// a slash prefixes the path, ignoring case. With roots a and b, b/x.txt gives 1, and c/x
		/// gives -1, which GetRoot rejects.
		/// </summary>
		private int GetRootIndex(string path)
		{
			ConnectionManager configuration = GetConfiguration();
			Utils.Requires(configuration.FileManager != null, FileManagerMissing);
			if (configuration.FileManager.Length == 1)
			{
				return 0;
			}

			path = NormalizePath(path);
			return Array.FindIndex(configuration.FileManager, delegate(FileManagerRoot root)
			{
				Utils.Requires(!string.IsNullOrEmpty(root.Name), RootNameRequired);
				return path.StartsWith(root.Name + Path.AltDirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
			});
		}

		private FileManagerRoot GetRoot(int index)
		{
			ConnectionManager configuration = GetConfiguration();
			Utils.Requires(configuration.FileManager != null, FileManagerMissing);
			Utils.Requires(index >= 0 && index < configuration.FileManager.Length, RootIndexInvalid);
			return configuration.FileManager[index];
		}

		private string GetRootExpression(int index, string name)
		{
			string expression = Convert.ToString(Utils.GetProperty(GetRoot(index), name));
			Utils.Requires(!string.IsNullOrEmpty(expression), string.Format(MissingRootExpression_2P, index, name));
			return expression;
		}

		/// <summary>
		/// Only the exact empty string becomes the slash root; whitespace is left as it is.
		/// </summary>
		private static string EnsureRootPath(string path)
		{
			if (path != string.Empty)
			{
				return path;
			}

			return Path.AltDirectorySeparatorChar.ToString();
		}

		private static string NormalizePath(string path)
		{
			return Utils.GetAltDirectoryPath(path.Trim());
		}

		/// <summary>
		/// A root GetPath template can translate the path into any remote value. It receives the
		/// path as given, not normalised.
		/// </summary>
		private object GetRemotePath(int index, string path)
		{
			object result = NormalizePath(path);
			FileManagerRoot root = GetRoot(index);
			if (!string.IsNullOrEmpty(root.GetPath))
			{
				Hashtable data = new Hashtable {{Consts.PathRef, path}};
				result = EvaluateTemplate(root.GetPath, data);
			}

			return result;
		}

		public void ClearFileCache()
		{
			lock (m_fileList)
			{
				m_fileList.Clear();
			}
		}

		/// <summary>
		/// A cache hit returns a copy, so callers can modify their list. A miss is built from the
		/// GetListing expression and from each resource-backed listing, then stored. The fetch runs
		/// outside the lock, so concurrent misses may both fetch, and the last one stored wins.
		/// </summary>
		private ArrayList LoadListing(string path)
		{
			int index = GetRootIndex(path);
			string key = GetCacheKey(path);
			ArrayList list;
			lock (m_fileList)
			{
				list = (ArrayList) m_fileList[key];
				if (list != null)
				{
					return new ArrayList(list);
				}
			}

			list = new ArrayList();
			FileManagerRoot root = GetRoot(index);
			if (!string.IsNullOrEmpty(root.GetListing))
			{
				Hashtable data = new Hashtable {{Consts.PathRef, GetRemotePath(index, path)}};
				ArrayInstance items = EvaluateTemplate<ArrayInstance>(GetRootExpression(index, nameof(FileManagerRoot.GetListing)), data);
				string prefix = !string.IsNullOrEmpty(root.Name) ? root.Name + Path.AltDirectorySeparatorChar : string.Empty;
				foreach (ObjectInstance item in items.ElementValues)
				{
					string name = Convert.ToString(item[FileNameRef]);
					if (string.IsNullOrEmpty(name))
					{
						continue;
					}

					FileInfo info = new FileInfo();
					info.FullName = prefix + name;
					info.Size = Convert.ToInt64(item[FileSizeRef]);
					info.Hash = GetValueAsString(item[FileHashRef]);
					string modified = GetValueAsString(item[FileModifiedRef]);
					if (!string.IsNullOrEmpty(modified))
					{
						// The created time defaults to the modified time and is overwritten only
						// when the item provides one.
						info.CreatedTime = info.ModifiedTime = Convert.ToDateTime(modified);
					}

					string created = GetValueAsString(item[FileCreatedRef]);
					if (!string.IsNullOrEmpty(created))
					{
						info.CreatedTime = Convert.ToDateTime(created);
					}

					info.IsDirectory = Convert.ToBoolean(item[FileIsDirectoryRef]);
					AddListingItem(path, list, info);
				}
			}

			if (root.Listing != null)
			{
				foreach (FileManagerListing listing in root.Listing)
				{
					list.AddRange(LoadListing(path, listing));
				}
			}

			lock (m_fileList)
			{
				m_fileList[key] = list;
				return new ArrayList(list);
			}
		}

		/// <summary>
		/// The item expressions are mapped in place over each batch. The same query object is
		/// passed to every getData call until an empty array comes back, so progress depends on
		/// getData updating the query's page entry.
		/// </summary>
		private ArrayList LoadListing(string path, FileManagerListing listing)
		{
			ArrayList list = new ArrayList();
			int index = GetRootIndex(path);
			FileManagerRoot root = GetRoot(index);
			string prefix = !string.IsNullOrEmpty(root.Name) ? root.Name + Path.AltDirectorySeparatorChar : string.Empty;

			ObjectInstance template = Engine.Object.Construct();
			template[FileNameRef] = listing.Item.FullName;
			template[FileSizeRef] = listing.Item.Size;
			template[FileModifiedRef] = listing.Item.ModifiedTime;
			template[FileIsDirectoryRef] = listing.Item.IsDirectory;
			template[FileCreatedRef] = listing.Item.CreatedTime;
			template[FileHashRef] = listing.Item.Hash;

			JsResourceManager resourceManager = (JsResourceManager) ((JsConnection) Engine.GetGlobalValue("$invoker")).ResourceManager[listing.Resource];
			Hashtable data = new Hashtable {{Consts.PathRef, GetRemotePath(index, path)}};
			ObjectInstance query = EvaluateTemplate<ObjectInstance>(listing.Query, data);
			while (true)
			{
				ArrayInstance batch = resourceManager.GetData(query);
				if (batch == null || batch.Length == 0)
				{
					break;
				}

				GetDataWithTemplate(batch, batch, Variables.Parent, template, null, null);
				foreach (ObjectInstance item in batch.ElementValues)
				{
					string name = Convert.ToString(item[FileNameRef]);
					if (string.IsNullOrEmpty(name))
					{
						continue;
					}

					FileInfo info = new FileInfo();
					info.FullName = prefix + name;
					info.Size = Convert.ToInt64(item[FileSizeRef]);
					info.CreatedTime = info.ModifiedTime = Convert.ToDateTime(item[FileModifiedRef]);
					info.IsDirectory = Convert.ToBoolean(item[FileIsDirectoryRef]);
					info.Hash = GetValueAsString(item[FileHashRef]);
					if (!string.IsNullOrEmpty(listing.Item.CreatedTime))
					{
						info.CreatedTime = Convert.ToDateTime(item[FileCreatedRef]);
					}

					AddListingItem(path, list, info);
				}
			}

			return list;
		}

		/// <summary>
		/// Entries whose parent directory is not the listed path, such as deeper paths returned by
		/// a flat listing, go into their own directory's cache instead of the result, without
		/// duplicates by full name. Directories always get a trailing slash.
		/// </summary>
		private void AddListingItem(string path, ArrayList list, FileInfo info)
		{
			string key = GetCacheKey(path);
			string itemPath = info.FullName;
			if (!info.IsDirectory)
			{
				itemPath = itemPath.TrimEnd(Path.AltDirectorySeparatorChar);
			}

			if (path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			{
				itemPath = NormalizePath(Utils.GetDirectoryName(itemPath)) + Path.AltDirectorySeparatorChar;
			}

			string itemKey = GetCacheKey(itemPath);
			if (info.IsDirectory && !info.FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			{
				info.FullName = info.FullName + Path.AltDirectorySeparatorChar;
			}

			if (itemKey != key)
			{
				lock (m_fileList)
				{
					ArrayList cached = (ArrayList) m_fileList[itemKey];
					if (cached == null)
					{
						m_fileList[itemKey] = cached = new ArrayList();
					}

					bool exists = false;
					foreach (object item in cached)
					{
						if (((FileInfo) item).FullName.Equals(info.FullName, StringComparison.OrdinalIgnoreCase))
						{
							exists = true;
							break;
						}
					}

					if (!exists)
					{
						cached.Add(info);
					}
				}
			}
			else
			{
				list.Add(info);
			}
		}

		/// <summary>
		/// Drops the path's own cached listing and removes the first entry with the same full name
		/// from the parent's cached list.
		/// </summary>
		private void RemoveFromCache(string path)
		{
			path = NormalizePath(path);
			string parent = NormalizePath(Utils.GetDirectoryName(path)) + Path.AltDirectorySeparatorChar;
			lock (m_fileList)
			{
				m_fileList.Remove(GetCacheKey(path));
				ArrayList list = (ArrayList) m_fileList[GetCacheKey(parent)];
				if (list == null)
				{
					return;
				}

				for (int count = list.Count, i = 0; i < count; i++)
				{
					if (((FileInfo) list[i]).FullName.Equals(path, StringComparison.OrdinalIgnoreCase))
					{
						list.RemoveAt(i);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Removes every cache key that starts with the directory's key, which covers the directory
		/// and all its descendants.
		/// </summary>
		private void RemoveDirectoryFromCache(string path)
		{
			path = NormalizePath(path);
			if (!path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			{
				path += Path.AltDirectorySeparatorChar;
			}

			lock (m_fileList)
			{
				string prefix = GetCacheKey(path);
				ArrayList keys = new ArrayList();
				foreach (DictionaryEntry entry in m_fileList)
				{
					string key = (string) entry.Key;
					if (key.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
					{
						keys.Add(key);
					}
				}

				foreach (string key in keys)
				{
					m_fileList.Remove(key);
				}
			}
		}

		/// <summary>
		/// The setting is read from the root chosen for the slash path.
		/// </summary>
		private bool IsDirectorySuffixed()
		{
			int index = GetRootIndex(Path.AltDirectorySeparatorChar.ToString());
			return Convert.ToBoolean(Utils.GetProperty(GetRoot(index), DirectorySuffixProperty));
		}

		/// <summary>
		/// The key combines the root index and the path, lower-cased, so cache lookups ignore case.
		/// </summary>
		private string GetCacheKey(string path)
		{
			return string.Format(CacheKeyFormat_2P, GetRootIndex(path), path).ToLower();
		}

		#endregion

		private bool OnValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			if (sslPolicyErrors == SslPolicyErrors.None)
			{
				return true;
			}

			HttpWebRequest request = sender as HttpWebRequest;
			string serverHost = ServerHost.StartsWith("http") ? ServerHost : "https://" + ServerHost;
			return request != null && new Uri(serverHost).Host == request.RequestUri.Host && IgnoreCertificateErrors;
		}
	}
}
