/*
 * Holds the settings for a DynamicsGP web service proxy, opens and closes that proxy, and gives
 * the rest of the code its service object, call context, company names, per-operation policies and
 * lists of object types. The settings live in separate properties and round-trip through
 * ConnectionString: the getter writes them into a string, and the setter stores a string that
 * SetProperties parses back. Connect runs _Connect under a lock; _Connect checks the host, sets
 * credentials, proxy and compression, loads the companies, and then builds the Context and an
 * empty policy cache. Dispose clears all of that, so GetCompanies and GetPolicy need a prior
 * Connect. GetObjectList and GetCompositeObjectList work only by reflection over the service
 * types.
 */
using System;
using System.Collections;
using System.Net;
using System.Reflection;
using System.Xml.Serialization;
using WelreRio.SqlServer.SSIS;
using WelreRio.Dynamics.Gp.Service;

namespace WelreRio.Dynamics.Gp
{
	#region Class Connection
	internal sealed class Connection: BaseConnection, IConnection
	{
		#region Members
		private string m_serverHost = string.Empty;
		private string m_serverUser = string.Empty;
		private string m_serverPassword = string.Empty;
		private string m_companyName = string.Empty;
		/// <summary>
		/// In seconds; _Connect multiplies it by 1000 for the proxy.
		/// </summary>
		private int m_serverTimeout = Connection.Consts.DefaultServerTimeout;
		private string m_workOnBehalfOf = string.Empty;
		private string m_locale = string.Empty;
		private CurrencyType m_currencyType;
		private string m_roleId = string.Empty;
		private bool m_serverCompression = false;
		private bool m_connectionSharing = false;
		private string m_proxyHost = string.Empty;
		private int m_proxyPort = Connection.Consts.DefaultProxyPort;
		private string m_proxyUser = string.Empty;
		private string m_proxyPassword = string.Empty;
		/// <summary>
		/// Holds whatever string was last set through ConnectionString, or, after a read of that
		/// property, the full form including both passwords; SetProperties parses from it.
		/// </summary>
		internal string m_connectionString = string.Empty;
		/// <summary>
		/// Non-null means connected, as IsConnected tests. The three fields below are filled by
		/// _Connect and cleared together by Dispose.
		/// </summary>
		private DynamicsGP m_dynServer = null;
		private System.Collections.Hashtable m_svcOpPolicies = null;
		private Company[] m_companies = null;
		private Context m_context = null;
		#endregion
		#region Consts
		public static class Consts
        {
            public const int DefaultServerTimeout = 100;
            public const int DefaultProxyPort = 0;
            public const int DefaultStringColumnLen = 250;
            public const string PropertySep = ".";
            public const string IdProperty = "Id";
            public const string SummarySuffix = "Summary";
            public const string ParamSep = ";";
            public const string KeyProperty = "Key";
            public const string IteratorNotSupported = "_NOT_SUPPORTED_";
			public const int MaxBatchSize = 1000;
			public const string ArraySep = "\n";
			public const string ItemProperty = "Item";
			/// <summary>
			/// Format patterns indexed by the useCase of GetObjectList. The six entries match the
			/// six OperationTypes values by position, and {0} receives an object type name.
			/// </summary>
			public static string[] OperationMethod =
				new string[]{af.S.A.bme(-516164746),af.S.A.bme(-516164840),af.S.A.bme(-516164853),af.S.A.bme(-516164805),af.S.A.bme(-516164821),af.S.A.bme(-516164645)};
		}
		/// <summary>
		/// Their numeric values, 0 to 5, are the useCase values that GetObjectList accepts.
		/// </summary>
		internal enum OperationTypes
		{
			Read,
			ReadSummary,
			Create,
			Update,
			Delete,
			Void
		}
		#endregion

