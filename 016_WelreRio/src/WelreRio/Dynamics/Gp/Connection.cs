using System;
using System.Collections;
using System.Net;
using System.Reflection;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using WelreRio.Dynamics.Gp.Service;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.Dynamics.Gp
{
	//
	//	GP connection.
	//	NOTES. Expect working with only a single connection at a time because of 'selected company' restriction in Web Service API
	//
	internal sealed class Connection : BaseConnection, IConnection
	{
		/// <summary>
		/// The order of OperationMethod must match OperationTypes, because GetObjectList indexes it
		/// by the operation number.
		/// </summary>
		public static class Consts
		{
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
			/// {0} is replaced by the object name, so for an object named X, "Create{0}" becomes
			/// "CreateX". "GetSummary" has no placeholder, so every object is tested against that
			/// same name.
			/// </summary>
			public static string[] OperationMethod = new string[]
			{
				"Get{0}",		// Read
				"GetSummary",	// ReadSummary
				"Create{0}",	// Create
				"Update{0}",	// Update
				"Delete{0}",	// Delete
				"Void{0}",		// Void
			};
		}

		internal enum OperationTypes
		{
			Read,
			ReadSummary,
			Create,
			Update,
			Delete,
			Void,
		}

		string m_serverHost = string.Empty;
		string m_serverUser = string.Empty;
		string m_serverPassword = string.Empty;
		string m_companyName = string.Empty;
		int m_serverTimeout = Consts.DefaultServerTimeout;
		string m_workOnBehalfOf = string.Empty;
		string m_cultureName = string.Empty;
		CurrencyType m_currencyType;
		string m_roleId = string.Empty;
		bool m_compression = false;
		bool m_connectionSharing = false;
		string m_proxyHost = string.Empty;
		int m_proxyPort = Consts.DefaultProxyPort;
		string m_proxyUser = string.Empty;
		string m_proxyPassword = string.Empty;

		internal string m_connectionString = string.Empty;

		DynamicsGP m_service;
		Hashtable m_policies;

		// Policies: caches the retrieved policies. Policies are retrieved lazily.
		Company[] m_companies;

		//
		//	used for internal operations
		//
		Context m_context;

		//
		//	Member functions.
		//
		public Connection()
		{
		}

		/// <summary>
		/// Connect.
		/// </summary>
		/// <returns></returns>
		public override object Connect()
		{
			// Note: The DynamicsGp generated proxy leverages .Net's built-in connection sharing using HTTP 1.1 Keep-Alive. 
			// Use a single shared service instance (add locks or mutexes as appropriate.)
			lock (this)	// conection sharing
			{
				// The service is created lazily. Later calls return the same instance until
				// Dispose runs.
				if (!IsConnected())
					m_service = CreateService();
				return m_service;
			}
		}

		/// <summary>
		/// Disconnect.
		/// </summary>
		public override void Dispose()
		{
			lock (this)
			{
				if (IsConnected())
				{
					// The cached companies, policies and context belong to this service, so they
					// are dropped with it. The next Connect loads them again.
					m_service.Dispose();

					m_service = null;
					m_policies = null;
					m_companies = null;
					m_context = null;
				}
			}
		}

		/// <summary>
		/// Check connection.
		/// </summary>
		/// <returns></returns>
		public bool IsConnected()
		{
			return m_service != null;
		}

		public object GetService()
		{
			return m_service;
		}

		public object GetContext()
		{
			return m_context;
		}

		/// <summary>
		/// Get list of companies.
		/// </summary>
		/// <returns></returns>
		public string[] GetCompanies()
		{
			if (!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			ArrayList arr = new ArrayList();
			// m_companies is filled only in CreateService, after the company list call succeeds.
			foreach (Company co in m_companies)
				arr.Add(co.Name);
			return (string[])arr.ToArray(typeof(string));
		}

		/// <summary>
		/// Get object list by operation.
		/// </summary>
		/// <param name="operation"></param>
		/// <returns></returns>
		public string[] GetObjectList(uint operation)
		{
			ArrayList arrayList = new ArrayList();

			// operation is unsigned, so only an upper bound check is needed. Valid values are 0 to
			// 5.
			if (operation >= Consts.OperationMethod.Length)
				throw new Exception("Unsupported operation id");

			string methodPattern = Consts.OperationMethod[operation];

			// build method cache
			MethodInfo[] methods = typeof(DynamicsGP).GetMethods();

			// iterate types
			foreach (XmlIncludeAttribute include in typeof(BusinessObject).GetCustomAttributes(typeof(XmlIncludeAttribute), true))
			{
				// Candidates are the types named in BusinessObject's XmlInclude attributes.
				string objName = include.Type.Name;
				Type type = GetGpType(objName);

				// An object is listed when the service has a method matching the pattern. For Read
				// (0), InventoriedItem subclasses are listed even without their own Get method.
				// Abstract types are never listed.
				if (Array.Exists<MethodInfo>(methods, delegate (MethodInfo method) { return method.Name.Equals(string.Format(methodPattern, objName)); }) ||
					(operation == 0 && type.IsSubclassOf(typeof(InventoriedItem))))
				{
					if (!type.IsAbstract)
						arrayList.Add(objName);
				}
			}

			return (string[])arrayList.ToArray(typeof(string));
		}

		/// <summary>
		/// Get composite object list.
		/// </summary>
		/// <param name="objName"></param>
		/// <returns></returns>
		public string[] GetCompositeObjectList(string objName)
		{
			ArrayList arrayList = new ArrayList();
			arrayList.Add(objName);
			// Nested names are dotted paths: objName, then objName + "." + property name, and so
			// on down each level. The result includes the root and is sorted.
			FindCompositeObjects(objName + Consts.PropertySep, GetGpType(objName), arrayList);
			arrayList.Sort();
			return (string[])arrayList.ToArray(typeof(string));
		}

		/// <summary>
		/// This method is used to return an IObject instance for accessing the specified Microsoft Dynamics GP Web Services business entity type.
		/// </summary>
		/// <param name="objName"></param>
		/// <returns></returns>
		public IObject GetObject(string objName)
		{
			return new GpObject(this, objName);
		}

		/// <summary>
		/// GP server host.
		/// </summary>
		public string ServerHost
		{
			set { m_serverHost = value; }
			get { return m_serverHost; }
		}

		/// <summary>
		/// GP server user.
		/// </summary>
		public string ServerUser
		{
			set { m_serverUser = value; }
			get { return m_serverUser; }
		}

		/// <summary>
		/// GP server password.
		/// </summary>
		public string ServerPassword
		{
			set { m_serverPassword = value; }
			get { return m_serverPassword; }
		}

		/// <summary>
		/// Company name.
		/// </summary>
		public string CompanyName
		{
			set { m_companyName = value; }
			get { return m_companyName; }
		}

		/// <summary>
		/// Server timeout.
		/// </summary>
		public int ServerTimeout
		{
			set { m_serverTimeout = value; }
			get { return m_serverTimeout; }
		}

		/// <summary>
		/// Work on behalf of.
		/// </summary>
		public string WorkOnBehalfOf
		{
			set { m_workOnBehalfOf = value; }
			get { return m_workOnBehalfOf; }
		}

		/// <summary>
		/// Culture name.
		/// </summary>
		public string CultureName
		{
			set { m_cultureName = value; }
			get { return m_cultureName; }
		}

		/// <summary>
		/// Currency type.
		/// </summary>
		int IConnection.CurrencyType
		{
			get { return (int)m_currencyType; }
			set { m_currencyType = (CurrencyType)value; }
		}

		/// <summary>
		/// Role ID.
		/// </summary>
		public string RoleId
		{
			set { m_roleId = value; }
			get { return m_roleId; }
		}

		/// <summary>
		/// Enable compression.
		/// </summary>
		public bool Compression
		{
			set { m_compression = value; }
			get { return m_compression; }
		}

		/// <summary>
		/// Share sessions.
		/// </summary>
		public bool ConnectionSharing
		{
			set { m_connectionSharing = value; }
			get { return m_connectionSharing; }
		}

		//
		//	Proxy options.
		//
		/// <summary>
		/// Proxy host.
		/// </summary>
		public string ProxyHost
		{
			set { m_proxyHost = value; }
			get { return m_proxyHost; }
		}

		/// <summary>
		/// Proxy port.
		/// </summary>
		public int ProxyPort
		{
			set { m_proxyPort = value; }
			get { return m_proxyPort; }
		}

		/// <summary>
		/// Proxy user.
		/// </summary>
		public string ProxyUser
		{
			set { m_proxyUser = value; }
			get { return m_proxyUser; }
		}

		/// <summary>
		/// Proxy password.
		/// </summary>
		public string ProxyPassword
		{
			set { m_proxyPassword = value; }
			get { return m_proxyPassword; }
		}

		/// <summary>
		/// Construct connection string.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				// The returned string leaves out both passwords. Only m_connectionString, built
				// below, carries them.
				string connString =
					"Host=" + ServerHost + ";" +
					"User=" + ServerUser + ";" +
					"CompanyName=" + CompanyName + ";" +
					"Timeout=" + ServerTimeout + ";";
				connString +=
					"WorkOnBehalfOf=" + WorkOnBehalfOf + ";" +
					"CultureName=" + CultureName + ";" +
					"CurrencyType=" + CurrencyType + ";" +
					"RoleId=" + RoleId + ";";
				connString +=
					"RetainSameConnection=" + RetainSameConnection + ";" +
					"Compression=" + Compression + ";" +
					"ConnectionSharing=" + ConnectionSharing + ";";
				connString +=
					"ProxyHost=" + ProxyHost + ";" +
					"ProxyPort=" + ProxyPort + ";" +
					"ProxyUser=" + ProxyUser + ";";
				m_connectionString = connString + "Password=" + ServerPassword + ";" + "ProxyPassword=" + ProxyPassword + ";";
				return connString;
			}
			set
			{
				// Null is stored as empty. The call below passes only default arguments, so values
				// come from the stored string when it is non-empty.
				m_connectionString = value;
				if (m_connectionString == null)
					m_connectionString = string.Empty;
				// request to re-parse parameters
				SetupParameters(string.Empty, string.Empty, string.Empty, string.Empty, Consts.DefaultServerTimeout, string.Empty, string.Empty, default(CurrencyType), string.Empty, true, false, false, string.Empty, Consts.DefaultProxyPort, string.Empty, string.Empty);
			}
		}

		/// <summary>
		/// Currency type.
		/// </summary>
		public CurrencyType CurrencyType
		{
			get { return m_currencyType; }
			set { m_currencyType = value; }
		}

		//
		//	implementation methods.
		//
		/// <summary>
		/// Setup parameters.
		/// </summary>
		/// <param name="host"></param>
		/// <param name="user"></param>
		/// <param name="password"></param>
		/// <param name="companyName"></param>
		/// <param name="timeout"></param>
		/// <param name="workOnBehalfOf"></param>
		/// <param name="cultureName"></param>
		/// <param name="currencyType"></param>
		/// <param name="roleId"></param>
		/// <param name="retainSameConnection"></param>
		/// <param name="compression"></param>
		/// <param name="connectionSharing"></param>
		/// <param name="proxyHost"></param>
		/// <param name="proxyPort"></param>
		/// <param name="proxyUser"></param>
		/// <param name="proxyPassword"></param>
		private void SetupParameters(
			string host, string user, string password, string companyName, int timeout,
			string workOnBehalfOf, string cultureName, CurrencyType currencyType, string roleId, bool retainSameConnection,
			bool compression, bool connectionSharing,
			string proxyHost, int proxyPort, string proxyUser, string proxyPassword)
		{
			//
			//	parse params.
			//
			if (!string.IsNullOrEmpty(m_connectionString))
			{
				// Each value falls back to the current property when its key is absent. A
				// malformed number, boolean or currency name makes Convert or Enum.Parse throw.
				ServerHost = Utils.GetParameter(m_connectionString, "Host", ServerHost);
				ServerUser = Utils.GetParameter(m_connectionString, "User", ServerUser);
				ServerPassword = Utils.GetParameter(m_connectionString, "Password", ServerPassword);
				CompanyName = Utils.GetParameter(m_connectionString, "CompanyName", CompanyName);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "Timeout", ServerTimeout));
				WorkOnBehalfOf = Utils.GetParameter(m_connectionString, "WorkOnBehalfOf", WorkOnBehalfOf);
				CultureName = Utils.GetParameter(m_connectionString, "CultureName", CultureName);
				CurrencyType = (CurrencyType)Enum.Parse(typeof(CurrencyType), Utils.GetParameter(m_connectionString, "CurrencyType", CurrencyType));
				RoleId = Utils.GetParameter(m_connectionString, "RoleId", RoleId);
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
				Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "Compression", Compression));
				ConnectionSharing = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ConnectionSharing", ConnectionSharing));
				ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
			}
			else
			{
				// Without a stored string, an argument replaces the current value only when it
				// differs from its default. A timeout of exactly 100 or a proxy port of 0
				// therefore leaves the earlier value in place.
				ServerHost = string.IsNullOrEmpty(host) ? ServerHost : host;
				ServerUser = string.IsNullOrEmpty(user) ? ServerUser : user;
				ServerPassword = string.IsNullOrEmpty(password) ? ServerPassword : password;
				CompanyName = string.IsNullOrEmpty(companyName) ? CompanyName : companyName;
				ServerTimeout = timeout == Consts.DefaultServerTimeout ? ServerTimeout : timeout;
				WorkOnBehalfOf = string.IsNullOrEmpty(workOnBehalfOf) ? WorkOnBehalfOf : workOnBehalfOf;
				CultureName = string.IsNullOrEmpty(cultureName) ? CultureName : cultureName;
				CurrencyType = currencyType == default(CurrencyType) ? CurrencyType : currencyType;
				RoleId = string.IsNullOrEmpty(roleId) ? RoleId : roleId;
				RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection; // default to true
				Compression = !compression ? Compression : compression;
				ConnectionSharing = !connectionSharing ? ConnectionSharing : connectionSharing;
				ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
				ProxyPort = proxyPort == Consts.DefaultProxyPort ? ProxyPort : proxyPort;
				ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
				ProxyPassword = string.IsNullOrEmpty(proxyPassword) ? ProxyPassword : proxyPassword;
			}
		}

		/// <summary>
		/// Validate connection.
		/// </summary>
		/// <param name="reason"></param>
		/// <returns></returns>
		private bool CheckConnection(ref string reason)
		{
			bool ok = false;
			//
			//	check host.
			//
			if (string.IsNullOrEmpty(ServerHost))
				reason = Res.Connections.InvalidServerHost;
			else
				ok = true;
			return ok;
		}

		/// <summary>
		/// Build server URI.
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		private string BuildServerUri(string uri)
		{
			string ret = uri;
			if (!ret.StartsWith("http"))
				ret = "http://" + ret;
			if (!ret.EndsWith("/"))
				ret += "/";
			return ret;
		}

		/// <summary>
		/// Get list of companies.
		/// </summary>
		/// <param name="service"></param>
		/// <returns></returns>
		private static Company[] GetCompanyList(DynamicsGP service)
		{
			// The company criteria is a range on company Id, from short.MinValue to 32768.
			BetweenRestrictionOfNullableOfInt32 id = new BetweenRestrictionOfNullableOfInt32();
			id.From = new int?(short.MinValue);
			id.To = new int?(32768);

			CompanyCriteria criteria = new CompanyCriteria();
			criteria.Id = id;

			Context context = new Context();
			return service.GetCompanyList(criteria, context);
		}

		/// <summary>
		/// Get service policy by operation name. This is an optimization method with caching.
		/// </summary>
		/// <param name="operationName"></param>
		/// <returns></returns>
		internal Policy GetPolicy(string operationName)
		{
			// get related policy
			if (!m_policies.Contains(operationName))
			{
				// A policy is fetched once per operation name and kept until Dispose. A null
				// result throws and is not cached.
				Policy policy = m_service.GetPolicyByOperation(operationName, m_context);
				if (policy == null)
					throw new Exception(string.Format(Res.Connections.FailedGetPolicy_1P, operationName));
				m_policies[operationName] = policy;
			}
			return (Policy)m_policies[operationName];
		}

		internal static Type GetGpType(string objName)
		{
			// Object names resolve only within the generated proxy's assembly and namespace. An
			// unknown name throws.
			Type type = Type.GetType(string.Format("WelreRio.Dynamics.Gp.Service.{0}, {1}", objName, typeof(DynamicsGP).Assembly.FullName));
			if (type == null)
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, objName));
			return type;
		}

		/// <summary>
		/// Find composite objects.
		/// </summary>
		/// <param name="curr"></param>
		/// <param name="type"></param>
		/// <param name="arrayList"></param>
		private void FindCompositeObjects(string curr, Type type, ArrayList arrayList)
		{
			foreach (PropertyInfo prop in type.GetProperties())
			{
				// Recursion descends only into array properties whose element type is complex.
				// Scalar and non-array properties are not listed.
				if (prop.PropertyType.IsArray && GpObject.IsComplexType(prop.PropertyType.GetElementType()))
				{
					string newName = curr + prop.Name;
					arrayList.Add(newName);
					FindCompositeObjects(newName + Consts.PropertySep, prop.PropertyType.GetElementType(), arrayList);
				}
			}
		}

		/// <summary>
		/// Create service: Each method on the proxy class is at least partially synchronous, blocking the current thread until a response
		/// is received from the server. Consumers of your proxy class can instead take advantage of the asynchronous methods that are generated.
		/// </summary>
		/// <returns></returns>
		private DynamicsGP CreateService()
		{
			DynamicsGP service = null;

			string reason = string.Empty;
			if (!CheckConnection(ref reason))
				throw new Exception(reason);

			// use decompress
			if (Compression)
				service = new GzipService();
			else
				service = new DynamicsGP();

			//
			//	user agent.
			//
			service.UserAgent = "WelreRio.Gp.1.0"; // GP has a bug and returns 500 CODE with 200 message if this contains 'Microsoft'

			//
			//	timeout
			//
			service.Timeout = ServerTimeout * 1000;
			service.PreAuthenticate = true;

			//
			//	host
			//
			service.Url = BuildServerUri(ServerHost);

			//
			//	credentials.
			//
			if (!string.IsNullOrEmpty(ServerUser))
			{
				string user = ServerUser;
				// The domain is split off the user name. user is passed by ref and may come back
				// without its domain part.
				string domain = Utils.GetDomainFromUser(ref user);
				service.Credentials = new NetworkCredential(user, ServerPassword, domain);
			}

			//
			//	sessions.
			//
			service.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;
			if (ConnectionSharing)
				service.ConnectionGroupName = "WelreRio.IM"; // arbitrary name

			//
			//	proxy.
			//
			if (!string.IsNullOrEmpty(ProxyHost))
			{
				WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
				// With no proxy user, the process's default credentials are sent to the proxy.
				if (string.IsNullOrEmpty(ProxyUser))
					proxy.UseDefaultCredentials = true;
				else
					proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
				service.Proxy = proxy;
			}

			//
			//	get company list
			//
			try
			{
				// The company list is the first remote call, so a bad host or credentials fail
				// here. The service is then disposed and the exception rethrown, leaving m_service
				// unset.
				m_companies = GetCompanyList(service);
			}
			catch
			{
				// release resources
				service.Dispose();
				throw;
			}

			//
			//	initializations.
			//
			m_policies = new Hashtable();

			//
			//	context.
			//
			m_context = new Context();
			m_context.WorkOnBehalfOf = WorkOnBehalfOf; // NOTE. this is a forwards compatibility step. See .Net SDK api.
			m_context.CultureName = CultureName;
			m_context.CurrencyType = CurrencyType;
			if (!string.IsNullOrEmpty(CompanyName))
			{
				// The company name matches case-insensitively. Its key becomes the organization
				// for every call that uses m_context.
				Company co = Array.Find<Company>(m_companies, delegate (Company company) { return company.Name.Equals(CompanyName, StringComparison.OrdinalIgnoreCase); });
				if (co == null)
					throw new Exception(Res.Connections.InvalidOrganization);
				m_context.OrganizationKey = (OrganizationKey)co.Key;
			}
			if (!string.IsNullOrEmpty(RoleId))
			{
				// A role key is sent only when RoleId is non-empty.
				m_context.RoleKey = new RoleKey();
				m_context.RoleKey.Id = RoleId;
			}
			return service;
		}

		/// <summary>
		/// Gzip web service.
		/// </summary>
		private sealed class GzipService : DynamicsGP
		{
			public GzipService()
			{
				EnableDecompression = true;
			}

			protected override WebRequest GetWebRequest(Uri uri)
			{
				// Every request the proxy makes is wrapped, so compressed responses pass through
				// GzipWebRequest.
				return new GzipWebRequest(base.GetWebRequest(uri));
			}
		}
	}
}
