using System;
using System.Collections;
using System.Net;
using System.Text;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;
using WelreRio.NetSuite.OpenAir.Service;

namespace WelreRio.NetSuite.OpenAir
{
	/// <summary>
	/// OpenAir connection.
	/// </summary>
	sealed class Connection : BaseConnection, IConnection
	{
		/// <summary>
		/// Various constants that are used across the component.
		/// </summary>
		public static class Consts
		{
			// Default server timeout, in seconds.
			public const int DefaultServerTimeout = 100;
			// Default proxy server port.
			public const int DefaultProxyPort = 0;
			// Default string column size.
			public const int DefaultStringColumnLen = 250;
			// The 'null' datetime prefix.
			public const string NullDateTimePrefix = "0000-00-00";
			// The default API namespace.
			public const string DefaultNamespace = "default";
			// The default value for the 'server host' config setting.
			public const string DefaultServerHost = "https://[company].app.openair.com";
			// The types, which are not listed.
			public static string[] IgnoreTypes = { "ReadNSRequest", "ReadNSResult", "oaCustField", "WriteRequest", "WriteResult", "ReadResult" };
		}

		// A criteria value that stands for no value: the source leaves that field out of the request.
		internal const string NotAvailable = "N/A";

		internal string m_connectionString = string.Empty;

		bool bUseCompression = false;
		int proxyPort = 0;
		OpenAirServiceEx service = null;
		private static Hashtable typeAssociations = new Hashtable();
		private string tokenId = Consts.DefaultNamespace;
		private string tokenSecret = string.Empty;
		private string userAgent = string.Empty;
		private string userName = string.Empty;
		private string password = string.Empty;
		private string endPoint = Consts.DefaultServerHost;
		private int timeOut = Consts.DefaultServerTimeout;
		private string proxyHost = string.Empty;
		private string proxyUser = string.Empty;
		private string proxyPass = string.Empty;

		// Gzip OpenAirService wrapper.
		private sealed class GzipService : OpenAirServiceEx
		{
			// Creates a new instance.
			public GzipService()
			{
				// The response is decompressed automatically, and the request is wrapped so that
				// it is sent compressed.
				EnableDecompression = true;
			}

			// Wrap the request in a gzip request.
			protected override WebRequest GetWebRequest(Uri uri)
			{
				return new GzipWebRequest(base.GetWebRequest(uri));
			}
		}

		// Creates an instance of the connection.
		public Connection()
		{
			// This runs before any service object exists, so every request made by this connection
			// uses the TLS settings it applies.
			Utils.EnableStrongTls();
		}

		#region IConnection Members

		/// <summary>
		/// Connects with valid data.
		/// </summary>
		/// <returns>Returns the service object.</returns>
		public override object Connect()
		{
			// Locking on the instance keeps two callers from each creating and logging in a
			// service at once. Because IsConnected only checks for null, an existing service is
			// reused and a new login happens only after Dispose has cleared it.
			lock (this)
			{
				if (service == null || !IsConnected())
				{
					service = CreateService();
				}
				return service;
			}
		}

		/// <summary>
		/// Disconnects and releases the resources. 
		/// </summary>
		public override void Dispose()
		{
			lock (this)
			{
				// The logout call goes out before the component is disposed, because the session
				// is needed to end it on the server. Clearing the field afterwards lets a later
				// Connect log in again.
				if (IsConnected())
				{
					// Always call logout.
					service.logout();
					((System.ComponentModel.Component)service).Dispose();
					service = null;
				}
			}
		}

		/// <summary>
		/// Detects whether the connection is opened or not.
		/// </summary>
		/// <returns>True or false.</returns>
		public bool IsConnected()
		{
			return service != null;
		}