		#region Construction
		public Connection()
		{
		}
		#endregion
		#region Properties
		public string ServerHost
        {
            get { return m_serverHost; }
            set { m_serverHost = value; }
        }
        public string ServerUser
        {
            get { return m_serverUser; }
            set { m_serverUser = value; }
        }
        public string ServerPassword
        {
            get { return m_serverPassword; }
            set { m_serverPassword = value; }
        }
        public string CompanyName
        {
            get { return m_companyName; }
            set { m_companyName = value; }
        }
        public int ServerTimeout
        {
            get { return m_serverTimeout; }
			set { m_serverTimeout = value; }
        }
        public string WorkOnBehalfOf
        {
            get { return m_workOnBehalfOf; }
            set { m_workOnBehalfOf = value; }
        }
        public string CultureName
        {
            get { return m_locale; }
            set { m_locale = value; }
        }
		/// <summary>
		/// Exposes the enum as an int for the interface; the cast back to the enum does not check
		/// that the value is defined.
		/// </summary>
		int IConnection.CurrencyType
		{
			get { return (int) m_currencyType; }
            set { m_currencyType = (CurrencyType) value; }
		}
        public string RoleId
        {
            get { return m_roleId; }
            set { m_roleId = value; }
        }
        public bool Compression
        {
            get { return m_serverCompression; }
            set { m_serverCompression = value; }
        }
        public bool ConnectionSharing
        {
            get { return m_connectionSharing; }
			set { m_connectionSharing = value; }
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
        public string ConnectionString
        {
            get 
            {
				string connStr;
				// Enum and bool values become their ToString text, which is the form that
				// Enum.Parse and Convert.ToBoolean read back in SetProperties.
				connStr = af.S.A.bme(-516164622) + ServerHost + 
					af.S.A.bme(-516177794) + ServerUser + 
					af.S.A.bme(-516164636) + CompanyName +
					af.S.A.bme(-516177910) + ServerTimeout +
					af.S.A.bme(-516175005);
				connStr += af.S.A.bme(-516164728) + WorkOnBehalfOf +
					af.S.A.bme(-516164674) + CultureName +
					af.S.A.bme(-516164702) + CurrencyType +
					af.S.A.bme(-516164535) + RoleId +
					af.S.A.bme(-516175005);
				connStr += af.S.A.bme(-516174892) + RetainSameConnection.ToString() + af.S.A.bme(-516177872) + Compression.ToString() + af.S.A.bme(-516177884) + ConnectionSharing.ToString() + af.S.A.bme(-516175005);
				connStr += af.S.A.bme(-516177767) + ProxyHost + 
					af.S.A.bme(-516177784) + ProxyPort + 
					af.S.A.bme(-516177734) + ProxyUser + 
					af.S.A.bme(-516175005);

				// The returned string leaves out both passwords; only m_connectionString gets them
				// appended. Reading this property therefore also changes what a later
				// SetProperties call would parse.
				m_connectionString = connStr + af.S.A.bme(-516177748) + ServerPassword + 
					af.S.A.bme(-516177582) + ProxyPassword + 
					af.S.A.bme(-516175005);

				return connStr;
            }
            set 
            {
                // Null becomes empty. With a non-empty string, SetProperties takes every setting
                // from it and ignores the arguments below. With an empty string, the string,
                // timeout, flag and port arguments below are exactly the values SetProperties
                // treats as "keep the current value".
                m_connectionString = value;
                if(m_connectionString == null)
                    m_connectionString = string.Empty;
                this.SetProperties(string.Empty, string.Empty, string.Empty,
					string.Empty, Connection.Consts.DefaultServerTimeout, string.Empty, string.Empty, 0,
					string.Empty, true, false, false, String.Empty,
					0, String.Empty, String.Empty);
            }
        }
        public CurrencyType CurrencyType
        {
            get{ return m_currencyType; }
            set{ m_currencyType = value; }
        }
		#endregion

		/// <summary>
		/// Works in one of two modes depending on whether m_connectionString is set.
		/// </summary>
		void SetProperties(string serverHost, string serverUser, string serverPassword,
			string company, int timeout, string behalf, string culture, CurrencyType currencyType, string roleId, bool retainSameConn,
			bool compression, bool connectionSharing, String proxyHost,
			int proxyPort, String proxyUser, String proxyPassword)
		{
			if(!string.IsNullOrEmpty(m_connectionString))
			{
				// Each setting is read by key from the stored string through GetParameter, along
				// with its current value. Timeouts, ports, flags and currency go through Convert
				// and Enum.Parse, which throw on text they cannot parse.
				ServerHost = serverHost = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516177602), ServerHost);
				ServerUser = serverUser = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516174940), ServerUser);
				ServerPassword = serverPassword = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516177631), ServerPassword);
				CompanyName = company = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516164538), CompanyName);
				ServerTimeout = timeout = Convert.ToInt32(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516177411), ServerTimeout));
				WorkOnBehalfOf = behalf = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516164504), WorkOnBehalfOf);
				CultureName = culture = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516164577), CultureName);
				CurrencyType = currencyType = (CurrencyType) Enum.Parse(typeof(CurrencyType),
					WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516164607), CurrencyType));
				RoleId = roleId = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516164558), RoleId);
				RetainSameConnection = Convert.ToBoolean(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516174788), RetainSameConnection));
				Compression = compression = Convert.ToBoolean(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516177439), Compression));
				ConnectionSharing = connectionSharing = Convert.ToBoolean(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516177517), ConnectionSharing));
				ProxyHost = proxyHost = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516177332), ProxyHost);
				ProxyPort = proxyPort = Convert.ToInt32(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516177284), ProxyPort));
				ProxyUser = proxyUser = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516174655), ProxyUser);
				ProxyPassword = proxyPassword = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString,
					af.S.A.bme(-516174607), ProxyPassword);
			}
			else
			{
				// Each argument replaces the current value only when it differs from its sentinel:
				// an empty string, DefaultServerTimeout, CurrencyType.NONE, port 0, false for
				// compression and sharing, and true for retainSameConn. For example, with
				// ServerTimeout at 30, passing 100 leaves it at 30, while passing 60 sets 60.
				ServerHost = (string.IsNullOrEmpty(serverHost) ? ServerHost : serverHost);
				ServerUser = (string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser);
				ServerPassword = (string.IsNullOrEmpty(serverPassword) ? ServerPassword : serverPassword);
				CompanyName = (string.IsNullOrEmpty(company) ? CompanyName : company);
				ServerTimeout = (timeout == Connection.Consts.DefaultServerTimeout ? ServerTimeout : timeout);
				WorkOnBehalfOf = (string.IsNullOrEmpty(behalf) ? WorkOnBehalfOf : behalf);
				CultureName = (string.IsNullOrEmpty(culture) ? CultureName : culture);
				CurrencyType = (currencyType == CurrencyType.NONE ? CurrencyType : currencyType);
				RoleId = (string.IsNullOrEmpty(roleId) ? RoleId : roleId);
				RetainSameConnection = (retainSameConn == true ? RetainSameConnection : retainSameConn);
				Compression = (compression == false ? Compression : compression);
				ConnectionSharing = (connectionSharing == false ? ConnectionSharing : connectionSharing);
				ProxyHost = (string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost);
				ProxyPort = (proxyPort == 0 ? ProxyPort : proxyPort);
				ProxyUser = (string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser);
				ProxyPassword = (string.IsNullOrEmpty(proxyPassword) ? ProxyPassword : proxyPassword);
			}
		}
		/// <summary>
		/// Only the host is required. On failure, error receives the resource message and false is
		/// returned.
		/// </summary>
		private bool CheckProperties(ref string error)
        {
			bool ret = false;

            if(string.IsNullOrEmpty(ServerHost))
                error = Res.Connections.InvalidServerHost;
            else
                ret = true;
            return ret;
        }
        /// <summary>
        /// Prepends a fixed text when uri does not start with a given one, and appends a fixed
        /// suffix only when it is missing. _Connect calls this only after CheckProperties has
        /// rejected an empty host, so uri is never null here.
        /// </summary>
        private string FixUri(string uri)
		{
			string retUri = uri;
			if(!retUri.StartsWith(af.S.A.bme(-516176653)))
				retUri = af.S.A.bme(-516164575) + retUri;
			if(!retUri.EndsWith(af.S.A.bme(-516164385)))
				retUri += af.S.A.bme(-516164385);
			return retUri;
		}
		public override object Connect()
        {
			// Locks on the instance so that Connect and Dispose do not interleave. A second
			// Connect returns the existing proxy, and a failing _Connect leaves m_dynServer null.
			lock(this)
			{
				if(IsConnected() == false)
					m_dynServer = _Connect();

				return m_dynServer;
			}
		}
        public override void Dispose()
        {
			lock(this)
			{
				// Clears every piece of connection state together, so IsConnected turns false and
				// the next Connect rebuilds all of it.
				if(IsConnected())
				{
					m_dynServer.Dispose();
					m_dynServer = null;
					m_svcOpPolicies = null;
					m_companies = null;
					m_context = null;
				}
			}
		}
		
		#region IConnection Members
		public bool IsConnected()
        {
			return m_dynServer != null;
        }
        public object GetService()
        {
			return m_dynServer;
        }
        public object GetContext()
        {
			return m_context;
        }
        /// <summary>
        /// Names come from the list loaded at connect time, in the order the service returned them.
        /// </summary>
        public string[] GetCompanies()
        {
			if(!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			ArrayList arrayList = new ArrayList();
			foreach(Company comp in m_companies)
				arrayList.Add(comp.Name);
			return (string[]) arrayList.ToArray(typeof(string));
        }
        /// <summary>
        /// For each type listed in XmlInclude on BusinessObject, the type is kept when DynamicsGP
        /// has a method named by the chosen pattern formatted with the type name. For Read, types
        /// derived from InventoriedItem are also kept, and abstract types are always dropped. For
        /// example, useCase 2 tests every type name against OperationMethod[2]. A useCase past the
        /// end of the array throws.
        /// </summary>
        public string[] GetObjectList(uint useCase)
        {
			ArrayList retList = new ArrayList();
			if(useCase >= Connection.Consts.OperationMethod.Length)
				throw new Exception(af.S.A.bme(-516164663));

			MethodInfo[] mis = typeof(DynamicsGP).GetMethods();
			string method = Connection.Consts.OperationMethod[useCase];

			XmlIncludeAttribute[] attribs = (XmlIncludeAttribute[])
				typeof(BusinessObject).GetCustomAttributes(
				typeof(XmlIncludeAttribute), true);
			foreach(XmlIncludeAttribute attrib in attribs)
			{
				string objName = attrib.Type.Name;
				// Throws if the name does not resolve in the service assembly.
				Type objType = Connection.GetGpType(objName);

				if(Array.Exists(mis, delegate(MethodInfo mi)
					{ return mi.Name.Equals(string.Format(method, objName)); }) ||
					(useCase == (uint) OperationTypes.Read && objType.IsSubclassOf(typeof(InventoriedItem))))
				{
					if(objType.IsAbstract == false)
						retList.Add(objName);
				}
			}

			return (string[]) retList.ToArray(typeof(string));
        }
        /// <summary>
        /// Returns objName plus the path of every array property with a complex element type
        /// reachable from it, sorted. If type X has such a property Lines, whose element type in
        /// turn has one called Taxes, the result holds X, X+sep+Lines and X+sep+Lines+sep+Taxes,
        /// where sep is the fixed separator.
        /// </summary>
        public string[] GetCompositeObjectList(string objName)
        {
			ArrayList retList = new ArrayList();
            retList.Add(objName);
			SetCompositeObjectList(objName + af.S.A.bme(-516170093), GetGpType(objName), retList);
			retList.Sort();
			return (string[]) retList.ToArray(typeof(string));
        }
        public IObject GetObject(string name)
        {
			return new GpObject(this, name);
		}
		#endregion

		/// <summary>
		/// Caches one policy per operation name: the first request fetches it with the current
		/// context, and later requests reuse it until Dispose. Needs a prior Connect, because the
		/// cache and server are created there. A null policy throws and is not cached.
		/// </summary>
		internal Service.Policy GetPolicy(string operation)
		{
			if(!m_svcOpPolicies.Contains(operation))
			{
				Service.Policy policy = m_dynServer.GetPolicyByOperation(operation, m_context);
				if(policy == null)
					throw new Exception(string.Format(af.S.A.bme(-516164381), operation));
				m_svcOpPolicies[operation] = policy;
			}
			return (Service.Policy) m_svcOpPolicies[operation];
        }
		internal static Type GetGpType(string typeName)
		{
			// Builds an assembly-qualified name from a fixed pattern, typeName and the full name
			// of the assembly holding DynamicsGP.
			Type t = Type.GetType(string.Format(af.S.A.bme(-516164421), typeName,
				typeof(DynamicsGP).Assembly.FullName));
			if(t == null)
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, typeName));
			return t;
		}
        void SetCompositeObjectList(string parent, Type t, ArrayList outList)
        {
			foreach(PropertyInfo pi in t.GetProperties())
			{
				// Recurses only into array properties whose element type GpObject.IsComplexType
				// accepts, extending the path with the property name and separator at each level.
				if(pi.PropertyType.IsArray && GpObject.IsComplexType(pi.PropertyType.GetElementType()))
				{
					string complexType = parent + pi.Name;
					outList.Add(complexType);
					SetCompositeObjectList(complexType + af.S.A.bme(-516170093), 
						pi.PropertyType.GetElementType(), outList);
				}
			}
		}
		DynamicsGP _Connect()
		{
			DynamicsGP server = null;
			string error = string.Empty;
			if(CheckProperties(ref error) == false)
				throw new Exception(error);

			// GzipService is chosen when compression is on; otherwise the plain proxy is used.
			if(Compression)
                server = new GzipService();
			else
				server = new DynamicsGP();
			server.UserAgent = af.S.A.bme(-516176523);

			// For example, the default of 100 seconds becomes 100000 milliseconds.
			server.Timeout = ServerTimeout * 1000;
			server.PreAuthenticate = true;
			server.Url = FixUri(ServerHost);
			if(!string.IsNullOrEmpty(ServerUser))
			{
				string user = ServerUser;
				// user is passed by ref, so the helper may rewrite it before the credential is
				// built from it and the returned domain.
				string domain = WelreRio.SqlServer.SSIS.Utils.GetDomainFromUser(ref user);
				server.Credentials = new NetworkCredential(user,
					ServerPassword, domain);
			}
			// Sharing authenticated connections and the fixed group name both follow the same
			// flag; the group name is set only when sharing is on.
			server.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;
			if(ConnectionSharing)
				server.ConnectionGroupName = af.S.A.bme(-516176615);

			if(!string.IsNullOrEmpty(ProxyHost))
			{
				WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
				// With no proxy user, the process's default credentials are sent to the proxy.
				if(string.IsNullOrEmpty(ProxyUser))
					proxy.UseDefaultCredentials = true;
				else
					proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
				server.Proxy = proxy;
			}

			// Fetching the companies is the first round trip, so it also tests the settings. On
			// any failure the proxy is disposed before the exception is rethrown, and no
			// connection fields have been assigned yet.
			try
			{
				m_companies = GetCompanies(server);
			}
			catch
			{
				server.Dispose();
				throw;
			}

			// The policy cache and context are rebuilt for each connection, so policies fetched
			// under an earlier context are not reused.
			m_svcOpPolicies = new System.Collections.Hashtable();
			m_context = new Context();
			m_context.WorkOnBehalfOf = WorkOnBehalfOf;
			m_context.CultureName = CultureName;
			m_context.CurrencyType = CurrencyType;
			if(!string.IsNullOrEmpty(CompanyName))
			{
				// Matches the company name ignoring case; its Key becomes the context's
				// organization.
				Company comp = Array.Find(m_companies,
					delegate(Company c)
					{
						return c.Name.Equals(CompanyName, StringComparison.OrdinalIgnoreCase);
					});
				if(comp == null)
					throw new Exception(Res.Connections.InvalidOrganization);
				m_context.OrganizationKey = comp.Key;
			}
			if(!string.IsNullOrEmpty(RoleId))
			{
				m_context.RoleKey = new RoleKey();
				m_context.RoleKey.Id = RoleId;
			}

			return server;
		}

		static Company[] GetCompanies(DynamicsGP server)
		{
			// Asks for every company whose Id lies between -32768 and 32768. A blank Context is
			// used because no organization has been chosen yet.
			BetweenRestrictionOfNullableOfInt32 company =
				new BetweenRestrictionOfNullableOfInt32();
			company.From = -32768;
			company.To = 32768;
			CompanyCriteria companyCriteria = new CompanyCriteria();
			companyCriteria.Id = company;
			return server.GetCompanyList(companyCriteria, new Context());
		}

		#region Classes
		#region Class GzipService
		/// <summary>
		/// Turns on response decompression and wraps every outgoing request in GzipWebRequest.
		/// </summary>
		sealed class GzipService : DynamicsGP
		{
			public GzipService() : base()
			{
				this.EnableDecompression = true;
			}
			protected override System.Net.WebRequest GetWebRequest(Uri uri)
			{
                return new WelreRio.SqlServer.SSIS.GzipWebRequest(base.GetWebRequest(uri));
			}
		}
		#endregion
		#endregion
	}
	#endregion
}
