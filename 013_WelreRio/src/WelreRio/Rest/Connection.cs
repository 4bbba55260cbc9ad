using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using WelreRio.Rest.Configuration;
using WelreRio.SqlServer.SSIS;
using static WelreRio.SqlServer.SSIS.VariableValueFormatter;
using InfoBox;
using Jurassic;
using Jurassic.Library;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Deserializers;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using Field = WelreRio.Rest.Configuration.Field;
using RestRequest = RestSharp.RestRequest;
using Action = WelreRio.Rest.Configuration.Action;

namespace WelreRio.Rest
{
	/// <summary>
	/// Summary description for Connection.
	/// </summary>
	sealed internal class Connection : BaseConnection, IConnection, IFtpClient
	{
		/// <summary>
		///  Event called for test connection so INFO messages can be displayed.
		/// </summary>
		public event ExecutionLogEventHandler OnExecutionLogEvent
		{
			add  { m_execLogEvent += value; }
			remove { m_execLogEvent -= value; }
		}
		private ExecutionLogEventHandler m_execLogEvent;

		public event RequestEventHandler OnRequestExecuting
		{
			add { m_requestEvent += value; }
			remove { m_requestEvent -= value; }
		}
		private RequestEventHandler m_requestEvent;

		private static RSACryptoServiceProvider s_publicKey;

		/// <summary>
		/// Runs once per process before first use; both settings affect every connection in the
		/// process.
		/// </summary>
		static Connection()
		{
		    Utils.EnableStrongTls();

		    // The parser internals it adjusts are .NET Framework's; Mono's UriParser has none.
		    try { AllowSameHostRelativeUrls(); } catch (MissingMemberException) { }
        }

		internal string m_connectionString = string.Empty;
		private string m_instanceID = string.Empty;
		private ConfigurationSourceType m_sourceType;
		private string m_configurationFile = string.Empty;
		private string m_embeddedConfiguration = string.Empty;
		private string m_serverHost = string.Empty;
		private string m_authentication = string.Empty;
		private string m_userConfiguration = string.Empty;
		private string m_tokenStoreType = string.Empty;
		private string m_tokenStore = string.Empty;
		private string m_tokenId = string.Empty;
		private string m_tokenPassword = string.Empty;
		private string m_userAgent = "WelreRio REST SSIS Task";
		private int m_serverTimeout = Consts.DefaultServerTimeout;
		private string m_logFile = string.Empty;
		private int m_requestsPerMinute = 0;
		private int m_retry = 0;
		private int m_retryPause = Consts.DefaultRetryPause;
		private string m_retryError = string.Empty;
		private bool m_ignoreCertificateErrors;
		private string m_proxyHost = string.Empty;
		private int m_proxyPort = Consts.DefaultProxyPort;
		private string m_proxyUser = string.Empty;
		private string m_proxyPassword = string.Empty;
		private string m_proxyBypassList = string.Empty;
		private bool m_proxyBypassLocal;
		private CertificateStorageType m_certStoreType;
		private string m_certStore = string.Empty;
		private string m_certPassword = string.Empty;

		/// <summary>
		/// The parsed configuration; null means it has not been loaded yet.
		/// </summary>
		private ConnectionManager m_connection;
		private FileSystemWatcher m_configurationFolderMonitor;
		private Hashtable m_extendedResources;
		private RestClient m_client;
		private ObjectInstance m_token;
		private ScriptEngine m_scriptEngine;
		/// <summary>
		/// Extended resources, keyed by the hash code of the resource text.
		/// </summary>
		private Hashtable m_cacheExtendResources = new Hashtable();
		/// <summary>
		/// Authentication parameters reused for every request when the authentication is cached;
		/// cleared by a token refresh and by Dispose.
		/// </summary>
		private readonly List<Parameter> m_pars = new List<Parameter>();
		/// <summary>
		/// Directory listings keyed by BuildDirectoryCacheKey; every access takes lock(m_cache).
		/// </summary>
		private readonly Hashtable m_cache = Utils.CreateCaseInsensitiveHashtable();

		public Connection(bool monitorConfigurationFolder = true)
		{
            if (monitorConfigurationFolder)
            {
                // Watches the whole configurations folder; events arrive on a thread-pool thread.
                m_configurationFolderMonitor = new FileSystemWatcher(GetConfigurationsFolder());
                m_configurationFolderMonitor.Changed += ConfigurationFile_Changed;
                m_configurationFolderMonitor.Renamed += ConfigurationFile_Changed;
                m_configurationFolderMonitor.EnableRaisingEvents = true;
            }

			// The identity hash tells connections apart in a shared log file.
			m_instanceID = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this).ToString();
		}

		/// <summary>
		/// Shorthand that always returns parsed data rather than a stream.
		/// </summary>
		public T ExecuteRequest<T>(IRestRequest request)
		{
			return ExecuteRequest<T>(request, false);
		}

		/// <summary>
		/// Execute REST call.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="request">The request to be executed.</param>
		/// <param name="returnAsStream">If true the response data is returned as jsStream else byte[]</param>
		/// <returns></returns>
		public T ExecuteRequest<T>(IRestRequest request, bool returnAsStream)
		{
			// Result order: a captured stream, then an empty body, a JSON content type, script
			// content, and finally a JSON attempt with text and raw-byte fallbacks. The resource
			// is checked before any logging or sending.
			Utils.Requires(!string.IsNullOrEmpty(request.Resource), "No endpoint specified");
			
			if (IsExecutionLogEnabled())
			{
				StringBuilder str = new StringBuilder();
				str.AppendLine(string.Format("Method: {0}, Url: {1}", request.Method, request.Resource));

				foreach (Parameter param in request.Parameters)
				{
					str.AppendLine(string.Format("{0}: {1}", param.Name, param.Value));
				}

				LogMessage("REST request", str.ToString());
			}

			Stream streamResult = null;

			if (returnAsStream)
			{
				// A ResponseWriter makes RestSharp hand over the body stream instead of filling
				// RawBytes. Copying it into a MemoryStream and rewinding keeps the data readable
				// after the response is closed.
				request.ResponseWriter = strm =>
				{
					streamResult = new MemoryStream();
					strm.CopyTo(streamResult);
					streamResult.Position = 0;
				};
			}

			// Before Connect, each call builds a new client that is not stored and carries no
			// Authenticator.
			if (m_client == null)
			{
				LogMessage("REST client", null);
			}
			m_requestEvent?.Invoke();

			IRestResponse result = (m_client ?? GetRestClient()).Execute(request);

			object js = null;

			// Headers are collected before the body checks, so every non-stream result carries
			// them, even an empty one.
			ObjectInstance headers = Engine.Object.Construct();

			foreach (Parameter param in result.Headers)
			{
				headers[param.Name] = param.Value;
			}

			// A stream result returns here, without headers, raw bytes, logging or service error
			// handling.
			if (streamResult != null)
			{
				return (T)(object)new JsStream(Engine, streamResult);
			}

			// An empty body yields an empty object that holds only the headers; service error
			// handling is not run for it.
			if (result.RawBytes == null || result.RawBytes.Length == 0)
			{
				js = Engine.Object.Construct();
				SetNonEnumProperty((ObjectInstance)js, Consts.HeadersResult, headers);
				return (T)js;
			}

			// A leading U+FEFF byte order mark would make JSON parsing fail, so it is trimmed from
			// text bodies.
			char[] padding = { (char)65279 /* BOM character*/ };

			// Contains rather than equality, so "application/json; charset=utf-8" also matches.
			if (result.ContentType.Contains(Consts.JsonContent))
			{
				try
				{
					js = JSONObject.Parse(Engine, result.Content.Trim(padding), null);
				}
				catch
				{
					//Note: servers like Google Storage have problem to report
					//      their content type and return JSON through it
					//      so as a fallback we return simple byte[]
					return (T)TypeUtilities.WrapClrValues(Engine, result.RawBytes, false);
				}
			}
			else if (result.ContentType.Contains("text/javascript") ||
					 result.ContentType.Contains("text/ecmascript") ||
					 result.Content.Length > 4 && result.Content.Substring(0, 5) == "function main")
			{
				if (IsExecutionLogEnabled())
				{
					LogMessage("Template output", result.Content);
				}
				// A script body is evaluated with the global eval, and the resulting value must be
				// a script object.
				js = (ObjectInstance)Engine.CallGlobalFunction("eval", result.Content.Trim(padding), false);
			}
			else
			{
				if (IsExecutionLogEnabled())
				{
					LogMessage($"Content-type: {result.ContentType}",
						      string.Format("bytes: {0}", result.RawBytes.Length));
				}

				// Other content types are still tried as JSON first. A parse failure is swallowed
				// and the next fallback runs.
				if (!string.IsNullOrEmpty(result.Content))
				{
					try
					{
						js = JSONObject.Parse(Engine, result.Content.Trim(padding), null);
					}
					catch { }
					//Note: For content types as "text/plain" and "application/xml" in some cases
					//      we get json returned as payload. When such conversion is to fail 
					//      we want to return payload as text.
				}

				// For XML and plain text, strict UTF-8 decoding throws on invalid bytes. That
				// failure is caught, so such bodies drop through to the byte fallback.
				if (js == null && (result.ContentType.Contains("application/xml") ||
					              result.ContentType.Contains("text/plain")))
				{
					try
					{
						string content = new System.Text.UTF8Encoding(false, true).GetString(result.RawBytes);
						js = Engine.String.Construct(content.Trim(padding));
					}
					catch { }
				}

				// The last resort wraps the raw bytes; if even that fails, the body text becomes
				// the exception message.
				if (js == null)
				{
					try
					{
						js = (T)TypeUtilities.WrapClrValues(Engine, result.RawBytes, false);
					}
					catch
					{
						throw new Exception(result.Content);
					}
				}
			}

			// Headers and raw bytes are attached as non-enumerable properties, so they do not
			// appear when the result is enumerated or spread into parameters.
			if (js is ObjectInstance jsobj)
			{
				SetNonEnumProperty(jsobj, Consts.HeadersResult, headers);
				SetNonEnumProperty(jsobj, Consts.RawResult, TypeUtilities.WrapClrValues(Engine, result.RawBytes, false));
			}

			if (IsExecutionLogEnabled())
			{
				string txt = GetValueAsString(js, 2);
				if (string.IsNullOrEmpty(txt))
				{
					txt = "COMPLETED";
				}

				LogMessage("REST response", txt);
			}

			// Service-level error handling runs after the response has been logged, so a failing
			// response still appears in the log.
			var conman = GetConfiguration();
			if (conman?.Service.ErrorHandling != null)
			{
				ErrorHandle(conman.Service.ErrorHandling, js);
			}

			return (T)js;
		}

		/// <summary>
		/// Processes the service error handling.
		/// </summary>
		/// <param name="error">The error.</param>
		/// <param name="result">The result.</param>
		public void ErrorHandle(ErrorHandling error, object result)
		{
			// Without a Status template the response never counts as OK, and the List template
			// alone decides. A non-null list throws with every message joined together.
			var context = new Hashtable { { Consts.ResponseRef, result } };
			bool statusOk = false;

			if (!string.IsNullOrEmpty(error.Status))
			{
				// The Status result is converted through its string form, so a script true becomes
				// "true" and then the bool true.
				statusOk = EvaluateTemplate<bool>(error.Status, context);
			}

			if (!statusOk)
			{
				object errors = EvaluateTemplate(error.List, context);
				if (errors != null)
				{
					// The cast requires the List template to return an object or an array; an
					// array gives one line per entry.
					throw new Exception(GetErrorMessage(this, error, (ObjectInstance)errors, context));
				}
			}
		}

		/// <summary>
		/// Creates new instance of RestClient.
		/// </summary>
		/// <returns></returns>
		public RestClient GetRestClient()
		{
			// Each call builds a new client with its own cookie container, so cookies are not
			// shared between clients.
			RestClientEx client = new RestClientEx();
			client.RequestsPerMinute = RequestsPerMinute;
			client.Retry = Retry;
			client.RetryPause = RetryPause;
			client.RetryError = RetryError;
			client.KeepAlive = true; // required for bugfix: https://restsharp.dev/v107/#deal-with-aggregateexception
			client.OnErrorResponse += Client_OnErrorResponse;

			// Create our own JSON deserializer
            client.ClearHandlers();
            // After ClearHandlers only the JSON deserializer is registered.
            client.AddHandler("application/json", new RestSharp.Serialization.Json.JsonDeserializer());

            #region api access

            WebProxy proxy = null;

			if (!string.IsNullOrEmpty(ProxyHost))
			{
				proxy = new WebProxy(ProxyHost, ProxyPort);

				if (string.IsNullOrEmpty(ProxyUser))
				{
					// Without a proxy user, the process identity's default credentials are sent to
					// the proxy.
					proxy.UseDefaultCredentials = true;
				}
				else
				{
					proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
				}

				if (!string.IsNullOrEmpty(ProxyBypassList))
				{
					// Semicolon-separated and empty entries dropped, so "a;;b" gives two entries;
					// WebProxy treats each entry as a regular expression.
					proxy.BypassList = ProxyBypassList.Split(new[] {";"}, StringSplitOptions.RemoveEmptyEntries);
				}

				proxy.BypassProxyOnLocal = ProxyBypassLocal;
			}

			client.Proxy = proxy;
			client.CookieContainer = new CookieContainer();
			client.UserAgent = UserAgent;
			// ServerTimeout is in seconds while RestSharp expects milliseconds, so the default 100
			// becomes 100000.
			client.Timeout = ServerTimeout * 1000;		// server side timeout is provided in [s]
			client.KeepAlive = false;
			client.ClientCertificates = new X509CertificateCollection();
			string url = ServerHost;
			if (!url.StartsWith("http"))
			{
				url = "https://" + url;
			}

			client.BaseUrl = new Uri(url);

			// Nothing is attached when the storage value is blank; the storage type alone has no
			// effect.
			if (!string.IsNullOrWhiteSpace(ClientCertificateStorage))
			{
				switch (ClientCertificateStorageType)
				{
					case CertificateStorageType.File:
						// For a file store the value is the certificate path and the password
						// opens it.
						var cert = new X509Certificate2(ClientCertificateStorage, ClientCertificatePassword);
						client.ClientCertificates.Add(cert);
						break;
					case CertificateStorageType.CurrentUser: // cert store
					case CertificateStorageType.LocalMachine:
						StoreLocation storeLocation = ClientCertificateStorageType == CertificateStorageType.CurrentUser
							? StoreLocation.CurrentUser
							: StoreLocation.LocalMachine;

						// Store references use the form "StoreName;Thumbprint". StoreName must
						// match an X509 StoreName member exactly, and the search also accepts
						// invalid certificates.
						var referal = ClientCertificateStorage.Split(new[] {";"}, StringSplitOptions.RemoveEmptyEntries);
						if (referal.Length == 2)
						{
							if (Enum.TryParse(referal[0].Trim(), out StoreName storeName))
							{
								X509Store store = new X509Store(storeName, storeLocation);
								store.Open(OpenFlags.ReadOnly);
								X509Certificate2Collection certs = store.Certificates.Find(
									X509FindType.FindByThumbprint, referal[1].Trim(), false);
								store.Close();

								// Exactly one match is required; zero or several matches throw
								// instead of picking one.
								if (certs.Count == 1)
								{
									client.ClientCertificates.Add(certs[0]);
								}
								else if (certs.Count > 1)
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
								throw new Exception(string.Format(Res.Connections.UnknownCertificateStoreName_1P, referal[0].Trim()));
							}
						}
						else
						{
							throw new Exception(Res.Connections.InvalidFormatStoreNameThumbprint);
						}
						break;
				}
			}

			#endregion

			LogMessage("Client info", $"base-url: {client.BaseUrl}, retain connection: {RetainSameConnection}" +
									  $"{(client.Retry > 0 ? $", retry: {client.Retry}, pause: {client.RetryPause}" : string.Empty)}");

			return client;
		}

		/// <summary>
		/// Only logs the failed response together with the request's parameters; it does not throw.
		/// </summary>
		private void Client_OnErrorResponse(object sender, IRestResponse e)
		{
			string txt = string.IsNullOrEmpty(e.Content) ? string.Empty : e.Content;

			if (e != null && (e.Request?.Parameters?.Count ?? 0) > 0)
			{
				txt += "\nParameters:\n";

				foreach (Parameter p in e.Request.Parameters)
				{
					txt += $"{p.Name}: {GetValueAsString(p.Value)}\n";
				}
			}

			LogMessage("Remote error response", $"{(int)e.StatusCode} {e.StatusCode}: {txt}");
		}

		/// <summary>
		/// Evaluates passed expression in the context of prebuilt mini JS script.
		/// </summary>
		/// <param name="expression"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public object EvaluateTemplate(string expression, Hashtable context)
		{
			return EvaluateTemplate<object>(expression, context);
		}

		/// <summary>
		/// Evaluates passed expression and converts the result to the requested type.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="expression"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public T EvaluateTemplate<T>(string expression, Hashtable context)
		{
			// If the context doesn't contain a console, we create a new one
			if (!context.ContainsKey(Consts.ConsoleRef) || context[Consts.ConsoleRef] == null)
			{
				context[Consts.ConsoleRef] = ResourceManager.GetNewConsoleLogger(Engine, "REST Connection");
			}

			// Context keys become a ";"-joined name list and the values an array in the same
			// Hashtable order, so the n-th name binds the n-th value. Keys must therefore be
			// strings without ";".
			object result = EvaluateTemplate(
				expression,
				string.Join(";", (string[])new ArrayList(context.Keys).ToArray(typeof(string))),
				new ArrayList(context.Values).ToArray()); 

			// Undefined becomes default(T): null for reference types, false or 0 for value types.
			if (JavaScriptUtils.IsUndefinedValue(result))
			{
				result = default(T);
			}
			else
			{
				if (typeof(T) == typeof(string))
				{
					// Strings go through the script string conversion rather than a cast, so
					// numbers and objects also produce text.
					result = GetValueAsString(result);
				}
				else if (typeof(T).IsClass)
				{
					// Any other reference type that does not match yields null instead of
					// throwing.
					result = result is T ? result : null;
				}
				else
				{
					// here we loose JS variant type!
					// needed for templates with parameters like '{{settings}}.OutputAmountColumnName'
					// '...Name' is string-param while normalizing config
					// but can be assigned whatever satisfies string and calling this line
					// would always produce wrong/unwanted type like int32, bool, double, etc.
					result = Convert.ChangeType(GetValueAsString(result), typeof(T));
				}
			}

			return (T)result;
		}

		/// <summary>
		/// Compiles the expression with the script-side executeInContext helper, then calls the
		/// compiled function with the values in name order. A null expression returns null without
		/// touching the engine.
		/// </summary>
		private object EvaluateTemplate(string expression, string paramNames, object[] paramValues)
		{
			if (expression == null)
			{
				return null;
			}

			// Perform this check because when writing template functions, almost all called do not
			// need any information, and we will unnecessarily fill the log
			bool doLogDetails =
				expression.Contains("function (") &&
				expression.Contains(Consts.RequestRef);

			// Relies on the global "undefined" being an object that offers executeInContext, with
			// a constructor whose properties serve as default options.
			ObjectInstance undefined = (ObjectInstance)Engine.GetGlobalValue("undefined");

			ObjectInstance parameters = Engine.Object.Construct();
			foreach (var pair in ((ObjectInstance)undefined["constructor"]).Properties)
			{
				parameters[pair.Key] = pair.Value;
			}
			// "names" is set last, so it overrides any default with the same name copied above.
			parameters["names"] = paramNames;

			try
			{
				// Call the member function to build the code
				FunctionInstance func = (FunctionInstance)undefined.CallMemberFunction(
					"executeInContext",
					expression,
					parameters);

				// Time to execute the script.
				// before the execution report the input JS parameters
				if (doLogDetails && IsExecutionLogEnabled())
				{

					StringBuilder str = new StringBuilder();
					str.AppendLine(expression);

					string[] names = paramNames.Split(new[] {";"}, StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i < names.Length; i++)
					{
						string value = GetValueAsString(paramValues[i], 2);
						if (!string.IsNullOrEmpty(value))
						{
							str.AppendLine($"{names[i]}: {value}");
						}
					}
					LogMessage("Template input", str.ToString());
				}

				// The compiled function runs with this set to null and the values passed
				// positionally.
				object result = func.Call(null, paramValues);
				if (JavaScriptUtils.IsUndefinedValue(result))
				{
					result = null;
				}

				if (doLogDetails && IsExecutionLogEnabled())
				{
					LogMessage("Template output", GetValueAsString(result, 2));
				}
				return result;
			}
			catch (JavaScriptException ex)
			{
				// Rethrown with a message built from the expression text; the original error is
				// kept as the inner exception.
				var message = JavaScriptUtils.GetExceptionMessage(expression, ex);
				throw new JavaScriptException(ErrorType.Error, message, ex);
			}
		}

		/// <summary>
		/// Builds error message out of the error list.
		/// </summary>
		/// <param name="connection"></param>
		/// <param name="error"></param>
		/// <param name="val"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public static string GetErrorMessage(Connection connection, ErrorHandling error, ObjectInstance val, Hashtable context)
		{
			// Each error entry is exposed to the Code and ErrorMessage templates as "error" in the
			// caller's context, and the last entry stays there afterwards.
			string strval = string.Empty;

			if (val is ArrayInstance array)
			{
                foreach (ObjectInstance e in array.ElementValues)
                {
                    if (!string.IsNullOrEmpty(strval))
                    {
                        strval += Environment.NewLine;
                    }

                    context["error"] = e;

                    object r1 = connection.EvaluateTemplate(error.Code, context);
                    object r2 = connection.EvaluateTemplate(error.ErrorMessage, context);
                    string code = connection.GetValueAsString(r1);
                    string msg = connection.GetValueAsString(r2);

                    // Entries are joined by newlines. For example, two entries give "Code: 1,
                    // Message: a" and "Code: 2, Message: b" on separate lines.
                    strval += string.Format(Consts.ErrorTemplate_2P, code, msg);
                }
				
			}
			else
			{
                context["error"] = val;

                object r1 = connection.EvaluateTemplate(error.Code, context);
                object r2 = connection.EvaluateTemplate(error.ErrorMessage, context);
                string code = connection.GetValueAsString(r1);
                string msg = connection.GetValueAsString(r2);

                strval = string.Format(Consts.ErrorTemplate_2P, code, msg);
			}

			return strval;
		}