		/// <summary>
		/// Gets the list of available types.
		/// </summary>
		/// <returns>The types</returns>
		public string[] GetTypeList()
		{
			ArrayList types = new ArrayList();
			// Get all the types(classes).
			object[] oaclasses = typeof(oaBase).GetCustomAttributes(typeof(System.Xml.Serialization.SoapIncludeAttribute), true);
			foreach (System.Xml.Serialization.SoapIncludeAttribute soapClass in oaclasses)
			{
				// The first two characters of each included class name are dropped. For example,
				// "oaProject" is listed as "Project", so a name shorter than two characters would
				// throw here.
				string typeName = soapClass.Type.Name.Substring(2);
				// The ignore list is compared case-insensitively against the shortened name.
				if (!Array.Exists(Consts.IgnoreTypes, delegate(string a) { return typeName.Equals(a, StringComparison.OrdinalIgnoreCase); }))
				{
					types.Add(typeName);
				}
			}
			return (string[])types.ToArray(typeof(string));
		}

		/// <summary>
		/// Gets the list of custom fields.
		/// </summary>
		/// <param name="association">The association, supporting custom fields.</param>
		/// <returns></returns>
		public object[] GetCustomFields(string association)
		{
			// This uses the service without checking it, so Connect must have succeeded first.
			// When the account has no matching custom fields, an empty array is returned rather
			// than null.
			object[] customFields = new object[0];

			// Query all the custom fields (associated to the account).
			oaCustField f = new oaCustField();
			f.association = association;
			ReadRequest rreq = new ReadRequest();
			rreq.type = "oaCustField";
			rreq.method = "query";
			rreq.objects = new oaBase[] { f };
			WelreRio.NetSuite.OpenAir.Service.Attribute attr = new WelreRio.NetSuite.OpenAir.Service.Attribute();
			// The "equals" match asks the server for custom fields whose association equals the
			// given name exactly.
			attr.name = "tag:match";
			attr.value = "equals";
			rreq.attributes = new WelreRio.NetSuite.OpenAir.Service.Attribute[] { attr };
			ReadResult read_response = service.read(new ReadRequest[] { rreq })[0];
			if (read_response.objects != null)
			{
				// Collect the results.
				object[] names = read_response.objects;
				customFields = names;
			}

			return customFields;
		}

		/// <summary>
		/// The OpenAir server host.
		/// </summary>
		public string ServerHost
		{
			get { return endPoint; }
			set { endPoint = value; }
		}

		/// <summary>
		/// The username, used for the server connection.
		/// </summary>
		public string ServerUser
		{
			get { return userName; }
			set { userName = value; }
		}

		/// <summary>
		/// The password, used for the server connection.
		/// </summary>
		public string ServerPassword
		{
			get { return password; }
			set { password = value; }
		}

		/// <summary>
		/// Namespace, recognized by Open Air.
		/// </summary>
		public string APINamespace
		{
			get { return tokenId; }
			set { tokenId = value; }
		}

		/// <summary>
		/// Open Air API key.
		/// </summary>
		public string APIKey
		{
			get { return tokenSecret; }
			set { tokenSecret = value; }
		}

		/// <summary>
		/// Organization name, recognized by Open Air.
		/// </summary>
		public string Company
		{
			get { return userAgent; }
			set { userAgent = value; }
		}

		/// <summary>
		/// Server timeout, in seconds.
		/// </summary>
		public int ServerTimeout
		{
			get { return timeOut; }
			set { timeOut = value; }
		}

		/// <summary>
		/// Compress the requests and responses using gzip.
		/// </summary>
		public bool Compression
		{
			get { return bUseCompression; }
			set { bUseCompression = value; }
		}

		/// <summary>
		/// Proxy server host.
		/// </summary>
		public string ProxyHost
		{
			get { return proxyHost; }
			set { proxyHost = value; }
		}

		/// <summary>
		/// Proxy server port.
		/// </summary>
		public int ProxyPort
		{
			get { return proxyPort; }
			set { proxyPort = value; }
		}

		/// <summary>
		/// Proxy server username.
		/// </summary>
		public string ProxyUser
		{
			get { return proxyUser; }
			set { proxyUser = value; }
		}

		/// <summary>
		/// Proxy server password.
		/// </summary>
		public string ProxyPassword
		{
			get { return proxyPass; }
			set { proxyPass = value; }
		}

