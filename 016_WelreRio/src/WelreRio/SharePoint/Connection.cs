/*
 * Exposes SharePoint lists and folders through a file-transfer style interface, using the Lists
 * and Views SOAP services for metadata and a WebClient for file content. Connect validates the
 * settings, builds both service proxies, applies credentials and proxy, gets an authentication
 * token (Online or on-premise), then caches the list collection and a name-to-ID map that later
 * calls rely on. Path operations split a slash path into a head list name and a remainder, then
 * turn the remainder into CAML queries or UpdateListItems batches whose result codes are checked.
 * The token, proxy and credentials set on the lists proxy are copied into every WebClient, so
 * transfers authenticate the same way as the SOAP calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Web;
using System.Xml;
using Ciloci.Flee;
using WelreRio.SharePoint.Lists;
using WelreRio.SharePoint.Views;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SharePoint
{
	/// <summary>
	/// Connection state lives in m_sp, m_view, m_lists and m_listNamesToViewIDs; all are set by
	/// connect and cleared together by disconnect, and Connect and Dispose serialize on the
	/// instance lock.
	/// </summary>
	internal sealed class Connection : BaseConnection, IConnection, IFtpClient
	{
		/// <summary>
		/// Lists proxy that remembers an authentication token and adds it as a request header; the
		/// methods below are reached through ListsEx-typed references, which is how this class
		/// calls them.
		/// </summary>
		internal class ListsEx : Lists.Lists
		{
			private string m_token;
			public void SetToken(string token)
			{
				m_token = token;
			}
			public string GetToken()
			{
				return m_token;
			}
			/// <summary>
			/// Each wrapper here converts a SOAP fault into a plain Exception; other base-proxy
			/// methods such as AddList and DeleteList are not wrapped here, so their faults arrive
			/// unchanged.
			/// </summary>
			public XmlNode GetListAndView(string listName, string viewName)
			{
				XmlNode node = null;
				try {
					node = base.GetListAndView(listName, viewName);
				} catch (System.Web.Services.Protocols.SoapException ex) {
					throwSoapException(ex);
				}
				return node;
			}
			public XmlNode GetListItems(string listName, string viewName, XmlNode query, XmlNode viewFields, 
				string rowLimit, XmlNode queryOptions, string webId)
			{
				XmlNode node = null;
				try {
					node = base.GetListItems(listName, viewName, query, viewFields, rowLimit, queryOptions, webId);
				} catch (System.Web.Services.Protocols.SoapException ex) {
					throwSoapException(ex);
				}
				return node;
			}
			public XmlNode UpdateListItems(string listName, XmlNode updates)
			{
				XmlNode node = null;
				try {
					node = base.UpdateListItems(listName, updates);
				} catch (System.Web.Services.Protocols.SoapException ex) {
					throwSoapException(ex);
				}
				return node;
			}
			public XmlNode GetListCollection()
			{
				XmlNode node = null;
				try {
					node = base.GetListCollection();
				} catch (System.Web.Services.Protocols.SoapException ex) {
					throwSoapException(ex);
				}
				return node;
			}
			/// <summary>
			/// Every request gets one fixed header pair; the token header is added only when a
			/// token is set, so on-premise connections that got no token send no token header.
			/// </summary>
			protected override WebRequest GetWebRequest(Uri uri)
			{
				WebRequest webRequest = base.GetWebRequest(uri);
				webRequest.Headers.Add(af.S.A.bme(1616509976), af.S.A.bme(1616510206));
				if (!string.IsNullOrEmpty(m_token)) {
					webRequest.Headers.Add(af.S.A.bme(1616510182), m_token);
				}
				return webRequest;
			}
			private void throwSoapException(System.Web.Services.Protocols.SoapException ex)
			{
				// The fault's detail XML becomes the message because that is where the server puts
				// its error text; the original exception is kept as InnerException for the stack
				// and fault code.
				throw new Exception(ex.Detail.InnerXml, ex);
			}
		}
		/// <summary>
		/// Views proxy with the same token and header handling as ListsEx, but with no SOAP fault
		/// conversion.
		/// </summary>
		internal class ViewsEx : Views.Views
		{
			private string m_token;
			public void SetToken(string token)
			{
				m_token = token;
			}
			protected override WebRequest GetWebRequest(Uri uri)
			{
				WebRequest webRequest = base.GetWebRequest(uri);
				webRequest.Headers.Add(af.S.A.bme(1616509976), af.S.A.bme(1616510206));
				if (!string.IsNullOrEmpty(m_token)) {
					webRequest.Headers.Add(af.S.A.bme(1616510182), m_token);
				}
				return webRequest;
			}
		}
		/// <summary>
		/// Filled by getAuthHeaderFromSTS from a comma-separated header; any field whose key is
		/// absent stays null, and getTokenOffice365 reads only ServicePolicy.
		/// </summary>
		public sealed class AuthHeader
		{
			public string Endpoint;
			public string IdcrlType;
			public string ServicePolicy;
			public string ServiceTarget;
		}
		public static class Consts
		{
			public const string ListsSuffix = "/_vti_bin/Lists.asmx";
			public const string ViewsSuffix = "/_vti_bin/Views.asmx";
			/// <summary>
			/// In seconds; connect multiplies by 1000, so the default 100 becomes a 100000 ms proxy
			/// timeout.
			/// </summary>
			public const int DefaultServerTimeout = 100;
			public const int DefaultProxyPort = 0;
			/// <summary>
			/// Same 4000 limit GetDtsTypeFromField uses as the default and the DT_WSTR/DT_NTEXT
			/// boundary.
			/// </summary>
			public const int DefaultStringColumnLen = 4000;
			public const string Office365STS = "https://login.microsoftonline.com/extSTS.srf";
			public const string AuthUrl_1P = "{0}/_forms/default.aspx?wa=wsignin1.0";
			public const string GetUserRealm_1P = "https://login.microsoftonline.com/GetUserRealm.srf?login={0}&xml=1";
			/// <summary>
			/// Composite-format template with four slots; the text after each colon is a format
			/// specifier, which String.Format ignores for string arguments, so it only labels the
			/// slot.
			/// </summary>
			public const string RequestToken_4P = "\r\n\t\t\t\t<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\"\r\n\t\t\t\t  xmlns:a=\"http://www.w3.org/2005/08/addressing\"\r\n\t\t\t\t  xmlns:u=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd\"\r\n\t\t\t\t  xmlns:wsp=\"http://schemas.xmlsoap.org/ws/2004/09/policy\">\r\n\t\t\t\t\t<s:Header>\r\n\t\t\t\t\t\t<a:Action s:mustUnderstand=\"1\">http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue</a:Action>\r\n\t\t\t\t\t\t<a:To s:mustUnderstand=\"1\">{0:To}</a:To>\r\n\t\t\t\t\t\t<o:Security s:mustUnderstand=\"1\" xmlns:o=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\">{1:security}</o:Security>\r\n\t\t\t\t\t</s:Header>\r\n\t\t\t\t\t<s:Body>\r\n\t\t\t\t\t\t<t:RequestSecurityToken xmlns:t=\"http://schemas.xmlsoap.org/ws/2005/02/trust\">\r\n\t\t\t\t\t\t\t<t:RequestType>http://schemas.xmlsoap.org/ws/2005/02/trust/Issue</t:RequestType>\r\n\t\t\t\t\t\t\t<wsp:AppliesTo>\r\n\t\t\t\t\t\t\t\t<a:EndpointReference>\r\n\t\t\t\t\t\t\t\t\t<a:Address>{2:endpoint}</a:Address>\r\n\t\t\t\t\t\t\t\t</a:EndpointReference>\r\n\t\t\t\t\t\t\t</wsp:AppliesTo>\r\n\t\t\t\t\t\t\t<t:KeyType>http://schemas.xmlsoap.org/ws/2005/05/identity/NoProofKey</t:KeyType>\r\n\t\t\t\t\t\t\t{3:policy}\r\n\t\t\t\t\t\t</t:RequestSecurityToken>\r\n\t\t\t\t\t</s:Body>\r\n\t\t\t\t</s:Envelope>\r\n\t\t\t\t";
			public const string UsernameToken_2P = "\r\n\t\t\t\t<o:UsernameToken>\r\n\t\t\t\t\t<o:Username>{0:user}</o:Username>\r\n\t\t\t\t\t<o:Password>{1:pwd}</o:Password>\r\n\t\t\t\t</o:UsernameToken>\r\n\t\t\t";
			public const string PremiseFedSuffix = "/_trust/default.aspx";
			public const string PremiseFedContentType = "application/x-www-form-urlencoded";
		}
		internal string m_connectionString = string.Empty;
		SharePointConnectionManager.DeploymentTypes m_deploymentType;
		string m_serverHost = string.Empty;
		string m_serverUser = string.Empty;
		string m_serverPassword = string.Empty;
		int m_serverTimeout = Consts.DefaultServerTimeout;
		bool m_compression;
		bool m_connectionSharing;
		string m_token = string.Empty;
		string m_proxyHost = string.Empty;
		int m_proxyPort;
		string m_proxyUser = string.Empty;
		string m_proxyPassword = string.Empty;
		string m_proxyBypassList = string.Empty;
		bool m_proxyBypassLocal;

		ListsEx m_sp;
		ViewsEx m_view;
		IFileInfo[] m_lists;
		Hashtable m_listNamesToViewIDs;

		/// <summary>
		/// Turns an UpdateListItems error code into a message; unknown codes fall back to a generic
		/// formatted message that includes the code, so the result is never null.
		/// </summary>
		public static string GetErrorString(uint error)
		{
			string errStr = string.Format(af.S.A.bme(1616510161), error);

			// 0x80020005 is tested before the switch, and every case only picks a message; an
			// unmatched code keeps the fallback set above.
			if (error == 0x80020005) {
				errStr = af.S.A.bme(1616510134);
			} else {
				switch (error) {
					case 0x81020014:
						errStr = af.S.A.bme(1616510088);
						break;
					case 0x81020015:
						errStr = af.S.A.bme(1616510254);
						break;
					case 0x81020016:
						errStr = af.S.A.bme(1616510422);
						break;
					case 0x8102001A:
						errStr = af.S.A.bme(1616510355);
						break;
					case 0x8102001B:
						errStr = af.S.A.bme(1616510565);
						break;
					case 0x8102001C:
						errStr = af.S.A.bme(1616510525);
						break;
					case 0x8102001D:
						errStr = af.S.A.bme(1616510708);
						break;
					case 0x8102001F:
						errStr = af.S.A.bme(1616510670);
						break;
					case 0x81020020:
						errStr = af.S.A.bme(1616510601);
						break;
					case 0x8107090D:
						errStr = af.S.A.bme(1616510784);
						break;
				}
			}

			return errStr;
		}

		public Connection()
        {
            // Runs at construction so TLS settings are in place before any request this instance
            // makes.
            Utils.EnableStrongTls();
        }

        #region IService

        /// <summary>
        /// Idempotent: a second call on a connected instance does nothing and returns the same
        /// object; the lock keeps two threads from both running connect.
        /// </summary>
        public override Object Connect()
		{
			lock (this)
				if (!IsConnected())
					connect();

			return this;
		}
		/// <summary>
		/// Safe to call when not connected; disconnect needs both proxies non-null, which
		/// IsConnected guarantees here.
		/// </summary>
		public override void Dispose()
		{
			lock (this)
				if (IsConnected())
					disconnect();
		}
		/// <summary>
		/// m_sp is the only connected flag; connect assigns it before fetching the token and lists,
		/// so the instance counts as connected during that work, and its catch path resets it if
		/// any step fails.
		/// </summary>
		public Boolean IsConnected()
		{
			return m_sp != null;
		}
		/// <summary>
		/// Throws if not connected, and throws for any service type other than Lists and Views
		/// rather than returning null.
		/// </summary>
		public Object GetService(int serviceType)
		{
			Object service = null;

			checkConnected();

			switch (serviceType) {
				case Service.Lists:
					service = m_sp;
					break;
				case Service.Views:
					service = m_view;
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, serviceType));
			}

			return service;
		}

		#endregion

		/// <summary>
		/// Gets a token cookie. Throws if not connected.
		/// </summary>
		/// <returns>a token cookie</returns>
		public string GetTokenCookie()
		{
			checkConnected();

			// The token is read from the lists proxy, so it reflects the value connect set, not
			// the configured Token property.
			return m_sp.GetToken(); ;
		}

		#region IConnection

		int IConnection.DeploymentType
		{
			// Integer view of the same field for the interface; no range check is done, so any int
			// casts to the enum.
			get { return (Int32)m_deploymentType; }
			set { m_deploymentType = (SharePointConnectionManager.DeploymentTypes)value; }
		}
		public String ServerHost
		{
			get { return m_serverHost; }
			set { m_serverHost = value; }
		}
		public String ServerUser
		{
			get { return m_serverUser; }
			set { m_serverUser = value; }
		}
		public String ServerPassword
		{
			get { return m_serverPassword; }
			set { m_serverPassword = value; }
		}
		public Int32 ServerTimeout
		{
			get { return m_serverTimeout; }
			set { m_serverTimeout = value; }
		}
		public Boolean Compression
		{
			get { return m_compression; }
			set { m_compression = value; }
		}
		public Boolean ConnectionSharing
		{
			get { return m_connectionSharing; }
			set { m_connectionSharing = value; }
		}
		public String Token
		{
			get { return m_token; }
			set { m_token = value; }
		}
		public String ProxyHost
		{
			get { return m_proxyHost; }
			set { m_proxyHost = value; }
		}
		public Int32 ProxyPort
		{
			get { return m_proxyPort; }
			set { m_proxyPort = value; }
		}
		public String ProxyUser
		{
			get { return m_proxyUser; }
			set { m_proxyUser = value; }
		}
		public String ProxyPassword
		{
			get { return m_proxyPassword; }
			set { m_proxyPassword = value; }
		}
		public String ProxyBypassList
		{
			get { return m_proxyBypassList; }
			set { m_proxyBypassList = value; }
		}
		public bool ProxyBypassLocal
		{
			get { return m_proxyBypassLocal; }
			set { m_proxyBypassLocal = value; }
		}
		/// <summary>
		/// The getter returns a string without secrets, while writing a fuller string that adds the
		/// server password, token, proxy password and bypass settings into m_connectionString as a
		/// side effect.
		/// </summary>
		public string ConnectionString
		{
			get {
				String connStr = af.S.A.bme(1616464781) + DeploymentType + af.S.A.bme(1616462951) + ServerHost
								 + af.S.A.bme(1616462932) + ServerUser + af.S.A.bme(1616462880) + ServerTimeout + af.S.A.bme(1616465737) +
					af.S.A.bme(1616465918) + RetainSameConnection + af.S.A.bme(1616462874) + Compression + af.S.A.bme(1616462862) +
					ConnectionSharing + af.S.A.bme(1616465737) +
					af.S.A.bme(1616463027) + ProxyHost + af.S.A.bme(1616463010) + ProxyPort + af.S.A.bme(1616462992) + ProxyUser + af.S.A.bme(1616465737);

				m_connectionString = connStr + af.S.A.bme(1616462982) + ServerPassword
					 + af.S.A.bme(1616510755) + Token + af.S.A.bme(1616463224) + ProxyPassword + af.S.A.bme(1616463186) + ProxyBypassList + af.S.A.bme(1616463178) + ProxyBypassLocal + af.S.A.bme(1616465737);

				return connStr;
			}
			// A null value is stored as empty; setParameters then parses the string when it is
			// non-empty, or runs its merge branch with the neutral arguments below when it is
			// empty.
			set {
				m_connectionString = value;

				if (m_connectionString == null)
					m_connectionString = string.Empty;

				// These arguments are the merge branch's "unset" values, so with an empty string
				// each property keeps its current value: timeout 100 equals DefaultServerTimeout
				// and is ignored, port 0 is ignored, and empty strings and false flags are
				// ignored.
				setParameters(SharePointConnectionManager.DeploymentTypes.Premise, String.Empty, String.Empty, String.Empty, 100, true, false, false, 
							  String.Empty, String.Empty, 0, String.Empty, String.Empty, String.Empty, false);
			}
		}
		public SharePointConnectionManager.DeploymentTypes DeploymentType
		{
			get { return m_deploymentType; }
			set { m_deploymentType = value; }
		}

		/// <summary>
		/// Two modes: with a stored connection string, each property is read from it with the
		/// current value as default; without one, each argument overrides the property only when it
		/// differs from its unset value.
		/// </summary>
		private void setParameters(SharePointConnectionManager.DeploymentTypes deploymentType, String serverHost, 
			String serverUser, String serverPassword, Int32 serverTimeout, bool retainSameConnection, 
			bool compression, bool connectionSharing, String token, String proxyHost, Int32 proxyPort, String proxyUser, 
			String proxyPassword, String proxyBypassList, bool proxyBypassLocal)
		{
			// Convert.ToInt32, Convert.ToBoolean and Enum.Parse throw on a malformed value, so a
			// bad connection string fails here rather than later at connect.
			if (!String.IsNullOrEmpty(m_connectionString)) {
				DeploymentType = (SharePointConnectionManager.DeploymentTypes)Enum.Parse(typeof(SharePointConnectionManager.DeploymentTypes), Utils.GetParameter(m_connectionString, af.S.A.bme(1616463137), DeploymentType));
				ServerHost = Utils.GetParameter(m_connectionString, af.S.A.bme(1616463124), ServerHost);
				ServerUser = Utils.GetParameter(m_connectionString, af.S.A.bme(1616465806), ServerUser);
				ServerPassword = Utils.GetParameter(m_connectionString, af.S.A.bme(1616463115), ServerPassword);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(1616463319), ServerTimeout));
				Token = Utils.GetParameter(m_connectionString, af.S.A.bme(1616510765), Token);
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(1616463894), RetainSameConnection));
				Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(1616463307), Compression));
				ConnectionSharing = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(1616463289), ConnectionSharing));
				ProxyHost = Utils.GetParameter(m_connectionString, af.S.A.bme(1616463462), ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, af.S.A.bme(1616463446), ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, af.S.A.bme(1616464107), ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, af.S.A.bme(1616464091), ProxyPassword);
				ProxyBypassList = Utils.GetParameter(m_connectionString, af.S.A.bme(1616463430), ProxyBypassList);
				ProxyBypassLocal = Convert.ToBoolean(Utils.GetParameter(m_connectionString, af.S.A.bme(1616463416), ProxyBypassLocal));
			} else {
				// A deployment type of 0 counts as unset and keeps the current value.
				DeploymentType = deploymentType == 0 ? DeploymentType : deploymentType;
				ServerHost = string.IsNullOrEmpty(serverHost) ? ServerHost : serverHost;
				ServerUser = string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
				ServerPassword = string.IsNullOrEmpty(serverPassword) ? ServerPassword : serverPassword;
				ServerTimeout = serverTimeout == Consts.DefaultServerTimeout ? ServerTimeout : serverTimeout;
				Token = string.IsNullOrEmpty(token) ? Token : token;
				// Boolean arguments are asymmetric: for compression, sharing and bypass only true
				// overrides, while for retain-same-connection true keeps the current value and
				// false sets it to false.
				RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
				Compression = !compression ? Compression : compression;
				ConnectionSharing = !connectionSharing ? ConnectionSharing : connectionSharing;
				ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
				ProxyPort = proxyPort == 0 ? ProxyPort : proxyPort;
				ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
				ProxyPassword = string.IsNullOrEmpty(proxyPassword) ? ProxyPassword : proxyPassword;
				ProxyBypassList = string.IsNullOrEmpty(proxyBypassList) ? ProxyBypassList : proxyBypassList;
				ProxyBypassLocal = !proxyBypassLocal ? ProxyBypassLocal : proxyBypassLocal;
			}
		}
		/// <summary>
		/// The host is always required; Online without a token also needs a user accepted by
		/// Utils.CheckEmail and a non-empty password; on-premise passes with just a host, because
		/// connect can fall back to default credentials.
		/// </summary>
		private bool checkForRequiredParams(ref string outError)
		{
			bool isOk = false;

			if (String.IsNullOrEmpty(ServerHost))
				outError = Res.Connections.InvalidServerHost;
			else if (DeploymentType == SharePointConnectionManager.DeploymentTypes.Online) {
				if (String.IsNullOrEmpty(Token)) {
					if (!Utils.CheckEmail(ServerUser))
						outError = Res.Connections.InvalidServerUser;
					else if (String.IsNullOrEmpty(ServerPassword))
						outError = Res.Connections.InvalidServerPwd;
					else
						isOk = true;
				} else
					isOk = true;
			} else
				isOk = true;

			return isOk;
		}

		/// <summary>
		/// Maps a list field element to an SSIS column type. Precision, scale and codepage stay 0
		/// on every path, and only string columns get a length. The field must carry the type
		/// attribute, or reading its Value fails.
		/// </summary>
		internal static void GetDtsTypeFromField(XmlElement fld, out DataType type, out Int32 ds, out Int32 precision, out Int32 scale, out Int32 codepage)
		{
			type = DataType.DT_WSTR;
			ds = 0;
			precision = 0;
			scale = 0;
			codepage = 0;

			string fldtype = fld.Attributes[af.S.A.bme(1616452231)].Value;

			if (fldtype == af.S.A.bme(1616510745) || fldtype == af.S.A.bme(1616510731) ||
				fldtype == af.S.A.bme(1616510969) || fldtype == af.S.A.bme(1616510930)) {
				type = DataType.DT_BOOL;
			} else if (fldtype == af.S.A.bme(1616499663)) {
				type = DataType.DT_DBTIMESTAMP;
			} else if (fldtype == af.S.A.bme(1616510913) || fldtype == af.S.A.bme(1616451711)) {
				type = DataType.DT_R8;
			} else if (fldtype == af.S.A.bme(1616510924) || fldtype == af.S.A.bme(1616510910)) {
				type = DataType.DT_I4;
			} else if (fldtype == af.S.A.bme(1616510888)) {
				type = DataType.DT_GUID;
			} else {
				// Text-like and unrecognized types become DT_WSTR with the field's length
				// attribute, or 4000 if it is missing; a length of 255 gives DT_WSTR(255), while
				// 8000 exceeds 4000 and becomes DT_NTEXT with length 0, because DT_NTEXT carries
				// no length.
				ds = (fld.HasAttribute(af.S.A.bme(1616510869))) ? Convert.ToInt32(fld.Attributes[af.S.A.bme(1616510869)].Value) : 4000;

				if (ds > 4000) {
					type = DataType.DT_NTEXT;
					ds = 0;
				}
			}
		}
		
		#endregion

		private void checkConnected()
		{
			if (!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);
		}
		/// <summary>
		/// Looks through every value of one response header and returns the first that starts with
		/// cookieName, as a prefix match on the whole header value; throws if none matches, so
		/// callers never get an empty token.
		/// </summary>
		private string getCookie(WebHeaderCollection headers, string cookieName)
		{
			string tokenCookie = String.Empty;

			string[] cookies = headers.GetValues(af.S.A.bme(1616510853));

			if (cookies != null) {
				foreach (string cookie in cookies) {
					if (cookie.StartsWith(cookieName)) {
						tokenCookie = cookie;
						break;
					}
				}
			}

			if (String.IsNullOrEmpty(tokenCookie))
				throw new Exception(String.Format(af.S.A.bme(1616509044), cookieName));

			return tokenCookie;
		}
		/// <summary>
		/// Online sign-in: probes the site for an auth header, asks the realm service how the user
		/// signs in, gets a security token from the federated or the direct endpoint, then posts it
		/// to the site and returns two response cookies joined by a newline.
		/// </summary>
		private string getTokenOffice365()
		{
			String output = string.Empty;
			// Only scheme, host and port are kept, so the probe and the final post go to the site
			// root whatever path ServerHost has.
			String serverRoot = new Uri(ServerHost).GetLeftPart(UriPartial.Authority);

			// Get authentication header
			AuthHeader authHeader = getSTSFromAuthHeader(serverRoot);

			// The policy element is added to token requests only when the probed header supplied a
			// service policy; otherwise that template slot is empty.
			string extraSecQN = string.IsNullOrEmpty(authHeader?.ServicePolicy) ? string.Empty : String.Format(af.S.A.bme(1616509014), authHeader.ServicePolicy);

			// Get STS URL
			XmlDocument xlmUserRealm = Utils.CallWebService(String.Format(af.S.A.bme(1616508946), SecurityElement.Escape(ServerUser)), m_sp.Proxy, null);

			XmlDocument xlmDocSoap;
			// The realm answer decides the path; a federated account needs the metadata URL from
			// the same answer, and its absence is an error that includes the full realm XML for
			// diagnosis.
			if (xlmUserRealm.DocumentElement.SelectSingleNode(af.S.A.bme(1616509145)).InnerText ==
				af.S.A.bme(1616509133)) {
				// FEDERATED

				string federationMetadataXML = xlmUserRealm.DocumentElement.SelectSingleNode(af.S.A.bme(1616509117))?.InnerText;

				if (String.IsNullOrEmpty(federationMetadataXML))
					throw new InvalidOperationException(af.S.A.bme(1616509096) + Environment.NewLine + Utils.FormatXml(xlmUserRealm));

				xlmDocSoap = getTokenInfo(federationMetadataXML, extraSecQN);
			} else {
				// AadAccessUrl for native users 
				String stsEndPoint = String.Format(af.S.A.bme(1616509057), af.S.A.bme(1616509715),
												 String.Format(af.S.A.bme(1616509920), SecurityElement.Escape(ServerUser), SecurityElement.Escape(ServerPassword)),
												 ServerHost, extraSecQN);

				xlmDocSoap = Utils.CallWebService(af.S.A.bme(1616509715), m_sp.Proxy, stsEndPoint);
			}

			// From this XML we need: wsse:BinarySecurityToken node
			XmlNamespaceManager nsManager = new XmlNamespaceManager(xlmDocSoap.NameTable);
			nsManager.AddNamespace(af.S.A.bme(1616508014), af.S.A.bme(1616507990));
			nsManager.AddNamespace(af.S.A.bme(1616507936), af.S.A.bme(1616507950));
			nsManager.AddNamespace(af.S.A.bme(1616508156), af.S.A.bme(1616508137));

			// A missing token node means the sign-in was refused or the response changed shape;
			// the full response is put in the exception for diagnosis.
			XmlNode wsseToken = xlmDocSoap.SelectSingleNode(af.S.A.bme(1616508033), nsManager);

			if (wsseToken == null)
				throw new InvalidOperationException(af.S.A.bme(1616508204) + Environment.NewLine + Utils.FormatXml(xlmDocSoap));

			// Call sharepoint portal with received wsseToken
			WebRequest sharepointRequest = WebRequest.Create(String.Format(af.S.A.bme(1616508168), new Uri(ServerHost).GetLeftPart(UriPartial.Authority)));

			sharepointRequest.Method = af.S.A.bme(1616475125);
			((HttpWebRequest)sharepointRequest).AllowAutoRedirect = false; // Important, to collect cookies in the base address
			sharepointRequest.Proxy = m_sp.Proxy;

			using (Stream stream = sharepointRequest.GetRequestStream()) {
				byte[] data = Encoding.UTF8.GetBytes(wsseToken.InnerText);
				stream.Write(data, 0, data.Length);
			}

			using (WebResponse webResponse = sharepointRequest.GetResponse()) {
				// Both cookies must be present, because getCookie throws if either is missing;
				// connect later replaces the newline between them, which a header value cannot
				// contain.
				output = String.Format(af.S.A.bme(1616474097), getCookie(webResponse.Headers, af.S.A.bme(1616508372)), Environment.NewLine, getCookie(webResponse.Headers, af.S.A.bme(1616508358)));
			}

			return output;
		}
		/// <summary>
		/// Federated path: reads the federation metadata to find the identity provider's STS
		/// address, gets a SAML assertion there with the user's credentials, then exchanges that
		/// assertion at the same endpoint the native path uses.
		/// </summary>
		private XmlDocument getTokenInfo(string federationMetadataXML, string extraSecQN)
		{
			// Call the  authentication port of SharePoint hosted in Office 365 
			XmlDocument federationMetadata = Utils.CallWebService(federationMetadataXML, m_sp.Proxy, null);

			// This node has the actual auth address 
			XmlNamespaceManager nsManager = new XmlNamespaceManager(federationMetadata.NameTable);
			nsManager.AddNamespace(af.S.A.bme(1616473602), af.S.A.bme(1616473615));
			nsManager.AddNamespace(af.S.A.bme(1616508339), af.S.A.bme(1616508346));

			XmlNode stsUrl = federationMetadata.DocumentElement.SelectSingleNode(af.S.A.bme(1616508295), nsManager);

			if (stsUrl == null)
				throw new InvalidOperationException(af.S.A.bme(1616508446) + Environment.NewLine + Utils.FormatXml(federationMetadata));

			string sts = stsUrl.InnerText;

			// Get SAML token
			String request = String.Format(af.S.A.bme(1616509057), sts,
										 String.Format(af.S.A.bme(1616509920), SecurityElement.Escape(ServerUser), SecurityElement.Escape(ServerPassword)),
										 af.S.A.bme(1616508650), string.Empty);

			federationMetadata = Utils.CallWebService(sts, m_sp.Proxy, request);

			nsManager = new XmlNamespaceManager(federationMetadata.NameTable);
			nsManager.AddNamespace(af.S.A.bme(1616508014), af.S.A.bme(1616507990));
			nsManager.AddNamespace(af.S.A.bme(1616507936), af.S.A.bme(1616507950));
			nsManager.AddNamespace(af.S.A.bme(1616508621), af.S.A.bme(1616508602));

			XmlNode securityToken = federationMetadata.DocumentElement.SelectSingleNode(af.S.A.bme(1616508550), nsManager);

			if (securityToken == null)
				throw new InvalidOperationException(af.S.A.bme(1616508734) + Environment.NewLine + Utils.FormatXml(federationMetadata));

			// USE SAML TOKEN TO TAKE THE XML WE WANT 
			request = String.Format(af.S.A.bme(1616509057), af.S.A.bme(1616509715), securityToken.OuterXml, ServerHost, extraSecQN);

			federationMetadata = Utils.CallWebService(af.S.A.bme(1616509715), m_sp.Proxy, request);

			return federationMetadata;
		}
        /// <summary>
        /// On-premise forms and federation sign-in done by hand: follow the redirect chain from the
        /// site's sign-in page, post the form credentials, read the SAML form the provider returns,
        /// post its values back to the site, and return the resulting cookie.
        /// </summary>
        private string getTokenPremise()
        {
            CookieContainer cookies = new CookieContainer();
            HttpStatusCode statusCode;
            String authUrl = ServerHost + af.S.A.bme(1616508673);

            // Any failure in the redirect walk, including a redirect without a Location header,
            // returns null; connect takes null to mean "no token" and relies on the
            // NetworkCredential or default credentials it already set.
            try
            {
                do
                {
                    HttpWebRequest req = WebRequest.Create(authUrl) as HttpWebRequest;
                    req.Method = af.S.A.bme(1616508926);
                    req.AllowAutoRedirect = false;
                    req.UserAgent = af.S.A.bme(1616462175);

                    using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
                    {
                        statusCode = res.StatusCode;

                        // Each 302 replaces authUrl with its Location; cookies are kept only from
                        // the final non-redirect response, whose URL becomes the credential post
                        // target.
                        if (statusCode == HttpStatusCode.Found)
                            authUrl = res.Headers[HttpResponseHeader.Location];
                        else
                            cookies.Add(res.Cookies);
                    }
                } while (statusCode == HttpStatusCode.Found);
            }
            catch (Exception)
            {
                return null;
            }

            // Obtaining credentials from ADFS Server 
            string req1 = String.Format(af.S.A.bme(1616508900), HttpUtility.UrlEncode(ServerUser), HttpUtility.UrlEncode(ServerPassword));
            HttpWebRequest req1_1 = WebRequest.Create(authUrl) as HttpWebRequest;
            req1_1.CookieContainer = cookies;
            req1_1.ContentType = af.S.A.bme(1616508837);
            req1_1.ContentLength = req1.Length;
            req1_1.Method = af.S.A.bme(1616475125);
            req1_1.AllowAutoRedirect = false;

            //Getting stream to post the credentials and posting them 
            using (StreamWriter stOut = new StreamWriter(req1_1.GetRequestStream()))
            {
                stOut.Write(req1);
                stOut.Flush();
                stOut.Close();
            }

            using (HttpWebResponse webResponse1 = (HttpWebResponse)req1_1.GetResponse())
            {
                // Verifying the status
                if (webResponse1.StatusCode != HttpStatusCode.Found)
                    throw new Exception(af.S.A.bme(1616508813));
                else
                {
                    cookies.Add(webResponse1.Cookies);
                    authUrl = webResponse1.Headers[HttpResponseHeader.Location];
                }
            }

            // Obtaining the required SAML from authentication response. 
            HttpWebRequest req2 = WebRequest.Create(authUrl) as HttpWebRequest;
            req2.CookieContainer = cookies;
            req2.AllowAutoRedirect = false;

            XmlDocument responseDoc = new XmlDocument();
            using (WebResponse webResponse2 = req2.GetResponse())
            {
                // The response is loaded as XML, so it must be well-formed markup for getTokenData
                // to read the form inputs.
                responseDoc.Load(webResponse2.GetResponseStream());
            }

            //Parse SAML response OBTAINED IN wresult 
            NameValueCollection outputFromXML = getTokenData(responseDoc);

            // Posting these tokens to SharePoint server for getting actual tokens
            string req3 = String.Format(af.S.A.bme(1616506954), HttpUtility.UrlEncode(outputFromXML[af.S.A.bme(1616506897)]),
                                        HttpUtility.UrlEncode(outputFromXML[af.S.A.bme(1616506910)].Replace(af.S.A.bme(1616506888), af.S.A.bme(1616455376)).Replace(af.S.A.bme(1616507131), af.S.A.bme(1616507104))));

            HttpWebRequest req3_1 = WebRequest.Create(ServerHost + af.S.A.bme(1616508673)) as HttpWebRequest;
            req3_1.Method = af.S.A.bme(1616475125);
            req3_1.ContentType = af.S.A.bme(1616508837);
            req3_1.CookieContainer = cookies;
            req3_1.UserAgent = af.S.A.bme(1616462175);
            req3_1.AllowAutoRedirect = false;

            using (Stream stOut = req3_1.GetRequestStream())
            using (StreamWriter sw = new StreamWriter(stOut))
            {
                sw.Write(req3);
                sw.Flush();
                sw.Close();
            }

            String retval = null;
            using (WebResponse webResponse3 = req3_1.GetResponse())
			{
				// Only one cookie is returned here, unlike the Online path, so on-premise tokens
				// contain no newline.
				retval = getCookie(webResponse3.Headers, af.S.A.bme(1616508372));
			}

			return retval;
		}
        /// <summary>
        /// Collects name/value pairs from the selected nodes, skipping nodes whose lower-cased
        /// type-like attribute equals either of two values and pairs with an empty name or value; a
        /// repeated name is added again, so the NameValueCollection indexer returns the values
        /// joined by commas.
        /// </summary>
        private static NameValueCollection getTokenData(XmlDocument responseDoc)
        {
            XmlNodeList nodeList = responseDoc.SelectNodes(af.S.A.bme(1616507112));
            NameValueCollection outputFromXML = new NameValueCollection();

            for (int i = 0; i < nodeList.Count; i++)
            {
                XmlAttributeCollection attr = nodeList[i].Attributes;
                string attrName = attr[af.S.A.bme(1616461897)] != null ? attr[af.S.A.bme(1616461897)].Value : string.Empty;

                if (!attrName.ToLower().Equals(af.S.A.bme(1616507098)) && !attrName.ToLower().Equals(af.S.A.bme(1616507077)))
                {
                    string attrNameValue = attr[af.S.A.bme(1616464364)] != null ? attr[af.S.A.bme(1616464364)].Value : string.Empty;
                    string attrValue = attr[af.S.A.bme(1616477509)] != null ? attr[af.S.A.bme(1616477509)].Value : string.Empty;

                    if (!string.IsNullOrEmpty(attrNameValue) && !string.IsNullOrEmpty(attrValue))
                        outputFromXML.Add(attrNameValue, attrValue);
                }
            }

            return outputFromXML;
        }

        /// <summary>
        /// Order matters: parameters are checked before anything is built, the proxy is set before
        /// token retrieval because both token helpers read m_sp.Proxy, and the token is set before
        /// getListings calls the server.
        /// </summary>
        private void connect()
		{
			// parameters check
			string errStr = string.Empty;
			if (!checkForRequiredParams(ref errStr))
				throw new Exception(errStr);

			// create
			if (Compression) {
				m_sp = new GzipListsService();
				m_view = new GzipViewsService();
			} else {
				m_sp = new ListsEx();
				m_view = new ViewsEx();
			}

			try {

				// ***********************************
				//
				//		service/connection parameters
				//
				m_sp.Url = makeConnString(ServerHost, af.S.A.bme(1616507056));
				m_view.Url = makeConnString(ServerHost, af.S.A.bme(1616507053));

				m_sp.UserAgent = m_view.UserAgent = af.S.A.bme(1616462175);
				// Configured seconds become milliseconds; for example ServerTimeout 30 gives a
				// 30000 ms limit on each SOAP call.
				m_sp.Timeout = m_view.Timeout = m_serverTimeout * 1000;
				m_sp.PreAuthenticate = m_view.PreAuthenticate = true;

				// Windows credentials are set only when no token is configured; an empty user
				// means the process identity, otherwise Utils.GetDomainFromUser splits the domain
				// out of the user name.
				if (String.IsNullOrEmpty(Token)) {
					if (String.IsNullOrEmpty(ServerUser))
						m_sp.UseDefaultCredentials = m_view.UseDefaultCredentials = true;
					else {
						string userName = ServerUser;
						string userDomain = Utils.GetDomainFromUser(ref userName);
						m_sp.Credentials = m_view.Credentials = new NetworkCredential(userName, ServerPassword, userDomain);
					}
				}

				// When sharing is on, both proxies use the same named connection group so
				// authenticated connections can be reused between them.
				m_sp.UnsafeAuthenticatedConnectionSharing = m_view.UnsafeAuthenticatedConnectionSharing = m_connectionSharing;
				if (m_connectionSharing)
					m_sp.ConnectionGroupName = m_view.ConnectionGroupName = af.S.A.bme(1616462131);

				// proxy
				if (!String.IsNullOrEmpty(ProxyHost)) {
					WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
					if (String.IsNullOrEmpty(ProxyUser))
						proxy.UseDefaultCredentials = true;
					else
						proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
					if (!String.IsNullOrEmpty(ProxyBypassList))
						proxy.BypassList = ProxyBypassList.Split(new string[] { af.S.A.bme(1616462141) }, StringSplitOptions.RemoveEmptyEntries);
					proxy.BypassProxyOnLocal = ProxyBypassLocal;
					m_view.Proxy = m_sp.Proxy = proxy;
				}

				if (DeploymentType == SharePointConnectionManager.DeploymentTypes.Online) {
					// check provided token
					string token = Token.Trim();
					if (String.IsNullOrEmpty(token)) {
						token = getTokenOffice365();
					}

					// we need to get rid of the new line as it is invalif for http header
					token = token.Replace(Environment.NewLine, af.S.A.bme(1616449035));
					m_sp.SetToken(token);
					m_view.SetToken(token);
				} else {
					// The on-premise token is fetched even when Windows credentials are set; a
					// null result leaves both proxies without a token header.
					string token = getTokenPremise();
					if (token != null) {
						m_sp.SetToken(token);
						m_view.SetToken(token);
					}
				}

				// Fetching the lists here proves the credentials work and fills the name-to-ID map
				// that every later path operation needs.
				m_lists = getListings();

			} catch {
				// Any failure undoes the partial setup, so IsConnected is false again and a later
				// Connect starts fresh; the original exception is rethrown unchanged.
				disconnect();
				throw;
			}
		}

		/// <summary>
		/// Adds a scheme prefix when the host does not start with the expected one, then appends
		/// the suffix as is, so the suffix must bring its own leading slash.
		/// </summary>
		private string makeConnString(string host, string params_)
		{
			String connString = host;

			if (!connString.StartsWith(af.S.A.bme(1616462041)))
				connString = af.S.A.bme(1616474123) + connString;

			connString += params_;

			return connString;
		}
		/// <summary>
		/// Sends an unauthenticated probe to the site root; a refused request still carries the
		/// headers wanted, so a WebException with a response is read instead of thrown, and only a
		/// network failure with no response propagates.
		/// </summary>
		private AuthHeader getSTSFromAuthHeader(string hostUrl)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(hostUrl);
			request.Headers[af.S.A.bme(1616509976)] = af.S.A.bme(1616510206);
			request.Headers[af.S.A.bme(1616507018)] = af.S.A.bme(1616507235);
			request.Proxy = m_sp.Proxy;

			WebResponse webResposne = null;
			try {
				webResposne = request.GetResponse();
			} catch (WebException e) {
				webResposne = e.Response;
				if (webResposne == null) {
					throw;
				}
			}
			// One specific header is preferred, with WWW-Authenticate as the fallback; null is
			// returned when neither is present, which getTokenOffice365 handles through its
			// null-conditional read.
			var authHeader = webResposne.Headers[af.S.A.bme(1616507243)];
			if (string.IsNullOrEmpty(authHeader))
				authHeader = webResposne.Headers[HttpResponseHeader.WwwAuthenticate];
			webResposne.Close();

			if (!string.IsNullOrEmpty(authHeader))
				return getAuthHeaderFromSTS(authHeader);

			return null;
		}
		/// <summary>
		/// Parses comma-separated key=value pairs; keys are compared after trimming and
		/// upper-casing, values lose surrounding spaces and quotes, and pairs without '=' or with
		/// unknown keys are ignored.
		/// </summary>
		private AuthHeader getAuthHeaderFromSTS(string authHeader)
		{
			var output = new AuthHeader();
			var parts = authHeader.Split(new char[] {
				','
			});
			for (int i = 0, len = parts.Length; i < len; i++) {
				// Splitting on every '=' keeps only the text between the first and second '='; for
				// example key="a=b" yields item[1] "a".
				var item = parts[i].Trim().Split(new char[] {
					'='
				});
				if (item.Length >= 2) {
					item[1] = item[1].Trim(new char[] {
						' ', '"'
					});
					string key = item[0].Trim().ToUpperInvariant();
					if (key == af.S.A.bme(1616507206))
						output.IdcrlType = item[1];
					else if (key == af.S.A.bme(1616507189))
						output.Endpoint = item[1];
					else if (key == af.S.A.bme(1616507174))
						output.ServiceTarget = item[1];
					else if (key == af.S.A.bme(1616507157))
						output.ServicePolicy = item[1];
				}
			}

			return output;
		}

		/// <summary>
		/// Requires both proxies to exist; connect builds both before its try block, so its catch
		/// path can call this safely.
		/// </summary>
		private void disconnect()
		{
			m_sp.Dispose();
			m_sp = null;

			m_view.Dispose();
			m_view = null;

			m_lists = null;
			m_listNamesToViewIDs = null;
		}

		/// <summary>
		/// The root or an empty path counts as a directory; otherwise the path is listed
		/// recursively and the matching entry's flag is used, and a path with no match returns
		/// false.
		/// </summary>
		public bool IsDirectory(string fileId)
		{
			bool isDir = false;

			string id = getAltPath(fileId).TrimEnd(System.IO.Path.AltDirectorySeparatorChar);
			if (String.IsNullOrEmpty(id)) {
				isDir = true;
			} else {
				IFileInfo[] files = GetListing(id, false, true);

				foreach (IFileInfo info in files)
					if ((info).FullName.Equals(fileId, StringComparison.OrdinalIgnoreCase)) {
						isDir = (info).IsDirectory;
						break;
					}
			}

			return isDir;
		}
		/// <summary>
		/// Without overwrite, an existing remote name skips the upload and returns 0; otherwise the
		/// local file length is returned, read before the upload.
		/// </summary>
		public long SendFile(String localFileName, String remoteFileName, bool overwrite)
		{
			long length = 0;

			if (overwrite || GetListing(remoteFileName, false, false).Length == 0) {
				length = new System.IO.FileInfo(localFileName).Length;

				using (WebClient client = createWebClient()) {
					// The remote name is resolved against the client's BaseAddress, the site root,
					// so it is a path relative to the host.
					client.UploadFile(remoteFileName, af.S.A.bme(1616507136), localFileName);
				}
			}

			return length;
		}
		public long SendStream(Stream localStream, String remoteFileName, bool overwrite)
		{
			long length = 0;

			// Same existence rule as SendFile; the length returned is whatever Utils.CopyStream
			// reports copying.
			if (overwrite || GetListing(remoteFileName, false, false).Length == 0) {
				using (WebClient client = createWebClient()) {
					using (Stream remoteStream = client.OpenWrite(remoteFileName, af.S.A.bme(1616507136))) {
						length = Utils.CopyStream(localStream, remoteStream);
					}
				}
			}

			return length;
		}
		public long ReceiveFile(String remoteFileName, String localFileName, bool overwrite)
		{
			long length = 0;

			// Only the local file's existence is checked; when the download is skipped the result
			// is 0, otherwise it is the size on disk after the download.
			if (overwrite || !File.Exists(localFileName)) {
				using (WebClient client = createWebClient()) {
					client.DownloadFile(remoteFileName, localFileName);
				}

				length = new System.IO.FileInfo(localFileName).Length;
			}

			return length;
		}
		/// <summary>
		/// The returned stream stays open after the client is disposed, so the caller must close
		/// it.
		/// </summary>
		public Stream ReceiveStream(String remoteFileName)
		{
			using (WebClient client = createWebClient()) {
				Stream stream = client.OpenRead(remoteFileName);

				// Uses reflection to read a non-public field of WebClient's base type and clear a
				// field on the response, so this depends on framework member names that are not
				// public API.
				HttpWebResponse response = (HttpWebResponse)client.GetType().BaseType.InvokeMember(af.S.A.bme(1616507150),
					System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.Instance |
					System.Reflection.BindingFlags.NonPublic, null, client, new object[] { });

				Utils.SetField(response, af.S.A.bme(1616507362), null);

				return stream;
			}
		}
		public void SetFileTime(string path, DateTime time)
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// A path with only a list name creates a list; a deeper path creates a folder inside an
		/// existing list. For "Docs/A/B" the head is "Docs", the folder is created under "&lt;site
		/// path&gt;Docs/A" with name "B".
		/// </summary>
		public void CreateDirectory(String dirName)
		{
			checkConnected();

			// check and create list if needed
			dirName = getAltPath(dirName).TrimEnd(System.IO.Path.AltDirectorySeparatorChar);
			string listName = getHeadDirectory(ref dirName);
			// A path with no separator has no head segment: the whole path names the list.
			if (String.IsNullOrEmpty(listName)) {
				// get
				listName = dirName;
				dirName = String.Empty;

				// create
				m_sp.AddList(listName, String.Empty, 101);
				m_lists = getListings();
			}

			if (!String.IsNullOrEmpty(dirName)) {
				string path = (getDirPath() + listName + System.IO.Path.AltDirectorySeparatorChar + getAltPath(Path.GetDirectoryName(dirName))).TrimEnd(System.IO.Path.AltDirectorySeparatorChar);
				var updates = makeXML(af.S.A.bme(1616507348), new string[] { path, Path.GetFileName(dirName) });
				// The batch goes to the list by ID looked up from the name-to-ID map, and
				// checkUpdateListItemsResult turns a server-side failure into an exception.
				checkUpdateListItemsResult(m_sp.UpdateListItems((string)m_listNamesToViewIDs[listName], updates));
			}
		}
		/// <summary>
		/// Folders and files are deleted the same way; a single-segment path deletes the whole
		/// list.
		/// </summary>
		public void DeleteDirectory(String dirName)
		{
			dirName = getAltPath(dirName).TrimEnd(System.IO.Path.AltDirectorySeparatorChar);
			DeleteFile(dirName);
		}
		public void DeleteFile(String fileName)
		{
			checkConnected();

			// check head
			fileName = getAltPath(fileName);
			string fileName2 = fileName;
			// fileName2 holds the remainder after the list name, while fileName keeps the full
			// path for the lookup in getFileInfo.
			string listName = getHeadDirectory(ref fileName2);
			// A path with no separator names the list itself.
			if (String.IsNullOrEmpty(listName)) {
				// get
				listName = fileName2;

				// delete list
				m_sp.DeleteList(listName);
			} else {
				// get
				string dirPath = getDirPath();
				// Deleting needs the item ID, so the item is found with a recursive listing first;
				// a missing item throws before any delete is sent.
				FileInfo info = getFileInfo(fileName);

				// delete
				checkUpdateListItemsResult(m_sp.UpdateListItems((string)m_listNamesToViewIDs[listName], makeXML(af.S.A.bme(1616507409), new string[2] { info.ID, dirPath + listName + System.IO.Path.AltDirectorySeparatorChar + fileName2 })));
			}
		}

		/// <summary>
		/// Items can only be renamed inside a list; a bare list name throws NotSupportedException.
		/// </summary>
		public void RenameFile(string oldFileName, string newFileName)
		{
			checkConnected();

			// check list name
			oldFileName = getAltPath(oldFileName);
			newFileName = getAltPath(newFileName);
			// Copied before getHeadDirectory strips the head, so this variable still holds the
			// full path including the list name, which getFileInfo needs.
			string oldFileNameWithoutList = oldFileName;
			string listName = getHeadDirectory(ref oldFileName);
			if (string.IsNullOrEmpty(listName))
				throw new NotSupportedException();

			string dirPath = getDirPath();
			FileInfo info = getFileInfo(oldFileNameWithoutList);

			// The new name is placed after the site path as given, so newFileName must include the
			// list name, for example "Docs/new.txt".
			checkUpdateListItemsResult(m_sp.UpdateListItems((string)m_listNamesToViewIDs[listName], makeXML(af.S.A.bme(1616507550), new string[3] { info.ID, dirPath + info.FullName, dirPath + newFileName })));
		}
		public IFileInfo[] GetListing(String pattern, bool fullNames, bool recursively)
		{
			return GetListing(pattern, fullNames, recursively, false, String.Empty);
		}
		/// <summary>
		/// Two cases: a pattern with no list segment lists the lists themselves (or, with files
		/// set, the items of every list), while a pattern with a list head queries that list's
		/// items.
		/// </summary>
		public IFileInfo[] GetListing(String pattern, bool fullNames, bool recursively, bool files, String expression)
		{
			checkConnected();

			ArrayList list = new ArrayList();

			// check list name
			string listName = getHeadDirectory(ref pattern);
			if (String.IsNullOrEmpty(listName)) {
				// At the top level a non-recursive listing of folders is empty; lists are returned
				// only for recursive or file listings.
				if (!recursively && !files)
					return new IFileInfo[0];
				// Get listings for lists
				else {
					String listPattern = af.S.A.bme(1616466196);
					// A caller's wildcard replaces the default list pattern only when full names
					// are asked for.
					if (fullNames && Utils.IsWildcard(pattern))
						listPattern = pattern;

					// create expression context
					IGenericExpression<Boolean> e = null;
					if (!String.IsNullOrEmpty(expression))
						e = Utils.GetFLEEContext(new FileInfo()).CompileGeneric<Boolean>(expression);

					foreach (IFileInfo list_ in m_lists) {
						if (files) {
							// List entries have names like "Docs/"; dropping the last character
							// gives "Docs", the key the name-to-ID map uses.
							listNamesToViewIDs_add(list_.Name.Substring(0, list_.Name.Length - 1), pattern, fullNames, recursively, files, expression, list);
						} else {
							// use expression
							bool addFile = Utils.IsWildcardMatch(listPattern.ToLower(), 0, list_.Name.ToLower(), 0);
							if (addFile && e != null) {
								e.Owner = list_;
								addFile = e.Evaluate();
							}

							if (addFile)
								list.Add(list_);
						}
					}
				}
			} else {
				listNamesToViewIDs_add(listName, pattern, fullNames, recursively, files, expression, list);
			}

			return (IFileInfo[])list.ToArray(typeof(IFileInfo));
		}
		public void SetOptions(IDictionary environment)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns lists
		/// </summary>
		/// <returns>Array of IFileInfo with lists</returns>
		private IFileInfo[] getListings()
		{
			ArrayList output = new ArrayList();

			string prefix = getDirPath();

			m_listNamesToViewIDs = Utils.CreateCaseInsensitiveHashtable(true);

			XmlNode lists = m_sp.GetListCollection();
			foreach (XmlNode node in lists.ChildNodes) {
				XmlElement list = (XmlElement)node;

				// Only lists that pass both attribute checks become entries; all others are left
				// out of the map and the listing.
				if (Convert.ToInt32(list.GetAttribute(af.S.A.bme(1616507881))) == 1 && !Convert.ToBoolean(list.GetAttribute(af.S.A.bme(1616507866)))) {
					FileInfo info = new FileInfo();
					string listName = list.GetAttribute(af.S.A.bme(1616507845));
					if (string.IsNullOrEmpty(listName)) {
						listName = list.GetAttribute(af.S.A.bme(1616507832));
					} else {
						// The name is taken from a URL-like attribute: the site path prefix, or
						// else one leading character, is removed, and the text up to the next '/'
						// is kept. For "/sites/a/Docs/x" with prefix "/sites/a/" this gives
						// "Docs"; a value with no '/' after the name fails here.
						listName = listName.Substring(listName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? prefix.Length : 1);
						listName = listName.Substring(0, listName.IndexOf(System.IO.Path.AltDirectorySeparatorChar));
					}

					m_listNamesToViewIDs[listName] = list.GetAttribute(af.S.A.bme(1616507832));
					info.FullName = listName + System.IO.Path.AltDirectorySeparatorChar;
					// Both times are parsed in one fixed format with the invariant culture, so a
					// server returning another format makes the whole list fetch throw.
					info.ModifiedTime = DateTime.ParseExact(list.GetAttribute(af.S.A.bme(1616507812)), af.S.A.bme(1616507797), CultureInfo.InvariantCulture);
					info.CreatedTime = DateTime.ParseExact(list.GetAttribute(af.S.A.bme(1616505969)), af.S.A.bme(1616507797), CultureInfo.InvariantCulture);
					info.IsDirectory = true;

					output.Add(info);
				}
			}

			return (IFileInfo[])output.ToArray(typeof(IFileInfo));
		}

		/// <summary>
		/// Queries one list's items under a path prefix, pages through the results, and appends the
		/// entries that pass the depth, wildcard and expression filters to the caller's list.
		/// </summary>
		private void listNamesToViewIDs_add(string listName, string pattern, bool fullNames, bool recursively, bool files, string expression, ArrayList list)
		{
			// Get listings for specified path
			String filePattern = af.S.A.bme(1616466196);
			// A recursive wildcard pattern is split: the file part becomes an upper-cased match
			// pattern and the directory part becomes the query prefix, with a trailing slash added
			// when it is not empty.
			if (recursively && Utils.IsWildcard(pattern)) {
				filePattern = Path.GetFileName(pattern).ToUpper();
				pattern = Path.GetDirectoryName(pattern);
				if (pattern.Length > 0)
					pattern = getAltPath(pattern) + System.IO.Path.AltDirectorySeparatorChar;
			}

			// create expression context
			IGenericExpression<Boolean> e = null;
			if (!String.IsNullOrEmpty(expression))
				e = Utils.GetFLEEContext(new FileInfo()).CompileGeneric<Boolean>(expression);

			// Construct the text for servicename prefix
			string prefix = getDirPath();

			// Construct the XML representation of the CAML Query.
			XmlElement query = makeXML(af.S.A.bme(1616505955), new string[1] { prefix + listName + System.IO.Path.AltDirectorySeparatorChar + pattern });

			// 
			// THIS PART IS USING CAML TO RETURN EVERYTHING 
			// 

			// Construct the XML representation of the fields we're going to return.
			XmlElement fields = makeXML(af.S.A.bme(1616506104), new string[] {});

			// Construct the XML representation of the query options we're going to specify for our query.
			XmlElement queryOptions = makeXML(af.S.A.bme(1616506193), new string[] {});

			XmlNamespaceManager nsManager = null;
			// Each pass fetches one page; the loop ends when the response has no paging token,
			// otherwise that token is copied into the query options for the next request.
			while (true) {
				// Call the ListItems.asmx service
				XmlNode makeRow = m_sp.GetListItems((string)m_listNamesToViewIDs[listName],
					String.Empty, query, fields, af.S.A.bme(1616459089), queryOptions, String.Empty);

				// As we're using SelectSingleNode we need to declare the namespaces in use properly;
				// this is something done with an XmlNamespaceManager.
				if (nsManager == null) {
					nsManager = new XmlNamespaceManager(makeRow.OwnerDocument.NameTable);
					nsManager.AddNamespace(af.S.A.bme(1616506465), af.S.A.bme(1616506472));
				}

				// Obtain the <rs:data> element that holds all the new rows we've received.
				XmlElement data = (XmlElement)makeRow.SelectSingleNode(af.S.A.bme(1616506417), nsManager);

				// Iterate over all those elements
				foreach (XmlNode rowNode in data.ChildNodes) {
					XmlElement row = rowNode as XmlElement;
					if (row != null) {
						string rowPath = row.GetAttribute(af.S.A.bme(1616506403));
						// Row paths start with the site path, so cutting prefix.Length characters
						// leaves "list/..." paths like those getListings produces.
						rowPath = rowPath.Substring(prefix.Length);

						// For a flat listing a row is skipped if another '/' follows the queried
						// folder and is not the last character. With list "Docs" and empty
						// pattern, "Docs/A/b.txt" has '/' at 6 and is skipped, while "Docs/A" has
						// none and is kept.
						if (!recursively) {
							int index = rowPath.IndexOf(System.IO.Path.AltDirectorySeparatorChar, listName.Length +
								pattern.Length + 1);
							if (index > 0 && index + 1 < rowPath.Length)
								continue;
						}

						FileInfo info = new FileInfo();
						info.ID = row.GetAttribute(af.S.A.bme(1616506391));
						info.FullName = rowPath;
						info.ModifiedTime = Convert.ToDateTime(row.GetAttribute(af.S.A.bme(1616506370)));
						// Rows without a size attribute are treated as folders and given a
						// trailing slash, which FileInfo.Name and the directory checks depend on.
						if (row.HasAttribute(af.S.A.bme(1616506615)))
							info.Size = Convert.ToInt64(row.GetAttribute(af.S.A.bme(1616506615)));
						else {
							info.IsDirectory = true;
							info.FullName = info.FullName + System.IO.Path.AltDirectorySeparatorChar;
						}

						// Folders are kept only when full names are asked for; files always go on
						// to the wildcard and expression filters.
						bool use = info.IsDirectory ? fullNames : true;
						if (use)
							use = Utils.IsWildcardMatch(filePattern, 0, info.Name.ToUpper(), 0);
						if (use && e != null) {
							e.Owner = info;
							use = e.Evaluate();
						}

						if (use)
							list.Add(info);
					}
				}

				string token = data.GetAttribute(af.S.A.bme(1616506605));
				if (string.IsNullOrEmpty(token))
					break;

				queryOptions[af.S.A.bme(1616506544)].SetAttribute(af.S.A.bme(1616506605), token);
			}
		}

		/// <summary>
		/// Splits off the first path segment: "Docs/A/b" returns "Docs" and leaves "A/b" in path; a
		/// path with no '/' returns null and is left unchanged, and null or empty input returns
		/// null.
		/// </summary>
		private string getHeadDirectory(ref string path)
		{
			string firstDir = null;

			if (String.IsNullOrEmpty(path))
				return firstDir;

			int index = path.IndexOf(System.IO.Path.AltDirectorySeparatorChar);
			if (index != -1) {
				firstDir = path.Substring(0, index);
				path = path.Substring(index + 1);
			}

			return firstDir;
		}
		/// <summary>
		/// Each argument is XML-escaped before being formatted into the template, so names
		/// containing &amp;, &lt; or quotes don't break the parsed element; the element belongs to
		/// a new document of its own.
		/// </summary>
		private XmlElement makeXML(string xml, string[] args)
		{
			string strXML = String.Format(xml, Array.ConvertAll(args, arg => SecurityElement.Escape(arg)));

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(strXML);

			return doc.DocumentElement;
		}
		/// <summary>
		/// Copies the settings connect put on the lists proxy (timeout, credentials, token, proxy)
		/// so file transfers authenticate the same way as the SOAP calls; throws if not connected.
		/// </summary>
		private WebClient createWebClient()
		{
			checkConnected();

			WebClientSP wc = new WebClientSP();
			wc.BaseAddress = makeConnString(ServerHost, System.IO.Path.AltDirectorySeparatorChar.ToString());
			wc.UserAgent = m_sp.UserAgent;
			wc.Timeout = m_sp.Timeout;
			wc.Compression = Compression;
			wc.ConnectionSharing = ConnectionSharing;
			wc.UseDefaultCredentials = m_sp.UseDefaultCredentials;
			wc.Credentials = m_sp.Credentials;
			wc.Token = m_sp.GetToken();
			wc.Proxy = m_sp.Proxy;

			return wc;
		}
		/// <summary>
		/// Lists recursively under the name and returns the entry whose full name equals it,
		/// ignoring case and trailing slashes; throws if nothing matches.
		/// </summary>
		private FileInfo getFileInfo(String fileName)
		{
			IFileInfo[] files = GetListing(fileName, false, true);
			if (files.Length == 0)
				throw new Exception(String.Format(Res.Common.ObjectNotFound_1P, fileName));
			// The prefix query can also return siblings whose names start with this one.
			String target = fileName.TrimEnd(System.IO.Path.AltDirectorySeparatorChar);
			foreach (IFileInfo file in files)
				if (String.Equals(file.FullName.TrimEnd(System.IO.Path.AltDirectorySeparatorChar), target, StringComparison.OrdinalIgnoreCase))
					return (FileInfo)file;
			throw new Exception(String.Format(Res.Common.ObjectNotFound_1P, fileName));
		}
		private string getDirPath()
		{
			// full URL construction
			String dirPath = new Uri(ServerHost).LocalPath;

			if (!dirPath.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()))
				dirPath = dirPath + System.IO.Path.AltDirectorySeparatorChar;

			return dirPath;
		}
		/// <summary>
		/// Only the first result in the response is checked; its hex error code, such as
		/// "0x81020014", is parsed after the two-character prefix, and a non-zero code throws with
		/// the server's text or, if there is none, the GetErrorString message.
		/// </summary>
		private void checkUpdateListItemsResult(XmlNode updateNode)
		{
			// parse response and throw exceptions for failed updates
			XmlNamespaceManager nsManager = new XmlNamespaceManager(updateNode.OwnerDocument.NameTable);
			nsManager.AddNamespace(af.S.A.bme(1616506531), af.S.A.bme(1616506538));

			XmlElement updates = (XmlElement)updateNode.ChildNodes[0];

			// aggregate errors
			uint cErrors = uint.Parse(updates.SelectSingleNode(af.S.A.bme(1616506750), nsManager).InnerText.Substring(2), NumberStyles.AllowHexSpecifier);
			if (cErrors != 0) {
				XmlNode errCode = updates.SelectSingleNode(af.S.A.bme(1616506707), nsManager);

				string errStr = errCode != null ? errCode.InnerText : string.Empty;

				// use global table
				if (String.IsNullOrEmpty(errStr))
					errStr = GetErrorString(cErrors);

				throw new Exception(errStr);
			}
		}
		/// <summary>
		/// Trims and normalizes the path; an empty result becomes "/" so callers always get a
		/// non-empty path to trim or split.
		/// </summary>
		private static string getAltPath(string path)
		{
			path = Utils.GetAltDirectoryPath(path.Trim());
			if (path == String.Empty)
				path = System.IO.Path.AltDirectorySeparatorChar.ToString();
			return path;
		}

		// Сервис для работы со списками (передачи текста в GZip)
		private sealed class GzipListsService : ListsEx
		{
			public GzipListsService()
			{
				// Asks the proxy to accept compressed responses; the base GetWebRequest still adds
				// the token headers before the request is wrapped.
				base.EnableDecompression = true;
			}

			protected override WebRequest GetWebRequest(Uri uri)
			{
				WebRequest webRequest = base.GetWebRequest(uri);
				return new GzipWebRequest(webRequest);
			}
		}
		// Сервис для работы с представлениями (передачи текста в GZip)
		private sealed class GzipViewsService : ViewsEx 
		{
			public GzipViewsService()
			{
				base.EnableDecompression = true;
			}

			protected override WebRequest GetWebRequest(Uri uri)
			{
				WebRequest webRequest = base.GetWebRequest(uri);
				return new GzipWebRequest(webRequest);
			}
		}

		// Сервис для работы со списками (передачи файлов)
		// Является оберткой для WebClient с возможностью передачи текста в GZip
		private sealed class WebClientSP : WebClient
		{
			private string m_userAgent;
			private int m_timeout;
			private bool m_compression;
			private bool m_connectionSharing;
			private string m_token;

			public WebClientSP()
			{
			}

			protected override WebRequest GetWebRequest(Uri uri)
			{
				HttpWebRequest webRequest = (HttpWebRequest)base.GetWebRequest(uri);

				webRequest.PreAuthenticate = true;
				webRequest.UserAgent = UserAgent;
				webRequest.Timeout = Timeout;
				// Decompression is turned on only when compression is configured, matching the
				// SOAP proxies.
				webRequest.AutomaticDecompression = Compression ? DecompressionMethods.GZip : DecompressionMethods.None;

				if (ConnectionSharing) {
					webRequest.UnsafeAuthenticatedConnectionSharing = true;
					webRequest.ConnectionGroupName = af.S.A.bme(1616462131);
				}

				// Same fixed header and conditional token header as the SOAP proxies, so file
				// requests pass the same cookie-based authentication.
				webRequest.Headers.Add(af.S.A.bme(1616509976), af.S.A.bme(1616510206));
				if (!String.IsNullOrEmpty(Token))
					webRequest.Headers.Add(af.S.A.bme(1616510182), Token);

				return Compression ? new GzipWebRequest(webRequest) : webRequest;
			}

			public String UserAgent
			{
				get { return m_userAgent; }
				set { m_userAgent = value; }
			}
			public int Timeout
			{
				get { return m_timeout; }
				set { m_timeout = value; }
			}
			public bool Compression
			{
				get { return m_compression; }
				set { m_compression = value; }
			}
			public bool ConnectionSharing
			{
				get { return m_connectionSharing; }
				set { m_connectionSharing = value; }
			}
			public string Token
			{
				get { return m_token; }
				set { m_token = value; }
			}
		}

		/// <summary>
		/// Listing entry shared by lists, folders and files; ID is the server item ID, used by
		/// delete and rename, and folder names end with '/'.
		/// </summary>
		private sealed class FileInfo : IFileInfo
		{
			private string m_ID;
			private string m_fullName;
			private long m_size;
			private DateTime m_modifiedTime;
			private bool m_isDirectory;
			private DateTime m_createdTime;
			private string m_hash;

			public FileInfo()
			{
			}
			public string Name
			{
				get
				{
					// Find the last element of the filename
					int slashpos = FullName.LastIndexOf(System.IO.Path.AltDirectorySeparatorChar);
					if (FullName.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()))
						slashpos = FullName.LastIndexOf(System.IO.Path.AltDirectorySeparatorChar, slashpos - 1);

					return FullName.Substring(slashpos + 1);
				}
			}
			internal string ID
			{
				get { return m_ID; }
				set { m_ID = value; }
			}
			public string FullName
			{
				get { return m_fullName; }
				set { m_fullName = value; }
			}
			public long Size
			{
				get { return m_size; }
				set { m_size = value; }
			}
			public DateTime ModifiedTime
			{
				get { return m_modifiedTime; }
				set { m_modifiedTime = value; }
			}
			public bool IsDirectory
			{
				get { return m_isDirectory; }
				set { m_isDirectory = value; }
			}
			public DateTime CreatedTime
			{
				get { return m_createdTime; }
				set { m_createdTime = value; }
			}
			public string Hash
			{
				get { return m_hash; }
				set { m_hash = value; }
			}
		}
	}
}
