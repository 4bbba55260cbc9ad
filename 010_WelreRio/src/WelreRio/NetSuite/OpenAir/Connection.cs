/*
 * Manages one OpenAir SOAP session for the SQL Server Integration Services (SSIS) components and
 * describes OpenAir object types as SSIS column metadata. The connection settings come either from
 * properties or from a semicolon-separated connection string, which _Construct parses into the
 * same properties. Connect validates the settings, builds the service proxy (optionally
 * gzip-enabled and behind a web proxy), logs in and keeps the session header on the shared
 * m_service, which the read calls in GetCustomFields and GetTypeFields then use, so Connect must
 * come before them. Static helpers map OpenAir type and field names to SSIS data types, lengths
 * and custom-field associations by reflection over the generated oa* service classes.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Net;
using System.Web.Services;
using System.Collections;
using System.Reflection;
using WelreRio.NetSuite.OpenAir.Service;
using WelreRio.SqlServer.SSIS;
using WelreRio.SqlServer.SSIS.OpenAirConnectionManager;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.NetSuite.OpenAir
{
	/// <summary>
	/// Holds at most one live service instance in m_service; a non-null m_service is what counts as
	/// connected.
	/// </summary>
	internal class Connection : IDisposable, IConnection
	{
		public class Consts
		{
			/// <summary>
			/// Given in seconds; _Connect multiplies by 1000, so 100 becomes a 100000 ms web
			/// request timeout.
			/// </summary>
			public const int	DefaultServerTimeout	= 100; // seconds
			/// <summary>
			/// Zero also acts as the "not given" marker when _Construct is fed raw parameters.
			/// </summary>
			public const int	DefaultProxyPort		= 0;
			/// <summary>
			/// Fallback length for a custom string field whose maxlength converts to 0.
			/// </summary>
			public const int	DefaultStringColumnLen	= 250;
			/// <summary>
			/// A field value starting with this prefix makes GetDtsTypeFromNameValue choose a
			/// timestamp column when no name rule matched.
			/// </summary>
			public const string	NullDateTimePrefix		= "0000-00-00";
			public const string	DefaultNamespace		= "default";
			/// <summary>
			/// Type names that GetTypeList leaves out, compared without regard to case.
			/// </summary>
			public static string[] IgnoreTypes			= new string[]
				{
					"Address",
					"Approval",
					"CustField",
					"Date",
					"Repeat",
					"Switch",
					"UserWorkschedule"
				};
		}

		// fields
		internal	string		m_connectionString	= string.Empty;
		private		string		m_serverUser		= string.Empty;
		private		string		m_serverPwd			= string.Empty;
		private		string		m_apiNamespace		= Consts.DefaultNamespace;
		private		string		m_apiKey			= string.Empty;
		private		string		m_company			= string.Empty;
		private		int			m_serverTimeout		= Consts.DefaultServerTimeout;
		private		bool		m_retainSameConnection = true;
		private		string		m_proxyHost			= string.Empty;
		private		string		m_proxyUser			= string.Empty;
		private		string		m_proxyPwd			= string.Empty;

		// generic
		private ConnectionTypes m_connType						= ConnectionTypes.Production;
		private	bool			m_compression					= false;
		private int				m_proxyPort						= Consts.DefaultProxyPort;
		private	OpenAirServiceEx m_service						= null;

		/// <summary>
		/// Maps a type name to its custom-field association where plain lowercasing would not give
		/// it; keys are matched with exact case.
		/// </summary>
		static Hashtable		g_typeToAssoc					= new Hashtable();

		static Connection()
		{
			g_typeToAssoc["Costcenter"]						= "cost_center";
			g_typeToAssoc["Paymenttype"]					= "payment_type";
			g_typeToAssoc["Payrolltype"]					= "payroll_type";
			g_typeToAssoc["Projecttask"]					= "project_task";
			g_typeToAssoc["Revenue_recognition_rule"]		= "revenuerecognitionrule";
			g_typeToAssoc["RevenueContainer"]				= "revenue_container";
			g_typeToAssoc["Schedulebyday"]					= "schedule_by_day";
			g_typeToAssoc["Schedulerequest"]				= "schedule_request";
			g_typeToAssoc["Schedulerequest_item"]			= "schedule_request_item";
		}

		public Connection()
		{
			// enable TLS 1.2
			Utils.EnableStrongTls ();
		}

		#region IDisposable implementation

		public void Dispose()
		{
			// Close only logs out when RetainSameConnection is false, so with the default true the
			// session stays open after Dispose.
			if (IsConnected())
			{
				Close();
			}
		}

		#endregion

		#region IConnection implementation

		public object Connect ()
		{
			// The lock makes the check-then-create step atomic, so two callers cannot both log in
			// and overwrite m_service.
			lock (this)
			{
				if (false == IsConnected ())
				{
					m_service = _Connect ();
				}
				return m_service;
			}
		}

		public void Close ()
		{
			// With RetainSameConnection true this call does nothing, keeping the session for reuse
			// across calls.
			if (false == RetainSameConnection)
			{
				lock (this)
				{
					if (IsConnected())
					{
						// Logs out on the server before releasing the proxy, and clearing the
						// field marks the connection as closed for IsConnected.
						m_service.logout ();
						m_service.Dispose ();
						m_service = null;
					}
				}
			}
		}

		public bool IsConnected ()
		{
			return null != m_service;
		}

		public string[] GetTypeList ()
		{
			ArrayList types = new ArrayList ();
			// get rid of bulky overhead stuff
			SoapIncludeAttribute[] list = (SoapIncludeAttribute[])typeof (oaBase).GetCustomAttributes(typeof(SoapIncludeAttribute), true);
			foreach (SoapIncludeAttribute source in list)
			{
				// Drops the first two characters of the class name, e.g. oaProject becomes
				// Project, the short form GetOpenAirType expects back.
				string typeName = source.Type.Name.Substring (2);
				if (false == Array.Exists<string>(Consts.IgnoreTypes,
								item => typeName.Equals(item, StringComparison.OrdinalIgnoreCase)))
				{
					types.Add (typeName);
				}
			}
			return (string[])types.ToArray (typeof (string));
		}

		public object [] GetCustomFields (string association)
		{
			// An empty array, not null, is returned when the server reports no custom fields.
			object[] retVal = new object[0];
			oaCustField data = new oaCustField ();
			// The sample object carries only the association, so the "equal to" read returns
			// custom fields whose association matches.
			data.association = association;

			ReadRequest req = new ReadRequest ();
			req.type = "CustField";
			req.method = "equal to";
			req.objects = new oaBase [] {data};
			
			Service.Attribute attr = new Service.Attribute ();
			attr.name = "limit";
			// Asks the server for up to 1000 records; any beyond that are not returned.
			attr.value = "1000";
			req.attributes = new Service.Attribute [] {attr};

			// One request is sent and the first result taken; m_service must already be set by
			// Connect.
			ReadResult res  = m_service.read (new ReadRequest [] {req}) [0];
			if (null != res.objects)
			{
				retVal = res.objects;
			}
			
			return retVal;
		}

		#endregion

		//////////////////////////////////////////////
		// propeties
		int			IConnection.ConnectionType		{ get { return (int)m_connType; } set { m_connType = (ConnectionTypes)value; } }

		#region public properties

		public string		ServerUser				{ get { return m_serverUser; } set { m_serverUser = value; } }
		public string		ServerPassword			{ get { return m_serverPwd; } set { m_serverPwd = value; } }
		public string		APINamespace			{ get { return m_apiNamespace; } set { m_apiNamespace = value; } }
		public string		APIKey					{ get { return m_apiKey; } set { m_apiKey = value; } }
		public string		Company					{ get { return m_company; } set { m_company = value; } }
		public int			ServerTimeout			{ get { return m_serverTimeout; } set { m_serverTimeout = value; } }
		/// <summary>
		/// Setting this also calls Close, so switching it to false while connected logs the session
		/// out right away.
		/// </summary>
		public bool			RetainSameConnection	{ get { return m_retainSameConnection; } set {	m_retainSameConnection = value; Close (); } }
		public bool			Compression				{ get { return m_compression; } set { m_compression = value; } }
		public string		ProxyHost				{ get { return m_proxyHost; } set { m_proxyHost = value; } }
		public int			ProxyPort				{ get { return m_proxyPort; } set { m_proxyPort = value; } }
		public string		ProxyUser				{ get { return m_proxyUser; } set { m_proxyUser = value; } }
		public string		ProxyPassword			{ get { return m_proxyPwd; } set { m_proxyPwd = value; } }

		public string ConnectionString
		{
			get
			{ 
				// Passwords are left out of the returned text, while the full form with
				// ServerPassword and ProxyPassword is kept in m_connectionString.
				string retVal = "ConnectionType=" + ConnectionType
						+ ";ServerUser=" + ServerUser
						+ ";APINamespace=" + APINamespace
						+ ";APIKey=" + APIKey
						+ ";Company=" + Company
						+ ";ServerTimeout=" + ServerTimeout
						+ ";";
				retVal +=
						"RetainSameConnection=" + RetainSameConnection
						+ ";Compression=" + Compression
						+ ";";
				retVal +=
						"ProxyHost=" + ProxyHost
						+ ";ProxyPort=" + ProxyPort
						+ ";ProxyUser=" + ProxyUser
						+ ";";
				m_connectionString = retVal + 
					"ServerPassword=" + ServerPassword
					+ ";ProxyPassword=" + ProxyPassword
					+ ";";
				return retVal;
			}
			set
			{ 
				// store connection string
				m_connectionString = value;
				// A null string is normalised to empty, which makes _Construct keep the current
				// property values.
				if (null == m_connectionString)
					m_connectionString = string.Empty;
				// reset/initialize local properties
				_Construct (ConnectionTypes.Production,
					string.Empty, string.Empty, Consts.DefaultNamespace,
					string.Empty, string.Empty, Consts.DefaultServerTimeout,
					true, false,
					string.Empty, Consts.DefaultProxyPort, string.Empty, string.Empty);
			}
		}
		#endregion

		#region public configuration

		public ConnectionTypes ConnectionType { get { return m_connType; } set { m_connType = value; } }


		private void _Construct (ConnectionTypes connType,
			string serverUser, string serverPwd, string apiNamespace, string apiKey, string company,
			int serverTimeout, bool retainSameConnection, bool compression,
			string proxyHost, int proxyPort, string proxyUser, string proxyPwd)
		{
			// Each GetParameter call receives the current property value as its fallback for a key
			// that is absent from the string.
			if (false == string.IsNullOrEmpty (m_connectionString))
			{
				// extract the parameters from connection string
				ConnectionType = (ConnectionTypes)Enum.Parse (
						typeof (ConnectionTypes), Utils.GetParameter (m_connectionString, "ConnectionType", ConnectionType));
				ServerUser = Utils.GetParameter (m_connectionString, "ServerUser", ServerUser);
				ServerPassword = Utils.GetParameter (m_connectionString, "ServerPassword", ServerPassword);
				APINamespace = Utils.GetParameter (m_connectionString, "APINamespace", APINamespace);
				APIKey = Utils.GetParameter (m_connectionString, "APIKey", APIKey);
				Company = Utils.GetParameter (m_connectionString, "Company", Company);
				ServerTimeout = Convert.ToInt32 (Utils.GetParameter (m_connectionString, "ServerTimeout", ServerTimeout));
				// Assigning RetainSameConnection runs its setter, which calls Close, so parsing
				// can end an open session when the value is false.
				RetainSameConnection = Convert.ToBoolean (Utils.GetParameter (m_connectionString, "RetainSameConnection", RetainSameConnection));
				Compression = Convert.ToBoolean (Utils.GetParameter (m_connectionString, "Compression", Compression));
				ProxyHost = Utils.GetParameter (m_connectionString, "ProxyHost", ProxyHost);
				ProxyPort = Convert.ToInt32 (Utils.GetParameter (m_connectionString, "ProxyPort", ProxyPort));
				ProxyUser = Utils.GetParameter (m_connectionString, "ProxyUser", ProxyUser);
				ProxyPassword = Utils.GetParameter (m_connectionString, "ProxyPassword", ProxyPassword);
			}
			else
			{
				// initialize from raw parameters
				// default data
				ConnectionType = ((int)connType == (int)ConnectionTypes.Production) ? ConnectionType : connType;
				ServerUser = string.IsNullOrEmpty (serverUser) ? ServerUser : serverUser;
				ServerPassword = string.IsNullOrEmpty (serverPwd) ? ServerPassword : serverPwd;
				APINamespace = (apiNamespace == Consts.DefaultNamespace) ? APINamespace : apiNamespace;
				APIKey = string.IsNullOrEmpty (apiKey) ? APIKey : apiKey;
				Company = string.IsNullOrEmpty (company) ? Company : company;
				ServerTimeout = (serverTimeout == Consts.DefaultServerTimeout) ? ServerTimeout : serverTimeout;
				// True keeps the current value and only false is applied, following the same
				// default-means-unchanged rule.
				RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
				Compression = (compression == false) ? Compression : compression;
				ProxyHost = string.IsNullOrEmpty (proxyHost) ? ProxyHost : proxyHost;
				ProxyPort = (proxyPort == Consts.DefaultProxyPort) ? ProxyPort : proxyPort;
				ProxyUser = string.IsNullOrEmpty (proxyUser) ? ProxyUser : proxyUser;
				ProxyPassword = string.IsNullOrEmpty (proxyPwd) ? ProxyPassword : proxyPwd;
				// keep connection string empty cause these are not auto-creatable
			}
		}

		/// <summary>
		/// Checks the required settings in a fixed order and reports only the first one missing;
		/// the namespace and proxy settings are not checked.
		/// </summary>
		private bool _Validate (ref string message)
		{
			bool retVal = false;
			if (string.IsNullOrEmpty (ServerUser))
			{
				message = Res.Connections.InvalidServerUser;
			}
			else if (string.IsNullOrEmpty (ServerPassword))
			{
				message = Res.Connections.InvalidServerPwd;
			}
			else if (string.IsNullOrEmpty (APIKey))
			{
				message = Res.Connections.InvalidApiKey;
			}
			else if (string.IsNullOrEmpty (Company))
			{
				message = Res.Connections.InvalidOrganization;
			}
			else
			{
				retVal = true;
			}
			return retVal;
		}

		private void _CheckConnected ()
		{
			if (false == IsConnected ())
			{
				throw new Exception (Res.Connections.ErrNotConnected);
			}
		}

		private string _GetUrl ()
		{
			string url = string.Empty;
			switch (ConnectionType)
			{
			case ConnectionTypes.Production:
				url = "www.openair.com";
				break;
			case ConnectionTypes.Sandbox:
				url = "sandbox.openair.com";
				break;
			default:
				throw new Exception ("Unhandled connection type.");
			}
			return string.Format("https://{0}/soap", url);
		}

		#endregion

		/// <summary>
		/// Guesses an SSIS column type from the field name, falling back to the sample value;
		/// outputs start as a string with zero length, precision and scale.
		/// </summary>
		internal static void GetDtsTypeFromNameValue (string name, string value,
			out DataType DtsType, out int Length, out int Precision, out int Scale, out int CodePage)
		{
			DtsType = DataType.DT_STR;
			Length = 0;
			Precision = 0;
			Scale = 0;
			CodePage = 0;

			if (null == value)
			{
				value = string.Empty;
			}

			// identify by field names
			if (name.Equals ("externalid", StringComparison.InvariantCultureIgnoreCase)
				|| name.Equals ("external_id", StringComparison.InvariantCultureIgnoreCase))
			{
				Length = 250;
			}
			else if (name.Equals ("total", StringComparison.InvariantCultureIgnoreCase)
				|| name.Equals ("amount", StringComparison.InvariantCultureIgnoreCase)
				|| name.EndsWith ("cost", StringComparison.InvariantCultureIgnoreCase)
				|| name.EndsWith ("rate", StringComparison.InvariantCultureIgnoreCase)
				|| name.EndsWith ("fee", StringComparison.InvariantCultureIgnoreCase)
				|| name.EndsWith ("paid", StringComparison.InvariantCultureIgnoreCase)
				|| name.EndsWith ("balance", StringComparison.InvariantCultureIgnoreCase))
			{
				DtsType = DataType.DT_CY;
			}
			else if (name.EndsWith ("id", StringComparison.InvariantCultureIgnoreCase))
			{
				DtsType = DataType.DT_I4;
			}
			else if (name.EndsWith ("notes", StringComparison.InvariantCultureIgnoreCase)
				|| name.Equals ("message", StringComparison.InvariantCultureIgnoreCase)
				|| name.Equals ("default_per_row", StringComparison.InvariantCultureIgnoreCase))
			{
				DtsType = DataType.DT_NTEXT;
			}
			else if (name.Equals ("deleted", StringComparison.InvariantCultureIgnoreCase)
				|| name.Equals ("active", StringComparison.InvariantCultureIgnoreCase)
				|| name.Equals ("priority", StringComparison.InvariantCultureIgnoreCase)
				|| name.Equals ("taxable", StringComparison.InvariantCultureIgnoreCase)
				|| name.Equals ("required", StringComparison.InvariantCultureIgnoreCase)
				|| name.Equals ("approval_status", StringComparison.InvariantCultureIgnoreCase)
				|| name.StartsWith ("is_", StringComparison.InvariantCultureIgnoreCase)
				|| name.StartsWith ("exclude_", StringComparison.InvariantCultureIgnoreCase)
				|| name.EndsWith ("_how", StringComparison.InvariantCultureIgnoreCase)
				|| name.ToLower ().Contains ("as_")
				|| name.ToLower ().Contains ("can_")
				)
			{
				DtsType = DataType.DT_BOOL;
			}
			else if (name.EndsWith ("created", StringComparison.InvariantCultureIgnoreCase)
				|| name.EndsWith ("updated", StringComparison.InvariantCultureIgnoreCase)
				|| name.EndsWith ("date", StringComparison.InvariantCultureIgnoreCase)
				|| name.EndsWith ("exported", StringComparison.InvariantCultureIgnoreCase)
				|| name.EndsWith ("submitted", StringComparison.InvariantCultureIgnoreCase)
				|| name.EndsWith ("approved", StringComparison.InvariantCultureIgnoreCase)
				)
			{
				DtsType = DataType.DT_DBTIMESTAMP;
			}
			else if (name.Equals ("percentage", StringComparison.InvariantCultureIgnoreCase)
				|| name.Equals ("percent", StringComparison.InvariantCultureIgnoreCase)
				|| name.ToLower ().Contains ("quantity")
				)
			{
				DtsType = DataType.DT_R8;
			}
			else if (name.Equals ("currency", StringComparison.InvariantCultureIgnoreCase)
				|| name.EndsWith ("symbol", StringComparison.InvariantCultureIgnoreCase)
				)
			{
				Length = 3;
			}
			else if (value.StartsWith (Consts.NullDateTimePrefix) == true)
			{
				DtsType = DataType.DT_DBTIMESTAMP;
			}
			else
			{
				Length = 250;
			}
		}

		internal static Type GetOpenAirType (string shortTypeName)
		{
            // Builds an assembly-qualified name in the same assembly as oaBase, e.g. Project
            // resolves to WelreRio.NetSuite.OpenAir.Service.oaProject.
            Type type = Type.GetType(string.Format("WelreRio.NetSuite.OpenAir.Service.oa{0}, {1}", shortTypeName, typeof(oaBase).Assembly.FullName));
            if (null == type)
			{
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, shortTypeName));
			}
			return type;
        }

		internal static void GetDtsTypeFromCustomField (oaCustField custField,
			out DataType DtsType, out int Length, out int Precision, out int Scale, out int CodePage)
		{
			DtsType = DataType.DT_STR;
			Length = 0;
			Precision = 0;
			Scale = 0;
			CodePage = 0;

			// The picker kind decides the type; each listed kind returns at once, and any other
			// falls through to a sized string.
			switch (custField.picker.ToLower ())
			{
			case "numeric":
				DtsType = DataType.DT_NUMERIC;
				// Numeric custom fields get precision 18 with scale left at 0.
				Precision = 18;
				return;
			case "date":
				DtsType = DataType.DT_DBTIMESTAMP;
				return;
			case "textarea":
				DtsType = DataType.DT_NTEXT;
				return;
			case "check":
				DtsType = DataType.DT_BOOL;
				return;
			}

			// try field len
			Length = Convert.ToInt32 (custField.maxlength);
			if (Length == 0)
				Length = Consts.DefaultStringColumnLen;
		}

		/// <summary>
		/// Returns the type's own property names sorted, followed by its custom field names in
		/// server order; needs a live connection for the read.
		/// </summary>
		internal string[] GetTypeFields(string type)
		{
			ArrayList fields = new ArrayList ();

			// get property names from type
			Type oaType = GetOpenAirType (type);
			PropertyInfo[] properties = oaType.GetProperties();
			foreach (PropertyInfo p in properties)
			{
				// The attributes property is left out of the field list.
				if (false == p.Name.Equals ("attributes", StringComparison.InvariantCultureIgnoreCase))
					fields.Add (p.Name);
			}
			// Sorting happens before the custom fields are added, so only the standard names are
			// in alphabetical order.
			fields.Sort ();

			// get custom fields
			oaCustField custField = new oaCustField ();
			// custom association name is derived from the base type name
			custField.association = GetAssociation (type);
			
			ReadRequest req = new ReadRequest ();
			req.type = "CustField";
			req.method = "equal to";
			req.objects = new oaBase [] {custField};
			
			Service.Attribute attr = new Service.Attribute ();
			attr.name = "limit";
			attr.value = "1000";
			req.attributes = new Service.Attribute [] {attr};

			ReadResult res  = m_service.read (new ReadRequest [] {req}) [0];
			if (null != res.objects)
			{
				int len = res.objects.Length;
				for(int i = 0; i < len; i++)
				{
					oaCustField f = (oaCustField)res.objects[i];
					fields.Add (f.name);
				}
			}
			return (string[])fields.ToArray (typeof (string));
		}

		/// <summary>
		/// Formats each error as "[code] text. Comment: comment." leaving out empty parts, and puts
		/// one error per line.
		/// </summary>
		internal static string GetErrorString (oaBase[] errors)
		{
			StringBuilder sb = new StringBuilder ();
			// Each element is cast to oaError, so a non-error object in the array throws
			// InvalidCastException.
			foreach (oaError err in errors)
			{
				if (sb.Length > 0)
					sb.Append (Environment.NewLine);

				string strErr = string.Empty;
				if (false == string.IsNullOrEmpty(err.code))
				{
					strErr = string.Format ("[{0}]", err.code);
				}
				if (false == string.IsNullOrEmpty(err.text))
				{
					if (false == string.IsNullOrEmpty(strErr))
						strErr += " ";
					strErr += string.Format ("{0}.", err.text);
				}
				if (false == string.IsNullOrEmpty(err.comment))
				{
					if (false == string.IsNullOrEmpty(strErr))
						strErr += " ";
					strErr += string.Format ("Comment: {0}.", err.comment);
				}
				sb.Append (strErr);
			}
			return sb.ToString ();
		}

		private OpenAirServiceEx _Connect ()
		{
			OpenAirServiceEx retVal = null;
			string message = string.Empty;
			// Fails before any network work when a required setting is empty, throwing with the
			// message _Validate chose.
			if (false == _Validate(ref message))
			{
				throw new Exception (message);
			}

			if (Compression)
			{
				retVal = new GzipService ();
			}
			else
			{
				retVal = new OpenAirServiceEx ();
			}
			retVal.UserAgent = Res.Common.LibraryTitle;
			// ServerTimeout is in seconds while the proxy Timeout is in milliseconds.
			retVal.Timeout = ServerTimeout * 1000;

			// set url
			retVal.Url = _GetUrl ();
			
			// set proxy if any
			if (string.IsNullOrEmpty (ProxyHost) == false)
			{
				WebProxy proxy = new WebProxy (ProxyHost, ProxyPort);
				if (string.IsNullOrEmpty (ProxyUser))
				{
					// use default system credentials
					proxy.UseDefaultCredentials = true;
				}
				else
				{
					proxy.Credentials = new NetworkCredential (ProxyUser, ProxyPassword);
				}
				retVal.Proxy = proxy;
			}

			// now we can start everything
			LoginParams login = new LoginParams ();
			login.client = Res.Common.LibraryTitle;
			login.version = "1.0";
			login.user = ServerUser;
			login.password = ServerPassword;
			login.api_namespace = APINamespace;
			login.api_key = APIKey;
			login.company = Company;
			try
			{
				// The returned session id is put into the SOAP session header, which later calls
				// on this same instance carry.
				LoginResult res = retVal.login (login);
				// store the session id
				SessionHeader sess = new SessionHeader();
				sess.sessionId = res.sessionId;
				retVal.SessionHeaderValue = sess;
			}
			catch (Exception)
			{
				// A failed login disposes the half-built service and rethrows, so m_service is
				// never left holding an unauthenticated instance.
				retVal.Dispose ();
				throw;
			}

			return retVal;
		}

		/// <summary>
		/// Returns the mapped association for known type names and otherwise the lowercased name,
		/// e.g. Project gives project.
		/// </summary>
		internal static string GetAssociation (string type)
		{
			string assoc = type.ToLower ();
			// The lookup uses the original casing, so projecttask misses the table and stays
			// projecttask.
			if (g_typeToAssoc.Contains (type))
			{
				assoc = (string)g_typeToAssoc [type];
			}
			return assoc;
		}

		#region web service call compression

		/// <summary>
		/// Service proxy used when Compression is on: it accepts compressed responses and wraps
		/// every request in GzipWebRequest.
		/// </summary>
		class GzipService: OpenAirServiceEx
		{
			public GzipService () : base ()
			{
				// Lets the HTTP layer decompress gzip or deflate response bodies before SOAP
				// parsing.
				EnableDecompression = true;
			}

			protected override WebRequest GetWebRequest(Uri uri)
			{
				// The base request is built first so its URL, timeout, proxy and headers are set
				// before the wrapper is applied.
				return new GzipWebRequest (base.GetWebRequest(uri));
			}
		}

		#endregion
	}
}