		/// <summary>
		/// The connection string.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				string result = string.Empty;
				result = "server=" + ServerHost + ";user=" + ServerUser +
					";namespace=" + APINamespace + ";organization=" + Company +
					";timeout=" + ServerTimeout + ";";
				result += ";reconnect=" + RetainSameConnection.ToString() + ";compression=" + Compression.ToString() + ";";
				result += ";proxyhost=" + ProxyHost + ";proxyport=" + ProxyPort + ";proxyuser=" + ProxyUser + ";";
				// The stored string also holds the password, API key and proxy password, but the
				// returned string leaves them out. Anything that reads m_connectionString after
				// this getter therefore sees the secrets, while callers of the property do not.
				m_connectionString = result + ";password=" + ServerPassword + ";apikey=" + APIKey + ";proxypassword=" + ProxyPassword + ";";
				return result;
			}
			set
			{
				// A null value is stored as empty. SetParameters then takes its first branch for
				// any non-empty string and falls back to the values passed here only when the
				// string is empty.
				m_connectionString = value;
				if (m_connectionString == null) m_connectionString = String.Empty;

				// Set the defaults.
				SetParameters(Consts.DefaultServerHost, string.Empty, string.Empty,
					Consts.DefaultNamespace, string.Empty, string.Empty, Consts.DefaultServerTimeout,
					true, false, string.Empty, Consts.DefaultProxyPort, string.Empty, string.Empty);
			}
		}

		#endregion

		#region Private members

		/// <summary>
		///  Parses the connection string.
		/// </summary>
		/// <param name="server">Server.</param>
		/// <param name="user">User.</param>
		/// <param name="password">Password.</param>
		/// <param name="apiNamespace">The API namespace.</param>
		/// <param name="key">The API key.</param>
		/// <param name="organization">The organization.</param>
		/// <param name="timeout">Timeout wait time.</param>
		/// <param name="defcontext">Default context or not.</param>
		/// <param name="compression">Context uses compression or not.</param>
		/// <param name="proxyHost">Proxy server host.</param>
		/// <param name="proxyPort">Proxy server port.</param>
		/// <param name="proxyUser">Proxy server user.</param>
		/// <param name="proxyPassword">Proxy server password.</param>
		private void SetParameters(string server, string user, string password,
				string apiNamespace, string key, string organization, int timeout,
				bool defcontext, bool compression,
				string proxyHost, int proxyPort, string proxyUser, string proxyPassword)
		{
			// When parsing, each key falls back to the current property value, so a key missing
			// from the string keeps whatever was already set.
			if (!string.IsNullOrEmpty(m_connectionString))
			{
				// The connection string has values. All parameters will have non-empty values. The
				// defaults may be used.
				ServerHost = Utils.GetParameter(m_connectionString, "server", ServerHost);
				ServerUser = Utils.GetParameter(m_connectionString, "user", ServerUser);
				ServerPassword = Utils.GetParameter(m_connectionString, "password", ServerPassword);
				APIKey = Utils.GetParameter(m_connectionString, "apikey", APIKey);
				APINamespace = Utils.GetParameter(m_connectionString, "namespace", APINamespace);
				Company = Utils.GetParameter(m_connectionString, "organization", Company);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "timeout", ServerTimeout));
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "reconnect", RetainSameConnection));
				Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "compression", Compression));
				ProxyHost = Utils.GetParameter(m_connectionString, "proxyhost", ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "proxyport", ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, "proxyuser", ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, "proxypassword", ProxyPassword);
			}
			else
			{
				// The connection string has not been initialized yet. Use the default or the given values.
				ServerHost = server == Consts.DefaultServerHost ? ServerHost : server;
				ServerUser = string.IsNullOrEmpty(user) ? ServerUser : user;
				ServerPassword = string.IsNullOrEmpty(password) ? ServerPassword : password;
				APINamespace = apiNamespace == Consts.DefaultNamespace ? APINamespace : apiNamespace;
				APIKey = string.IsNullOrEmpty(key) ? APIKey : key;
				Company = string.IsNullOrEmpty(organization) ? Company : organization;
				ServerTimeout = timeout == Consts.DefaultServerTimeout ? ServerTimeout : timeout;
				RetainSameConnection = defcontext ? RetainSameConnection : defcontext;
				Compression = !compression ? Compression : compression;
				ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
				ProxyPort = proxyPort == 0 ? ProxyPort : proxyPort;
				ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
				ProxyPassword = string.IsNullOrEmpty(proxyPassword) ? ProxyPassword : proxyPassword;
			}
		}

		// Verifies the parameters.
		// Verifies only the required parameters. Other parameters will be defaulted.
		private bool VerifyParameters(ref string errorMsg)
		{
			bool bRes = false;
			// Only the login fields are checked, in this order, and the first missing one decides
			// the message. The host, namespace, timeout and proxy settings always have usable
			// defaults.
			if (string.IsNullOrEmpty(ServerUser))
				errorMsg = Res.Connections.InvalidServerUser;
			else if (string.IsNullOrEmpty(ServerPassword))
				errorMsg = Res.Connections.InvalidServerPwd;
			else if (string.IsNullOrEmpty(APIKey))
				errorMsg = Res.Connections.InvalidApiKey;
			else if(string.IsNullOrEmpty(Company))
				errorMsg = Res.Connections.InvalidOrganization;
			else
				bRes = true;
			return bRes;
		}

		// Verifies if the object is connected.
		private void VerifyIsConnected()
		{
			if (!IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
		}

		private string GetEndPointUrl()
		{
			string endPoint = ServerHost;
			if (!endPoint.StartsWith("https://"))
			{
				endPoint = "https://" + endPoint;
			}
			endPoint += "/api/xml";
			return endPoint;
		}

		// Gets the DTS type.
		internal static void GetDtsTypeFromNameValue(string name, string value, out DataType type, out int len, out int prec, out int prec2, out int scale)
		{
			type = DataType.DT_WSTR;
			len = 0;
			prec = 0;
			prec2 = 0;
			scale = 0;
			if (value == null)
				value = string.Empty;

			// The checks run in order and the first match wins. For example, "IsPublic" is caught
			// by the "Is" prefix before any later rule. Names that match nothing fall through to
			// the value check and then to a 250-character string.
			if (name.Equals("Id", StringComparison.OrdinalIgnoreCase) || name.Equals("ParentId", StringComparison.OrdinalIgnoreCase))
			{
				len = Consts.DefaultStringColumnLen;
			}
			else if (name.Equals("MaxValue", StringComparison.OrdinalIgnoreCase) || name.Equals("MinValue", StringComparison.OrdinalIgnoreCase) ||
				name.EndsWith("Number", StringComparison.OrdinalIgnoreCase) || name.EndsWith("SalesRep", StringComparison.OrdinalIgnoreCase) ||
				name.EndsWith("Estimator", StringComparison.OrdinalIgnoreCase) || name.EndsWith("Manager", StringComparison.OrdinalIgnoreCase) ||
				name.EndsWith("Contact", StringComparison.OrdinalIgnoreCase))
			{
				type = DataType.DT_CY;
			}
			else if (name.EndsWith("Price", StringComparison.OrdinalIgnoreCase))
			{
				type = DataType.DT_CY;
			}
			else if (name.EndsWith("Time", StringComparison.OrdinalIgnoreCase) ||
					name.Equals("Updated", StringComparison.OrdinalIgnoreCase) || name.Equals("Created", StringComparison.OrdinalIgnoreCase))
			{
				type = DataType.DT_NTEXT;
			}
			else if (name.Equals("Billable", StringComparison.OrdinalIgnoreCase) || name.Equals("Active", StringComparison.OrdinalIgnoreCase) ||
				name.Equals("Enabled", StringComparison.OrdinalIgnoreCase) || name.Equals("Locked", StringComparison.OrdinalIgnoreCase) ||
				name.Equals("StartsOn", StringComparison.OrdinalIgnoreCase) || name.Equals("EndsOn", StringComparison.OrdinalIgnoreCase) ||
				name.StartsWith("Is", StringComparison.OrdinalIgnoreCase) || name.StartsWith("Has", StringComparison.OrdinalIgnoreCase) ||
				name.EndsWith("Required", StringComparison.OrdinalIgnoreCase) || name.ToLower().Contains("public") ||
				name.ToLower().Contains("archived"))
			{
				type = DataType.DT_BOOL;
			}
			else if (name.EndsWith("Date", StringComparison.OrdinalIgnoreCase))
			{
				type = DataType.DT_DBTIMESTAMP;
			}
			else if (name.EndsWith("Login", StringComparison.OrdinalIgnoreCase) || name.EndsWith("Level", StringComparison.OrdinalIgnoreCase) ||
				name.EndsWith("Type", StringComparison.OrdinalIgnoreCase) ||
				name.EndsWith("Status", StringComparison.OrdinalIgnoreCase) || name.EndsWith("Setting", StringComparison.OrdinalIgnoreCase))
			{
				len = Consts.DefaultStringColumnLen;
			}
			else if (name.Equals("Color", StringComparison.OrdinalIgnoreCase) || name.Equals("FirstName", StringComparison.OrdinalIgnoreCase) ||
				name.ToLower().Contains("name"))
			{
				len = Consts.DefaultStringColumnLen;
			}
			else if (name.Equals("EnterDate", StringComparison.OrdinalIgnoreCase) || name.EndsWith("Code", StringComparison.OrdinalIgnoreCase))
			{
				len = 3;
			}
			else if (value.StartsWith(Consts.NullDateTimePrefix))
			{
				type = DataType.DT_DBTIMESTAMP;
			}
			else
			{
				len = Consts.DefaultStringColumnLen;
			}
		}

		// Gets the OpenAir type.
		internal static Type GetOpenAirType(string association)
		{
			// The name is qualified with the service assembly so that Type.GetType searches that
			// assembly and not only the calling one.
			Type t = Type.GetType(string.Format("WelreRio.NetSuite.OpenAir.Service.oa{0}, {1}", association, typeof(oaBase).Assembly.FullName));
			if (t == null)
			{
				// An unknown association surfaces as an exception rather than a null type.
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, association));
			}
			return t;

		}

		// Gets the DTS type, from the custom field.
		internal static void GetDtsTypeFromCustomField(oaCustField obj, out DataType type, out int len, out int prec, out int prec2, out int scale)
		{
			type = DataType.DT_WSTR;
			len = 0;
			prec = 0;
			prec2 = 0;
			scale = 0;
			// The picker value is lower-cased before matching, so a null picker would throw here.
			switch (obj.picker.ToLower())
			{
				case "currency":
					type = DataType.DT_NUMERIC;
					prec = 18;
					break;
				case "date":
					type = DataType.DT_DBTIMESTAMP;
					break;
				case "list":
					type = DataType.DT_NTEXT;
					break;
				case "lookup":
					type = DataType.DT_BOOL;
					break;
				default:
					// A maximum length of zero falls back to the 250-character default.
					len = Convert.ToInt32(obj.maxlength);
					if (len == 0) len = Consts.DefaultStringColumnLen;
					break;
			}
		}

		// Gets the fields of a given type.
		internal string[] GetTypeFields(string type)
		{
			ArrayList fields = new ArrayList();
			// Get all the type properties.
			Type t = GetOpenAirType(type);
			// Public properties become the built-in field names, except "Fields". They are sorted
			// before the custom fields are appended, so the custom field names come last in server
			// order and are not sorted.
			PropertyInfo[] members = t.GetProperties();
			foreach (PropertyInfo member in members)
			{
				if (!member.Name.Equals("Fields", StringComparison.OrdinalIgnoreCase))
				{
					fields.Add(member.Name);
				}
			}
			fields.Sort();

			// Query all the custom fields (associated to the account).
			oaCustField f = new oaCustField();
			f.association = GetAssociation(type);
			ReadRequest rreq = new ReadRequest();
			rreq.type = "oaCustField";
			rreq.method = "query";
			rreq.objects = new oaBase[] { f };
			WelreRio.NetSuite.OpenAir.Service.Attribute attr = new WelreRio.NetSuite.OpenAir.Service.Attribute();
			attr.name = "tag:match";
			attr.value = "equals";
			rreq.attributes = new WelreRio.NetSuite.OpenAir.Service.Attribute[] { attr };
			ReadResult read_response = service.read(new ReadRequest[] { rreq })[0];
			if (read_response.objects != null)
			{
				for (int c = read_response.objects.Length, i = 0; i < c; i++)
				{
					// Each returned object is cast to oaCustField, so a different object type in
					// the result throws.
					oaCustField custField = (oaCustField)read_response.objects[i];
					fields.Add(custField.name);
				}
			}

			return (string[])fields.ToArray(typeof(string));
		}

		// Gets the error string from the error objects.
		internal static string GetErrorString(oaBase[] objects)
		{
			StringBuilder sb = new StringBuilder();
			foreach (oaBase ob in objects)
			{
				// Every object is cast to oaError, so anything else in the array throws.
				oaError err = (oaError)ob;
				// Errors are separated by a newline, and the code, text and comment of a single
				// error each go on their own line. An error with none of the three still adds an
				// empty line.
				if (sb.Length > 0)
				{
					sb.Append(Environment.NewLine);
				}
				string message = string.Empty;
				if (!string.IsNullOrEmpty(err.code))
				{
					message = string.Format("code: {0}", err.code);
				}

				if (!string.IsNullOrEmpty(err.text))
				{
					if (!string.IsNullOrEmpty(message))
						message += Environment.NewLine;
					message += string.Format("text: {0}", err.text);
				}
				if (!string.IsNullOrEmpty(err.comment))
				{
					if (!string.IsNullOrEmpty(message))
						message += Environment.NewLine;
					message += string.Format("comment: {0}", err.comment);
				}
				sb.Append(message);
			}
			return sb.ToString();
		}

		// Creates the web service.
		private OpenAirServiceEx CreateService()
		{
			OpenAirServiceEx sessionService = null;
			string errorMsg = string.Empty;
			if (!VerifyParameters(ref errorMsg))
			{
				throw new Exception(errorMsg);
			}
			if (Compression)
			{
				sessionService = new GzipService();
			}
			else
			{
				 sessionService = new OpenAirServiceEx();
					
			}
			sessionService.UserAgent = "SSIS Plus 2014";
			// The setting is in seconds, but the web service timeout is in milliseconds. For
			// example, the default 100 becomes 100000.
			sessionService.Timeout = ServerTimeout * 1000;
			sessionService.Url = GetEndPointUrl();

			// Set proxy
			if (!String.IsNullOrEmpty(ProxyHost))
			{
				// Without a user name, the proxy is given the process's default credentials rather
				// than none.
				WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
				if (String.IsNullOrEmpty(ProxyUser))
				{
					proxy.UseDefaultCredentials = true;
				}
				else
				{
					proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
				}
				sessionService.Proxy = proxy;
			}
			LoginParams loginParams = new LoginParams();
			loginParams.client = "SSIS Plus 2014";
			loginParams.version = "9.0";
			loginParams.user = ServerUser;
			loginParams.password = ServerPassword;
			loginParams.api_namespace = APINamespace;
			loginParams.api_key = APIKey;
			loginParams.company = Company;
		

			try
			{
				// Only after a successful login does the service carry a session header. Every
				// later call relies on that header.
				LoginResult loginResult = sessionService.login(loginParams);
				SessionHeader sessHeader = new SessionHeader();
				sessHeader.sessionId = loginResult.sessionId;
				// this is the actual session that you will use to make calls to the service
				sessionService.SessionHeaderValue = sessHeader;
			}
			catch (Exception)
			{
				((System.ComponentModel.Component)sessionService).Dispose();
				// The half-built service is disposed so a failed login does not leak it. A bare
				// throw keeps the original stack trace.
				throw;
			}


			return sessionService;
		}

		internal static string GetAssociation(string type)
		{
			// The table is looked up with the name as given, and only the fallback is lower-cased.
			// For example, "Project" becomes "project" when it has no entry.
			string res = type.ToLower();
			if (typeAssociations.Contains(type))
			{
				res = (string)typeAssociations[type];
			}
			return res;
		}
		#endregion
	}
}