		/// <summary>
		///  Get template field by field name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public Field GetTemplateField(string name)
		{
			// The lookup ignores case and returns null when no template field has that name.
			return Array.Find(GetConfiguration().Resources.Template.Field, b => b.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Retrieves data using JavaScript definition.
		/// </summary>
		/// <param name="output">List of results.</param>
		/// <param name="input">List of items to be processed.</param>
		/// <param name="expression">JavaScript code.</param>
		/// <param name="context">Context object in JavaScript</param>
		/// <param name="resourceManager">Resource manager passed to JavaScript</param>
		/// <param name="settings">Miscellaneous settings required for JavaScript</param>
		public void GetDataWithTemplate(ArrayInstance output,
										ArrayInstance input,
										string expression,
										ObjectInstance context,
										ResourceManager resourceManager,
										ObjectInstance settings)
		{
			// An empty context makes the call a no-op, leaving output as it was passed in.
			if (JavaScriptUtils.IsObjectEmpty(context))
			{
				return;
			}

			if (IsExecutionLogEnabled())
			{
				StringBuilder options = new StringBuilder();
				options.AppendLine(string.Format("Expression: {0}", expression));

				foreach (var pair in context.Properties)
				{
					options.AppendLine(string.Format("Context {0}: {1}", pair.Key, GetValueAsString(pair.Value, 2)));
				}

				int iter = 1;
				foreach (var item in input.ElementValues)
				{
					options.AppendLine(string.Format("Input item {0}: {1}", iter, GetValueAsString(item, 2)));
					iter++;
				}

				LogMessage("Input data", options.ToString());
			}

			((ObjectInstance)Engine.GetGlobalValue("JS"))
				.CallMemberFunction("runDataProcedure", output, input, expression, context, resourceManager, settings);

			// runDataProcedure fills output in place; the items are read only after it returns.
			if (IsExecutionLogEnabled())
			{
				StringBuilder data = new StringBuilder();

				int iter = 1;
				foreach (var item in output.ElementValues)
				{
					data.AppendLine(string.Format("Output item {0}: {1}", iter, GetValueAsString(item, 2)));
					iter++;
				}
				LogMessage("Output data", data.ToString());
			}
		}

		/// <summary>
		/// Returns a <see cref="String"/> representation of the value specified.
		/// </summary>
		/// <param name="value">The value to convert to a string.</param>
		/// <param name="options">
		/// Conversion options or a numeric value. Pass null or 0 to ignore this parameter.
		/// </param>
		/// <param name="culture">The culture to use when converting. Pass null to use the current culture.</param>
		/// <returns>
		/// A <see cref="String"/> containing the text value of the specified object.
		/// </returns>
		public string GetValueAsString(object value, object options = null, CultureInfo culture = null)
		{
			return JavaScriptUtils.GetValueAsString(Engine, value, options, culture);
		}

        public static string GetConfigurationsFolder()
        {
            // All configuration paths hang off the install folder: <install>/REST, then REST/JS,
            // then REST/JS/Authentication.
            return Path.Combine(Utils.GetInstallFolder(), Consts.ConfigurationFolder);
        }

        public static string GetTemplatesFolder()
        {
            return Path.Combine(GetConfigurationsFolder(), Consts.JsFolder);
        }

        public static string GetAuthenticationTemplatesFolder()
        {
            return Path.Combine(GetTemplatesFolder(), "Authentication");
        }

        internal static string ReadBasicConfigurationXml() => ReadPrebuiltConfigurarionXml("Basic.rcm");

        internal static string ReadGraphQLConfigurationXml() => ReadPrebuiltConfigurarionXml("GraphQL.rcm");

        internal static string ReadODataConfigurationXml() => ReadPrebuiltConfigurarionXml("OData.rcm");

        private static string ReadPrebuiltConfigurarionXml(string configurationBuildInName)
        {
            // Prebuilt configurations pass through the validating loader and the serializer, so
            // the returned XML is validated and reformatted with CDATA expressions.
            string buildInConfigurationXml = File.ReadAllText(Path.Combine(GetTemplatesFolder(), configurationBuildInName));
            ConnectionManager conManager = LoadXmlConfiguration(buildInConfigurationXml);
            return SerializeConfiguration(conManager);
        }
        

        /// <summary>
        ///  Detects if passed configuration looks like prebuilt one.
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="connMan"></param>
        /// <returns></returns>
        internal static bool DoesConfigurationLookLikePrebuilt(string xml, ConnectionManager connMan)
		{
			// These are plain substring tests; any one marker, a runtime version or a signature
			// makes the result true.
			if (xml.Contains("<Service "))
			{
				return true;
			}

			if (xml.Contains("<Resources>"))
			{
				return true;
			}

			if (!string.IsNullOrEmpty(connMan.RuntimeVersion))
			{
				return true;
			}

			if (connMan.Signature != null)
			{
				return true;
			}

			return false;
		}

		public static string[] GetConfigurationFiles()
		{
			return Directory.GetFiles(GetConfigurationsFolder(), $"*.{Consts.FileExtension}");
        }

        public static ConnectionManager LoadConfigurationFromFile(string path)
        {
            // A relative path resolves under the configurations folder. A rooted path that does
            // not exist falls back to a file with the same name in that folder.
            if (!Path.IsPathRooted(path))
            {
                path = Path.Combine(Connection.GetConfigurationsFolder(), path);
            }
            else if (!File.Exists(path))
            {
                string p = Path.Combine(Connection.GetConfigurationsFolder(), Path.GetFileName(path));
                if (File.Exists(p))
                {
                    path = p;
                }
            }

            string xml = File.ReadAllText(path);
            // The signature is checked before parsing, and only under a perpetual license.
            if (License.IsPerpetual())
            {
                VerifyXmlSignature(xml);
            }
            var conman = LoadXmlConfiguration(xml);
            string runtime = Utils.GetProductMajorMinorVersion();
            // The configuration must name exactly the running major.minor version; any other
            // value, including empty, throws.
            if (conman.RuntimeVersion != runtime)
            {
                throw new Exception(
                    $"Version mismatch. REST connection has been authored for runtime '{conman.RuntimeVersion}' while current version of '{runtime}'.");
            }

            return conman;
		}

		/// <summary>
		/// Returns extended resource as JsResource.
		/// </summary>
		/// <param name="template"></param>
		/// <returns></returns>
		public JsResource GetResource(string template)
		{
			// The lookup ignores case and returns null for an unknown name.
			return (JsResource)GetResources()[template];
		}

		/// <summary>
		/// Produces <see cref="IRestRequest"/> request object from configuration object.
		/// </summary>
		/// <param name="serviceRequest"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public IRestRequest SetupRequest(WelreRio.Rest.Configuration.RestRequest serviceRequest, Hashtable context)
		{
			if (string.IsNullOrEmpty(serviceRequest.Url))
			{
				// A Url is required in the configuration even when its template could evaluate to
				// empty.
				throw new Exception(string.Format(Res.Connections.ParameterNotSpecified_1P, "Url"));
			}

			string resource = EvaluateTemplate<string>(serviceRequest.Url, context);
			// Only GET, POST, PUT, DELETE and PATCH map; any other method throws.
			Method method = Connection.GetMethodType(serviceRequest.Method);

			IRestRequest request = new RestRequest(resource, method);

			SetupRequestParameters(request, serviceRequest.Parameters, context);

			return request;
		}

		/// <summary>
		/// Sets request parameters to the passed <see cref="IRestRequest"/>.
		/// </summary>
		/// <param name="request"></param>
		/// <param name="parameters"></param>
		/// <param name="context"></param>
		public void SetupRequestParameters(IRestRequest request, RestParameter[] parameters, Hashtable context)
		{
			// A null parameter list leaves the request unchanged.
			if (parameters == null)
			{
				return;
			}

			// Use this table to remember all defined parameters, so we don't end up with
			// duplicated ones
			Hashtable usedParameters = Utils.CreateCaseInsensitiveHashtable();

			//
			// Gather existing parameter names because the request can be pre-parameterized
			//
			foreach (Parameter p in request.Parameters)
			{
				usedParameters[p.Name] = null;
			}

			string bodyParameterName = null;
			object bodyParameterValue = null;

			//
			// Prepare passed parameters
			//
			foreach (RestParameter param in parameters)
			{
				// First evaluate the actual parameter name
				string name = !string.IsNullOrEmpty(param.Name) ? EvaluateTemplate<string>(param.Name, context) : string.Empty;

				// Check if we already have a parameter with this name.
				if (!string.IsNullOrEmpty(name) && usedParameters.Contains(name))
				{
					LogMessage($"Parameter '{name}' has already been defined and won't be added to the request. If you need your parameter, please rename it.", null);
					continue;
				}

				// Add the name in the list of defined parameters
				usedParameters[name] = null;

				// Now process the value
				object value = null;

				// Evaluate the value
				if (param.Value != null)
				{
					value = EvaluateTemplate(param.Value, context);
				}

				// The default applies when the value is undefined or blank after trimming, so "  "
				// and a missing Value both take the default.
				if (!string.IsNullOrEmpty(param.Default) && (JavaScriptUtils.IsUndefinedValue(value) || string.IsNullOrEmpty(Convert.ToString(value).Trim())))
				{
					value = EvaluateTemplate(param.Default, context);
				}

				// A value is required
				if (value == null)
				{
					// Only null drops the parameter; an empty string is still added.
					LogMessage($"Parameter '{name}' is not defined so it's not added to the request.", null);
					continue;
				}

				LogMessage($"Parameter '{name}' evaluates to '{GetValueAsString(value)}'", null);

				// See what kind of parameter this is
				switch (param.Type)
				{
					case RestParameterType.GetOrPost:
						//
						// Handle Get/Post parameters
						//
						if (bodyParameterValue != null)
						{
							// Once a body has been seen, later GetOrPost values are merged into
							// the body object instead of the request. The order of parameters in
							// the configuration therefore matters.
							SetupRequestSingleParameter(bodyParameterValue, name, value, usedParameters, ParameterType.GetOrPost);
						}
						else
						{
							SetupRequestSingleParameter(request, name, value, usedParameters, ParameterType.GetOrPost);
						}
						break;

					case RestParameterType.QueryString:
						//
						// Handle Query Strings ( .../users?id=10&type=22 )
						//
						SetupRequestSingleParameter(request, name, value, usedParameters, ParameterType.QueryString);
						break;

					case RestParameterType.HttpHeader:
						//
						// Handle Header parameters
						//
						SetupRequestSingleParameter(request, name, value, usedParameters, ParameterType.HttpHeader);
						break;

					case RestParameterType.Cookie:
						//
						// Handle Cookie parameters
						//
						SetupRequestSingleParameter(request, name, value, usedParameters, ParameterType.Cookie);
						break;

					case RestParameterType.Body:
						//
						// Evaluate body
						//
						if (bodyParameterValue == null)
						{
							// Only the first body parameter counts; later body parameters are
							// ignored.
							bodyParameterName = name;
							bodyParameterValue = value;
						}
						break;

					case RestParameterType.File:
						string fileName = null;
						if (!string.IsNullOrEmpty(param.FileName))
						{
							fileName = EvaluateTemplate<string>(param.FileName, context);
						}

						string mimeType = null;
						if (!string.IsNullOrEmpty(param.MimeType))
						{
							mimeType = EvaluateTemplate<string>(param.MimeType, context);
						}

						// A file value must be a byte array, a script stream or an ArrayBuffer. A
						// stream is copied only when the request is written and needs a known
						// length.
						if (value is byte[] bytes)
						{
							request.AddFile(name, bytes, fileName, mimeType);
						}
						else if (value is JsStream stream)
						{
							request.AddFile(name, s => Utils.CopyStream(stream.Wrapped, s), fileName, stream.Wrapped.Length, mimeType);
						}
						else if (value is ArrayBufferInstance)
						{
							request.AddFile(name, ((ArrayBufferInstance)value).ToArray(), fileName, mimeType);
						}
						else
						{
							throw new Exception(String.Format(Res.Common.UnhandledType_1P, value));
						}

						break;
					default:
						throw new Exception(String.Format(Res.Common.UnhandledType_1P, param.Type));
				}
			}

			//
			// Prepare body parameter (if any)
			//
			if (!string.IsNullOrEmpty(bodyParameterName))
			{
				// The body is converted only after all parameters, so GetOrPost values merged into
				// it are included.
				bodyParameterValue = GetRestParameterValue(Engine, bodyParameterValue);
				if (bodyParameterValue == null)
				{
					return;
				}

				if (request.Files.Count == 0)
				{
					// Without files the body is the raw request body. RestSharp uses the parameter
					// name as the body content type.
					request.AddParameter(bodyParameterName, bodyParameterValue, ParameterType.RequestBody);
				}
				else
				{
					// When body parameter has been defined amount other parameters
					// of another nature - we spill it flat, example multipart
					if (bodyParameterValue is string)
					{
						bodyParameterValue = Encoding.UTF8.GetBytes((string)bodyParameterValue);
					}

					// With files the body becomes the first multipart part, unnamed and typed
					// application/json; a string body is UTF-8 encoded first.
					request.Files.Insert(0, FileParameter.Create(
						string.Empty,
						(byte[])bodyParameterValue,
						string.Empty,
						Consts.JsonContent));
				}
			}
		}

        /// <summary>
        /// Splits an assignment argument into its parts.
        /// </summary>
        /// <param name="argument"></param>
        /// <returns></returns>
        internal static string[] GetParametersArray(string argument)
        {
            // Escaped "=" becomes "\ \" so it survives the split, and ", " becomes "/". For
            // example, "a=b\=c" gives "a" and "b\ \c", and "x=1, 2" gives "x" and "1/2"; empty
            // pieces are dropped.
            return argument.Replace(@"\=", @"\ \").Replace(Consts.ParamValueSep, "/").Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
        }


        /// <summary>
        /// This method provides a custom way of escaping assigned by the REST client.
        /// it will make any occurrence of '=' start with '\'. So the array provided
        /// by <code>GetParametersArray()</code> will be correct in case of assignments
        /// with an '=' inside.
        /// </summary>
        /// <param name="paramVal"></param>
        /// <returns></returns>
        internal static StringFormatter EscapeRestParameterVariable(string paramVal)
        {
            return (s) =>
            {
                // Values starting with "${" pass unchanged. Other values have "=" escaped, so
                // "k=v" becomes "k\=v".
                return paramVal.StartsWith("${") ? s : s.Replace("=", @"\=");
            };
        }

        /// <summary>
		///  Maps <see cref="methodType"/> to the <see cref="Method"/>.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static Method GetMethodType(methodType type)
		{
			var retval = Method.POST;
			switch (type)
			{
				case methodType.GET:
					retval = Method.GET;
					break;

				case methodType.POST:
					retval = Method.POST;
					break;

				case methodType.PUT:
					retval = Method.PUT;
					break;

				case methodType.DELETE:
					retval = Method.DELETE;
					break;

				case methodType.PATCH:
					retval = Method.PATCH;
					break;

				default:
					throw new Exception(String.Format(Res.Common.UnhandledType_1P, type));
			}

			return retval;
		}

		/// <summary>
		/// Checks if parameter name contains marker for template expression.
		/// </summary>
		/// <param name="expression">Parameter</param>
		/// <returns></returns>
		public static bool IsTemplateExpression(string expression)
		{
			// A plain substring test; "function(" without the space is not recognized.
			return expression.Contains("function (");
		}

		/// <summary>
		///  Establishes the connection.
		/// </summary>
		/// <returns></returns>
		public override object Connect()
		{
			//
			// Force sync call from the initial creation thread
			//
			lock (this)
			{
				// A second Connect is a no-op while a client exists. Dispose clears the client,
				// which allows connecting again.
				if (!IsConnected())
				{
					string message = string.Empty;

					if (!IsValid(ref message))
					{
						throw new Exception(message);
					}

					// Install certificate verification handler
					ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) =>
						{
							// When ignoring the errors, only do so if endpoints matches to what we attempt to talk
							if (sslPolicyErrors == SslPolicyErrors.None)
							{
								// A certificate without policy errors is accepted for any host.
								return true;
							}

							// Errors are judged only for HttpWebRequest senders; certificate
							// errors from any other sender are rejected.
							HttpWebRequest request = sender as HttpWebRequest;
							if (request == null)
							{
								return false;
							}

							// Errors are ignored only for the configured host and only when
							// IgnoreCertificateErrors is set.
							return new Uri(ServerHost).Host == request.RequestUri.Host && IgnoreCertificateErrors;
						};

					// Connect and/or create client object
					m_client = GetRestClient();

					Authenticator authenticator = new Authenticator();
					authenticator.AuthenticateRequest += Authenticate;
					m_client.Authenticator = authenticator;
					LogMessage("Authentication", null);

					// A token already set on the connection is kept. Only token authentication
					// with an Authorized section loads one from the store here.
					if (m_token == null)
					{
						Authentication authentication = GetAuthentication();
						if (authentication?.Token?.Authorized != null) // Token does not support User authentication 
						{
							bool isRefreshable = authentication.Token.Refresh != null;
							// A refreshable token file is opened read-write, since a refresh later
							// writes the token back.
							m_token = TokenStoreType == Consts.TokenStoreFile
								          ? LoadToken(TokenStore, TokenPassword, isRefreshable)
								          : LoadDatabaseToken(TokenStore, TokenId, TokenPassword);
						}
					}

					// The test call is skipped at design time.
					if (!Utils.IsRunningInDesignMode())
					{
						SendTestRequest();
					}
				}
			}

			return this;
		}

		/// <summary>
		///  Detects if there is test endpoint or its behavior is disabled.
		/// </summary>
		/// <returns></returns>
		public bool HasTestEndpoint()
		{
			return GetAuthentication() != null;
		}

		/// <summary>
		///  Sends request for test connection.
		/// </summary>
		/// <returns>Returns <code>true</code> when test request has been sent.</returns>
		public bool SendTestRequest()
		{
			// Returns false when the authentication defines no test; that is not a failure.
			Authentication authentication = GetAuthentication();

			if (authentication?.Test == null)
			{
				return false;
			}

			// Telemetry is sent before the request, so failed attempts are recorded too.
			Telemetry.TrackEvent("user/testConnection", new Dictionary<string, string>
			{
				{ "url", authentication.Test.Url },
				{ Resources.KEY_SERVER_HOST, ServerHost },
				{ "source", SourceType.ToString() },
				{ Resources.KEY_CONFIGURATION_FILE, PreBuiltConfigurationName },
				{ Resources.KEY_AUTHENTICATION, Authentication }
			}, null);

			try
			{
				Hashtable context = new Hashtable();

				// Without a Url only the Result template runs, against a context with no response.
				if (!string.IsNullOrEmpty(authentication.Test.Url))
				{
					// setup request object
					IRestRequest request = SetupRequest(authentication.Test, context);

					// Make the call really
					ObjectInstance response = ExecuteRequest<ObjectInstance>(request);
					context[Consts.ResponseRef] = response;
				}

				// The Result template's value is ignored; it fails the test only by throwing.
				if (!string.IsNullOrEmpty(authentication.Test.Result))
				{
					// Perform validation now
					EvaluateTemplate(authentication.Test.Result, context);
				}
			}
			catch (Exception ex)
			{
				// Any failure, including one from the Result template, is rewrapped with the test
				// Url and the original message.
				throw new Exception(string.Format(Res.Connections.TestConnectionFailure_2P, authentication.Test.Url, ex.Message), ex);
			}

			return true;
		}

		/// <summary>
		///  Releases the Connection.
		/// </summary>
		public override void Dispose()
		{
			// Clears the connection state under the instance lock. Afterwards IsConnected is
			// false, and the engine and resources are rebuilt on next use.
			lock (this)
			{
				LogMessage("CONNECTION MANAGER CLOSE", null);

				// Do the cleanup
				m_pars.Clear();
				m_token = null;
				m_client = null;
				m_extendedResources = null;
				m_scriptEngine = null;
				m_cache.Clear();
				m_cacheExtendResources.Clear();
			}
		}

        /// <summary>
        /// Determines whether this instance is connected.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </returns>
        public bool IsConnected()
		{
			return m_client != null;
		}

		/// <summary>
		///  Returns service object from the connection
		/// </summary>
		public object GetService()
		{
			return m_client;
		}

		/// <summary>
		///  Retrieves all resource names by request type.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		public string[] GetResourceList(uint request)
		{
			// Requires Connect. Codes: 0 read, 1 create, 2 update, 3 delete, 4 upsert; any other
			// value throws.
			Utils.Requires(IsConnected(), Res.Connections.ErrNotConnected);

			var ret = new ArrayList();
			Hashtable resources = GetResources();

			foreach (DictionaryEntry pair in resources)
			{
				Resource resource = ((JsResource)pair.Value).Configuration;

				bool accept = false;
				switch (request)
				{
					case 0: // read
						// Read needs only a Read section; the other actions also need a Url. Can*
						// flags are strings, where null reads as false and text other than true or
						// false throws.
						accept = resource.Read != null && Convert.ToBoolean(resource.CanRead);
						break;
					case 1: // create
						accept = resource.Create != null && resource.Create.Url != null && Convert.ToBoolean(resource.CanCreate);
						break;
					case 2: // update
						accept = resource.Update != null && resource.Update.Url != null && Convert.ToBoolean(resource.CanUpdate);
						break;
					case 3: // delete
						accept = resource.Delete != null && resource.Delete.Url != null && Convert.ToBoolean(resource.CanDelete);
						break;
					case 4: // upsert
						accept = resource.Upsert != null && resource.Upsert.Url != null && Convert.ToBoolean(resource.CanUpsert);
						break;
					default:
						throw new Exception(String.Format(Res.Common.UnhandledType_1P, request));
				}

				if (accept)
				{
					ret.Add(resource.Name);
				}
			}

			return (string[])ret.ToArray(typeof(string));
		}

		/// <summary>
		///  Clear cached data for get resources.
		/// </summary>
		public void ClearResourceCache()
		{
			// Only the resource table is dropped; the extended-resource and directory caches stay.
			m_extendedResources = null;
		}

		/// <summary>
		///  Gets resource manager for this connection.
		/// </summary>
		/// <returns>IResourceManager</returns>
		public IResourceManager GetResourceManager(string name)
		{
			Utils.Requires(IsConnected(), Res.Connections.ErrNotConnected);

			return new ResourceManager(this, name);
		}

		public string ConfigurationFile
		{
			get
			{
				// Empty unless the source is a file, so the connection string records only
				// file-based configurations.
				if (m_sourceType != ConfigurationSourceType.File)
				{
					return string.Empty;
				}

				return m_configurationFile;
			}
		}

		public string ConfigurationFileFullPath
		{
			get
			{
				// Used by the folder watcher to match events: a relative name resolves under the
				// configurations folder.
				if (!Path.IsPathRooted(m_configurationFile))
				{
                    return Path.Combine(GetConfigurationsFolder(), m_configurationFile);
				}
				return m_configurationFile;
			}
		}

		public string PreBuiltConfigurationName
		{
			get
			{
				if (m_sourceType != ConfigurationSourceType.File)
				{
					return string.Empty;
				}

				return Path.GetFileNameWithoutExtension(m_configurationFile);
			}
		}

		public string EmbeddedConfiguration
		{
			get
			{
				if (m_sourceType != ConfigurationSourceType.Embedded)
				{
					return string.Empty;
				}

				return m_embeddedConfiguration;
			}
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
			set
			{
				// Any change of source type or value resets the caches and closes the connection;
				// setting the same value again keeps everything.
				ConfigurationSourceType type = GetSourceType(value);

				if (type != m_sourceType)
				{
					ResetConfiguration();
				}
				else if (type == ConfigurationSourceType.File && m_configurationFile != value)
				{
					ResetConfiguration();
				}
				else if (type == ConfigurationSourceType.Embedded && m_embeddedConfiguration != value)
				{
					ResetConfiguration();
				}

				// Switching to None keeps the previous file name and embedded text in their
				// fields; the getters hide them by source type.
				m_sourceType = type;

				if (type == ConfigurationSourceType.File)
				{
					m_configurationFile = value;
				}
				else if (type == ConfigurationSourceType.Embedded)
				{
					m_embeddedConfiguration = value;
				}
			}
		}

		/// <summary>
		///  Resets current cache on the connection.
		/// </summary>
		private void ResetConfiguration()
		{
			// Drops the parsed configuration, the script engine and all caches, then closes, so
			// the next access reloads everything from the new source.
			m_extendedResources = null;
			m_connection = null;
			m_scriptEngine = null;
			lock (m_cache)
			{
				m_cache.Clear();
			}
			m_cacheExtendResources.Clear();
			Close();
		}
		/// <summary>
		/// Determines source type for configuration.
		/// </summary>
		/// <param name="configuration"></param>
		/// <returns></returns>
		private static ConfigurationSourceType GetSourceType(string configuration)
		{
			// Detection is by prefix only: text starting with "function main" is embedded,
			// anything else non-empty is a file name such as "Api.rcm".
			if (string.IsNullOrEmpty(configuration))
			{
				return ConfigurationSourceType.None;
			}

			if (configuration.StartsWith("function main"))
			{
				return ConfigurationSourceType.Embedded;
			}

			return ConfigurationSourceType.File;
		}

		public ConfigurationSourceType SourceType
		{
			get
			{
				return m_sourceType;
			}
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
			get { return m_certStoreType; }
			set { m_certStoreType = value; }
		}

		public string ClientCertificateStorage
		{
			get { return m_certStore; }
			set { m_certStore = value; }
		}

		public string ClientCertificatePassword
		{
			get { return m_certPassword;  }
			set { m_certPassword = value; }
		}

		#region ADO.NET connection string

		/// <summary>
		///  Gets or sets connection string from the connection.
		/// </summary>
		public string ConnectionString
		{
			// The returned string ends before the user parameters, token store and passwords. The
			// full form including them is kept in m_connectionString.
			get
			{
				string retVal = string.Empty;

				retVal = string.Concat(
					Resources.KEY_CONFIGURATION_FILE, "=", ConfigurationFile, ";",
					Resources.KEY_SERVER_HOST, "=", ServerHost, ";",
					Resources.KEY_AUTHENTICATION, "=", Authentication, ";",
					Resources.KEY_TOKEN_STORE_TYPE, "=", TokenStoreType, ";",
					Resources.KEY_TOKEN_ID, "=", TokenId, ";",
					Resources.KEY_SERVER_TIMEOUT, "=", ServerTimeout, ";",
					Resources.KEY_USER_AGENT, "=", UserAgent, ";");
				retVal = string.Concat(
					retVal,
					Resources.KEY_LOG_FILE, "=", LogFile, ";",
					Resources.KEY_REQUESTS_PER_MINUTE, "=", RequestsPerMinute, ";",
					Resources.KEY_RETRY, "=", Retry, ";",
					Resources.KEY_RETRY_PAUSE, "=", RetryPause, ";",
					Resources.KEY_RETRY_ERROR, "=", RetryError, ";",
					Resources.KEY_IGNORE_CERT_ERRORS, "=", IgnoreCertificateErrors.ToString(), ";");
				retVal = string.Concat(
					retVal,
					Resources.KEY_KEEP_CONNECTION, "=", RetainSameConnection.ToString(), ";");

				retVal = string.Concat(
					retVal,
					Resources.KEY_PROXY_HOST, "=", ProxyHost, ";",
					Resources.KEY_PROXY_PORT, "=", ProxyPort, ";",
					Resources.KEY_PROXY_USER, "=", ProxyUser, ";");

				retVal = string.Concat(
					retVal,
					Resources.KEY_CERT_STORE_TYPE, "=", ClientCertificateStorageType.ToString(), ";",
					Resources.KEY_CERT_STORE, "=", ClientCertificateStorage, ";");

				// TokenStore may itself contain ";", so it is doubled here and undoubled by the
				// setter. For example, "Data Source=x;Initial Catalog=y" is written as "Data
				// Source=x;;Initial Catalog=y".
				m_connectionString = string.Concat(
					retVal,
					Resources.KEY_USER_PARAMETERS, "=", UserConfiguration, ";",
					Resources.KEY_TOKEN_STORE, "=", TokenStore.Replace(";", ";;"), ";",
					Resources.KEY_TOKEN_PWD, "=", TokenPassword, ";",
					Resources.KEY_PROXY_PWD, "=", ProxyPassword, ";",
					Resources.KEY_PROXY_BYPASS_LIST, "=", ProxyBypassList, ";",
					Resources.KEY_PROXY_BYPASS_LOCAL, "=", ProxyBypassLocal.ToString(), ";",
					Resources.KEY_CERT_STORE_PASSWORD, "=", ClientCertificatePassword, ";");

				return retVal;
			}
			set
			{
				m_connectionString = value ?? string.Empty;

				// An empty connection string keeps every current value.
				if (string.IsNullOrEmpty(m_connectionString))
				{
					return;
				}

				// A missing key falls back to the current property value, so a partial connection
				// string updates only the keys it contains.
				string config = Utils.GetParameter(m_connectionString, Resources.KEY_CONFIGURATION_FILE, ConfigurationFile);
				if (!string.IsNullOrEmpty(config))
				{
					// An empty ConfigurationFile leaves the configuration unchanged instead of
					// clearing it.
					Configuration = config;
				}

				ServerHost = Utils.GetParameter(m_connectionString, Resources.KEY_SERVER_HOST, ServerHost);
				Authentication = Utils.GetParameter(m_connectionString, Resources.KEY_AUTHENTICATION, Authentication);
				UserConfiguration = Utils.GetParameter(m_connectionString, Resources.KEY_USER_PARAMETERS, UserConfiguration);

				TokenStoreType = Utils.GetParameter(m_connectionString, Resources.KEY_TOKEN_STORE_TYPE, TokenStoreType);
				string token = Utils.GetParameter(m_connectionString, Resources.KEY_TOKEN_STORE, TokenStore);
				TokenStore = token.Replace(";;", ";");
				// A connection string without TokenStoreType is read in the older file form,
				// taking the TokenFile key.
				if (string.IsNullOrEmpty(TokenStoreType))
				{
					TokenStoreType = Consts.TokenStoreFile;
					TokenStore = Utils.GetParameter(m_connectionString, Resources.KEY_TOKEN_FILE, TokenStore);
				}

				TokenId = Utils.GetParameter(m_connectionString, Resources.KEY_TOKEN_ID, TokenId);
				TokenPassword = Utils.GetParameter(m_connectionString, Resources.KEY_TOKEN_PWD, TokenPassword);

				UserAgent = Utils.GetParameter(m_connectionString, Resources.KEY_USER_AGENT, UserAgent);

				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, Resources.KEY_SERVER_TIMEOUT, ServerTimeout));
				LogFile = Utils.GetParameter(m_connectionString, Resources.KEY_LOG_FILE, LogFile);
				RequestsPerMinute = Convert.ToInt32(Utils.GetParameter(m_connectionString, Resources.KEY_REQUESTS_PER_MINUTE, RequestsPerMinute));
				// for backward compatibility
				var v1 = Utils.GetParameter(m_connectionString, Resources.KEY_REQUESTS_PER_SECOND, null);
				// RequestsPerSecond, when present, overrides RequestsPerMinute, so 2 becomes 120.
				if (!string.IsNullOrEmpty(v1))
				{
					RequestsPerMinute = Convert.ToInt32(v1) * 60;
				}
				Retry = Convert.ToInt32(Utils.GetParameter(m_connectionString, Resources.KEY_RETRY, Retry));
				RetryPause = Convert.ToInt32(Utils.GetParameter(m_connectionString, Resources.KEY_RETRY_PAUSE, RetryPause));
				RetryError = Utils.GetParameter(m_connectionString, Resources.KEY_RETRY_ERROR, RetryError);
				// Boolean keys must read True or False in any case; other text throws.
				IgnoreCertificateErrors = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Resources.KEY_IGNORE_CERT_ERRORS, IgnoreCertificateErrors));
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Resources.KEY_KEEP_CONNECTION, RetainSameConnection));

				ProxyHost = Utils.GetParameter(m_connectionString, Resources.KEY_PROXY_HOST, ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, Resources.KEY_PROXY_PORT, ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, Resources.KEY_PROXY_USER, ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, Resources.KEY_PROXY_PWD, ProxyPassword);

				ProxyBypassList = Utils.GetParameter(m_connectionString, Resources.KEY_PROXY_BYPASS_LIST, ProxyBypassList);
				ProxyBypassLocal = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Resources.KEY_PROXY_BYPASS_LOCAL, ProxyBypassLocal));

				// An unknown storage type name keeps the current type.
				if (Enum.TryParse(Utils.GetParameter(m_connectionString, Resources.KEY_CERT_STORE_TYPE, ClientCertificateStorageType), out CertificateStorageType storageType))
				{
				    ClientCertificateStorageType = storageType;
				}

				ClientCertificateStorage = Utils.GetParameter(m_connectionString, Resources.KEY_CERT_STORE, ClientCertificateStorage);
				ClientCertificatePassword = Utils.GetParameter(m_connectionString, Resources.KEY_CERT_STORE_PASSWORD, ClientCertificatePassword);
			}
		}

		#endregion

		/// <summary>
		///  Gets Javascript engine.
		/// </summary>
		public ScriptEngine Engine
		{
			get
			{
				// Created lazily under the instance lock. The configuration's modules run once, in
				// order, right after the engine is built.
				lock (this)
				{
					if (m_scriptEngine == null)
					{
						m_scriptEngine = GetScriptEngine();

						// Initialize all script functions here
						ConnectionManager conMan = GetConfiguration();
						if (conMan?.Script != null)
						{
							foreach (WelreRio.Rest.Configuration.Module module in conMan.Script)
							{
								try
								{
									// This goes through the property again; m_scriptEngine is
									// already set and the lock is re-entrant, so the same engine
									// is returned.
									Engine.Execute(module.Value ?? string.Empty);
								}
								catch (JavaScriptException ex)
								{
									// A module error is reported under the module's name.
									throw new Exception(JavaScriptUtils.GetExceptionMessage(module.Name, ex), ex);
								}
							}
						}
					}
					return m_scriptEngine;
				}
			}
		}

		public ObjectInstance Token
		{
			get { return m_token; }
			set { m_token = value; }
		}

		internal RestClient Client
		{
			get { return m_client; }
			set { m_client = value; }
		}

		private bool IsValid(ref string message)
		{
			// A configuration already loaded, for example through InitConfigurationFromXml, is
			// enough without a Configuration string.
			if (m_connection == null && string.IsNullOrEmpty(Configuration))
			{
				message = Res.Connections.InvalidConfiguration;
			}
			//
			// URL/Server host is required
			//
			else if (string.IsNullOrEmpty(ServerHost))
			{
				message = Res.Connections.InvalidServerHost;
			}
			//
			// If host contains placeholder we do not allow it.
			// Using place holders makes sense for using with expression editor
			// but makes no sense WITHIN the connection manager
			//
			else if (Regex.IsMatch(ServerHost, @"((?<!\$)\$\{[^{}]*\})"))
			{
				// A "${...}" placeholder not preceded by "$" is rejected, while "$${...}" passes.
				// For example, "${host}" fails and "$${host}" is accepted.
				Match match = Regex.Match(ServerHost, @"((?<!\$)\$\{[^{}]*\})");
				message = String.Format(Res.Connections.InvalidServerHostPlaceholder_1P, match.Value);
			}
			else
			{
				// Verify authentication is set
				Authentication authentication = GetAuthentication();
				if (authentication != null)
				{
					if (authentication.Token?.Authorized != null) //Token authentication
					{
						//
						// If user tries to authenticate via token - verify token file also
						//
						if (m_token == null)
						{
							// With a token already present, the store settings are not required.
							if (string.IsNullOrEmpty(TokenStore))
							{
								message = TokenStoreType == Consts.TokenStoreFile
									          ? Res.Connections.InvalidTokenFile
									          : Res.Connections.InvalidTokenConnectionString;
							}
							else if (string.IsNullOrEmpty(TokenPassword))
							{
								message = Res.Connections.InvalidTokenPwd;
							}
						}
					}
					else
					{
						//
						// Verify mandatory user parameters
						//
						Hashtable pars = Utils.LoadSimpleKeyValueList(UserConfiguration);

						if (authentication.User != null)
						{
							foreach (UserParameter parameter in authentication.User)
							{
								// Required parameters are those documented with a leading
								// "(required)". The first one missing supplies its documentation
								// as the message.
								if (string.IsNullOrEmpty((string)pars[parameter.Name]) && IsRequiredParameter(parameter))
								{
									message = parameter.Documentation;
									break;
								}
							}
						}
					}
				}
			}

			return string.IsNullOrEmpty(message);
		}

		/// <summary>
		/// Gets the configuration associated with this <see cref="Connection"/>.
		/// </summary>
		/// <returns></returns>
		internal ConnectionManager GetConfiguration()
		{
			// Loaded once and cached in m_connection until ResetConfiguration clears it.
			if (!string.IsNullOrEmpty(Configuration) && m_connection == null)
			{
				ConnectionManager conMan;

				if (m_sourceType == ConfigurationSourceType.File)
				{
					conMan = LoadConfigurationFromFile(m_configurationFile);
				}
				else if (m_sourceType == ConfigurationSourceType.Embedded)
				{
					conMan = LoadXmlConfiguration(m_embeddedConfiguration);
				}
				else
				{
					return null;
				}

				//
				// Normalization - if authentication has not been specified give it default name
				//
				if (conMan.Authentication != null)
				{
					int index = 1;
					foreach (Authentication a in conMan.Authentication)
					{
						if (string.IsNullOrEmpty(a.Name))
						{
							// Numbering counts every entry, so an unnamed third entry becomes
							// "Authentication3" even when earlier entries have names.
							a.Name = $"Authentication{index}";
						}
						++index;
					}
				}

				if (conMan.Resources != null)
				{
					// Templates are applied once at load, so every later lookup sees fully inlined
					// resources.
					ApplyConfigurationTemplates(conMan);
				}

				m_connection = conMan;
			}
			return m_connection;
		}

		internal void InitConfigurationFromXml(string xml)
		{
			// Skips the file lookup, the signature and version checks, the default naming and
			// template application.
			m_connection = LoadXmlConfiguration(xml);
		}

		/// <summary>
		/// Retrieves all configuration resources as Hashtable.
		/// </summary>
		/// <returns></returns>
		private Hashtable GetResources()
		{
			// Built once under the instance lock and cached until ClearResourceCache or a
			// configuration reset. Building may send REST calls for external resources.
			lock (this)
			{
				if (m_extendedResources != null)
				{
					return m_extendedResources;
				}

				Hashtable resources = Utils.CreateCaseInsensitiveHashtable(true);

				ConnectionManager connectionManager = GetConfiguration();

				if (connectionManager.Resources?.Resource != null)
				{
					foreach (Resource resourceConfiguration in connectionManager.Resources.Resource)
					{
						resources[resourceConfiguration.Name] = new JsResource(this) {
							Configuration = resourceConfiguration
						};
					}
				}

				if (connectionManager.Resources?.External != null)
				{
					// One context is shared by all external definitions, so a definition without a
					// Url sees the previous definition's response.
					Hashtable context = new Hashtable();

					foreach (ExternalResource extResConfiguration in connectionManager.Resources.External)
					{
						ObjectInstance ret = null;

						if (!string.IsNullOrEmpty(extResConfiguration.Url))
						{
							IRestRequest request = SetupRequest(extResConfiguration, context);
                            ret = ExecuteRequest<ObjectInstance>(request);
                            context[Consts.ResponseRef] = ret;
						}

						if (!string.IsNullOrEmpty(extResConfiguration.List))
						{
							ret = EvaluateTemplate<ArrayInstance>(extResConfiguration.List, context);
						}

						if (ret != null)
						{
							ObjectInstance settings = Engine.Object.Construct();
							settings["name"] = extResConfiguration.Resource.Name;
							settings["canRead"] = extResConfiguration.Resource.CanRead;
							settings["canCreate"] = extResConfiguration.Resource.CanCreate;
							settings["canUpdate"] = extResConfiguration.Resource.CanUpdate;
							settings["canDelete"] = extResConfiguration.Resource.CanDelete;
							settings["canUpsert"] = extResConfiguration.Resource.CanUpsert;

							// The List template or the response must yield an array; anything else
							// fails on this cast.
							ArrayInstance input = (ArrayInstance)ret;

							int length = (int)input.Length;
							ArrayInstance output = Engine.Array.Construct();
							ArrayInstance expressionContext = Engine.Array.Construct();
							for (int i = 0; i < length; i++)
							{
								output.Push(Engine.Object.Construct());

								ObjectInstance r = Engine.Object.Construct();
								// Each item is wrapped as { external: item } for the resource
								// script.
								r[Consts.ExternalRef] = ((ObjectInstance)input)[i];
								expressionContext.Push(r);
							}

							//
							// Execute data execution - it could be iterator or generator based
							//
							GetDataWithTemplate(output, expressionContext, Consts.ResourceRef, settings, null, null);

							// output[i] belongs to input[i]. The index advances for skipped items
							// too, keeping both aligned.
							int index = 0;

							//
							// Create resources out of the retrieved output
							// 
							foreach (ObjectInstance item in output.ElementValues)
							{
								// Each generated resource is a clone of the definition, so
								// generated resources never share state.
								Resource resource = (Resource) Utils.CloneObject(extResConfiguration.Resource);
								NormalizeExtendedResource(resource);

								resource.Name = Convert.ToString(item["name"]);

								// Unnamed or duplicate names are skipped, so static resources and
								// earlier external ones win.
								if (string.IsNullOrEmpty(resource.Name) || resources.Contains(resource.Name))
								{
									index++;
									continue;
								}

								resource.CanRead = Convert.ToString(item["canRead"]);
								resource.CanCreate = Convert.ToString(item["canCreate"]);
								resource.CanUpdate = Convert.ToString(item["canUpdate"]);
								resource.CanDelete = Convert.ToString(item["canDelete"]);
								resource.CanUpsert = Convert.ToString(item["canUpsert"]);

								resources[resource.Name] = new JsResource(this) {
									External = (ObjectInstance)((ObjectInstance)input)[index],
									Configuration = resource
								};

								index++;
							}
						}
					}
				}

				m_extendedResources = resources;
			}

			return m_extendedResources;
		}

		#region private implementation

		/// <summary>
		/// Runs on a watcher thread. Only events for the current file matter.
		/// </summary>
		private void ConfigurationFile_Changed(object sender, System.IO.FileSystemEventArgs e)
		{
			if (e.FullPath != ConfigurationFileFullPath)
			{
				return;
			}

			// clear and reset in order to cause a change-event
			Configuration = string.Empty;
			// Clearing first forces a reset, because setting the same name again would be a no-op.
			Configuration = e.Name;
		}

		void SetupRequestSingleParameter(object holder, string name, object value, Hashtable usedParameters, ParameterType type)
		{
			// An array repeats the parameter under the same name once per element, so ids [1,2]
			// adds ids=1 and ids=2.
			if (value is ArrayInstance)
			{
				// Handle this as a multi-value enumeration
				foreach (object item in ((ArrayInstance)value).ElementValues)
				{
					SetupRequestSingleParameter(holder, name, item, type);
				}
			}
			else if (value is ObjectInstance && new List<object>(((ObjectInstance)value).Properties).Count > 0)
			{
				foreach (var item in ((ObjectInstance)value).Properties)
				{
					// We need Automatic properties (the one we add) and we dont need those that are already used
					if (item.IsEnumerable && !usedParameters.Contains(item.Key))
					{
						SetupRequestSingleParameter(holder, item.Key.ToString(), item.Value, type);
					}
				}
			}
			else
			{
				SetupRequestSingleParameter(holder, name, value, type);
			}
		}

		/// <summary>
		/// Adds a single parameter to the holder (request or body object).
		/// </summary>
		/// <param name="holder"></param>
		/// <param name="name"></param>
		/// <param name="parameterValue"></param>
		/// <param name="type"></param>
		private void SetupRequestSingleParameter(object holder, string name, object parameterValue, ParameterType type)
		{
			// Evaluate the actual value
			object value = GetRestParameterValue(Engine, parameterValue);
			// A null converted value adds no parameter.
			if (value == null)
			{
				// We have no value - hence we do not add any parameter
				return;
			}

			// get rid of accidentally added spaces and
			// tabs we don't allow as name
			name = name.Trim();

            // remove single quotes
		    if (name.StartsWith(Utils.Literals.SinglelQuote) && name.EndsWith(Utils.Literals.SinglelQuote))
            {
                // A name wrapped in single quotes is unquoted, so 'x y' becomes x y.
                name = name.Substring(1, name.Length - 2);
            }

			// if body we collect a ObjectInstance or a ArrayInstance, all others
			// we have to use an JS-Object
			if (holder is ObjectInstance hoi)
			{
				// The body object receives the original script value rather than its string form,
				// so nested data keeps its types.
				hoi[name] = parameterValue;
				return;
			}

			if (holder is IRestRequest hoir)
			{
				// Nested arrays are flattened, one recursion level per array.
				if (parameterValue is ArrayInstance)
				{
					foreach (var item in ((ArrayInstance)parameterValue).ElementValues)
					{
						SetupRequestSingleParameter(hoir, name, item, type);
					}
				}
				else
				{
                    // Construct and add the parameter
                    hoir.AddParameter(name, value, type);
                }
				return;
			}
			throw new Exception(String.Format(Res.Common.UnhandledType_1P, holder));
		}

		/// <summary>
		/// Log text is built only when a listener or log file exists.
		/// </summary>
		private bool IsExecutionLogEnabled()
		{
			return m_execLogEvent != null || !string.IsNullOrEmpty(LogFile);
		}

		/// <summary>
		/// A null message logs as empty. Listeners are notified first, and a log file failure goes
		/// only to the console and never stops the caller.
		/// </summary>
		private void LogMessage(string token, string message)
		{
			if (message == null)
			{
				message = string.Empty;
			}

			m_execLogEvent?.Invoke(token, message);

			if (!string.IsNullOrEmpty(LogFile))
			{
				message = message.Replace("\n", "\r").Replace("\r", Environment.NewLine);
				if (message.EndsWith(Environment.NewLine))
				{
					message = message.Substring(0, message.Length - 1);
				}

				try
				{
					LogFileRegistry.Log(LogFile, m_instanceID, token, message);
				}
				catch (Exception ex)
				{
					Console.WriteLine($"Unable to log: '{token}' - '{token}', exception: {ex}");
				}
			}
		}

		/// <summary>
		/// Returns the value of the rest-parameter for serialization
		/// </summary>
		/// <param name="engine"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		internal static object GetRestParameterValue(ScriptEngine engine, object value)
		{
			// ArrayBuffers and script streams become byte arrays, and everything else becomes a
			// string. Reading a stream consumes it.
			if (value is ArrayBufferInstance aby)
			{
				value = aby.ToArray();
			}
			else if (value is JsStream s)
			{
				value = s.ReadAll().ToArray();
			}

			if (value is byte[] arr)
			{
				return arr;
			}

			//
			// Unify result. Convert all data into strings.
			//
			return JavaScriptUtils.GetValueAsString(engine, value, null, null);
		}

		/// <summary>
		///  Parses XML string into Native connection configuration.
		/// </summary>
		/// <param name="configuration"></param>
		/// <returns></returns>
		internal static ConnectionManager LoadXmlConfiguration(string configuration)
		{
			// The XML-DSig schema is loaded next to the REST schema so that signed configurations
			// validate.
			XmlReaderSettings settings = Utils.GetDefaultXmlReaderSettings();
			settings.Schemas.Add(null, XmlReader.Create(Res.Connections.XmldsigSchema, settings));
			settings.Schemas.Add(null, XmlReader.Create(Res.Connections.RestSchema, settings));
			settings.ValidationType = ValidationType.Schema;
			settings.ValidationFlags = 
				XmlSchemaValidationFlags.ReportValidationWarnings;
			// Warnings are reported too, and any validation event throws, so an invalid
			// configuration is never deserialized.
			settings.ValidationEventHandler +=
				delegate(object _, ValidationEventArgs e)
					{
						throw e.Exception;
					};

			XmlSerializer ser = new XmlSerializer(typeof(ConnectionManager));

			using (XmlReader reader = XmlReader.Create(new StringReader(configuration), settings))
			{
				return (ConnectionManager) ser.Deserialize(reader);
			}
		}

		#region xml serialization 

		/// <summary>
		/// Round-trips through XmlDocument so the expressions can be rewritten as CDATA before the
		/// indented output is written.
		/// </summary>
		internal static string SerializeConfiguration(ConnectionManager connectionManager)
		{
			string xmlString = SerializeConfigurationToString(connectionManager);

			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xmlString);

			PostprocessExpressionsWithIllegalXmlCharacters(xmlDocument);

			return SaveXmlDocumentAsFormattedString(xmlDocument);
		}

		private static string SerializeConfigurationToString(ConnectionManager connectionManager)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ConnectionManager));
			using (var sw = new StringWriter())
			{
				serializer.Serialize(sw, connectionManager);
				return sw.ToString();
			}
		}

		private static void PostprocessExpressionsWithIllegalXmlCharacters(XmlDocument xmlDocument)
		{
			// The expression elements are written as CData in order to work with chars
			// which aren't allowed to be written as given by the user: &, <, >.

			foreach (XmlElement element in xmlDocument.GetElementsByTagName("Expression"))
			{
				// Only elements holding a single child are converted; empty or mixed elements stay
				// as they are.
				if (element.ChildNodes.Count != 1)
				{
					continue;
				}
				string expression = element.ChildNodes[0].Value;

				if (!string.IsNullOrEmpty(expression))
				{
					var cDataNode = xmlDocument.CreateCDataSection(expression);
					// Setting IsEmpty removes the existing text child. The same text is then
					// appended as CDATA, so "a < b" is written unescaped.
					element.IsEmpty = true;
					element.AppendChild(cDataNode);
				}
			}
		}

        private static string SaveXmlDocumentAsFormattedString(XmlDocument document)
        {
            StringBuilder builder = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter writer = XmlWriter.Create(builder, settings))
            {
                document.Save(writer);
            }
            return builder.ToString();
        }

        #endregion

        /// <summary>
        /// Verify digital signature attached to the configuration.
        /// </summary>
        /// <param name="xml"></param>
        private static void VerifyXmlSignature(string xml)
		{
			// The public key is loaded once and shared by all connections.
			if (s_publicKey == null)
			{
				RSACryptoServiceProvider key = new RSACryptoServiceProvider();
				using (StreamReader sr = new StreamReader(Res.Connections.RestPublicKey))
				{
					key.FromXmlString(sr.ReadToEnd());
				}
				s_publicKey = key;
			}

			// Whitespace must be preserved, because the signed content is hashed as written and
			// reformatting would break the check.
			var xmldoc = new XmlDocument { PreserveWhitespace = true };
			xmldoc.LoadXml(xml);

			// Only the first Signature element in the XML-DSig namespace is checked; a
			// configuration without one is rejected.
			XmlElement sigElement =
				(XmlElement)xmldoc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0];

			if (sigElement == null)
			{
				throw new Exception(Res.Connections.ConfigurationSignature);
			}

			SignedXml signedXml = new SignedXml(xmldoc);
			signedXml.LoadXml(sigElement);

			if (!signedXml.CheckSignature(s_publicKey))
			{
				throw new Exception(Res.Connections.ConfigurationSignature);
			}
		}

		/// <summary>
		/// Loads a resource.
		/// </summary>
		/// <param name="resource"></param>
		/// <returns></returns>
		internal JsResource GetExtendedResource(string resource)
		{
			// Results are cached per connection until ResetConfiguration clears the cache.
			if (string.IsNullOrEmpty(resource))
			{
				return null;
			}

			int hash = resource.GetHashCode();

			JsResource result = (JsResource) m_cacheExtendResources[hash];
			if (result != null)
			{
				return result;
			}

			// The text becomes the Template attribute of a stub resource, which goes through the
			// same schema-validating loader.
			resource = string.Format(Consts.InitialExtendMetadata_1P, resource);
			Resource res = LoadXmlConfiguration(resource).Resources.Resource[0];

			// A resource without reads gets one empty default read, so the template's reads apply
			// to it.
			if (res.Read == null)
			{
				res.Read = new[] { new Read() };
			}

			ObjectInstance external = null;

			ConnectionManager conMan = GetConfiguration();

			// If the extended resource uses an resource template normalize the reference
			if (!string.IsNullOrEmpty(res.Template))
			{
				// The name is cleared so that the template's name is copied onto the resource
				// while it is inlined.
				res.Name = null;

				// build a complete set of resources/templates
				Hashtable ht = Utils.CreateCaseInsensitiveHashtable(true);
				// Template resources come first. Configured and external resources then fill only
				// the names not yet taken.
				if (conMan.Resources.Template.Resource != null)
				{
					foreach (Resource t in conMan.Resources.Template.Resource)
					{
						if (!ht.Contains(t.Name))
						{
							ht[t.Name] = t;
						}
					}
				}

				foreach (JsResource t in GetResources().Values)
				{
					if (!ht.Contains(t.Configuration.Name))
					{
						ht[t.Configuration.Name] = t.Configuration;
					}
				}

				ApplyResourceTemplate(res, ht);

				// Keeps the external data of the resource the template names, so an extended
				// external resource still reaches its item.
				external = GetResource(res.Template).External;
			}

			// If the extended resource uses field templates normalize the references
			if (conMan.Resources.Template.Field != null)
			{
				// Normalize configurations - field templates as well
				Hashtable ht = Utils.CreateCaseInsensitiveHashtable(true);

				foreach (Field field in conMan.Resources.Template.Field)
				{
					ht[field.Name] = field;
				}

				ApplyConfigurationTemplates(res, ht);
			}

			result = new JsResource(this) { Configuration = res, External = external };
			m_cacheExtendResources[hash] = result;

			return result;
		}

		/// <summary>
		/// An existing property keeps its attributes and only receives the value. A new one is
		/// writable and configurable but not enumerable, so it stays out of enumeration and
		/// parameter spreading.
		/// </summary>
		internal static void SetNonEnumProperty(ObjectInstance target, object key, object value)
		{
			if (ObjectInstance.HasOwnProperty(target.Engine, target, key))
			{
				target[key] = value;
			}
			else
			{
				target.DefineProperty(key, new Jurassic.Library.PropertyDescriptor(value,
					Jurassic.Library.PropertyAttributes.Writable | Jurassic.Library.PropertyAttributes.Configurable), false);
			}
		}

		/// <summary>
		///  Returns <see cref="Authentication"/> by name.
		/// </summary>
		/// <param name="connectionManager"></param>
		/// <param name="authentication"></param>
		/// <returns></returns>
		internal static Authentication GetAuthentication(ConnectionManager connectionManager, string authentication)
		{
			// Name matching ignores case. An unknown or empty name falls back to the first
			// authentication; null comes only when none are defined.
			if (connectionManager?.Authentication == null)
			{
				return null;
			}
			Authentication result = Array.Find(connectionManager.Authentication, c => string.Compare(c.Name, authentication, true) == 0);
			if (result == null && connectionManager.Authentication.Length > 0)
			{
				//
				// When authentication naming does not match - return first one we have as a fallback
				//
				result = connectionManager.Authentication[0];
			}

			return result;
		}

		/// <summary>
		///  Implements nasty hack to use requests with relative url in URI.
		///  
		/// Initially in this rarelly needed scenario the default Url (Uri) implementation would throw exception as,
		/// because original constructor was evaluated as none absolute URL.
		/// http://stackoverflow.com/questions/9009014/allow-relative-url-in-uri-constructor-using-a-uri-constructor/26921671#26921671
		/// </summary>
		private static void AllowSameHostRelativeUrls()
		{
			// Uses non-public members of System.UriParser. Where they are missing, InvokeMember
			// throws a MissingMemberException, which the static constructor swallows.
			Type type = typeof(System.UriParser);
			UriParser httpParser = (UriParser)type.InvokeMember(
				"GetParser",
				BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
				null,
				null,
				new object[] { "http" });

			int flags = (int)type.InvokeMember(
				"m_Flags",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
				null,
				httpParser,
				new object[] { });

			// Only this one bit is cleared; all other flags of the http parser are kept as read.
			flags &= ~0x02000000;

			type.InvokeMember(
					"m_Flags",
					BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField,
					null,
					httpParser,
					new object[] { flags });

			UriParser httpsParser = (UriParser)type.InvokeMember(
					"GetParser",
					BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
					null,
					null,
					new object[] { "https" });

			// The https parser receives the same flags value that was read from the http parser
			// and modified above.
			type.InvokeMember(
					"m_Flags",
					BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField,
					null,
					httpsParser,
					new object[] { flags });
		}

		/// <summary>
		///  Identifies the Parameter as required  or not base on its documentation.
		/// </summary>
		/// <param name="item">item to be processed</param>
		/// <returns></returns>
		internal static bool IsRequiredParameter(UserParameter item)
		{
            // Leading spaces and case are ignored, so "  (Required) API key" counts as required.
            return (item.Documentation ?? string.Empty).Trim().StartsWith("(required)", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Applies templates to the resources configuration.
		/// </summary>
		/// <param name="connectionManager"></param>
		private void ApplyConfigurationTemplates(ConnectionManager connectionManager)
		{
			// In both maps the first definition of a name wins, compared case-insensitively; later
			// duplicates are ignored.
			Hashtable fieldTemplates = Utils.CreateCaseInsensitiveHashtable(true);
			Hashtable resourceTemplates = Utils.CreateCaseInsensitiveHashtable(true);

			//
			// Normalize Resource Templates
			//
			if (connectionManager.Resources.Template != null)
			{
				//
				// Normalize fields templates
				//
				if (connectionManager.Resources.Template.Field != null)
				{
					foreach (Field field in connectionManager.Resources.Template.Field)
					{
						// Before field templates are registered, each one turns direct references
						// to itself among its components into plain string fields, so expanding it
						// cannot loop on itself.
						NormalizeRecursivelyCompositeFieldReferences(field.Component, field.Name);

						if (!fieldTemplates.Contains(field.Name))
						{
							fieldTemplates[field.Name] = field;
						}
					}

					// Field templates are resolved against each other first, so resources that use
					// them receive already expanded definitions.
					ApplyConfigurationTemplates(connectionManager.Resources.Template.Field, fieldTemplates, null);
				}

				//
				// Normalize resource templates
				//
				if (connectionManager.Resources.Template.Resource != null)
				{
					foreach (Resource resource in connectionManager.Resources.Template.Resource)
					{
						if (!resourceTemplates.Contains(resource.Name))
						{
							resourceTemplates[resource.Name] = resource;
						}
					}
				}
			}

			//
			// Normalize resources implementing templates
			//
			if (connectionManager.Resources.Resource != null)
			{
				foreach (Resource resource in connectionManager.Resources.Resource)
				{
					// resource-templates should be applied first as
					// they may also contain references to field-templates
					if (!string.IsNullOrEmpty(resource.Template))
					{
						ApplyResourceTemplate(resource, resourceTemplates);
					}

					if (resource.Fields?.Composition != null)
					{
						// Normalize fields composition
						resource.Fields.Field = Combine(
							resource.Fields.Field,
							NormalizeRecursivelyComposition(resource.Fields.Composition));

						// Composition is cleared once it has been expanded into Field, so nothing
						// later expands the same composition again.
						resource.Fields.Composition = null;
					}

					//
					// Normalize fields
					//
					ApplyConfigurationTemplates(resource, fieldTemplates);

					// A resource is registered as a template only after it has been processed. A
					// resource can therefore derive from templates and from resources listed
					// before it; a reference to a later resource is silently ignored by
					// ApplyResourceTemplate.
					if (!resourceTemplates.Contains(resource.Name))
					{
						resourceTemplates[resource.Name] = resource;
					}
				}
			}

			if (connectionManager.Resources.External != null)
			{
				// Normalize external resources
				foreach (ExternalResource resource in connectionManager.Resources.External)
				{
					// External resources are processed last and can refer to every template and
					// resource registered above.
					if (!string.IsNullOrEmpty(resource.Resource.Template))
					{
						ApplyResourceTemplate(resource.Resource, resourceTemplates);
					}

					//
					// Normalize Fields
					//
					ApplyConfigurationTemplates(resource.Resource, fieldTemplates);
				}
			}
		}

		/// <summary>
		/// Traverses field-configuration recursively to find all references to the given composite.
		/// Such references are removed and the field is turned into a plain field.
		/// </summary>
		/// <param name="fields">field array to be evaluated</param>
		/// <param name="compositeName">a given composite name</param>
		private static void NormalizeRecursivelyCompositeFieldReferences(Field[] fields, string compositeName)
		{
			// Walks the whole component tree, so references to the composite at any depth are
			// flattened.
			if (fields == null)
			{
				return;
			}

			foreach (Field field in fields)
			{
				if (field.Template == compositeName)
				{
					// if a composite is self-referenced we cannot create a free-form template/field
					// with cross-references to itself. The composite becomes removed.
					field.Template = null;
					field.DataType = "DT_WSTR";
					field.Composite = "false";
					field.IsArray = "false";
					field.Component = null;
				}
				NormalizeRecursivelyCompositeFieldReferences(field.Component, compositeName);
			}
		}

		/// <summary>
		/// Applies template to the resource configuration.
		/// </summary>
		/// <param name="resource"></param>
		/// <param name="resourceMap"></param>
		private static void ApplyResourceTemplate(Resource resource, Hashtable resourceMap)
		{
			// An unknown template name is ignored without error, and the resource stays as
			// configured.
			if (!resourceMap.ContainsKey(resource.Template))
			{
				return;
			}

			// A template is inlined at most once. After its first use its Template is set to the
			// empty string, so the recursive step below is skipped when it is reached again.
			Resource templateResource = (Resource)resourceMap[resource.Template];

			// Resource templates are to be normalized as well
			// this can be understood as (runtime) dissolving of derived resource templates
			if (!string.IsNullOrEmpty(templateResource.Template))
			{
                // It's an error if a template contains, its own template as reference, this would throw SO.
                if (resource.Template == templateResource.Template)
                {
                    throw new Exception($"The referenced template '{resource.Template}' cannot have the same name as this resource itself.");
                }

				// This normalization is done before assigning the templateResource
				// on the current resource so the templateResource is complete, normalized
				// and can be applied on the current resource.
				ApplyResourceTemplate(templateResource, resourceMap);
			}
					
			//
			// Setup common attributes which have not been specified explicitaly:
			//  a) All attributes from Resource
			//  b) Fields configuration
			//  c) Read commands
			//  d) Request configuration for:
			//     - Create
			//     - Update
			//     - Delete
			//     - Upsert
			//
            NormalizationNilValueObject(templateResource, resource);

            // Service is assigned by reference, so the resource and its template then share one
            // Service object.
            if (resource.Service == null &&	templateResource.Service != null)
			{
				resource.Service = templateResource.Service;
			}
            
			// Field and read merging run before the actions, and each merge fills only what the
			// resource left unset.
			CombineResourceFields(templateResource, resource);
			CombineReadCommands(templateResource, resource);

            // When the template defines an action the resource lacks, a new action object is built
            // from the template; otherwise both are merged with the resource's values winning.
            resource.Create = NormalizeService(templateResource.Create, resource.Create);
			resource.Update = NormalizeService(templateResource.Update, resource.Update);
			resource.Delete = NormalizeService(templateResource.Delete, resource.Delete);
			resource.Upsert = NormalizeService(templateResource.Upsert, resource.Upsert);

			//
			// Template resource has been inlined so reset it's template.
			// We set it's Template to empty string instead of null so we can distinguish
			// pure resources from template based.
			//
			templateResource.Template = string.Empty;
		}

		/// <summary>
		/// Inlines error handling.
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		/// <returns></returns>
		private static ErrorHandling NormalizeErrorHandling(ErrorHandling from, ErrorHandling to)
		{
			// Returns the resource's error handling as is when there is no base. Otherwise it
			// fills only the string and specified gaps from the base, creating an object when the
			// resource had none.
			var ret = to;
			if (from == null)
			{
				return ret;
			}

			if (ret == null)
			{
				ret = new ErrorHandling();
			}
			NormalizationNilValueObject(from, ret);
			return ret;
		}

		/// <summary>
		/// Carries over template field configuration in resource configuration
		/// </summary>
		/// <param name="templateResource">configuration from template</param>
		/// <param name="resource">configuration from user</param>
		private static void CombineResourceFields(Resource templateResource, Resource resource)
		{
			// A resource without a Fields section gets an empty one, so the merges below always
			// have a target.
			if (resource.Fields == null)
			{
				resource.Fields = new Fields();
			}

			//
			// Combine fields configuration
			//
			if (templateResource.Fields != null)
			{
				NormalizationNilValueObject(templateResource.Fields, resource.Fields);
			}

			// composition of fields defined in the template and resource level
			if (templateResource.Fields?.Field != null)
			{
				// Template fields come first, followed by the resource's own fields; entries with
				// the same name are both kept.
				resource.Fields.Field = Combine(
					templateResource.Fields.Field, 
					resource.Fields.Field);
			}

			if (templateResource.Fields?.Composition != null)
			{
				resource.Fields.Composition = Combine(
					templateResource.Fields.Composition,
					resource.Fields.Composition);
			}

			// all templated fields have been combined into resource level component fields (resource.Fields.Field)
			// we combine the composition of resource.Fields.Field and resource.Fields.Composition
			resource.Fields.Field = Combine(
				resource.Fields.Field,
				NormalizeRecursivelyComposition(resource.Fields.Composition));

			if (templateResource.Fields?.External == null)
			{
				return;
			}

			if (resource.Fields.External == null)
			{
				// A resource without external fields gets one empty entry, so that the template's
				// external definition still applies.
				resource.Fields.External = new[] { new ExternalField() };
			}

			// Only the template's first external field serves as the base for every external field
			// of the resource.
			ExternalField templateExternalField = templateResource.Fields.External[0];
			foreach (ExternalField fieldResource in resource.Fields.External)
			{
				NormalizationNilValueObject(templateExternalField, fieldResource);

				// The template's Field and Parameters are applied only when that Field exists.
				// Parameters then replace the resource's list outright, even when the template has
				// none.
				if (templateExternalField.Field == null)
				{
					continue;
				}

				// Inherit parameters
				fieldResource.Parameters = templateExternalField.Parameters;

				if (fieldResource.Field == null)
				{
					fieldResource.Field = new Field();
				}

				ApplyTemplateField(templateExternalField.Field, fieldResource.Field);
			}
		}

		/// <summary>
		/// Applies fields template to the resource configuration.
		/// </summary>
		/// <param name="resource"></param>
		/// <param name="fieldMap"></param>
		private void ApplyConfigurationTemplates(Resource resource, Hashtable fieldMap)
		{
			// Runs after any resource template has been inlined. It resolves Fields.Template, then
			// each field's Template, then each external field's Template.
			if (resource.Fields == null)
			{
				return;
			}

			//
			// Resolve all templates in field definitions
			//
			if (!string.IsNullOrEmpty(resource.Fields.Template))
			{
				// The component list of the named field template is placed before the resource's
				// own fields.
				Field template = (Field)fieldMap[resource.Fields.Template];
				resource.Fields.Field = Combine(template.Component, resource.Fields.Field);
			}

			if (resource.Fields.Field != null)
			{
				foreach (Field field in resource.Fields.Field)
				{
					if (!string.IsNullOrEmpty(field.Template))
					{
						ApplyTemplateField(
							(Field)fieldMap[field.Template],
							field);

						// The reference is cleared to an empty string once applied, so a later
						// pass does not apply the template again.
						field.Template = string.Empty;
					}
				}
			}

			//
			// Resolve all templates in external field definitions
			//
			if (resource.Fields.External != null)
			{
				foreach (ExternalField external in resource.Fields.External)
				{
					if (!string.IsNullOrEmpty(external.Field?.Template))
					{
						if (!fieldMap.Contains(external.Field.Template))
						{
							// An unknown external field template is an error unless it contains
							// "function (". Such script expressions are left untouched here.
							if (!IsTemplateExpression(external.Field.Template))
							{
								throw new Exception(String.Format(Res.Common.ObjectNotFound_1P, external.Field.Template));
							}
							continue;
						}

						ApplyTemplateField(
							(Field)fieldMap[external.Field.Template],
							external.Field);

						external.Field.Template = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Assigns template properties to the field configuration.
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		public static void ApplyTemplateField(Field from, Field to)
		{
			// to handle overriding of template fields, we set the param.Name to string.Empty if null...
			if (!string.IsNullOrEmpty(to.Template) && to.Name == null)
			{
				to.Name = string.Empty;
			}

			// An empty Name set above is not null, so the template's Name is not copied onto a
			// field that refers to a template.
			NormalizationNilValueObject(from, to);

			//
			// Normalize properties
			//
			if (from.Get != null)
			{
				to.Get = NormalizeField(from.Get, to.Get);
			}
			if (from.Set != null)
			{
				to.Set = NormalizeField(from.Set, to.Set);
			}

			if (from.Create != null)
			{
				to.Create = NormalizeField(from.Create, to.Create);
			}
			if (from.Update != null)
			{
				to.Update = NormalizeField(from.Update, to.Update);
			}
			if (from.Upsert != null)
			{
				to.Upsert = NormalizeField(from.Upsert, to.Upsert);
			}

			//
			// Normalize Component property
			//
			if (from.Component != null)
			{
				// Template components come first, followed by the field's own components; nothing
				// is de-duplicated.
				to.Component = Combine(from.Component, to.Component);
			}
		}

		/// <summary>
		///  Normalizes and inherits all templates on field.
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		/// <returns></returns>
		private static Get NormalizeField(Get from, Get to)
		{
			// A field without Get receives a new one filled from the template. The template's
			// Parameters then replace the field's own.
			Get ret = to;
			if (ret == null)
			{
				ret = new Get();
			}

			//
			// Set simple properties from Service base
			//
			NormalizationNilValueObject(from, ret);

			//
			// Normalize parameters separately
			//
			if (from.Parameters != null)
			{
				// the template parameters override the field/external parameters
				ret.Parameters = from.Parameters;
			}
			return ret;
		}

		/// <summary>
		///  Normalizes and inherits all templates on field.
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		/// <returns></returns>
		private static Set NormalizeField(Set from, Set to)
		{
			Set ret = to;
			if (ret == null)
			{
				ret = new Set();
			}

			//
			// Set simple properties from Service base
			//
			NormalizationNilValueObject(from, ret);

			//
			// Regular is assumed when not specified
			//
			if (!ret.RegularSpecified)
			{
				// Regular becomes true when neither the template nor the field specifies it.
				ret.Regular = true;
			}

			//
			// Normalize parameters separately
			//
			if (from.Parameters != null)
			{
				// the template parameters override the field/external parameters
				ret.Parameters = from.Parameters;
			}
			return ret;
		}
		
		/// <summary>
		/// Combines the read commands of the template and resource level.
		/// </summary>
		/// <param name="templateResource">template configuration</param>
		/// <param name="resource">resource configuration</param>
		private static void CombineReadCommands(Resource templateResource, Resource resource)
		{
			if (templateResource.Read == null)
			{
				return;
			}

			// Reads are keyed by Id, with a missing Id stored under the empty key as the default
			// read. When two resource reads share an Id, the last one wins.
			Hashtable readHash = new Hashtable();

			//
			// Convert resource reads to hash table for easier lookup
			//
			if (resource.Read != null)
			{
				foreach (Read read in resource.Read)
				{
					readHash[read.Id ?? string.Empty] = read;
				}
			}

			foreach (Read read in templateResource.Read)
			{
				string readId = read.Id ?? string.Empty;
				Read target = (Read) readHash[readId];
				// A template read without a counterpart in the resource is added as a new read.
				if (target == null)
				{
					readHash[readId] = target = new Read();
				}
				else if (string.IsNullOrEmpty(readId))
				{
					//
					// SKIP that default read as it has been overriden!
					// We don't update DEFAULT table entry, or we may
					// override partial reads
					continue;
				}

				CombineReadCommand(read, target);
			}
			//
			// Apply the template default read to all reads
			// 
			Read defaultRead = Array.Find(templateResource.Read, c => string.IsNullOrEmpty(c.Id));
			// The template's default read then fills the gaps in every read, including the
			// resource's own default read. For example, a read with Id "active" and no Url
			// inherits the default Url.
			if (defaultRead != null)
			{
				foreach (DictionaryEntry entry in readHash)
				{
					Read lhs = (Read)entry.Value;
					CombineReadCommand(defaultRead, lhs);
				}
			}

			// The reads come out in Hashtable order, not in configuration order.
			resource.Read = (Read[])new ArrayList(readHash.Values).ToArray(typeof(Read));
		}

		/// <summary>
		/// Combines the read command of the template level.
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		private static void CombineReadCommand(Read from, Read to)
		{
			NormalizationNilValueObject(from, to);

			if (from.Parameters != null)
			{
				// The resource's parameters come first and the template's parameters are appended
				// after them.
				to.Parameters = Combine(to.Parameters, from.Parameters);
			}

			//
			// Merge iterator configuration
            // only assign the iterator if there is no iterator defined already
			//
            if (from.Iterator != null && to.Iterator == null)
			{
				to.Iterator = from.Iterator;
			}

            // merge user information
            // user-params from the base are prepended to the user-params from read as they should not override
            to.User = NormalizeUserParameters(from.User, to.User);

        }

		/// <summary>
		/// Inlines Rest request configurations.
		/// </summary>
		/// <param name="from">base configuration</param>
		/// <param name="to">derived configuration</param>
		private static T NormalizeService<T>(Action from, T to) where T : Action, new()
		{
			// Without a base the resource's action is returned unchanged, which may be null.
			T ret = to;
			if (from == null)
			{
				return ret;
			}

			if (ret == null)
			{
				ret = new T();
			}

			//
			// Set simple properties from Service base
			//
			NormalizationNilValueObject(from, ret);

			// body is required for all actions except delete when not specified
			if (!ret.BodyRequiredSpecified)
			{
				// For example, Delete defaults to BodyRequired false while Create, Update and
				// Upsert default to true.
				ret.BodyRequired = typeof(T) != typeof(Delete);
			}

			//
			// Normalize ErrorHandling
			//
			ret.ErrorHandling = NormalizeErrorHandling(from.ErrorHandling, ret.ErrorHandling);

			//
			// Normalize UserConfiguarion
			//
			ret.User = NormalizeUserParameters(from.User, ret.User);

			//
			// Normalize REST parameters separately
			//
			if (from.Parameters != null)
			{
				// As with reads, the resource's parameters come first and the template's are
				// appended.
				ret.Parameters = Combine(ret.Parameters, from.Parameters);
			}
			return ret;
		}

		/// <summary>
		/// Nil-normalization of two memebers objects.
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		private static void NormalizationNilValueObject(object from, object to)
		{
			// Reads every public property through the source's runtime type and applies it to the
			// target, so the target must be an instance of that type. Only gaps are filled; the
			// target's own values always win.
			Type type1 = from.GetType();
			foreach (PropertyInfo property1 in type1.GetProperties())
			{
				// Copy over strings
				object srcValue = property1.GetValue(from, null);
				object dstValue = property1.GetValue(to, null);
				// Only a null target string is filled. An empty string counts as set and blocks
				// inheritance, which is how callers stop a template value from being copied.
				if (property1.PropertyType == typeof(string))
				{
					if (dstValue == null && srcValue != null)
					{
						property1.SetValue(to, srcValue, null);
					}
				}
				else if (property1.PropertyType.IsPrimitive || property1.PropertyType.IsEnum)
				{
					// for primitive types, we assume there is an X+"Specified", which we set iff
					// srcValue to "true" => dstValue
					if (property1.Name.EndsWith("Specified"))
					{
						continue;
					}

					// Primitives and enums follow the XmlSerializer "XSpecified" pattern. X is
					// copied only when the source marks it specified and the target does not, and
					// the target is then marked specified too. A property without a Specified
					// companion is never copied, and neither are arrays or objects.
					PropertyInfo property2 = type1.GetProperty(property1.Name + "Specified");
					if (property2 != null && (bool)property2.GetValue(from, null) && !(bool)property2.GetValue(to, null))
					{
						property1.SetValue(to, srcValue, null);
						property2.SetValue(to, true, null);
					}
				}
			}
		}

		/// <summary>
		/// Combines two collections - from points to template, to to resource.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="from"></param>
		/// <param name="to"></param>
		/// <returns></returns>
		private static T[] Combine<T>(T[] from, T[] to)
		{
			// Nulls count as empty, so the result is never null; two null inputs give an empty
			// array. Items from the first argument come first, with no de-duplication.
			ArrayList result = new ArrayList();

			if (from != null)
			{
				result.AddRange(from);
			}

			if (to != null)
			{
				result.AddRange(to);
			}

			return (T[])result.ToArray(typeof (T));
		}

		/// <summary>
		/// Applies fields template to the resource configuration.
		/// </summary>
		/// <param name="fields">a resource field-list to be normalized</param>
		/// <param name="fieldMap">the hashtable containing all field-templates</param>
		/// <param name="compositeStack">the stack keeping track all comopsite fields to evaluate cross-parent references</param>
		private static void ApplyConfigurationTemplates(Field[] fields, Hashtable fieldMap, Stack<string> compositeStack)
		{
			if (fields == null)
			{
				return;
			}

			// compositeStack is null for all first call of this else used for endless recursion prevention
			if (compositeStack == null)
			{
				compositeStack = new Stack<string>();
			}

			// The first field visited with an empty stack is pushed as the root. The same stack is
			// passed down through all nested component lists.
			bool isParent = false; // flag if fieldName is pushed on the stack
			foreach (Field field in fields)
			{
				//
				// push onto stack once
				//
				if (compositeStack.Count == 0)
				{
					compositeStack.Push(field.Name);
					isParent = true;
				}

				bool isTemplateReference = false;
				if (!string.IsNullOrEmpty(field.Template) && fieldMap.ContainsKey(field.Template))
				{
					isTemplateReference = true;
					// A template that is already on the stack is an ancestor of this field, and
					// expanding it again would recurse without end. Such a field is turned into a
					// plain string field.
					bool isSelfReference = false;

					//
					// cyclic-dependencies found (prevent stack-overflow, endless loop)
					//
					if (compositeStack.Contains(field.Template))
					{
						isSelfReference = true;
					}
					else
					{
						compositeStack.Push(field.Template);
					}

					Field template = (Field)fieldMap[field.Template];
					if (isSelfReference)
					{
						// handle self-references of composits as plain fields, endless recusion !!
						field.Component = null;
						field.DataType = "DT_WSTR";
						field.Composite = "false";
					}
					else
					{
						//
						// Normalize properties
						//
						ApplyTemplateField(
							template,
							field);
					}

					field.Template = string.Empty;
				}

				//
				// composition as field-properties/attributes
				//
				if (field.Composition != null)
				{
					field.Component = Combine(field.Component, NormalizeRecursivelyComposition(field.Composition));
					field.Composition = null;
				}

				//
				// Normalize sub-fields collection recursively
				//
				ApplyConfigurationTemplates(field.Component, fieldMap, compositeStack);

				// behavior of templated composite-names
				if (isTemplateReference && compositeStack.Count > 0)
				{
					// A pushed template name is popped after its subtree, so sibling fields can
					// use the same template again.
					compositeStack.Pop();
				}
				else if (isParent && compositeStack.Count == 1)// otherwice stack would contain a last root field-name.
				{
					// The root name is popped only after the top-level field has been handled, so
					// the next top-level field starts with an empty stack.
					compositeStack.Pop();
				}
			}
        }

        /// <summary>
        /// Normalization of fields which might contain the user-part.
        /// </summary>
        /// <param name="fromUserParams">base sequence</param>
        /// <param name="toUserParams">derived configuration</param>
        private static UserParameter[] NormalizeUserParameters(UserParameter[] fromUserParams, UserParameter[] toUserParams)
        {
            // When only one side is present, that array itself is returned, not a copy.
            if (fromUserParams == null) return toUserParams;
            if (toUserParams == null) return fromUserParams;

            var builder = new List<UserParameter>();

			// The base parameters are copied, so merging does not change the template's own
			// objects.
			foreach (UserParameter from in fromUserParams)
			{ 
				UserParameter to = new UserParameter();
				NormalizationNilValueObject(from, to);
				builder.Add(to);
			}

			// do a lhs/rhs/substitution normalization on the name
			foreach (UserParameter resParam in toUserParams)
			{
				// Names are compared case-sensitively. For a name present in both lists the base
				// values stay, and the resource only fills properties the base left unset.
				UserParameter original = builder.Find(
					delegate(UserParameter param)
						{
						    return param.Name.Equals(resParam.Name);
						});
				if (original == null)
				{
					builder.Add(resParam);
				}
				else
				{
					NormalizationNilValueObject(resParam, original);
				}
			}

			//
			// Wrap up build list
			//
			return builder.ToArray();
        }

        /// <summary>
        /// Composite fields inlining.
        /// Since there is no support for composed fields on the client side, it makes sense
        /// to process them here and wrap them up into fields.
        /// </summary>
        /// <param name="compositions">Collection of REST calls.</param>
        /// <returns></returns>
        private static Field[] NormalizeRecursivelyComposition(Composition[] compositions)
		{
		    // Each component of every composition becomes a new field. The composition's Get and
		    // Set are merged into each of these fields, and the template objects are not changed.
		    if (compositions == null)
		    {
		        return null;
		    }

			ArrayList results = new ArrayList();
			foreach (Composition comp in compositions)
			{
			    foreach (Field field in comp.Component)
			    {
			        Field result = new Field();
			        ApplyTemplateField(field, result);

			        if (comp.Get != null)
						{
							result.Get = NormalizeField(comp.Get, result.Get);
						}
						if (comp.Set != null)
						{
							result.Set = NormalizeField(comp.Set, result.Set);
						}
						results.Add(result);
			    }
			}

			return (Field[])results.ToArray(typeof(Field));
		}
 
		/// <summary>
		///  Special handling for external templated resources.
		/// </summary>
		/// <param name="resource"></param>
		private void NormalizeExtendedResource(Resource resource)
		{
			// Normalize fields
			if (resource.Fields != null && resource.Fields.Field != null)
			{
				// Each field is normalized with itself as both template and target. This applies
				// the normalizers' defaults, such as Regular on Set, without taking values from
				// elsewhere.
				foreach (Field field in resource.Fields.Field)
				{
					ApplyTemplateField(field, field);
				}
			}

			// Using the action as its own base applies the BodyRequired default and the
			// error-handling and user-parameter normalization.
			resource.Create = NormalizeService(resource.Create, resource.Create);
			resource.Update = NormalizeService(resource.Update, resource.Update);
			resource.Delete = NormalizeService(resource.Delete, resource.Delete);
			resource.Upsert = NormalizeService(resource.Upsert, resource.Upsert);
		}

		/// <summary>
		/// Load digital token from a file.
		/// </summary>
		/// <param name="path">Path to the file where token has been saved</param>
		/// <param name="password">token password</param>
		/// <param name="exclusive">True if we need exclusive read/write</param>
		/// <returns>Token object</returns>
		internal ObjectInstance LoadToken(string path, string password, bool exclusive = false)
		{
			// Token and refresh token are stored encrypted with the token password. A wrong
			// password surfaces as InvalidTokenPwd from DecryptData.
			RestToken token;

			// FileShare.ReadWrite lets other processes read and write while the file is open; the
			// flag only decides whether this handle may also write.
			using (FileStream stream = File.Open(path, FileMode.Open, exclusive ? FileAccess.ReadWrite : FileAccess.Read, FileShare.ReadWrite))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(RestToken));
				token = (RestToken) serializer.Deserialize(stream);
			}				

			// We need to decrypt sensitive data in token
			token.Token = DecryptData(token.Token, password);
			token.RefreshToken = DecryptData(token.RefreshToken, password);

			return DecodeToken(token, password);
		}

		/// <summary>
		/// Loads token from the database.
		/// </summary>
		/// <param name="connectionString"></param>
		/// <param name="tokenId"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		internal ObjectInstance LoadDatabaseToken(string connectionString, string tokenId, string password)
		{
			// Uses the same serialized RestToken format and encryption as the file store.
			RestToken token;
			using (var tokenFromDatabase = new TokenDatabaseStorage(connectionString))
			{
				string strToken = tokenFromDatabase.LoadToken(tokenId);

				XmlSerializer serializer = new XmlSerializer(typeof(RestToken));
				using (var sr = new StringReader(strToken))
				{
					token = (RestToken) serializer.Deserialize(sr);
				}
			}

			// We need to decrypt sensitive data in token
			token.Token = DecryptData(token.Token, password);
			token.RefreshToken = DecryptData(token.RefreshToken, password);

			return DecodeToken(token, password);
		}

		/// <summary>
		/// Save cryptic token data to the file.
		/// </summary>
		/// <param name="path">File path</param>
		/// <param name="password">Password</param>
		/// <param name="token">Data to be stored</param>
		/// <returns></returns>
		internal ObjectInstance SaveToken(string path, string password, ObjectInstance token)
		{
			// Both checks run before encoding, so a missing path or password never writes a
			// partial file.
			Utils.Requires(!string.IsNullOrEmpty(path), Res.Connections.InvalidTokenFile);
			Utils.Requires(!string.IsNullOrEmpty(password), Res.Connections.InvalidTokenPwd);

			ObjectInstance retVal = token;
			var tokenContent = EncodeToken(token, password);

			// The write time is read before writing, so a write by another process during a failed
			// attempt can be detected afterwards.
			DateTime currentWriteTime = File.GetLastWriteTime(path);
			try
			{
				File.WriteAllText(path, tokenContent);
			}
			catch (IOException)
			{
				// We will get here for instance if the file is locked for reading by another process
				// Now wait a second or so, if the write-date has changed, reread the file to get latest
				// tokens and end the call. Otherwise raise the exception
				System.Threading.Thread.Sleep(1000);
				// When the file changed during the wait, the token on disk is taken as the newer
				// one and returned instead of the one passed in.
				if (currentWriteTime != File.GetLastWriteTime(path))
				{
					retVal = LoadToken(path, password);
				}
				else
				{
					throw;
				}
			}

			return retVal;
		}

		internal void SaveDatabaseToken(string connectionString, string tokenId, string password, ObjectInstance token)
		{
			Utils.Requires(!string.IsNullOrEmpty(connectionString), Res.Connections.ErrMandatoryDatabaseConnectionString);
			Utils.Requires(!string.IsNullOrEmpty(tokenId), Res.Connections.ErrMandatoryDatabaseTokenName);
			Utils.Requires(!string.IsNullOrEmpty(password), Res.Connections.InvalidTokenPwd);

			var tokenContent = EncodeToken(token, password);
			using (var tokenInDatabase = new TokenDatabaseStorage(connectionString))
			{
				System.Data.SqlClient.SqlTransaction transaction;
				// CheckNameExist opens the transaction used by the insert or update, and the
				// commit follows only once that call returns.
				if (tokenInDatabase.CheckNameExist(tokenId, out transaction))
				{
					tokenInDatabase.UpdateToken(tokenId, tokenContent, transaction);
				}
				else
				{
					tokenInDatabase.InsertToken(tokenId, tokenContent, transaction);
				}
				transaction.Commit();
				transaction.Dispose();
			}
		}

		/// <summary>
		/// Converts Date/Time to the equivalent JavaScript date.
		/// </summary>
		/// <param name="ticks">Date/Time value.</param>
		/// <returns>JavaScript date.</returns>
		internal object GetJsDate(DateTime ticks)
		{
			// DateTime.MinValue means "no expiration" and becomes undefined in the script.
			object expiration = Undefined.Value;
			if (ticks != DateTime.MinValue)
			{
				expiration = Engine.Date.Construct(ticks.ToUnixTimeMilliseconds());
			}
			return expiration;
		}

		/// <summary>
		/// Translates internal RestToken configuration to the set of JavaScript <see cref="ObjectInstance"/>.
		/// </summary>
		/// <param name="token"></param>
		/// <param name="password">password to authorize access to the token/key</param>
		/// <returns></returns>
		private ObjectInstance DecodeToken(RestToken token, string password)
		{
			ObjectInstance jsToken = Engine.Object.Construct();

			jsToken[Consts.ConfigItem] = token.Configuration;
			jsToken[Consts.AccessTokenItem] = token.Token;
			jsToken[Consts.RefreshTokenItem] = token.RefreshToken;
			jsToken[Consts.ExpirationItem] = GetJsDate(token.Expiration);

			foreach (var pair in token.Parameters)
			{
				// Extra parameters may not repeat a name already present on the token, including
				// the four fixed items; a clash throws.
				if (jsToken.HasProperty(pair.Key))
				{
					throw new Exception(string.Format(Res.Common.DuplicateFound_1P, pair.Key));
				}

				string value = pair.Value;

				// If the value contains token or reference to the shared cryptokey
				// we need to decrypt it.
				if (IsEncryptionRequred(pair.Key))
				{
					// A failed decryption is ignored, so a value stored in plain text is returned
					// as it is.
					try
					{
						value = DecryptData(value, password);
					}
					catch (Exception) { }
				}

				jsToken[pair.Key] = value;
			}

			return jsToken;
		}

		/// <summary>
		/// Sensitivity is decided by name only. Any key containing "token" or "secret" in any case,
		/// such as "clientSecret" or "idToken", is encrypted.
		/// </summary>
		private static bool IsEncryptionRequred(string key)
		{
			// Attempt to find bit of sensitive data.
			// A way to recognize "sensitive" element is its name :)
			return key.ToLower().Contains("token") || key.ToLower().Contains("secret");
		}

		/// <summary>
		/// Converts JavaScript token into internal token representation.
		/// </summary>
		/// <param name="token"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		private static string EncodeToken(ObjectInstance token, string password)
		{
			RestToken restToken = new RestToken();
			restToken.Configuration = Convert.ToString(token[Consts.ConfigItem]);

			restToken.Token = Convert.ToString(token[Consts.AccessTokenItem]);
			if (!JavaScriptUtils.IsUndefinedValue(token[Consts.RefreshTokenItem]))
			{
				restToken.RefreshToken = Convert.ToString(token[Consts.RefreshTokenItem]);				
			}
			if (!JavaScriptUtils.IsUndefinedValue(token[Consts.ExpirationItem]))
			{
				restToken.Expiration = ((DateInstance)token[Consts.ExpirationItem]).Value;
			}

			foreach (var item in token.Properties)
			{
				// Undefined and object-valued properties are not saved; only primitive values
				// persist as parameters.
				if (JavaScriptUtils.IsUndefinedValue(item.Value) || item.Value is ObjectInstance)
				{
					continue;
				}

				string key = item.Key.ToString();

				// The four fixed items have their own RestToken fields and are not repeated among
				// the parameters.
				if (key == Consts.ConfigItem || key == Consts.AccessTokenItem ||
				    key == Consts.RefreshTokenItem || key == Consts.ExpirationItem)
				{
					continue;
				}

				string value = Convert.ToString(item.Value);

				if (IsEncryptionRequred(key))
				{
					value = EncryptData(value, password);
				}

				restToken.Parameters.Add(key, value);
			}

			// Mask used sensitive data by encrypting it.
			restToken.Token = EncryptData(restToken.Token, password);
			restToken.RefreshToken = EncryptData(restToken.RefreshToken, password);

			return Utils.SerializeObject(restToken, null);
		}

		/// <summary>
		///  Encrypts input string.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		private static string EncryptData(string data, string password)
		{
			// The key is the SHA-1 hash of the UTF-16 password, sized to the cipher key.
			// DecryptData must derive the key and IV in exactly the same way.
			TripleDESCryptoServiceProvider cryptoThingy = new TripleDESCryptoServiceProvider();
			cryptoThingy.Key = CreateHash(password, cryptoThingy.KeySize/8);
			cryptoThingy.IV = CreateHash(String.Empty, cryptoThingy.BlockSize /8);

			byte[] inBytes = Encoding.Unicode.GetBytes(data);
			MemoryStream memStream = new MemoryStream();
			CryptoStream crStream = new CryptoStream(memStream, cryptoThingy.CreateEncryptor(), CryptoStreamMode.Write);

			crStream.Write(inBytes, 0, inBytes.Length);
			crStream.FlushFinalBlock();
 			return Convert.ToBase64String(memStream.ToArray());
		}

		/// <summary>
		///  Decrypts input data.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		private static string DecryptData(string data, string password)
		{
			TripleDESCryptoServiceProvider cryptoThingy = new TripleDESCryptoServiceProvider();
			cryptoThingy.Key = CreateHash(password, cryptoThingy.KeySize/8);
			cryptoThingy.IV = CreateHash(String.Empty, cryptoThingy.BlockSize/8);

			byte[] inBytes = Convert.FromBase64String(data);
			MemoryStream memStream = new MemoryStream();
			CryptoStream crStream = new CryptoStream(memStream, cryptoThingy.CreateDecryptor(), CryptoStreamMode.Write);

			crStream.Write(inBytes, 0, inBytes.Length);
			try
			{
				// A wrong password typically fails on the final padding block, which is reported
				// as an invalid token password.
				crStream.FlushFinalBlock();
			}
			catch (CryptographicException e)
			{
				throw new Exception(Res.Connections.InvalidTokenPwd, e);
			}

			return Encoding.Unicode.GetString(memStream.ToArray());
		}

		/// <summary>
		/// Creates hash from password plus truncate it if needed.
		/// </summary>
		/// <param name="pwd"></param>
		/// <param name="size"></param>
		/// <returns></returns>
		private static byte[] CreateHash(string pwd, int size)
		{
			SHA1 sha1 = new SHA1CryptoServiceProvider();

			byte[] unicodeBytes = Encoding.Unicode.GetBytes(pwd);
			byte[] hash = sha1.ComputeHash(unicodeBytes);
			// Array.Resize truncates or pads with zero bytes. A 24-byte key gets the 20 hash bytes
			// plus 4 zeros, and an 8-byte IV gets the first 8 hash bytes.
			Array.Resize(ref hash, size);
			return hash;
		}

		/// <summary>
		///  Search for first authentication for the connection.
		/// </summary>
		/// <returns></returns>
		private Authentication GetAuthentication()
		{
			return GetAuthentication(GetConfiguration(), Authentication);
		}

		/// <summary>
		///  Attaches preemptive authentication information to each request.
		/// </summary>
		/// <param name="request"></param>
		private void Authenticate(IRestRequest request)
		{
			// A request with Attempts above zero is treated as already authenticated and is only
			// logged, so parameters are never added twice.
			if (request.Attempts > 0)
			{
				LogMessage("Authentication", $"Endpoint call mechanism attempt-{request.Attempts}");
				return;
			}

			// The process's default credentials are always attached first. Integrated Windows
			// authentication therefore still works when no authentication is configured.
			request.Credentials = CredentialCache.DefaultCredentials;

			Authentication authentication = GetAuthentication();
			if (authentication == null)
			{
				LogMessage("Authentication", $"Endpoint call mechanism - Default OS");
				return;
			}

			LogMessage("Authentication", null);

			//
			// Authenticate request - RestSharp idea to have flat-list
			//
			RestRequest authRequest;

			//
			// 1st. Attempt to use token
			//
			TokenAuthentication tokenAuth = authentication.Token;
			if (tokenAuth != null)
			{
				Hashtable context = new Hashtable();
				DateInstance expiration = null;

				if (m_token == null)
				{
					ObjectInstance authenticated = Engine.Object.Construct();
					// Without an Authorized section the token comes from calling the configured
					// token endpoint. With one, it is read from the file or database token store.
					if (tokenAuth.Authorized == null)
					{
						// The token does NOT have user part authorization so the authentication call is made.
						IRestRequest authRequestA = SetupRequest(tokenAuth, context);

						// prevent the authenticator from handling the token request itself
						authRequestA.Parameters.Insert(0, new Parameter(Consts.ParamNoAuthenticate, null, ParameterType.HttpHeader));

						// execute the token request here..
						object response = ExecuteRequest<object>(authRequestA);
						// Templates for the token evaluate against the response under "response"
						// and the token object under "token".
						context[Consts.ResponseRef] = response;

						// A response that is not an object leaves the empty token object built
						// above.
						if (response is ObjectInstance tokenResonse)
						{
							authenticated = tokenResonse;
						}

						// The Expiration template must give milliseconds since the Unix epoch. For
						// example, a response with expires_in 3600 could give the current time
						// plus 3600000.
						context[Consts.TokenRef] = authenticated;

						// perform token response evaluation manually
						if (tokenAuth.Refresh != null)
						{
							//
							// Assign token expiration if such is required
							//
							expiration = Engine.Date.Construct(Convert.ToDouble(EvaluateTemplate(tokenAuth.Refresh.Expiration, context)));
							authenticated[Consts.ExpirationItem] = expiration;
						}

						//
						// Assign freshly created tokens
						//
						authenticated[Consts.AccessTokenItem] = EvaluateTemplate<string>(tokenAuth.Result, context);
						m_token = authenticated;
					}
					else // the first token-call is a user-defined authentication
					{
						// get it from the token - file/database
						authenticated = TokenStoreType == Consts.TokenStoreFile
							                ? LoadToken(TokenStore, TokenPassword, false)
							                : LoadDatabaseToken(TokenStore, TokenId, TokenPassword);
						m_token = authenticated;
					}
				}

				//
				// 2nd. Attempt to refresh token
				//
				TokenRefresh refreshAuth = tokenAuth.Refresh;
				if (refreshAuth != null)
				{
					// With a refresh configured, the token must hold its expiration as a script
					// Date under the Expiration item.
					expiration = (DateInstance) m_token[Consts.ExpirationItem];

					// should only call when expired
					if (DateTime.UtcNow >= expiration.Value)
					{
						context[Consts.TokenRef] = m_token;

						IRestRequest refreshRequest = SetupRequest(refreshAuth, context);

						bool refreshed = false;
						try
						{
							refreshRequest.Parameters.Insert(0, new Parameter(Consts.ParamNoAuthenticate, null, ParameterType.HttpHeader));
							object refreshResponse = ExecuteRequest<object>(refreshRequest);
							context[Consts.ResponseRef] = refreshResponse;
							refreshed = true;
						}
						catch (Exception ex)
						{
							LogMessage("REST authentication", "Refresh attempt failed. Reason: " + ex.Message);
							// After a failed refresh the stored token is reloaded, since another
							// process may have refreshed it in the meantime. Without a store, the
							// old token stays in use.
							if (!string.IsNullOrEmpty(TokenStore))
							{
								m_token = TokenStoreType == Consts.TokenStoreFile
									          ? LoadToken(TokenStore, TokenPassword, false)
									          : LoadDatabaseToken(TokenStore, TokenId, TokenPassword);
							}
						}

						if (refreshed)
						{
							// The access token is read with the main Result template and the new
							// refresh token with the refresh Result template, both against the
							// refresh response.
							expiration = Engine.Date.Construct(Convert.ToDouble(EvaluateTemplate(refreshAuth.Expiration, context)));

							m_token[Consts.ExpirationItem] = expiration;
							m_token[Consts.AccessTokenItem] = EvaluateTemplate<string>(tokenAuth.Result, context);
							string refreshToken = EvaluateTemplate<string>(refreshAuth.Result, context);

							// A refresh response without a new refresh token keeps the current
							// one.
							if (!string.IsNullOrEmpty(refreshToken))
							{
								m_token[Consts.RefreshTokenItem] = refreshToken;
							}

							//
							// Save token after every refresh into secret store
							//
							if (!string.IsNullOrEmpty(Convert.ToString(m_token[Consts.ConfigItem])))
							{
								// Only tokens carrying a Configuration item, as tokens loaded from
								// a store do, are written back. A token obtained directly from the
								// endpoint above is never saved.
								if (TokenStoreType == Consts.TokenStoreFile)
								{
									// SaveToken may return a newer token read back from the file
									// when another process wrote it first.
									m_token = SaveToken(TokenStore, TokenPassword, m_token);
								}
								else
								{
									SaveDatabaseToken(TokenStore, TokenId, TokenPassword, m_token);
								}
							}

							// The cached authentication parameters still carry the old token, so
							// they are dropped and rebuilt below.
							LogMessage("REST authentication", "Refresh attempt succeeded so attaching refresh token.");
							//
							// Erase cached authentication
							//
							m_pars.Clear();
						}
					}
				}
			}

			//
			// Authenticate base request - attach any cached
			// authentication information
			//
			if (m_pars.Count > 0)
			{
				// Cached parameters are reused as they were built for an earlier request, without
				// evaluating the templates again.
				foreach (Parameter p in m_pars)
				{
					request.AddParameter(p);
				}

				LogMessage("REST authentication", $"Re-using {m_pars.Count} cached authentication parameters.");
				return;
			}

			// Authentication parameter templates see the outgoing request under "request" and the
			// current token under "token".
			authRequest = new RestRequest();
			SetupRequestParameters(authRequest, authentication.Parameters, new Hashtable
			{
				{ Consts.RequestRef, Connection.JsConnection.GetJsRequest(Engine, request) },
				{ Consts.TokenRef, m_token }
			});

			foreach (Parameter parameter in authRequest.Parameters)
			{
				//
				// Make sure we do NOT have duplicates nor override url-defined parameters
				//
				var index = request.Parameters.FindIndex(
					delegate(Parameter param)
					{
						return param.Name.Equals(parameter.Name, StringComparison.OrdinalIgnoreCase);
					});

				// An authentication parameter whose name already exists on the request, compared
				// case-insensitively, replaces that parameter in place. Such replacements are not
				// cached.
				if (index != -1)
				{
					request.Parameters[index] = parameter;
				}
				else
				{
					request.AddParameter(parameter);

					// With Cached set, later requests reuse these parameters until a token refresh
					// or Dispose clears m_pars.
					if (authentication.Cached)
					{
						//
						// Preserve current request parameters
						//
						m_pars.Add(parameter);
					}
				}
			}
		}

		public bool IsDirectory(string path)
		{
			// Every failure, including an unreachable service, reads as "not a directory".
			try
			{
				// Get normalized path
				path = NormalizePath(path);
				string trimmed = path.TrimEnd(Path.AltDirectorySeparatorChar);

				// We just cannot do it. Root is a root
				if (string.IsNullOrEmpty(trimmed))
				{
					// "/" or an empty path is always a directory.
					return true;
				}

				//
				// Last # 'tick' is an indication the path is directory
				//
				if (UseLastPathTickDirectoryTest())
				{
					// Under the trailing-"/" convention only that "/" decides, and no listing is
					// fetched.
					return path.EndsWith(Path.AltDirectorySeparatorChar.ToString());
				}

				// Get parent directory
				string parent = NormalizePath(Utils.GetDirectoryName(trimmed));
				// Otherwise the parent listing is searched. Directory entries end with "/", so the
				// path must carry it to match.
				if (!parent.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				{
					parent = parent + Path.AltDirectorySeparatorChar;
				}

				// List the listing of the directory
				foreach (var item in GetListing(parent, false, true))
				{
					// Check if we have such a directory
					if (item.FullName.Equals(path, StringComparison.OrdinalIgnoreCase) && item.IsDirectory)
					{
						return true;
					}
				}
			}
			catch
			{
				// We catch all exception and cover them as failure test for the path
			}

			return false;
		}

		public long SendFile(string fromPath, string toPath, bool overwrite)
		{
			long length = 0;

			// Now read the file so we can send a
			using (Stream input = File.OpenRead(fromPath))
			{
				length = SendStream(input, toPath, overwrite);
			}

			return length;
		}

		public long SendStream(Stream fromStream, string toPath, bool overwrite)
		{
			// An empty target path means the root.
			toPath = NormalizeEmptyPath(toPath);

			// We do not allow to overwrite already existing file
			if (!overwrite && GetListing(toPath, false, false).Length != 0)
			{
				// When the target exists and overwrite is false, nothing is uploaded and 0 is
				// returned, the same as an empty upload.
				return 0;
			}

			long uploadedLength = 0;
			int rootIdx = GetFileSystemIndex(toPath);

			// The sendFile template must return the uploaded byte count as text. A non-numeric
			// result counts as 0 and leaves the caches untouched.
			Hashtable context = new Hashtable
			{
				{ Consts.FromStreamRef, new JsStream(Engine, fromStream) },
				{ Consts.ToPathRef, GetPathObject(rootIdx, toPath) }
			};

			// Upload the file
			long.TryParse(EvaluateTemplate<string>(GetRootProperty(rootIdx, "sendFile"), context), out uploadedLength);

			// Refresh changed directory cache
			if (uploadedLength > 0)
			{
				// Both the parent listing and any listing cached under the file path itself are
				// dropped.
				string dir = NormalizePath(Utils.GetDirectoryName(toPath)) + Path.AltDirectorySeparatorChar;
				lock (m_cache)
				{
					m_cache.Remove(BuildDirectoryCacheKey(dir));
					m_cache.Remove(BuildDirectoryCacheKey(toPath));
				}
			}

			return uploadedLength;
		}

		public long ReceiveFile(string fromPath, string toPath, bool overwrite)
		{
			long length = 0;

			// An existing local file with overwrite false returns 0 without contacting the
			// service.
			if (!overwrite && File.Exists(toPath))
			{
				return length;
			}

			using (Stream input = ReceiveStream(fromPath))
			{
				using (Stream output = File.Create(toPath))
				{
					length = Utils.CopyStream(input, output);
				}
			}

			return length;
		}

		public Stream ReceiveStream(string fromPath)
		{
			int rootIdx = GetFileSystemIndex(fromPath);

			object fromPathObject = GetPathObject(rootIdx, fromPath);
			Hashtable context = new Hashtable
			{
				{ Consts.PathRef, fromPathObject }
			};

			// The receiveFile template must return a script stream; the caller owns the wrapped
			// stream and disposes it.
			return EvaluateTemplate<JsStream>(GetRootProperty(rootIdx, "receiveFile"), context).Wrapped;
		}

		public void SetFileTime(string path, DateTime time)
		{
			int rootIdx = GetFileSystemIndex(path);
			object pathObject = GetPathObject(rootIdx, path);

			// Use the same format as http header
			string strTime = XmlConvert.ToString(time, XmlDateTimeSerializationMode.Utc);

			// XmlConvert in Utc mode converts the time to UTC, and the text ends with "Z".
			Hashtable context = new Hashtable
			{
				{ Consts.PathRef, pathObject },
				{ Consts.TimeRef, strTime }
			};

			// Set file time
			EvaluateTemplate(GetRootProperty(rootIdx, "setFileTime"), context);
		}

		public void CreateDirectory(string path)
		{
			// The root is chosen from the parent path here, while the other operations use the
			// path itself.
			int rootIdx = GetFileSystemIndex(NormalizePath(Utils.GetDirectoryName(path)));

			Hashtable context = new Hashtable
			{
				{ Consts.PathRef, GetPathObject(rootIdx, path) }
			};

			// Create directory
			EvaluateTemplate(GetRootProperty(rootIdx, "createDirectory"), context);

			// Refresh changed directory cache
			string parent = NormalizePath(Utils.GetDirectoryName(path)) + Path.AltDirectorySeparatorChar;
			lock (m_cache)
			{
				m_cache.Remove(BuildDirectoryCacheKey(parent));
			}
		}

		public void DeleteDirectory(string path)
		{
			int rootIdx = GetFileSystemIndex(path);

			Hashtable context = new Hashtable
			{
				{ Consts.PathRef, GetPathObject(rootIdx, path) }
			};

			// Finally delete the directory
			EvaluateTemplate(GetRootProperty(rootIdx, "deleteDirectory"), context);

			// Make sure all references to existing currently directory are cleared up
			RemoveCachedFileInfo(path);
			// Every cached listing inside the deleted directory is dropped, not just its entry in
			// the parent.
			RemoveCachedDirectoryListing(path);
		}

		public void DeleteFile(string path)
		{
			int rootIdx = GetFileSystemIndex(path);

			Hashtable context = new Hashtable
			{
				{ Consts.PathRef, GetPathObject(rootIdx, path) }
			};

			// Delete the file
			EvaluateTemplate(GetRootProperty(rootIdx, "deleteFile"), context);

			// Refresh changed directory cache
			RemoveCachedFileInfo(path);
		}

		public void RenameFile(string oldPath, string newPath)
		{
			int rootIdx = GetFileSystemIndex(oldPath);

			Hashtable context = new Hashtable
			{
				{ Consts.OldPathRef, GetPathObject(rootIdx, oldPath) },
				{ Consts.NewPathRef, GetPathObject(rootIdx, newPath) },
			};

			// Rename the file
			EvaluateTemplate(GetRootProperty(rootIdx, "renameFile"), context);

			// Refresh changed directory cache
			RemoveCachedFileInfo(oldPath);
			RemoveCachedDirectoryListing(oldPath);
			// Invalidates the new location as well: its parent listing and anything cached under
			// the new name.
			string dir = NormalizePath(Utils.GetDirectoryName(newPath)) + Path.AltDirectorySeparatorChar;
			lock (m_cache)
			{
				m_cache.Remove(BuildDirectoryCacheKey(dir));
				m_cache.Remove(BuildDirectoryCacheKey(newPath));
			}
		}

		public IFileInfo[] GetListing(string path, bool wildcards, bool includeDirectories)
		{
			// Lists a single level of entries, without a filter.
			return GetListing(path, wildcards, includeDirectories, false, string.Empty);
		}

		public IFileInfo[] GetListing(string path, bool wildcards, bool includeDirectories, bool recursive, string filter)
		{
			path = NormalizePath(path);
			path = NormalizeEmptyPath(path);

			string match = "*";
			Flee.PublicTypes.IGenericExpression<bool> filterObj = null;

			// With the trailing-"/" convention, a path without that "/" names a file and is listed
			// as it is unless it holds wildcards.
			bool isFilePath = UseLastPathTickDirectoryTest() && !path.EndsWith(Path.AltDirectorySeparatorChar.ToString());
			if (!isFilePath || wildcards && Utils.IsWildcard(path))
			{
				// Extract match criteria - if any...
				string matchServer = Utils.GetFileName(path).ToLower();
				// A path ending in "/" has an empty name part and keeps the "*" pattern, which
				// matches everything.
				if (!string.IsNullOrEmpty(matchServer))
				{
					match = matchServer;
				}

				// Extract directory path so wildcard path can be recognized
				path = NormalizePath(Utils.GetDirectoryName(path));
				if (!path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				{
					path = path + Path.AltDirectorySeparatorChar;
				}
			}

			if (!string.IsNullOrEmpty(filter))
			{
				// The filter is compiled once as a boolean FLEE expression over FileInfo and
				// evaluated with each item as its Owner.
				filterObj =	Utils.GetFLEEContext(new FileInfo()).CompileGeneric<bool>(filter);
			}

			ArrayList items = GetDirectoryListing(path);

			// Process all the items reversed
			for (int i = items.Count - 1; i >= 0; i--)
			{
				// Walking backwards keeps the unvisited indexes valid while items are removed or
				// children inserted after the current position.
				IFileInfo fi = (IFileInfo)items[i];
				// Matching ignores case.
				bool isMatch = Utils.IsWildcardMatch(match.ToLower(), 0, fi.Name.ToLower(), 0);

				//
				// Apply filter for matches only...
				//
				if (isMatch && filterObj != null)
				{
					filterObj.Owner = fi;
					isMatch = filterObj.Evaluate();
				}

				if (fi.IsDirectory)
				{
					// Use recursive call first as we process the items in reverse
					if (recursive)
					{
						// Children are inserted after their directory and are not visited again,
						// because the recursive call has already filtered them.
						IFileInfo[] children = GetListing(fi.FullName, false, includeDirectories, true, filter);
						items.InsertRange(i + 1, children);
					}

					// Now remove if directory is not requested or does not match
					if (!includeDirectories || !isMatch)
					{
						// Directories are recursed even when they do not match; only their own
						// entry is removed.
						items.RemoveAt(i);
					}
				}
				else if (!isMatch)
				{
					// Remove everything which does not match criteria
					items.RemoveAt(i);
				}
			}

			return (IFileInfo[])items.ToArray(typeof(IFileInfo));
		}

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

			Hashtable context = new Hashtable
			{
				{ Consts.OptionsRef, jsOptions }
			};

			// Options always go to the root that handles "/". A null dictionary reaches the
			// template as null.
			int rootIdx = GetFileSystemIndex("" + Path.AltDirectorySeparatorChar);
			EvaluateTemplate(GetRootProperty(rootIdx, "options"), context);
		}

		private int GetFileSystemIndex(string path)
		{
			// Fails when the configuration has no FileManager section.
			string localPath = path;

			ConnectionManager config = GetConfiguration();
			Utils.Requires(config.FileManager != null, "FileManager not configured");

			// For backward compatibility allow having one local manager
			if (config.FileManager.Length == 1)
			{
				return 0;
			}

			// With several roots the path must start with "Name/", ignoring case. The first root
			// in configuration order wins, and no match gives -1.
			localPath = NormalizePath(localPath);

			// Find root path responsible for processing given resource
			return Array.FindIndex(config.FileManager,
				delegate(FileManagerRoot b)
				{
					// Every root name is checked while searching, so an unnamed root fails as soon
					// as it is reached.
					Utils.Requires(!string.IsNullOrEmpty(b.Name), "FileManagerRoot name cannot be null or empty");
					return localPath.StartsWith(b.Name + Path.AltDirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
				});
		}

		/// <summary>
		///  Returns configuration of the file manager by the specified index.
		/// </summary>
		/// <param name="rootIdx"></param>
		/// <returns></returns>
		private FileManagerRoot GetFileSystemConfiguration(int rootIdx)
		{
			ConnectionManager config = GetConfiguration();
			Utils.Requires(config.FileManager != null, "FileManager not configured");
			Utils.Requires(rootIdx < config.FileManager.Length, "Directory index too big, there are not enough directory configurations");

			//
			// Retrieve configuration for local file
			//
			return config.FileManager[rootIdx];
		}

		/// <summary>
		/// Returns value by the specified property.
		/// </summary>
		/// <param name="rootIdx"></param>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		private string GetRootProperty(int rootIdx, string propertyName)
		{
			// The property is looked up by name on the root configuration, for example "sendFile".
			// A missing or empty value throws and names the root index.
			string retVal = Convert.ToString(Utils.GetProperty(GetFileSystemConfiguration(rootIdx), propertyName));
			Utils.Requires(!string.IsNullOrEmpty(retVal), string.Format("No '{1}' configured for File System with index '{0}'", rootIdx, propertyName));
			return retVal;
		}

		/// <summary>
		/// Normalize empty path to the root.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private static string NormalizeEmptyPath(string path)
		{
			// Only the exact empty string is mapped to "/"; null passes through unchanged.
			if (path == string.Empty)
			{
				return "" + Path.AltDirectorySeparatorChar;
			}
			return path;
		}

		/// <summary>
		/// Normalize path to unify separators.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		private static string NormalizePath(string path)
		{
			return Utils.GetAltDirectoryPath(path.Trim());
		}

		/// <summary>
		/// Creates object that would be passed to the server callbacks.
		/// </summary>
		/// <param name="rootIdx"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		private object GetPathObject(int rootIdx, string path)
		{
			// Without a GetPath template the normalized path string is passed on. With one, the
			// template receives the raw path and may return any value.
			object result = NormalizePath(path);

			FileManagerRoot config = GetFileSystemConfiguration(rootIdx);
			if (!string.IsNullOrEmpty(config.GetPath))
			{
				Hashtable context = new Hashtable
				{
					{ Consts.PathRef, path }
				};

				// We need normalized path here for the file system
				result = EvaluateTemplate(config.GetPath, context);
			}

			return result;
		}

		public void ClearFileCache()
		{
			lock (m_cache)
			{
				m_cache.Clear();
			}
		}

		private ArrayList GetDirectoryListing(string path)
		{
			// Listings are cached per root index and path until an operation on that directory or
			// ClearFileCache drops them.
			int rootIdx = GetFileSystemIndex(path);

			string cacheKey = BuildDirectoryCacheKey(path);
			ArrayList cache = null;

			lock(m_cache)
			{
				// Perform fast cache check. Return copy of the list!
				cache = (ArrayList) m_cache[cacheKey];
				// A copy of the cached list is returned, so callers such as GetListing can add and
				// remove items without changing the cache.
				if (cache != null)
				{
					return new ArrayList(cache);
				}
			}

			// List files and directories
			cache = new ArrayList();

			// Process served files first
			FileManagerRoot config = GetFileSystemConfiguration(rootIdx);
			// Service calls run outside the lock, so two threads may fetch the same directory; the
			// list stored last wins.
			if (!string.IsNullOrEmpty(config.GetListing))
			{
				Hashtable context = new Hashtable
				{
					{ Consts.PathRef, GetPathObject(rootIdx, path) }
				};

				ArrayInstance listing = EvaluateTemplate<ArrayInstance>(GetRootProperty(rootIdx, "getListing"), context);

				string rootPath = "";
				if (!string.IsNullOrEmpty(config.Name))
				{
					rootPath = config.Name + Path.AltDirectorySeparatorChar;
				}

				// Items without fullName are skipped, and the root name is put in front, so root
				// "b" and item "x.txt" give "b/x.txt".
				foreach (ObjectInstance item in listing.ElementValues)
				{
					string itemFullName = Convert.ToString(item["fullName"]);
					if (!string.IsNullOrEmpty(itemFullName))
					{
						FileInfo info = new FileInfo
						{
							// add the root-mount to the filepath if available
							FullName = rootPath + itemFullName,
							Size = Convert.ToInt64(item["size"]),
							Hash = GetValueAsString(item["hash"], null, null),
						};

						string modTime = GetValueAsString(item["modifiedTime"], null, null);
						if (!string.IsNullOrEmpty(modTime))
						{
							// modifiedTime also seeds CreatedTime, and a separate createdTime
							// overrides it. Both are parsed with the current culture.
							info.CreatedTime = info.ModifiedTime = Convert.ToDateTime(modTime);
						}
						string creationTime = GetValueAsString(item["createdTime"], null, null);
						if (!string.IsNullOrEmpty(creationTime))
						{
							info.CreatedTime = Convert.ToDateTime(creationTime);
						}

						info.IsDirectory = Convert.ToBoolean(item["isDirectory"]);

						// Items that belong to other directories fill those directories' cache
						// entries instead of this listing.
						AddOrCacheListItem(path, cache, info);
					}
				}
			}

			// process resource based listings
			if (config.Listing != null)
			{
				// Resource-based listings are appended after the served items without checking for
				// duplicates.
				foreach (FileManagerListing listing in config.Listing)
				{
					ArrayList items = GetDirectoryListing(path, listing);
					cache.AddRange(items);
				}
			}

			lock (m_cache)
			{
				// The complete list is stored, and only a copy leaves the lock.
				m_cache[cacheKey] = cache;

				// Always return copy of the original cache
				return new ArrayList(cache);
			}
		}

		/// <summary>
		/// Retrieves directory listing from resource manager.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="listing"></param>
		/// <returns></returns>
		private ArrayList GetDirectoryListing(string path, FileManagerListing listing)
		{
			ArrayList items = new ArrayList();

			int rootIdx = GetFileSystemIndex(path);
			FileManagerRoot config = GetFileSystemConfiguration(rootIdx);

			string rootPath = "";
			if (!string.IsNullOrEmpty(config.Name))
			{
				rootPath = config.Name + Path.AltDirectorySeparatorChar;
			}

			// Gather output object
			ObjectInstance output = Engine.Object.Construct();
			// The item mappings are handed to the "FileInfo" template as its context, which turns
			// each result row into file attributes.
			output["fullName"] = listing.Item.FullName;
			output["size"] = listing.Item.Size;
			output["modifiedTime"] = listing.Item.ModifiedTime;
			output["isDirectory"] = listing.Item.IsDirectory;
			output["createdTime"] = listing.Item.CreatedTime;
			output["hash"] = listing.Item.Hash;

			// Gather query parameters
			JsResourceManager resourceManager =
				(JsResourceManager) (((JsConnection) Engine.GetGlobalValue("connection"))
										.ResourceManager[listing.Resource]);

			Hashtable pars = new Hashtable
			{
				{Consts.PathRef, GetPathObject(rootIdx, path)}
			};

			// The Query template builds the GetData options for this path.
			ObjectInstance input = EvaluateTemplate<ObjectInstance>(listing.Query, pars);

			// The first GetData call fetches every page and leaves a cursor on input; later calls
			// continue from that cursor. The loop ends on an empty page.
			while (true)
			{
				ArrayInstance results = resourceManager.GetData(input);
				if (results == null || results.Length == 0)
				{
					break;
				}

				// For directory we apply same algorith as if we would do an search query
				GetDataWithTemplate(results, results, "FileInfo", output, null, null);
				// GetDataWithTemplate has rewritten results in place, so each entry now carries
				// fullName, size, modifiedTime and the other file attributes.
				foreach (ObjectInstance result in results.ElementValues)
				{
					string name = Convert.ToString(result["fullName"]);

					if (string.IsNullOrEmpty(name))
					{
						continue;
					}

					DateTime modified = Convert.ToDateTime(result["modifiedTime"]);

					FileInfo info = new FileInfo
					{
						FullName = rootPath + name, 
						Size = Convert.ToInt64(result["size"]), 
						CreatedTime = modified, 
						ModifiedTime = modified, 
						IsDirectory = Convert.ToBoolean(result["isDirectory"]),
						Hash = GetValueAsString(result["hash"],null, null),
					};

					// createdTime is read only when the listing maps one; otherwise it equals the
					// modification time.
					if (!string.IsNullOrEmpty(listing.Item.CreatedTime))
					{
						info.CreatedTime = Convert.ToDateTime(result["createdTime"]);
					}

					AddOrCacheListItem(path, items, info);
				}
			}

			return items;
		}

		/// <summary>
		/// Adds item to items list if it belongs to the requested directory or caches otherwise
		/// </summary>
		/// <param name="path"></param>
		/// <param name="items"></param>
		/// <param name="info"></param>
		private void AddOrCacheListItem(string path, ArrayList items, FileInfo info)
		{
			// Decides where a listed item belongs. For example, when listing "a/" an item
			// "a/b/c.txt" has the parent key "a/b/", so it is cached under "a/b/" instead of being
			// returned.
			string pathKey = BuildDirectoryCacheKey(path); // our requested path
			string itemKey = info.FullName;
			if (!info.IsDirectory)
			{
				// Files lose any trailing "/" before their parent is worked out.
				itemKey = itemKey.TrimEnd(Path.AltDirectorySeparatorChar);
			}

			// normalize the item path in the same way as the requested directory path
			if (path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			{
				// build a matcher-path for the directory-listing
				string dir = NormalizePath(Utils.GetDirectoryName(itemKey));
				// This branch runs only for directory requests. For a file request the item's full
				// name itself must equal the requested path.
				dir = dir + Path.AltDirectorySeparatorChar;

				itemKey = dir;
			}

			string itemCacheKey = BuildDirectoryCacheKey(itemKey);

			// directories always end with a separator
			if (info.IsDirectory && !info.FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			{
				// Directory names always end with "/" from here on, which IsDirectory and
				// RemoveCachedFileInfo rely on.
				info.FullName = info.FullName + Path.AltDirectorySeparatorChar;
			}

			// Only the returned list goes unchecked for duplicates; entries added to other
			// directories' caches are de-duplicated below.
			if (itemCacheKey == pathKey)
			{
				items.Add(info);
			}
			else
			{
				ArrayList cacheList;

				lock (m_cache)
				{
					// Try to locate list of directory items
					cacheList = (ArrayList) m_cache[itemCacheKey];
					if (cacheList == null)
					{
						// We did not have such directory in cache so create one
						m_cache[itemCacheKey] = cacheList = new ArrayList();
					}

					// De-duplication is by full name, ignoring case.
					bool include = false;
					foreach (FileInfo item in cacheList)
					{
						if (item.FullName.Equals(info.FullName, StringComparison.OrdinalIgnoreCase))
						{
							include = true;
							break;
						}
					}

					if (!include)
					{
						cacheList.Add(info);
					}
				}
			}
		}

		/// <summary>
		/// Removes cached information specific to certain file
		/// </summary>
		/// <param name="path"></param>
		private void RemoveCachedFileInfo(string path)
		{
			// Removes the entry keyed by the path itself and the first matching item in the parent
			// listing. A directory entry matches only with its trailing "/".
			path = NormalizePath(path);
			string dir = NormalizePath(Utils.GetDirectoryName(path)) + Path.AltDirectorySeparatorChar;
			lock (m_cache)
			{
				m_cache.Remove(BuildDirectoryCacheKey(path));
				ArrayList itemList = (ArrayList)m_cache[BuildDirectoryCacheKey(dir)];
				if (itemList == null)
				{
					return;
				}
				for (int i = 0, cnt = itemList.Count; i < cnt; i++)
				{
					if (((FileInfo)itemList[i]).FullName.Equals(path, StringComparison.OrdinalIgnoreCase))
					{
						itemList.RemoveAt(i);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Removes all cached entries beginning with directory path
		/// </summary>
		/// <param name="path"></param>
		private void RemoveCachedDirectoryListing(string path)
		{
			// Drops every cached listing whose key starts with this directory, which covers all
			// levels below it.
			path = NormalizePath(path);

			// we do not want to delete directories with partial directory names!
			if (!path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			{
				// For example, "data" becomes "data/", so "database/" keeps its cache.
				path = path + Path.AltDirectorySeparatorChar;
			}

			lock (m_cache)
			{
				string key = BuildDirectoryCacheKey(path);

				// We could not enumerate hashtable and concurrently modify it so we acummulate
				// all keys to be removed in a separate ArrayList
				ArrayList removeKeys = new ArrayList();

				foreach (DictionaryEntry entry in m_cache)
				{
					string k = (string)entry.Key;
					// Keys have the form "<root index>:<path>" in lower case, so a prefix match
					// finds every nested listing of the same root.
					if (k.StartsWith(key, StringComparison.InvariantCultureIgnoreCase))
					{
						removeKeys.Add(k);
					}
				}

				foreach (string k in removeKeys)
				{
					m_cache.Remove(k);
				}
			}
		}

		/// <summary>
		/// Identifies if endpoint supports last-tick directory test.
		/// </summary>
		/// <returns></returns>
		private bool UseLastPathTickDirectoryTest()
		{
			// Read from the root that handles "/", so one setting applies to all roots.
			int rootIdx = GetFileSystemIndex("" + Path.AltDirectorySeparatorChar);
			return Convert.ToBoolean(
					Utils.GetProperty(GetFileSystemConfiguration(rootIdx), "useLastTickDirectoryTest"));
		}

		/// <summary>
		///  Adds root context to the path.
		/// </summary>
		/// <param name="fullPath">Path to the server side  </param>
		/// <returns></returns>
		private string BuildDirectoryCacheKey(string fullPath)
		{
			// For example, root 1 and "Data/" give "1:data/". Paths that differ only in case share
			// one entry.
			return string.Format("{0}:{1}", GetFileSystemIndex(fullPath), fullPath).ToLower();
		}

		/// <summary>
		/// Wraps any generic <see cref="Exception"/> into <see cref="JavaScriptException"/>. 
		/// </summary>
		/// <param name="engine">Script engine which throws the exception.</param>
		/// <param name="ex"></param>
		/// <returns></returns>
		public static JavaScriptException WrapException(ScriptEngine engine, Exception ex)
		{
			return new JavaScriptException(ErrorType.Error, ex.Message, ex);
		}

		/// <summary>
		///  Initializes JavaScript engine with some additional help environemnt and support.
		/// </summary>
		/// <returns></returns>
		private ScriptEngine GetScriptEngine()
		{
			ScriptEngine retVal = new ScriptEngine();
			// Exposing CLR types lets scripts use the .NET objects behind getClass, DataType and
			// HttpUtility.
			retVal.EnableExposedClrTypes = true;

			retVal.SetGlobalFunction("info", new Action<object>(
					delegate(object val)
					{
						InformationBox.Show(GetValueAsString(val), "WelreRio REST SSIS Task", InformationBoxIcon.Information);
					}
				));

			retVal.SetGlobalFunction("console", new Action<object>(
					delegate(object val)
					{
						LogMessage("ScriptCode", GetValueAsString(val));
					}
				));

			// This is <install>/JS, not the REST/JS templates folder.
			string jsPath = Path.Combine(Utils.GetInstallFolder(), "JS");

			retVal.SetGlobalFunction("executeFile", new Action<string>(
					delegate(string val)
					{
						// executeFile appends ".js" when missing, so "Util" loads Util.js.
						if (!val.EndsWith(".js"))
						{
							val = val + ".js";
						}
						Engine.ExecuteFile(Path.Combine(jsPath, val));
					}
				));

			//
			// Enable interface support
			//
			Type jsFunctionFactory = Type.GetType("Jurassic.JSFunctionFactory, " + typeof(ScriptEngine).Assembly.FullName) ?? Type.GetType("Jurassic.JSFunctionFactory");
			// JSFunctionFactory is internal to Jurassic and is reached by reflection; the engine
			// cannot be built without it.
			Utils.Requires(jsFunctionFactory != null, "Could not load JSFunctionFactory type from Jurassic library");

			MethodInfo fromCache = jsFunctionFactory.GetMethod("FromCache", BindingFlags.Static | BindingFlags.Public);
			Utils.Requires(fromCache != null, "FromCache");

			retVal.SetGlobalFunction("getClass", new Func<string, ObjectInstance>(
					delegate(string val)
					{
						// Type.GetType needs an assembly-qualified name outside the core
						// libraries. Otherwise Utils.GetTypes searches by name and the first hit
						// wins.
						Type type = Type.GetType(val) ?? Utils.GetTypes(val).FirstOrDefault();
						if (type == null)
						{
							throw WrapException(retVal, new Exception(String.Format(Res.Common.ObjectNotFound_1P, val)));
						}

						return (ObjectInstance)fromCache.Invoke(null, new object[] { retVal, type });
					}
				));

			retVal.SetGlobalFunction("asInterface", new Func<object, object>(
					delegate(object val)
					{
						// This directly maps .NET class to the JS object itself
						return InterfaceFactory.GetInterface(val as ObjectInstance);
					}
				));

            // The globals below are set only after these scripts run, so top-level script code
            // cannot use connection, DataType, Field or HttpUtility.
            retVal.ExecuteFile(Path.Combine(jsPath, "Main.js"));
            retVal.ExecuteFile(Path.Combine(jsPath, "Common.js"));
            retVal.ExecuteFile(Path.Combine(jsPath, "Wrappers.js"));
            retVal.ExecuteFile(Path.Combine(jsPath, "Core.js"));
            
			retVal.SetGlobalValue("connection", new JsConnection(retVal, this));
			retVal.SetGlobalValue("DataType", typeof(DataType));
			// "new Field()" in script builds a JsConnection backed by a new Connection that
			// watches the configuration folder.
			retVal.SetGlobalValue("Field", new JsConnectionConstructor(retVal));
			retVal.SetGlobalValue("HttpUtility", typeof(System.Web.HttpUtility));

			return retVal;
		}
		
		#endregion
		
		#region nested types

		/// <summary>
		/// Attaches authentication information to the outgoing requests.
		/// </summary>
		public sealed class Authenticator : IAuthenticator
		{
			public delegate void AuthenticateHandler(IRestRequest request);

			public event AuthenticateHandler AuthenticateRequest;

			public void Authenticate(IRestClient client, IRestRequest request)
			{
				// The lock is on the shared authenticator, so token fetching and refreshing are
				// serialized across every thread that uses the client.
				lock (this)
				{
					// Requests marked as not to be authenticated are only unmarked
					int index = request.Parameters.FindIndex(p => p.Name == Consts.ParamNoAuthenticate);
					// Token and refresh calls carry this marker header. It is removed here so it
					// is never sent, and such a request goes out unauthenticated instead of
					// re-entering Authenticate.
					if (request.Parameters.Count > 0 && index >= 0)
					{
						request.Parameters.RemoveAt(index);
						return;
					}

					AuthenticateRequest.Invoke(request);
				}
			}
		}

		#region Static FileInfo implementation class by JavaScript

		private sealed class FileInfo : IFileInfo
		{
			#region IFileInfo

			public string Name
			{
				get
				{
					// "a/b.txt" gives "b.txt", and a path without "/" is returned whole. For a
					// directory such as "a/b/" the search starts before the trailing "/", giving
					// "b/".
					int index = FullName.LastIndexOf(Path.AltDirectorySeparatorChar);

					if (FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
					{
						index = FullName.TrimEnd(Path.AltDirectorySeparatorChar).LastIndexOf(Path.AltDirectorySeparatorChar);
					}

					return FullName.Substring(index + 1);
				}
			}

			public string FullName
			{
				get { return fullName; }
				set { fullName = value; }
			}

			public long Size
			{
				get { return size; }
				set { size = value; }
			}

			public DateTime ModifiedTime
			{
				get { return modifiedTime; }
				set { modifiedTime = value; }
			}

			public bool IsDirectory
			{
				get { return isDirectory; }
				set { isDirectory = value; }
			}

			public DateTime CreatedTime
			{
				get { return createdTime; }
				set { createdTime = value; }
			}

			public string Hash
			{
				get { return hash; }
				set { hash = value; }
			}

			#endregion

			private string fullName;
			private long size;
			private DateTime modifiedTime;
			private bool isDirectory;
			private DateTime createdTime;
			private string hash;
		}

		#endregion

		/// <summary>
		/// Reading an unknown property throws ParameterNotSpecified, except for empty names,
		/// "Response" and "Request", which give undefined. get(name, default) is the non-throwing
		/// form.
		/// </summary>
		public sealed class JsObjectMissingPropertyFail : JsMissingPropertyObject
		{
			public JsObjectMissingPropertyFail(ScriptEngine engine)
				: base(engine)
			{
				PopulateFunctions();
			}

			[JSFunction(Name = "get")]
			public object Get(string name, object defaultValue)
			{
				return HasOwnProperty(Engine, this, name) ? this[name] : defaultValue;
			}

			protected override object GetMissingPropertyValue(object name)
			{
				string str = name.ToString();
				if (string.IsNullOrEmpty(str) || str == "Response" || str == "Request")
				{
					return Undefined.Value;
				}

				throw new JavaScriptException(ErrorType.Error, string.Format(Res.Connections.ParameterNotSpecified_1P, name));
			}
		}

		// Object wrapper for field.
		[System.Diagnostics.DebuggerDisplay("{Id}")]
		public sealed class JsField : ObjectInstance, IField, ICloneable
		{
			public JsField(ScriptEngine engine)
				: base(engine)
			{
				PopulateFunctions();
				// Values live as non-enumerable script properties; the type starts as DT_WSTR.
				DataType = DataType.DT_WSTR; // Default field type
			}

			#region IField

			[JSProperty(Name = "id")]
			public string Id
			{
				get { return Convert.ToString(this["id"]); }
				set { SetNonEnumProperty(this,"id", value); }
			}

			[JSProperty(Name = "name")]
			public string Name
			{
				get { return Convert.ToString(this["name"]); }
				set { SetNonEnumProperty(this,"name", value); }
			}

			[JSProperty(Name = "isKey")]
			public bool IsKey
			{
				get { return Convert.ToBoolean(this["isKey"]); }
				set { SetNonEnumProperty(this,"isKey", value); }
			}

			[JSProperty(Name = "fieldType")]
			public int FieldType
			{
				get { return (int)DataType; }
				set { DataType = (DataType)value; }
			}

			[JSProperty(Name = "length")]
			public int Length
			{
				get { return Convert.ToInt32(this["length"]); }
				set { SetNonEnumProperty(this,"length", value); }
			}

			[JSProperty(Name = "precision")]
			public int Precision
			{
				get { return Convert.ToInt32(this["precision"]); }
				set { SetNonEnumProperty(this,"precision", value); }
			}

			[JSProperty(Name = "scale")]
			public int Scale
			{
				get { return Convert.ToInt32(this["scale"]); }
				set { SetNonEnumProperty(this,"scale", value); }
			}

			[JSProperty(Name = "readOnly")]
			public bool ReadOnly
			{
				get { return Convert.ToBoolean(this["readOnly"]); }
				set { SetNonEnumProperty(this,"readOnly", value); }
			}

			[JSProperty(Name = "composite")]
			public bool Composite
			{
				get { return Convert.ToBoolean(this["composite"]); }
				set { SetNonEnumProperty(this,"composite", value); }
			}

			[JSProperty(Name = "isArray")]
			public bool IsArray
			{
				get { return Convert.ToBoolean(this["isArray"]); }
				set { SetNonEnumProperty(this,"isArray", value); }
			}

			[JSProperty(Name = "autoSelectForRead")]
			public bool AutoSelectForRead
			{
				get { return Convert.ToBoolean(this["autoSelectForRead"]); }
				set { SetNonEnumProperty(this,"autoSelectForRead", value); }
			}

			#endregion

			/// <summary>
			/// Stored under "DataType"; FieldType is the integer view of the same value.
			/// </summary>
			internal DataType DataType
			{
				get { return (DataType)Convert.ToInt32(this["DataType"]); }
				set { SetNonEnumProperty(this,"DataType", value); }
			}

			internal Field Configuration
			{
				get { return (Field)this[Consts.ConfigItem]; }
				set { SetNonEnumProperty(this, Consts.ConfigItem, value); }
			}

			[JSProperty(Name = "external")]
			public object External
			{
				get { return this["external"]; }
				set { SetNonEnumProperty(this,"external", value); }
			}

			[JSProperty(Name = "parent")]
			public object Parent
			{
				get { return this["parent"]; }
				set { SetNonEnumProperty(this, "parent", value); }
			}

			/// <summary>
			/// Returns copy of self.
			/// </summary>
			/// <returns></returns>
			public object Clone()
			{
				// Configuration, External and Parent are shared with the copy, not duplicated.
				return new JsField(Engine)
					       {
						       Id = Id,
						       Name = Name,
						       IsKey = IsKey,
						       FieldType = FieldType,
						       Length = Length,
						       Precision = Precision,
						       Scale = Scale,
						       ReadOnly = ReadOnly,
						       Configuration = Configuration,
						       External = External,
						       Parent = Parent 
					       };
			}
		}

		/// <summary>
		/// Object wrapper for extended JavaScript metadata. 
		/// </summary>
		public sealed class JsResource : ObjectInstance
		{
			/// <summary>Parent connection used to initialize base metadata.</summary>
			private Connection m_connection;

			/// <summary>Cache for getFields results</summary>
			Hashtable m_getFieldsCache = Utils.CreateCaseInsensitiveHashtable();

			public JsResource(Connection connection)
				: base(connection.Engine)
			{
				PopulateFunctions();
				m_connection = connection;
			}

			#region JS

			[JSFunction(Name = "getFields")]
			public ObjectInstance GetFields(object data, DtsConsole console = null)
			{
				Hashtable ctx = new Hashtable
				{
					{ Consts.ResourceRef, this },
					{ Consts.ParametersRef, data }
				};

				if (console != null)
				{
					ctx[Consts.ConsoleRef] = console;
				}

				//
				// Retrieve result from cache if we have result from that key
				//
				string cacheKey = string.IsNullOrEmpty(Configuration.Fields?.CacheKey)
										? string.Empty
										: m_connection.EvaluateTemplate<string>(Configuration.Fields.CacheKey, ctx);

				// The instance lock also serializes building, so concurrent callers with the same
				// key wait for a single build.
				lock (this)
				{
					ObjectInstance cache = (ObjectInstance)m_getFieldsCache[cacheKey];
					if (cache != null)
					{
						return cache;
					}

					//
					// Construct the object
					//
					ObjectInstance output = m_connection.Engine.Object.Construct();
					InitFields(output);
					BuildFields(output, ctx);

					//
					// Cache then return
					//
					m_getFieldsCache[cacheKey] = output;
					return output;
				}
			}


			#endregion

			public Resource Configuration
			{
				get
				{
					return (Resource)this["configuration"];
				}
				set
				{
					// The configuration is stored first because the Properties template reads it
					// through this object.
					SetNonEnumProperty(this, "configuration", value);

					// Inject common properties to the object
					ObjectInstance props = m_connection.Engine.Object.Construct();

					// The template's properties, plus "template" set to the configuration name,
					// are copied onto this object as enumerable properties. The template must
					// return an object.
					if (!string.IsNullOrEmpty(Configuration.Properties))
					{
						Hashtable context = new Hashtable
						{				
							{ Consts.ResourceRef, this }
						};
						props = m_connection.EvaluateTemplate<ObjectInstance>(this.Configuration.Properties, context);
					}
					
					//
					// Inject template
					//
					props["template"] = Configuration.Name;

					foreach (var pair in props.Properties)
					{
						this[pair.Key] = pair.Value;
					}
				}
			}

			/// <summary>
			/// The first field marked as key becomes KeyField; later key fields do not replace it.
			/// </summary>
			public string KeyField
			{
				get
				{
					return Convert.ToString(this["keyField"]);
				}
				set
				{
					this["keyField"] = value;
				}
			}

			public ObjectInstance External
			{
				get
				{
					return (ObjectInstance)this[Consts.ExternalRef];
				}
				set 
				{
					this[Consts.ExternalRef] = value;
				}
			}

			private void InitFields(ObjectInstance output)
			{
				if (Configuration.Fields?.Field == null)
				{
					return;
				}

				//
				// Initialize base fields
				//
				foreach (Field configField in Configuration.Fields.Field)
				{
					JsField field = new JsField(Engine);

					Utils.Requires(!string.IsNullOrEmpty(configField.Name), "Template metadata field name cannot be empty");

					field.Name = configField.Name;
					// Id defaults to Name. Output keys are lower-cased ids, so lookups ignore case
					// and a later field with the same id replaces an earlier one.
					field.Id = string.IsNullOrEmpty(configField.Id) ? field.Name : configField.Id;
					field.Configuration = configField;

					output[field.Id.ToLower()] = field;

					//
					// Walk possible fields
					//
					RecursiveFieldDiscovery(field, output);

					//
					// Now we have the field ready let's go and inject all we have to the extended metadata
					//
					InitField(configField, field);

					//
					// Assign a guessed key property
					//
					if (field.IsKey && string.IsNullOrEmpty(KeyField))
					{
						// Children are discovered before InitField, so a composite field has
						// already been sized when its type and length are read.
						KeyField = field.Name;
					}
				}
			}

            /// <summary>
            /// Recursively iterates over composite fields component list
            /// </summary>
            /// <param name="field"></param>
            /// <param name="output"></param>
            private void RecursiveFieldDiscovery(JsField field, ObjectInstance output)
            {
                if (field.Configuration.Component == null) return;

                int length = field.Configuration.Component.Length;
                for (int i = 0; i < length; i++)
                {
                    Field configField = field.Configuration.Component[i];
                    JsField jsField = new JsField(Engine);

                    jsField.Name = string.IsNullOrEmpty(configField.Name)
                                       ? "Apple" + Consts.FieldSep + "Peach"
                                       : configField.Name;
                    // A child's id is the parent id, a ".", and its own id, for example
                    // "address.city".
                    jsField.Id = string.Format("{0}{1}{2}", field.Id, Consts.FieldSep,
                                               string.IsNullOrEmpty(configField.Id) ? jsField.Name : configField.Id);

                    jsField.Parent = field;
                    // With external data on the parent, the child takes the parent's "field"
                    // member. When that is an array it takes the entry at the same index as in the
                    // component list.
                    jsField.External = field.External;
                    // for composite fields within arrays we recursively normalize the resource external fields
                    if (!JavaScriptUtils.IsUndefinedValue(field.External))
                    {
                        // get the raw resource-external field
                        jsField.External = ((ObjectInstance)field.External)[Consts.FieldRef];

                        // if it's an array we proceed with the same index as the component-list
                        if (jsField.External is ArrayInstance)
                        {
                            jsField.External = ((ObjectInstance)jsField.External)[i];
                        }
                    }

                    // Each child gets a freshly merged configuration so the shared template stays
                    // unchanged. It is written back into the parent's component array at the end.
                    jsField.Configuration = new Field();
                    ApplyTemplateField(configField, jsField.Configuration);

                    if (!string.IsNullOrEmpty(configField.Template))
                    {
                        ApplyTemplateToField(configField.Template, jsField);
                    }

                    // A child without its own ReadOnly inherits the parent's value.
                    if (string.IsNullOrEmpty(jsField.Configuration.ReadOnly))
                    {
                        jsField.Configuration.ReadOnly = field.Configuration.ReadOnly;
                    }

                    output[jsField.Id.ToLower()] = jsField;
                    RecursiveFieldDiscovery(jsField, output);
                    InitField(jsField.Configuration, jsField);

                    if (jsField.IsKey && string.IsNullOrEmpty(KeyField))
                    {
                        KeyField = jsField.Name;
                    }

                    //
                    // Write back to the configuration
                    //
                    field.Configuration.Component[i] = jsField.Configuration;
                }

                // The parent is sized only after all its children have been processed and written
                // back.
                NormalizeComposite(field.Configuration);
            }

            private void InitField(Field f, JsField fld)
			{
				if (!string.IsNullOrEmpty(f.DataType))
				{
					// The DataType text must match a DataType member name exactly.
					fld.DataType = (DataType)Enum.Parse(typeof(DataType), f.DataType);
				}
				if (!string.IsNullOrEmpty(f.Length))
				{
					if (fld.DataType == DataType.DT_WSTR || fld.DataType == DataType.DT_STR)
					{
						// Length applies only to string types. Above 4000 the field turns into the
						// matching text type with length 0, so DT_WSTR 5000 becomes DT_NTEXT.
						fld.Length = Convert.ToInt32(f.Length);

						// Make it DT_NTEXT or DT_TEXT
						// Apparently DT_LENGTH cannot exceed certain value
						if (fld.Length > 4000)
						{
							fld.Length = 0;
							switch (fld.DataType)
							{
								case DataType.DT_WSTR:
									fld.DataType = DataType.DT_NTEXT;
									break;
								case DataType.DT_STR:
									fld.DataType = DataType.DT_TEXT;
									break;
							}
						}
					}
				}
				if (!string.IsNullOrEmpty(f.Precision))
				{
					fld.Precision = Convert.ToInt32(f.Precision);
				}
				if (!string.IsNullOrEmpty(f.Scale))
				{
					fld.Scale = Convert.ToInt32(f.Scale);
				}
				if (!string.IsNullOrEmpty(f.IsKey))
				{
					fld.IsKey = Convert.ToBoolean(f.IsKey);
				}
				if (!string.IsNullOrEmpty(f.ReadOnly))
				{
					fld.ReadOnly = Convert.ToBoolean(f.ReadOnly);
				}
				if (!string.IsNullOrEmpty(f.Composite))
				{
					fld.Composite = Convert.ToBoolean(f.Composite);
				}
				if (!string.IsNullOrEmpty(f.IsArray))
				{
					fld.IsArray = Convert.ToBoolean(f.IsArray);
				}
				if (!string.IsNullOrEmpty(f.AutoSelectForRead))
				{
					fld.AutoSelectForRead = Convert.ToBoolean(f.AutoSelectForRead);
				}
				else
				{
					// fields without their own read request are selected automatically
					fld.AutoSelectForRead = string.IsNullOrEmpty(f.Get?.Url);
				}
			}

            private static void NormalizeComposite(Field fld)
            {
                // Check if the field already accounts as composite if not assume it is
                if (Convert.ToBoolean(fld.Composite)) return;

                // Sums name lengths and component lengths, using 35 when a component has no
                // length. For example, "id" (10) and "name" (no length) give 2+10+4+35 = 51,
                // stored as DT_WSTR 51, or 510 for an array.
                fld.Composite = Convert.ToString(true); // Assume composite now

                // Determine the overal length of the field
				int composite = 0;
				// A DT_NTEXT component forces text. Summing stops once the total passes 4000, and
				// any total of 4000 or more gives DT_NTEXT without a length.
				foreach (Field c in fld.Component)
				{
					if (c.DataType == Convert.ToString(DataType.DT_NTEXT))
					{
						composite = 4001;
						break;
					}
					if (composite > 4000)
					{
						break;
					}
					if (!string.IsNullOrEmpty(c.Name))
					{
						composite += c.Name.Length;
					}
					composite += (string.IsNullOrEmpty(c.Length) ? 35 /* max Guid length with {} */ : Convert.ToInt32(c.Length));
                }

                // If the result is an array multiply by 10 to simplify any ancestors
                if (Convert.ToBoolean(fld.IsArray))
                {
                    composite *= 10;
                }
                if (composite < 4000)
                {
                    fld.DataType = Convert.ToString(DataType.DT_WSTR);
                    fld.Length = composite.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    fld.DataType = Convert.ToString(DataType.DT_NTEXT);
                    fld.Length = null;
                }
            }

            private void BuildFields(ObjectInstance output, Hashtable ctx)
            {
                // Fields come only from the external definitions; without any, the static fields
                // from InitFields are all there is.
                if (Configuration.Fields?.External == null)
                {
                    return;
                }

                // BuildUri needs the connected client, so external field discovery requires
                // Connect.
                RestClient srv = (RestClient)m_connection.GetService();
                Hashtable cache = Utils.CreateCaseInsensitiveHashtable();

                // Alright we have some kind of external metadata that we have to support
                foreach (ExternalField extResConfiguration in Configuration.Fields.External)
                {
                    ObjectInstance res = null;

                    if (!string.IsNullOrEmpty(extResConfiguration.Url))
                    {
                        //
                        // Make REST call
                        //
                        IRestRequest request = m_connection.SetupRequest(extResConfiguration, ctx);
                        if (!string.IsNullOrEmpty(request.Resource))
                        {
                            //
                            // Optimize calls with caching
                            //
                            string url = srv.BuildUri(request).ToString();

                            // Within one call, definitions that resolve to the same full URI share
                            // a single request.
                            res = (ObjectInstance)cache[url];
                            if (res == null)
                            {
                                res = ((ResourceManager)m_connection.GetResourceManager(Configuration.Name))
                                    .ExecuteRequest<ObjectInstance>(extResConfiguration, ctx);
                                cache[url] = res;
                            }
                            ctx[Consts.ResponseRef] = res;
                        }
                    }

                    // A List template replaces the raw response as the source of items.
                    if (!string.IsNullOrEmpty(extResConfiguration.List))
                    {
                        res = m_connection.EvaluateTemplate<ObjectInstance>(extResConfiguration.List, ctx);
                    }

                    if (res != null)
                    {
                        ArrayInstance input = (ArrayInstance)res;

                        // Without a Field template each item describes a whole field through its
                        // own properties, including nested "field" components and Get or Set.
                        if (extResConfiguration.Field == null)
                        {
                            int length = (int)input.Length;
                            for (int i = 0; i < length; i++)
                            {
                                ObjectInstance item = (ObjectInstance)((ObjectInstance)input)[i];
                                Field f = GetFieldFromExternalObject(item);
                                ApplyFrom(f, item, output);
                            }
                        }
                        else
                        {
                            // With a template each item is first mapped through the template's
                            // expressions, and result i keeps input i as its external data.
                            ArrayInstance arr = ExpandJavaScriptArrayWithTemplate(extResConfiguration.Field, input);

                            int length = (int)arr.Length;
                            for (int i = 0; i < length; i++)
                            {
                                ObjectInstance item = (ObjectInstance)((ObjectInstance)arr)[i];
                                var field = ApplyFrom(extResConfiguration.Field, item, output);
                                if (field != null)
                                {
                                    field.External = (ObjectInstance)((ObjectInstance)input)[i];
                                }
                            }
                        }
                    }
                }
            }

			private Field GetFieldFromExternalObject(ObjectInstance item)
			{
				Field field = new Field();

				StringPropertiesFromJS(item, field);

				field.Get = RestRequestFromJS<Get>((ObjectInstance) item["Get"]);
				field.Set = RestRequestFromJS<Set>((ObjectInstance) item["Set"]);

				ArrayInstance component = (ArrayInstance) item[Consts.FieldRef];
				if (component != null)
				{
					uint componentCount = component.Length;
					Field[] components = new Field[componentCount];

					for (int i = 0; i < componentCount; i++)
					{
						ObjectInstance jsField = (ObjectInstance) ((ObjectInstance)component)[i];
						components[i] = GetFieldFromExternalObject(jsField);
					}

					field.Component = components;
				}
				return field;
			}

			private void StringPropertiesFromJS(ObjectInstance source, object target)
			{
				// Property names must match the C# names exactly, for example "DataType". Every
				// property set from the script also marks its XSpecified flag.
				Type type = target.GetType();

				foreach (PropertyInfo property in type.GetProperties())
				{
					object val = source[property.Name];
					if (JavaScriptUtils.IsUndefinedValue(val))
					{
						continue;
					}

					if (property.PropertyType == typeof (string))
					{
						property.SetValue(target, Convert.ToString(val), null);
					}
					else if (property.PropertyType.IsEnum)
					{
						property.SetValue(target, Enum.Parse(property.PropertyType, Convert.ToString(val)),
										  null);
					}
					else if (property.PropertyType.IsPrimitive)
					{
						property.SetValue(target, Convert.ChangeType(val, property.PropertyType), null);						
					}

					PropertyInfo specified = type.GetProperty(property.Name + "Specified");
					if (specified != null)
					{
						specified.SetValue(target, true, null);
					}
				}
			}

			private T RestRequestFromJS<T>(ObjectInstance source)
				where T : WelreRio.Rest.Configuration.RestRequest, new()
			{
				if (source == null)
				{
					return default(T);
				}

				T target = new T();

				StringPropertiesFromJS(source, target);

				//
				// Inject parameters
				//
				ArrayInstance parameters = (ArrayInstance) source[Consts.ParametersRef];
				if (parameters != null)
				{
					uint paramCount = parameters.Length;

					RestParameter[] relevant = new RestParameter[paramCount];
					for (int i = 0; i < paramCount; i++)
					{
						RestParameter relevantParameter = new RestParameter();
						StringPropertiesFromJS((ObjectInstance)((ObjectInstance)parameters)[i], relevantParameter);
						relevant[i] = relevantParameter;
					}

					target.Parameters = relevant;
				}

				return target;
			}

			private ArrayInstance ExpandJavaScriptArrayWithTemplate(Field field, ArrayInstance input)
			{
				// Non-empty string properties of the template become the expression context.
				// Without any, the template run is skipped, every result stays empty and ApplyFrom
				// skips them all.
				ArrayInstance retVal = m_connection.Engine.Array.Construct();
				ObjectInstance context = m_connection.Engine.Object.Construct();

				foreach (PropertyInfo prop in field.GetType().GetProperties())
				{
					if (prop.PropertyType == typeof (string))
					{
						string val = (string) prop.GetValue(field, null);
						if (!string.IsNullOrEmpty(val))
						{
							context[prop.Name] = val;
						}
					}
				}

				int length = (int)input.Length;
				for (int i = 0; i < length; i++)
				{
					retVal.Push(m_connection.Engine.Object.Construct());
				}
				m_connection.GetDataWithTemplate(retVal, input, Consts.ExternalRef, context, null, null);
				return retVal;
			}

			private JsField ApplyFrom(Field template, ObjectInstance from, ObjectInstance to)
			{
				string name = Convert.ToString(from["name"]);
				if (string.IsNullOrEmpty(name))
				{
					return null;
				}

				string id = Convert.ToString(from["id"]);
				if (string.IsNullOrEmpty(id))
				{
					id = name;
				}

				// The first field with a given id, ignoring case, wins; later duplicates return
				// null and receive no external data.
				if (to.HasProperty(id.ToLower()))
				{
					// Skip if such field already exists!
					return null;
				}

				JsField field = new JsField(Engine);
				field.Id = id;
				field.Name = name;
				field.External = from;
				field.Configuration = new Field();

				//
				// Setup configuration base on the object
				//
				Type type = field.Configuration.GetType();
				// Only string properties whose names match the configuration type exactly are
				// taken from the item.
				foreach (var pair in from.Properties)
				{
					PropertyInfo prop = type.GetProperty(pair.Key.ToString());
					if (prop == null || prop.PropertyType != typeof (string) || JavaScriptUtils.IsUndefinedValue(pair.Value))
					{
						continue;
					}
					prop.SetValue(field.Configuration, Convert.ToString(pair.Value), null);
				}

				// The item's own Template is applied before the external-definition template, so
				// its values take precedence.
				if (!string.IsNullOrEmpty(field.Configuration.Template))
				{
					ApplyTemplateToField(field.Configuration.Template, field);
				}

				ApplyTemplateField(template, field.Configuration);

				to[field.Id.ToLower()] = field;
				RecursiveFieldDiscovery(field, to);
				try
				{
					InitField(field.Configuration, field);
				}
				catch (Exception ex)
				{
					throw new Exception($"There is probably a loop prevented ancestor-tree on the template-field '{field.Name}', see details:", ex);
				}

				// is-Key override on the template/page/field-service-definition (declarative)
				if (string.IsNullOrEmpty(template.IsKey))
				{
					// When the template leaves IsKey unset, a field is a key exactly when its name
					// equals KeyField, overriding its own IsKey.
					field.IsKey = field.Name.Equals(KeyField, StringComparison.OrdinalIgnoreCase);
				}

				if (field.IsKey && string.IsNullOrEmpty(KeyField))
				{
					KeyField = field.Name;
				}

				return field;
			}

			private void ApplyTemplateToField(string template, JsField field)
			{
				Field tpl = m_connection.GetTemplateField(template);

				if (tpl == null)
				{
					throw new Exception(String.Format(Res.Common.ObjectNotFound_1P, template));
				}

				ApplyTemplateField(tpl, field.Configuration);
			}
		}

		public sealed class JsConnection : ObjectInstance
		{
			private Connection m_connection;
			private ObjectInstance m_user;
			private string m_lastUserConfig = string.Empty;
			private JsResourceManagerList m_resources;

			public JsConnection(ScriptEngine engine, Connection connection)
				: base(engine)
			{
				m_connection = connection;
				PopulateFunctions();
			}

			public JsConnection(ObjectInstance prototype, Connection connection)
				: base(prototype)
			{
				m_connection = connection;
				PopulateFunctions();
			}

			[JSFunction(Name = "execute")]
			public object Execute(ObjectInstance request)
			{
				try
				{
					IRestRequest httpRequest = BuildRestRequest(request);

					// A truthy "external" property on the request asks for a stream instead of
					// parsed data.
					object attempt = request[Consts.ExternalRef];
					bool returnAsStream = !JavaScriptUtils.IsUndefinedValue(attempt) && Convert.ToBoolean(attempt);

					return m_connection.ExecuteRequest<object>(httpRequest, returnAsStream);
				}
				catch (JavaScriptException)
				{
					throw;
				}
				catch (Exception ex)
				{
					// Other exceptions become script errors, so scripts can catch them.
					throw Connection.WrapException(Engine, ex);
				}
			}

			[JSFunction(Name = "connect")]
			public void Connect()
			{
				m_connection.Connect();
			}

			[JSFunction(Name = "close")]
			public void Close()
			{
				m_connection.Close();
			}

			[JSFunction(Name = "getResources")]
			public ArrayInstance GetResources(int what)
			{
				return Engine.Array.Construct(m_connection.GetResourceList((uint)what));
			}

			[JSFunction(Name = "runCode")]
			public object RunCode(string code)
			{
				return m_connection.Engine.Evaluate(code);
			}

			[JSProperty(Name = "wrapped")]
			public object Wrapped
			{
				get { return TypeUtilities.WrapClrValues(Engine, m_connection, false); }
			}

			[JSProperty(Name = "serverHost")]
			public string ServerHost
			{
				get { return m_connection.ServerHost; }
			}

			/// <summary>
			///  Implement user dictionary
			/// </summary>
			[JSProperty(Name = "user")]
			public ObjectInstance User
			{
				get
				{
					// Rebuilt whenever the UserConfiguration text changes. Empty values are left
					// out, so scripts see them as undefined.
					if (m_lastUserConfig != m_connection.UserConfiguration)
					{
						m_user = null;
						m_lastUserConfig = m_connection.UserConfiguration;
					}

					if (m_user != null)
					{
						return m_user;
					}

					ObjectInstance ret = Engine.Object.Construct();
					Hashtable ht = Utils.LoadSimpleKeyValueList(m_connection.UserConfiguration);
					foreach (DictionaryEntry entry in ht)
					{
						// Enqueue only non-empty parameters
						if (!string.IsNullOrEmpty(Convert.ToString(entry.Value)))
						{
							ret[(string)entry.Key] = entry.Value;
						}
					}
					m_user = ret;
					return m_user;
				}
			}

			[JSProperty(Name = "resourceManager")]
			public ObjectInstance ResourceManager
			{
				get
				{
					if (m_resources != null)
					{
						return m_resources;
					}
					m_resources = new JsResourceManagerList(m_connection);
					return m_resources;
				}
			}

			[JSProperty(Name = "token")]
			public ObjectInstance Token
			{
				get
				{
					// The first read without a token runs the test request; the token may still be
					// null afterwards.
					if (m_connection.m_token == null)
					{
						m_connection.SendTestRequest();
					}
					return m_connection.m_token;
				}
			}

			/// <summary>
			///  Translates structured JavaScript object into REST Sharp request.
			/// </summary>
			/// <param name="request"></param>
			/// <returns></returns>
			private IRestRequest BuildRestRequest(ObjectInstance request)
			{
				RestRequest retVal = new RestRequest();

				// Url part
				retVal.Resource = Convert.ToString(GetWrapped(request[Consts.RequestRef]));
				// The URL is taken from the request's "request" property.
				Utils.Requires(!string.IsNullOrEmpty(retVal.Resource), "No end-point specified");

				// Method part
				string method = Convert.ToString(GetWrapped(request["method"]));
				// The method must match a RestSharp Method name exactly, such as "GET"; an empty
				// method means GET.
				retVal.Method = string.IsNullOrEmpty(method) ? Method.GET : (Method)Enum.Parse(typeof(Method), method);

				string format = Convert.ToString(GetWrapped(request["format"]));

				ObjectInstance cookies = request["cookies"] as ObjectInstance;
				ObjectInstance headers = request["headers"] as ObjectInstance;
				ObjectInstance quries = request["queryString"] as ObjectInstance;
				ObjectInstance postParameters = request[Consts.ParametersRef] as ObjectInstance;
				ObjectInstance body = request["body"] as ObjectInstance;
				ArrayInstance files = request["files"] as ArrayInstance;

				//
				// Setup JavaScript request
				//
				if (cookies != null)
				{
					foreach (var pair in cookies.Properties)
					{
						if (pair.IsEnumerable && !JavaScriptUtils.IsUndefinedValue(pair.Value))
						{
							retVal.AddCookie(pair.Key.ToString(), m_connection.GetValueAsString(pair.Value));
						}
					}
				}

				if (headers != null)
				{
					foreach (var pair in headers.Properties)
					{
						if (pair.IsEnumerable && !JavaScriptUtils.IsUndefinedValue(pair.Value))
						{
							retVal.AddHeader(pair.Key.ToString(), m_connection.GetValueAsString(pair.Value));
						}
					}
				}

				if (quries != null)
				{
					foreach (var pair in quries.Properties)
					{
						if (pair.IsEnumerable && !JavaScriptUtils.IsUndefinedValue(pair.Value))
						{
							retVal.AddParameter(pair.Key.ToString(), m_connection.GetValueAsString(pair.Value), ParameterType.QueryString);
						}
					}
				}

				if (postParameters != null)
				{
					foreach (var pair in postParameters.Properties)
					{
						if (pair.IsEnumerable && !JavaScriptUtils.IsUndefinedValue(pair.Value))
						{
							// Post parameters keep binary values as bytes.
							retVal.AddParameter(pair.Key.ToString(), GetRestParameterValue(Engine, pair.Value));
						}
					}
				}

				if (body != null)
				{
					// The body is { contentType, value }. contentType becomes the parameter name,
					// which RestSharp uses as the body content type.
					object value = GetRestParameterValue(Engine, body[Consts.ValueRef]);

					Utils.Requires(value != null, "Request body parameter value is undefined");

					//
					// Rest client will automatically choose XML serializer when 'application/xml' is used
					//

					string name = Convert.ToString(GetWrapped(body["contentType"]));
					Utils.Requires(!string.IsNullOrEmpty(name), "Request body parameter name is undefined");

					if (files == null)
					{
						retVal.AddParameter(name, value, ParameterType.RequestBody);
					}
					else
					{
						if (value is string)
						{
							value = Encoding.UTF8.GetBytes((string) value);
						}
						// With files, the body becomes an unnamed part added before the named
						// files.
						retVal.AddFile(string.Empty, (byte[])value, string.Empty, name);
					}
				}

				if (files != null)
				{
					foreach (ObjectInstance file in files.ElementValues)
					{
						//
						// Push named file.
						//
						string name = Convert.ToString(GetWrapped(file["name"]));
						Utils.Requires(!string.IsNullOrEmpty(name), "File name is undefined");

						byte[] bytes = GetRestParameterValue(Engine, file[Consts.ValueRef]) as byte[];
						Utils.Requires(bytes != null, "File value is undefined");

						string filename = Convert.ToString(GetWrapped(file["fileName"]));
						// The file name defaults to the part name, and the content type to
						// application/json.
						if (string.IsNullOrEmpty(filename))
						{
							filename = name;
						}

						string mimeType = Convert.ToString(GetWrapped(file["contentType"]));
						if (string.IsNullOrEmpty(mimeType))
						{
							mimeType = Consts.JsonContent;
						}

						retVal.AddFile(name, bytes, filename, mimeType);
					}
				}

				// A format value adds an explicit Content-Type header after everything else.
				if (!string.IsNullOrEmpty(format))
				{
					//
					// Force content type by value.
					//
					retVal.AddParameter("Content-Type", format, ParameterType.HttpHeader);
				}

				return retVal;
			}

			/// <summary>
			/// Retrieves .NET wrapped value from the JavaScript.
			/// </summary>
			/// <param name="val"></param>
			/// <returns></returns>
			private object GetWrapped(object val)
			{
				if (!JavaScriptUtils.IsUndefinedValue(val))
				{
					return val;
				}
				return null;
			}

			internal static ObjectInstance GetJsRequest(ScriptEngine engine, IRestRequest request)
			{
				ObjectInstance retVal = engine.Object.Construct();

				retVal[Consts.RequestRef] = request.Resource;
				retVal["method"] = Convert.ToString(request.Method);

				foreach (Parameter parameter in request.Parameters)
				{
					// Null values are skipped, and a repeated name keeps only its last value.
					if (parameter.Value == null)
					{
						// skip null values
						continue;
					}

					//
					// Note: Content-Type is erased from the parameters so we assume our serializers are used.
					// As we support JSON and XML we won't have to handle format here.
					//
					if (parameter.Type == ParameterType.RequestBody)
					{
						ObjectInstance value = engine.Object.Construct();
						value["contentType"] = parameter.Name;
						value[Consts.ValueRef] = TypeUtilities.WrapClrValues(engine, parameter.Value, false);
						retVal["body"] = value;
					}
					else
					{
						string propertyName = string.Empty;
						switch (parameter.Type)
						{
							case ParameterType.Cookie:
								propertyName = "cookies";
								break;

							case ParameterType.GetOrPost:
								propertyName = Consts.ParametersRef;
								break;

							case ParameterType.HttpHeader:
								propertyName = "headers";
								break;

							case ParameterType.QueryString:
								propertyName = "queryString";
								break;

							// Any other parameter type, UrlSegment for example, throws.
							default:
								throw new Exception(String.Format(Res.Common.UnhandledType_1P, parameter.Type));
						}

						ObjectInstance container = retVal[propertyName] as ObjectInstance;
						if (container == null)
						{
							retVal[propertyName] = container = engine.Object.Construct();
						}
						container[parameter.Name] = Convert.ToString(parameter.Value);
					}
				}

				//
				// Note that File and UrlSegment Parameters are not constructed/being supported.
				//

				return retVal;
			}
		}

		public sealed class JsConnectionConstructor : ClrFunction
		{
			public JsConnectionConstructor(ScriptEngine engine)
				: base(engine.Function.InstancePrototype, "Field", engine.Function.InstancePrototype)
			{
			}

			[JSConstructorFunction]
			public JsConnection Construct()
			{
				// Each construction creates a new Connection that watches the configuration
				// folder.
				return new JsConnection(InstancePrototype, new Connection(true));
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public sealed class JsResourceManager : ObjectInstance
		{
			private ResourceManager m_manager;
			private delegate IStatus[] Action(object[] values);

			public JsResourceManager(ScriptEngine engine, ResourceManager manager)
				: base(engine)
			{
				PopulateFunctions();
				m_manager = manager;
			}

			[JSFunction(Name = "getData")]
			public ArrayInstance GetData(ObjectInstance options)
			{
				try
				{
					object[] result = null;
					ArrayInstance ret;

					// The manager is locked because Endpoint and parameters are set on it before
					// every call.
					lock (m_manager)
					{
						m_manager.Endpoint = JavaScriptUtils.GetValueAsString(this.Engine, options["endpoint"], null, null);
						m_manager.SetParameters(GetArrayParameter(options[Consts.ParametersRef]));

						string[] queryFields = GetArrayParameter(options["queryFields"]);
						// When no query fields are specified, we send all of those
						// which are specified AutoSelectForRead
						if (queryFields == null)
						{
							// Without queryFields, every field marked AutoSelectForRead is
							// requested.
							IField[] avaiableFields = m_manager.GetFields();
							queryFields = Array.ConvertAll(
								Array.FindAll(avaiableFields, (d => d.AutoSelectForRead)),
								e => e.Id);
						}

						// The page size defaults to 2000.
						int requestLimit = JavaScriptUtils.IsUndefinedValue(options["requestLimit"])
															   ? 2000
															   : Convert.ToInt32(options["requestLimit"]);

						//
						// When no cursor is specified all data is retrieved at once
						//
						if (JavaScriptUtils.IsUndefinedValue(options["cursor"]))
						{
							// Without a cursor, pages are fetched until a short or null page. With
							// a limit of 2000, pages of 2000, 2000 and 150 give 4150 items, and a
							// final full page costs one more call.
							ArrayList cache = new ArrayList();
							string cursor = string.Empty;

							for (;;)
							{
								result = m_manager.GetData(queryFields, requestLimit, ref cursor);
								if (result != null)
								{
									cache.AddRange(result);
								}
								if (result == null || result.Length < requestLimit)
								{
									break;
								}
							}

							options["cursor"] = cursor;

							result = cache.ToArray();
						}
						else
						{
							// With a cursor exactly one page is fetched and the new cursor is
							// written back, so the caller drives the paging.
							string cursor = Convert.ToString(options["cursor"]);
							result = m_manager.GetData(queryFields, requestLimit, ref cursor);
							options["cursor"] = cursor;
						}
					}

					ret = Engine.Array.Construct();
					if (result != null)
					{
						ret = Engine.Array.Construct(result);
					}
					return ret;
				}
				catch (JavaScriptException)
				{
					throw;
				}
				catch (Exception ex)
				{
					throw Connection.WrapException(Engine, ex);
				}
			}

			[JSFunction(Name = "create")]
			public ArrayInstance Create(ArrayInstance input, object parameters)
			{
				lock (m_manager)
				{
					Resource resource = m_manager.Resource.Configuration;
					m_manager.SetParameters(GetArrayParameter(parameters));
					return Process(m_manager.Create, resource.Create, input);
				}
			}

			[JSFunction(Name = "update")]
			public ArrayInstance Update(ArrayInstance input, object parameters)
			{
				lock (m_manager)
				{
					Resource resource = m_manager.Resource.Configuration;
					m_manager.SetParameters(GetArrayParameter(parameters));
					return Process(m_manager.Update, resource.Update, input);
				}
			}
			
			[JSFunction(Name = "delete")]
			public ArrayInstance Delete(ArrayInstance input, object parameters)
			{
				lock (m_manager)
				{
					Resource resource = m_manager.Resource.Configuration;
					m_manager.SetParameters(GetArrayParameter(parameters));
					return Process(m_manager.Delete, resource.Delete, input);
				}
			}
			
			[JSFunction(Name = "upsert")]
			public ArrayInstance Upsert(ArrayInstance input, ArrayInstance parameters)
			{
				lock (m_manager)
				{
					Resource resource = m_manager.Resource.Configuration;
					m_manager.SetParameters(GetArrayParameter(parameters));
					return Process(m_manager.Upsert, resource.Upsert, input);
				}
			}

			[JSProperty(Name = "resource")]
			public ObjectInstance Resource
			{
				get { return m_manager.Resource; }
			}

			private string[] GetArrayParameter (object source)
			{
				// Anything that is not an array gives null, meaning "not set".
				if (JavaScriptUtils.IsUndefinedValue(source) || !(source is ArrayInstance))
				{
					return null;
				}

				ArrayList ret = new ArrayList();

				foreach (object o in ((ArrayInstance) source).ElementValues)
				{
					ret.Add(Convert.ToString(o));
				}

				return (string[]) ret.ToArray(typeof(string));
			}

			private ArrayInstance Process(Action action, WelreRio.Rest.Configuration.Action metadata, ArrayInstance input)
			{
				try
				{
					ArrayInstance result = Engine.Array.Construct();
					ArrayList items = new ArrayList(new List<object>(input.ElementValues));

					//
					// Special batch configuration
					//
					if (metadata.BatchLimit <= 1)
					{
						// Skip any batching algorithm and use the native one
						IStatus[] arr = action(items.ToArray());
						// A BatchLimit of 0 or 1 sends all items in a single call.
						WriteResult (result, arr);
						return result;
					}

					//
					// Apply batching in case batch limit specified
					//
					int length = items.Count;
					for (int i = 0; i < length; )
					{
						// For example, 5 items with a limit of 2 give calls of 2, 2 and 1, with
						// results appended in order.
						int step = Math.Min(metadata.BatchLimit, length - i);
						IStatus[] arr = action(items.GetRange(i, step).ToArray());
						WriteResult(result, arr);
						i += step;
					}

					return result;
				}
				catch (JavaScriptException)
				{
					throw;
				}
				catch (Exception ex)
				{
					throw Connection.WrapException(Engine, ex);
				}
			}

			private void WriteResult(ArrayInstance output, IStatus[] result)
			{
				foreach (IStatus r in result)
				{
					ObjectInstance val = Engine.Object.Construct();

					val["result"] = r.Result;
					val["resourceId"] = r.ID;
					val["status"] = r.Code;
					val["message"] = r.Message;

					output.Push(val);
				}
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public sealed class JsResourceManagerList : JsMissingPropertyObject
		{
			private Connection m_connection;

			public JsResourceManagerList(Connection connection) : base(connection.Engine)
			{
				PopulateFunctions();
				m_connection = connection;
			}

			protected override object GetMissingPropertyValue(object key)
			{
				try
				{
					// Each access builds a new manager, and failures become script errors.
					return new JsResourceManager(m_connection.Engine, (ResourceManager)m_connection.GetResourceManager(key.ToString()));
				}
				catch (JavaScriptException)
				{
					throw;
				}
				catch (Exception ex)
				{
					throw Connection.WrapException(Engine, ex);
				}
			}
		}

		#region constants

		/// <summary>Name of the connection manager property that holds the user parameters (the target of its property expression).</summary>
		public const string PropertyExpressionUserConfiguration = "UserConfiguration";

		/// <summary>
		/// Central list of all relevent constants.
		/// </summary>
		/// <summary>Keys of the connection string (named after the properties they set).</summary>
		internal static class Resources
		{
			/// <summary>
			/// Saved connection strings are read by these key names, so changing one breaks strings
			/// written with the old key.
			/// </summary>
			public const string KEY_AUTHENTICATION = "Authentication";
			public const string KEY_CERT_STORE = "ClientCertificateStorage";
			public const string KEY_CERT_STORE_PASSWORD = "ClientCertificatePassword";
			public const string KEY_CERT_STORE_TYPE = "ClientCertificateStorageType";
			public const string KEY_CONFIGURATION_FILE = "ConfigurationFile";
			public const string KEY_IGNORE_CERT_ERRORS = "IgnoreCertificateErrors";
			public const string KEY_KEEP_CONNECTION = "RetainSameConnection";
			public const string KEY_LOG_FILE = "LogFile";
			public const string KEY_PROXY_BYPASS_LIST = "ProxyBypassList";
			public const string KEY_PROXY_BYPASS_LOCAL = "ProxyBypassLocal";
			public const string KEY_PROXY_HOST = "ProxyHost";
			public const string KEY_PROXY_PORT = "ProxyPort";
			public const string KEY_PROXY_PWD = "ProxyPassword";
			public const string KEY_PROXY_USER = "ProxyUser";
			public const string KEY_REQUESTS_PER_MINUTE = "RequestsPerMinute";
			public const string KEY_REQUESTS_PER_SECOND = "RequestsPerSecond";
			public const string KEY_RETRY = "Retry";
			public const string KEY_RETRY_ERROR = "RetryError";
			public const string KEY_RETRY_PAUSE = "RetryPause";
			public const string KEY_SERVER_HOST = "ServerHost";
			public const string KEY_SERVER_TIMEOUT = "ServerTimeout";
			public const string KEY_TOKEN_FILE = "TokenFile";
			public const string KEY_TOKEN_ID = "TokenId";
			public const string KEY_TOKEN_PWD = "TokenPassword";
			public const string KEY_TOKEN_STORE = "TokenStore";
			public const string KEY_TOKEN_STORE_TYPE = "TokenStoreType";
			public const string KEY_USER_AGENT = "UserAgent";
			public const string KEY_USER_PARAMETERS = "UserConfiguration";
		}

		public static class Consts
		{
			public const int DefaultServerTimeout = 100;
			public const int DefaultRequestsPerMinute = 0; // disable request throttling
			public const int DefaultProxyPort = 0;
			public const int DefaultStringColumnLen = 250;
			public const int DefaultCodePage = 1252;
			public const int DefaultRetryPause = 30;
			public const string IteratorNotUsed = "_NOT_USED_";
			public const string ComboSeparator = "=";
			public const string FieldSep = ".";
			public const string ParamValueSep = ", ";
			public const string EmptyKey = "{}";
			public const string ConfigurationFolder = "REST";
			public const string JsFolder = "JS";
			public const string JsonContent = "application/json";
			public const string FileExtension = "rcm";
			public const string ErrorTemplate_2P = "Code: {0}, Message: {1}";
			public const int MinFieldLength = 35;
			/// <summary>
			/// ExecuteRequest attaches the response headers under this key as a hidden property.
			/// </summary>
			public const string HeadersResult = "@@@headers@@@";
			public const string DefaultNamespace = "http://www.rcm-schema.example/schema/rcm-config-1.0.xsd";
			public const string ResourceWrapConfigration_1P = "<ConnectionManager Name=\"\" RuntimeVersion=\"\" xmlns=\"http://www.rcm-schema.example/schema/rcm-config-1.0.xsd\"><Service EndPoint=\"\" /><Resources>{0}</Resources></ConnectionManager>";
			public const string InitialExtendMetadata_1P = "<Resource Name=\"Extended\" Template=\"{0}\">\n</Resource>";
			public const string RawResult = "@@@raw@@@";
			/// <summary>
			/// A marker header: Authenticator removes it before sending and skips authentication
			/// for that request.
			/// </summary>
			public const string ParamNoAuthenticate = "DO_NOT_AUTHENTICATE";
			public const string ParamExpectStatusCode = "EXPECTED_HTTP_STATUS";
			/// <summary>
			/// Scripts read token values through these fixed property names, and EncodeToken
			/// excludes them from the extra parameters.
			/// </summary>
			public const string ConfigItem = "Configuration";
			public const string AccessTokenItem = "Access";
			public const string RefreshTokenItem = "Refresh";
			public const string ExpirationItem = "Expiration";
			public const string ConnectionRef = "connection";
			public const string ResponseRef = "response";
			public const string TokenRef = "token";
			public const string ExternalRef = "external";
			public const string ResourceRef = "resource";
			public const string ParametersRef = "parameters";
			public const string ItemRef = "item";
			public const string DataRef = "item, valueParent, value, resource, field, parameters";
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
			public const string OptionsRef = "options";
			public const string ConsoleRef = "console";
			/// <summary>
			/// TokenStoreType is compared to this value exactly; any other value selects the
			/// database store.
			/// </summary>
			public const string TokenStoreFile = "File";
			public const string TokenStoreDatabase = "Database";
			public const string CertThumbprintSep = ",";
			public const string CarriageReturnReplacement = "&#13;";
		}

		#endregion

		#endregion
	}
}
