/*
 * Connects an SSIS component to a SharePoint site through the Lists and Views SOAP services and
 * presents the site's document libraries and folders as a file system for upload, download,
 * listing, rename and delete. Connect validates the settings, builds both service proxies with
 * credentials, timeout, proxy and optional gzip, and for Online deployments obtains a sign-in
 * cookie through a WS-Trust token exchange. The token cookie is then sent on every SOAP and
 * WebClient request. The non-null Lists proxy is the connected flag, so every file operation calls
 * _CheckConnected first. The top-level library list is cached at connect time, and the current
 * working directory is kept in a field.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Xml;
using System.Text;
using System.Security;
using System.Collections;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Globalization;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SharePoint
{
	/// <summary>
	/// Connection state and settings are held per instance; Connect and Close serialize on the
	/// instance itself.
	/// </summary>
	internal class Connection: IConnection, IFtpClient, IDisposable
	{
		/// <summary>
		/// Fixed service paths, defaults and SOAP templates; in the templates the text after each
		/// colon, such as {0:To}, is a format specifier that string arguments ignore, so only the
		/// index matters.
		/// </summary>
		public class Consts
		{
			public const string ListsSuffix = @"/_vti_bin/Lists.asmx";
			public const string ViewsSuffix = @"/_vti_bin/Views.asmx";
			/// <summary>
			/// Seconds; _Connect multiplies the timeout by 1000 for the proxies.
			/// </summary>
			public const int    DefaultServerTimeout = 100;
			public const int    DefaultProxyPort = 0;
			/// <summary>
			/// String columns wider than this become DT_NTEXT in GetDtsTypeFromField.
			/// </summary>
			public const int    DefaultStringColumnLen = 4000;
			public const string Office365STS = @"https://login.microsoftonline.com/extSTS.srf";
			public const string AuthUrl_1P = @"{0}/_forms/default.aspx?wa=wsignin1.0";
			public const string GetUserRealm_1P = @"https://login.microsoftonline.com/GetUserRealm.srf?login={0}&xml=1";
			/// <summary>
			/// Indices: 0 is the STS address for the To header, 1 the security header content, 2
			/// the AppliesTo endpoint address, and 3 an optional policy reference element, which
			/// may be empty.
			/// </summary>
			public const string RequestToken_4P = @"
				<s:Envelope xmlns:s=""http://www.w3.org/2003/05/soap-envelope""
				  xmlns:a=""http://www.w3.org/2005/08/addressing""
				  xmlns:u=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd""
				  xmlns:wsp=""http://schemas.xmlsoap.org/ws/2004/09/policy"">
					<s:Header>
						<a:Action s:mustUnderstand=""1"">http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue</a:Action>
						<a:To s:mustUnderstand=""1"">{0:To}</a:To>
						<o:Security s:mustUnderstand=""1"" xmlns:o=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd"">{1:security}</o:Security>
					</s:Header>
					<s:Body>
						<t:RequestSecurityToken xmlns:t=""http://schemas.xmlsoap.org/ws/2005/02/trust"">
							<t:RequestType>http://schemas.xmlsoap.org/ws/2005/02/trust/Issue</t:RequestType>
							<wsp:AppliesTo>
								<a:EndpointReference>
									<a:Address>{2:endpoint}</a:Address>
								</a:EndpointReference>
							</wsp:AppliesTo>
							<t:KeyType>http://schemas.xmlsoap.org/ws/2005/05/identity/NoProofKey</t:KeyType>
							{3:policy}
						</t:RequestSecurityToken>
					</s:Body>
				</s:Envelope>
				";
			
			/// <summary>
			/// Username and password are passed through SecurityElement.Escape before they are
			/// formatted into this template.
			/// </summary>
			public const string UsernameToken_2P = @"
				<o:UsernameToken>
					<o:Username>{0:user}</o:Username>
					<o:Password>{1:pwd}</o:Password>
				</o:UsernameToken>
			";
		}
		
		/// <summary>
		/// Values parsed by _ParseAuthHeader from the site's authentication challenge; only
		/// ServicePolicy is read later, to build the policy reference.
		/// </summary>
		public class AuthHeader
		{
			public string IdcrlType;
			public string Endpoint;
			public string ServicePolicy;
			public string ServiceTarget;
		}

		/// <summary>
		/// Lists proxy that turns SOAP faults into plain exceptions carrying the fault detail XML,
		/// and attaches the sign-in cookie to each request.
		/// </summary>
		internal class ListsEx : WelreRio.SharePoint.Lists.Lists
		{
			/// <summary>
			/// Cookie header value ("FedAuth...; rtFa...") for Online sites; it stays null
			/// otherwise, and then no Cookie header is added.
			/// </summary>
			private string m_token;

			public ListsEx()
			{
			}

			public void SetToken(string token)
			{
				m_token = token;
			}

			public string GetToken()
			{
				return m_token;
			}

			/// <summary>
			/// The four wrappers below hide the base methods with new, so they apply only when
			/// called through a ListsEx reference, as m_lists is typed.
			/// </summary>
			public new XmlNode GetListAndView(string listName, string viewName)
			{
				XmlNode retNode = null;
				try
				{
					retNode = base.GetListAndView(listName, viewName);
				}
				catch (SoapException exception)
				{
					_ThrowException(exception);
				}
				return retNode;
			}

			public new XmlNode GetListItems(string listName, string viewName, XmlNode query, XmlNode viewFields, string rowLimit, XmlNode queryOptions, string webID)
			{
				XmlNode retNode = null;
				try
				{
					retNode = base.GetListItems(listName, viewName, query, viewFields, rowLimit, queryOptions, webID);
				}
				catch (SoapException exception)
				{
					_ThrowException(exception);
				}
				return retNode;
			}

			public new XmlNode UpdateListItems(string listName, XmlNode updates)
			{
				XmlNode retNode = null;
				try
				{
					retNode = base.UpdateListItems(listName, updates);
				}
				catch (SoapException exception)
				{
					_ThrowException(exception);
				}
				return retNode;
			}

			public new XmlNode GetListCollection()
			{
				XmlNode retNode = null;
				try
				{
					retNode = base.GetListCollection();
				}
				catch (SoapException exception)
				{
					_ThrowException(exception);
				}
				return retNode;
			}

			/// <summary>
			/// Each outgoing SOAP request gets the forms-auth header and, when a token is set, the
			/// stored cookie.
			/// </summary>
			protected override WebRequest GetWebRequest(Uri uri)
			{
				WebRequest ret = base.GetWebRequest(uri);
				ret.Headers.Add(@"X-FORMS_BASED_AUTH_ACCEPTED", @"f");
				if (!string.IsNullOrEmpty(m_token))
					ret.Headers.Add(@"Cookie", m_token);
				return ret;
			}
			
			/// <summary>
			/// The fault's Detail inner XML becomes the message, and the original SoapException is
			/// kept as the inner exception.
			/// </summary>
			private void _ThrowException(SoapException exception)
			{
				throw new Exception(exception.Detail.InnerXml, exception);
			}
		}
		
		/// <summary>
		/// Gzip variant chosen by _Connect when Compression is on: response decompression is
		/// enabled and each request is wrapped in GzipWebRequest.
		/// </summary>
		private class GzipListsService : ListsEx
		{
			public GzipListsService()
			{
				EnableDecompression = true;
			}

			protected override WebRequest GetWebRequest(Uri uri)
			{
				return new GzipWebRequest(base.GetWebRequest(uri));
			}
		}

		/// <summary>
		/// Views counterpart of ListsEx: it adds the same headers and cookie but does not wrap SOAP
		/// faults.
		/// </summary>
		internal class ViewsEx : WelreRio.SharePoint.Views.Views
		{
			private string m_token;

			public ViewsEx()
			{
			}

			public void SetToken(string token)
			{
				m_token = token;
			}

			protected override WebRequest GetWebRequest(Uri uri)
			{
				WebRequest ret = base.GetWebRequest(uri);
				ret.Headers.Add(@"X-FORMS_BASED_AUTH_ACCEPTED", @"f");
				if (!string.IsNullOrEmpty(m_token))
					ret.Headers.Add(@"Cookie", m_token);
				return ret;
			}
		}
		
		private class GzipViewsService: ViewsEx
		{
			public GzipViewsService()
			{
				EnableDecompression = true;
			}

			protected override WebRequest GetWebRequest(Uri uri)
			{
				return new GzipWebRequest(base.GetWebRequest(uri));
			}
		}
		
		/// <summary>
		/// Holds the full settings string, including passwords, after the ConnectionString getter
		/// runs; it is also the source that _Construct parses.
		/// </summary>
		internal string m_connectionString;

		private SharePointConnectionManager.DeploymentTypes m_depType;
		private string m_serverHost;
		private string m_serverUser;
		private string m_serverPwd;
		private int m_serverTimeout;
		private bool m_retainSameConnection;
		private bool m_compression;
		private bool m_connectionSharing;
		private string m_proxyHost;
		private int m_proxyPort;
		private string m_proxyUser;
		private string m_proxyPwd;
		private string m_proxyBypassList;
		private bool m_proxyBypassLocal;
		/// <summary>
		/// Non-null exactly while connected; IsConnected tests this field alone.
		/// </summary>
		private ListsEx m_lists;
		private ViewsEx m_views;
		/// <summary>
		/// Cached top-level document libraries, each a directory entry whose name ends in "/"; it
		/// is filled in _Connect and by CreateDirectory.
		/// </summary>
		private IFileInfo[] m_filesList;
		/// <summary>
		/// Relative working path; it is reset to "/" on construction and cleanup, and SendFile and
		/// SendStream use it as a prefix.
		/// </summary>
		private string m_currentDirectory;
        /// <summary>
        /// Maps a library's URL segment to its list title, because GetListItems needs the title
        /// while paths carry the URL segment.
        /// </summary>
        private Hashtable m_filesListNameToTitle;
		
		public Connection()
		{
			m_connectionString = string.Empty;
			m_serverHost = string.Empty;
			m_serverUser = string.Empty;
			m_serverPwd = string.Empty;
			m_serverTimeout = Consts.DefaultServerTimeout;
			m_retainSameConnection = true;
			m_proxyHost = string.Empty;
			m_proxyUser = string.Empty;
			m_proxyPwd = string.Empty;
			m_proxyBypassList = string.Empty;
			// "/" marks the root; SetWorkingDirectory treats this value specially.
			m_currentDirectory = Path.AltDirectorySeparatorChar.ToString();
			// Called before any web request is made by this instance.
			WelreRio.SqlServer.SSIS.Utils.EnableStrongTls();
		}

		/// <summary>
		/// Close does nothing when RetainSameConnection is true, so disposing then leaves the
		/// proxies open.
		/// </summary>
		public void Dispose()
		{
			if (IsConnected())
				Close();
		}

		/// <summary>
		/// Only the first call on a disconnected instance builds the proxies; later calls return
		/// the same connected instance.
		/// </summary>
		public object Connect()
		{
 			lock (this)
			{
				if (!IsConnected())
					_Connect();
			}
			return this;
		}

		/// <summary>
		/// With RetainSameConnection true (the default) this is a no-op, and the connection lives
		/// until the setting is turned off.
		/// </summary>
		public void Close()
		{
			if (!RetainSameConnection)
			{
 				lock (this)
				{
					if (IsConnected())
						_Cleanup();
				}
			}
		}
		
		public bool IsConnected()
		{
			return (m_lists != null);
		}
		
		/// <summary>
		/// 0 selects the Lists proxy and 1 the Views proxy; any other value throws.
		/// </summary>
		public object GetService(int service)
		{
			object ret = null;
			
			_CheckConnected();

			switch (service)
			{
				case 0: ret = m_lists; break;
				case 1: ret = m_views; break;
				default: throw new Exception(@"Unhandled service type.");
			}
			
			return ret;
		}

		/// <summary>
		/// Returns the cookie string built by _GetTokenCookie, or null for non-Online sites.
		/// </summary>
		public string GetTokenCookie()
		{
			_CheckConnected();
			return m_lists.GetToken();
		}
		
		/// <summary>
		/// Explicit interface view that exposes the deployment type as its underlying int.
		/// </summary>
		int IConnection.DeploymentType
		{
			get { return (int)m_depType; }
			set { m_depType = (SharePointConnectionManager.DeploymentTypes)value; }
		}
		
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
			get { return m_serverPwd; }
			set { m_serverPwd = value; }
		}

		public int ServerTimeout
		{
			get { return m_serverTimeout; }
			set { m_serverTimeout = value; }
		}

		/// <summary>
		/// The setter calls Close, so switching to false while connected disconnects at once.
		/// </summary>
		public bool RetainSameConnection
		{
			get { return m_retainSameConnection; }
			set 
			{ 
				m_retainSameConnection = value;
				Close();
			}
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
		
		/// <summary>
		/// The returned string leaves out both passwords, the bypass list and the bypass-local
		/// flag; the full string with those keys is stored only in m_connectionString.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				string connectionString =
						@"DeploymentType=" + DeploymentType + ";" +
						@"ServerHost=" + ServerHost + ";" + 
						@"ServerUser=" + ServerUser + ";" +
						@"ServerTimeout=" + ServerTimeout + ";" +
						@"RetainSameConnection=" + RetainSameConnection + ";" +
						@"Compression=" + Compression + ";" +
						@"ConnectionSharing=" + ConnectionSharing + ";" +
						@"ProxyHost=" + ProxyHost + ";" +
						@"ProxyPort=" + ProxyPort + ";" +
						@"ProxyUser=" + ProxyUser + ";"
						;
				m_connectionString = connectionString +
						@"ServerPassword=" + ServerPassword + ";" + 
						@"ProxyPassword=" + ProxyPassword + ";" +
						@"ProxyBypassList=" + ProxyBypassList + ";" +
						@"ProxyBypassLocal=" + ProxyBypassLocal + ";"
						;
				return connectionString;
			}
			// A null value becomes empty, and _Construct is then called with default arguments.
			set 
			{ 
				m_connectionString = value;
				if (m_connectionString == null)
					m_connectionString = string.Empty;
				// A non-empty string overrides each property found in it. With an empty string the
				// default arguments leave ServerHost, timeout and the other properties at their
				// current values.
				_Construct(SharePointConnectionManager.DeploymentTypes.Premise, string.Empty, string.Empty, string.Empty, Consts.DefaultServerTimeout, true, false, false, string.Empty, Consts.DefaultProxyPort, string.Empty, string.Empty, string.Empty, false);
			}
		}

		public SharePointConnectionManager.DeploymentTypes DeploymentType
		{
			get { return m_depType; }
			set { m_depType = value; }
		}
		
		/// <summary>
		/// Applies settings from m_connectionString when it is non-empty, otherwise from the
		/// arguments. In either case a missing or default value keeps the property's current value.
		/// </summary>
		private void _Construct
		(
			SharePointConnectionManager.DeploymentTypes depType, 
			string serverHost, 
			string serverUser, 
			string serverPwd, 
			int serverTimeout,
			bool retainSameConnection,
			bool compression,
			bool connectionSharing,
			string proxyHost, 
			int proxyPort, 
			string proxyUser, 
			string proxyPwd, 
			string proxyBypassList,
			bool proxyBypassLocal
		)
		{
			// Each key falls back to the current property value when it is absent.
			// RetainSameConnection goes through its setter, which can close an open connection.
			if (!string.IsNullOrEmpty(m_connectionString))
			{
				// The parameter text must name a DeploymentTypes member, or Enum.Parse throws.
				DeploymentType = (SharePointConnectionManager.DeploymentTypes)Enum.Parse(typeof(SharePointConnectionManager.DeploymentTypes), Utils.GetParameter(m_connectionString, "DeploymentType", DeploymentType));
				ServerHost = Utils.GetParameter(m_connectionString, "ServerHost", ServerHost);
				ServerUser = Utils.GetParameter(m_connectionString, "ServerUser", ServerUser);
				ServerPassword = Utils.GetParameter(m_connectionString, "ServerPassword", ServerPassword);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
				Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "Compression", Compression));
				ConnectionSharing = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ConnectionSharing", ConnectionSharing));
				ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
				ProxyPort = (int)Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
				ProxyBypassList = Utils.GetParameter(m_connectionString, "ProxyBypassList", ProxyBypassList);
				ProxyBypassLocal = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ProxyBypassLocal", ProxyBypassLocal));
			}
			else
			{
				// An argument replaces the current value only when it differs from its default, so
				// a timeout of 100 or a proxy port of 0 never overrides.
				DeploymentType = (int)depType != 0 ? depType : DeploymentType;
				ServerHost = !string.IsNullOrEmpty(serverHost) ? serverHost : ServerHost;
				ServerUser = !string.IsNullOrEmpty(serverUser) ? serverUser : ServerUser;
				ServerPassword = !string.IsNullOrEmpty(serverPwd) ? serverPwd : ServerPassword;
				ServerTimeout = serverTimeout != Consts.DefaultServerTimeout ? serverTimeout : ServerTimeout;
				RetainSameConnection = retainSameConnection != true ? retainSameConnection : RetainSameConnection;
				Compression = compression != false ? compression : Compression;
				ConnectionSharing = connectionSharing != false ? connectionSharing : ConnectionSharing;
				ProxyHost = !string.IsNullOrEmpty(proxyHost) ? proxyHost : ProxyHost;
				ProxyPort = proxyPort != Consts.DefaultProxyPort ? proxyPort : ProxyPort;
				ProxyUser = !string.IsNullOrEmpty(proxyUser) ? proxyUser : ProxyUser;
				ProxyPassword = !string.IsNullOrEmpty(proxyPwd) ? proxyPwd : ProxyPassword;
				ProxyBypassList = !string.IsNullOrEmpty(proxyBypassList) ? proxyBypassList : ProxyBypassList;
				ProxyBypassLocal = proxyBypassLocal != false ? proxyBypassLocal : ProxyBypassLocal;
			}
		}
		
		/// <summary>
		/// Fails when ServerHost is empty. For Online it also needs an email-shaped user and a
		/// non-empty password; other deployment types need only the host.
		/// </summary>
		private bool _Validate(ref string message)
		{
			bool res = false;
			
			if (string.IsNullOrEmpty(ServerHost))
				message = Res.Connections.InvalidServerHost;
			else 
			{
			    if (DeploymentType == SharePointConnectionManager.DeploymentTypes.Online)
				{
					if (!Utils.CheckEmail(ServerUser))
						message = Res.Connections.InvalidServerUser;
					else if (string.IsNullOrEmpty(ServerPassword))
						message = Res.Connections.InvalidServerPwd;
					else 
						res = true;
				}
				else res = true;
			}
			
			return res;
		}
		
		/// <summary>
		/// Maps a list field's Type attribute to an SSIS data type. Boolean-like types give
		/// DT_BOOL, DateTime gives DT_DBTIMESTAMP, Number and Currency give DT_R8, Counter and
		/// Integer give DT_I4, Guid gives DT_GUID, and every other type becomes a string.
		/// </summary>
		internal static void GetDtsTypeFromField(XmlElement field, out DataType DtsType, out int Length, out int Precision, out int Scale, out int CodePage)
		{
			DtsType = DataType.DT_WSTR;
			Length = 0;
			Precision = 0;
			Scale = 0;
			CodePage = 0;

			switch (field.Attributes[@"Type"].Value)
			{
				case @"Boolean":
				case @"AllDayEvent":
				case @"CrossProjectLink":
				case @"Recurrence": DtsType = DataType.DT_BOOL; break;
				
				case @"DateTime": DtsType = DataType.DT_DBTIMESTAMP; break;
				
				case @"Number":
				case @"Currency": DtsType = DataType.DT_R8; break;
				
				case @"Counter":
				case @"Integer": DtsType = DataType.DT_I4; break;
				
				case @"Guid": DtsType = DataType.DT_GUID; break;

				// MaxLength 255 yields DT_WSTR of length 255. A field without MaxLength yields
				// 4000, and MaxLength 5000 exceeds 4000, so it becomes DT_NTEXT with length 0.
				default : 
					Length = field.HasAttribute(@"MaxLength") ? Convert.ToInt32(field.Attributes[@"MaxLength"].Value) : Consts.DefaultStringColumnLen;
					if (Length > Consts.DefaultStringColumnLen) 
					{
						DtsType = DataType.DT_NTEXT;
						Length = 0;
					}
					break;
			}
		}
		
		private void _CheckConnected()
		{
			if (!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);
		}

		/// <summary>
		/// Returns the first Set-Cookie value that starts with the name, including its attributes,
		/// and throws when there is none.
		/// </summary>
		private string _GetCookieByName(WebHeaderCollection headers, string name)
		{
			string retval = string.Empty;
			string[] setCookie = headers.GetValues(@"Set-Cookie");
			if (setCookie != null)
			{
				foreach (string value in setCookie)
				{
					if (value.StartsWith(name))
					{
						retval = value;
						break;
					}
				}
			}
			if (string.IsNullOrEmpty(retval))
				throw new Exception(string.Format(@"'{0}' cookie not found.", name));
			return retval;
		}
		
		/// <summary>
		/// Online sign-in: finds the tenant's realm type, gets a binary security token either
		/// directly from the STS or through a federated identity provider, and then posts it to the
		/// site to receive the FedAuth and rtFa cookies. m_lists.Proxy must already be set.
		/// </summary>
		private string _GetTokenCookie()
		{
			string retval = string.Empty;

			AuthHeader hdr = _GetAuthHeader(new Uri(ServerHost).GetLeftPart(UriPartial.Authority));
			// No policy in the challenge means no PolicyReference element in the token request.
			string policyRef = string.IsNullOrEmpty(hdr.ServicePolicy) ? string.Empty : string.Format(@"<wsp:PolicyReference URI=""{0}""></wsp:PolicyReference>", hdr.ServicePolicy);
			
			// This first holds the realm lookup URL and is reused for the federation metadata URL.
			string mexUrl = string.Format(Consts.GetUserRealm_1P, SecurityElement.Escape(ServerUser));
			XmlDocument xdoc = Utils.CallWebService(mexUrl, m_lists.Proxy, null);
			
            string nameSpaceType = xdoc.DocumentElement.SelectSingleNode(@"NameSpaceType").InnerText;
			
			// Federated accounts authenticate at their own identity provider first; any other
			// namespace type sends the username and password straight to the STS.
			if (nameSpaceType == @"Federated")
			{
            	mexUrl = xdoc.DocumentElement.SelectSingleNode(@"MEXURL").InnerText;
				if (string.IsNullOrEmpty(mexUrl))
					throw new InvalidOperationException("MEXURL is empty." + Environment.NewLine + Utils.FormatXml(xdoc));
				xdoc = _AuthenticateDelegate(mexUrl, policyRef);
			}
			else
			{
				string security = string.Format(
					Consts.UsernameToken_2P, 
					SecurityElement.Escape(ServerUser), 
					SecurityElement.Escape(ServerPassword)
					);

				string request = string.Format(
					Consts.RequestToken_4P,
					Consts.Office365STS,
					security,
					ServerHost,
					policyRef
					);

				// Same request shape as the federated path's final step, but carrying a username
				// token in place of a SAML assertion.
				xdoc = Utils.CallWebService(Consts.Office365STS, m_lists.Proxy, request);
			}
			
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc.NameTable);
			nsmgr.AddNamespace(@"S", @"http://www.w3.org/2003/05/soap-envelope");
			nsmgr.AddNamespace(@"wst", @"http://schemas.xmlsoap.org/ws/2005/02/trust");
			nsmgr.AddNamespace(@"wsse", @"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");

			// A missing token throws with the formatted response, which usually carries the STS
			// error.
			XmlNode tokenNode = xdoc.SelectSingleNode(@"S:Envelope/S:Body/wst:RequestSecurityTokenResponse/wst:RequestedSecurityToken/wsse:BinarySecurityToken", nsmgr);
			
			if (tokenNode == null)
				throw new InvalidOperationException("Unable to find token." + Environment.NewLine + Utils.FormatXml(xdoc));
			
			// The token text is posted to the site's sign-in page; redirects are turned off so the
			// Set-Cookie headers of this response can be read.
			HttpWebRequest request2 = (HttpWebRequest)WebRequest.Create(new Uri(ServerHost).GetLeftPart(UriPartial.Authority) + @"/_forms/default.aspx?wa=wsignin1.0");
			request2.Method = @"POST";
			request2.AllowAutoRedirect = false;
			request2.Proxy = m_lists.Proxy;

			using (Stream stream = request2.GetRequestStream())
			{
				byte[] data = Encoding.UTF8.GetBytes(tokenNode.InnerText);
				stream.Write(data, 0, data.Length);
			}

			using (WebResponse response = request2.GetResponse())
			{
				// Both cookies are required, and each throws if absent; they are joined as
				// "FedAuth=...; rtFa=..." with their attributes included.
				retval = string.Format(@"{0}; {1}", _GetCookieByName(response.Headers, @"FedAuth"), _GetCookieByName(response.Headers, @"rtFa"));
            }
            
			return retval;
		}
		
		/// <summary>
		/// Federated path: reads the identity provider's metadata for the username WS-Trust
		/// endpoint, requests a SAML assertion there, and exchanges that assertion at the central
		/// STS for a response that the caller searches for the binary token.
		/// </summary>
		private XmlDocument _AuthenticateDelegate(string mexUrl, string policyRef)
		{
			// Service address        
			XmlDocument xdoc = Utils.CallWebService(mexUrl, m_lists.Proxy, null);
			
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc.NameTable);
			nsmgr.AddNamespace(@"wsdl", @"http://schemas.xmlsoap.org/wsdl/");
			nsmgr.AddNamespace(@"ad", @"http://www.w3.org/2005/08/addressing");
			
			// Only the port bound to UserNameWSTrustBinding_IWSTrustFeb2005Async is accepted; if
			// the metadata has no such port, this throws.
			XmlNode mexAddr = xdoc.DocumentElement.SelectSingleNode(@"wsdl:service/wsdl:port[@binding='tns:UserNameWSTrustBinding_IWSTrustFeb2005Async']/ad:EndpointReference/ad:Address", nsmgr);
			
			if (mexAddr == null)
				throw new InvalidOperationException("Unable to find token service address." + Environment.NewLine + Utils.FormatXml(xdoc));
				
            string srfUrl = mexAddr.InnerText;

			// Delegate security token
			string request = string.Format(
				Consts.RequestToken_4P,
				srfUrl,
				string.Format(
					Consts.UsernameToken_2P, 
					SecurityElement.Escape(ServerUser), 
					SecurityElement.Escape(ServerPassword)
				    ),
				@"urn:federation:MicrosoftOnline",
				string.Empty
				);
            
			// The AppliesTo value is the federation URN and no policy is sent, because this token
			// targets the central STS rather than the site.
			xdoc = Utils.CallWebService(srfUrl, m_lists.Proxy, request);

			nsmgr = new XmlNamespaceManager(xdoc.NameTable);
            nsmgr.AddNamespace(@"S", @"http://www.w3.org/2003/05/soap-envelope");
            nsmgr.AddNamespace(@"wst", @"http://schemas.xmlsoap.org/ws/2005/02/trust");
            nsmgr.AddNamespace(@"saml", @"urn:oasis:names:tc:SAML:1.0:assertion");
            
			XmlNode samlNode = xdoc.DocumentElement.SelectSingleNode(@"S:Body/wst:RequestSecurityTokenResponse/wst:RequestedSecurityToken/saml:Assertion", nsmgr);
			
			if (samlNode == null)
				throw new InvalidOperationException("Delegate token node not found." + Environment.NewLine + Utils.FormatXml(xdoc));
			
			// The SAML assertion XML becomes the security header, and the site URL with its policy
			// becomes the AppliesTo target.
			request = string.Format(
				Consts.RequestToken_4P,
				Consts.Office365STS,
				samlNode.OuterXml,
				ServerHost,
				policyRef
				);

			xdoc = Utils.CallWebService(Consts.Office365STS, m_lists.Proxy, request);
			return xdoc;
		}

		/// <summary>
		/// Builds both proxies, configures them identically, signs in when Online and loads the
		/// library cache. Any failure after the proxies exist disposes them, so IsConnected stays
		/// false.
		/// </summary>
		private void _Connect()
		{
			string message = string.Empty;
			
			if (!_Validate(ref message))
				throw new Exception(message);
			
			// Proxies are created before the try block, so _Cleanup in the catch can always
			// dispose them.
			if (Compression)
			{
				m_lists = new GzipListsService();
				m_views = new GzipViewsService();
			}
			else
			{
				m_lists = new ListsEx();
				m_views = new ViewsEx();
			}
			
			try
			{
				m_lists.Url = _GetUrl(ServerHost, Consts.ListsSuffix);
				m_views.Url = _GetUrl(ServerHost, Consts.ViewsSuffix);

				m_lists.UserAgent = m_views.UserAgent = Res.Common.LibraryTitle;
				// ServerTimeout is in seconds; the default of 100 becomes 100000 milliseconds.
				m_lists.Timeout = m_views.Timeout = ServerTimeout * 1000;
				m_lists.PreAuthenticate = m_views.PreAuthenticate = true;
			    
				// An empty user means the process's Windows credentials; otherwise
				// Utils.GetDomainFromUser strips the domain from the user name and returns it
				// separately.
				if (string.IsNullOrEmpty(ServerUser))
				{
					m_lists.UseDefaultCredentials = m_views.UseDefaultCredentials = true;
				}
				else
				{
					string username = ServerUser;
					string domain = Utils.GetDomainFromUser(ref username);
					m_lists.Credentials = m_views.Credentials = new NetworkCredential(username, ServerPassword, domain);
				}
				
				// When sharing is on, both proxies use the connection group "default", so
				// authenticated connections can be reused across requests.
				m_lists.UnsafeAuthenticatedConnectionSharing = m_views.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;
				if (ConnectionSharing)
				{
					m_lists.ConnectionGroupName = m_views.ConnectionGroupName = @"default";
				}
				
				// The proxy is used only when a host is set; an empty proxy user means default
				// credentials. The bypass list is comma-separated with empty entries dropped.
				if (!string.IsNullOrEmpty(ProxyHost))
				{
					WebProxy webProxy = new WebProxy(ProxyHost, ProxyPort);
					if (string.IsNullOrEmpty(ProxyUser))
					{
						webProxy.UseDefaultCredentials = true;
					}
					else
					{
						webProxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
					}
					if (!string.IsNullOrEmpty(ProxyBypassList))
					{
						webProxy.BypassList = ProxyBypassList.Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);
					}
					webProxy.BypassProxyOnLocal = ProxyBypassLocal;
					m_views.Proxy = m_lists.Proxy = webProxy;
				}

				// The token must be fetched after the proxy is set, because each token call uses
				// m_lists.Proxy.
				if (DeploymentType == SharePointConnectionManager.DeploymentTypes.Online)
				{
					string token = _GetTokenCookie();
					m_lists.SetToken(token);
					m_views.SetToken(token);
				}
				
				// The top-level library list is fetched once per connection and cached; later root
				// listings read the cache, which only CreateDirectory refreshes after adding a library.
				m_filesList = _GetFilesList();
			}
			catch
			{
				// Resets proxies, cache and working directory before the original exception is
				// rethrown.
				_Cleanup();
				throw;
			}
		}
		
		private string _GetUrl(string host, string suffix)
		{
			string url = host;
			if  (!url.StartsWith(@"http"))
				url = @"http://" + url;
			url += suffix;
			return url;
		}
		
		/// <summary>
		/// Sends an anonymous request that advertises IDCRL support and reads the authentication
		/// parameters from the reply; a failed status still counts if a response came back.
		/// </summary>
		private AuthHeader _GetAuthHeader(string url)
		{
			HttpWebRequest request2 = (HttpWebRequest)WebRequest.Create(url);
			request2.Headers[@"X-FORMS_BASED_AUTH_ACCEPTED"] = @"f";
			request2.Headers[@"X-IDCRL_ACCEPTED"] = @"t";
			request2.Proxy = m_lists.Proxy;
			
			WebResponse response = null;
            
			try
			{
				response = request2.GetResponse();
			}
			catch (WebException wex)
			{
				// Exceptions still carry response headers
				response = wex.Response;
				if (response == null)
					throw;
			}
			
			// The IDCRL parameter header is preferred; WWW-Authenticate is the fallback.
			string authHeader = response.Headers["X-IDCRL_AUTH_PARAMS_V1"];
			if (string.IsNullOrEmpty(authHeader))
			{
				authHeader = response.Headers[HttpResponseHeader.WwwAuthenticate];
			}
			
			response.Close();
			return _ParseAuthHeader(authHeader);
		}
		
		/// <summary>
		/// Splits on commas and then on "="; for example ' Policy="P" ' gives ServicePolicy P. Only
		/// the text between the first and second "=" is kept, and unknown keys are ignored.
		/// </summary>
		private AuthHeader _ParseAuthHeader(string authHeader)
		{
			AuthHeader hdr = new AuthHeader();
			var tokens = authHeader.Split(',');
			for (int i = 0, n = tokens.Length; i < n; i++)
			{
				var item = tokens[i].Trim();
				var pair = item.Split('=');
				if (pair.Length >= 2)
				{
					pair[1] = pair[1].Trim(new[] { ' ', '\"' });
					// Keys match case-insensitively because they are upper-cased before
					// comparison.
					switch (pair[0].Trim().ToUpperInvariant())
					{
						case "IDCRL TYPE": hdr.IdcrlType = pair[1]; break;
						case "ENDPOINT": hdr.Endpoint = pair[1]; break;
						case "POLICY": hdr.ServicePolicy = pair[1]; break;
						case "ROOTDOMAIN": hdr.ServiceTarget = pair[1]; break;
					}
				}
			}
			return hdr;
		}
		
		/// <summary>
		/// Disposes both proxies and clears the cache, the title map and the working directory,
		/// returning the instance to its disconnected state.
		/// </summary>
		private void _Cleanup()
		{
			m_lists.Dispose();
			m_lists = null;
			m_views.Dispose();
			m_views = null;
			m_filesList = null;
			m_currentDirectory = Path.AltDirectorySeparatorChar.ToString();
            m_filesListNameToTitle = null;
        }
		
		/// <summary>
		/// Starting from "/" or when the current value contains the path, the path replaces it;
		/// otherwise it is appended. A trailing "/" is always ensured, so "/" then "Docs" gives
		/// "Docs/", and then "a" gives "Docs/a/".
		/// </summary>
		public void SetWorkingDirectory(string path)
		{
			if (m_currentDirectory == Path.AltDirectorySeparatorChar.ToString() || m_currentDirectory.Contains(path))
				m_currentDirectory = path; else m_currentDirectory += path;
			if (m_currentDirectory.EndsWith(Path.AltDirectorySeparatorChar.ToString()) == false)
				m_currentDirectory += Path.AltDirectorySeparatorChar;
		}
		
		public string GetWorkingDirectory()
		{
			return m_currentDirectory;
		}
		
		/// <summary>
		/// Uses the first entry of a wildcard listing that includes directories; when nothing
		/// matches, the result is false.
		/// </summary>
		public bool IsDirectory(string path)
		{
			bool isDirectory = false;
			
			IFileInfo[] files = GetListing(path, true, true);
			if (files.Length > 0)
				isDirectory = files[0].IsDirectory;

			return isDirectory;
		}
		
		/// <summary>
		/// Uploads with HTTP PUT to the working directory plus dest. The size is the local file's
		/// length, and it is 0 when the upload is skipped because the target exists and overwrite
		/// is false.
		/// </summary>
		public long SendFile(string src, string dest, bool overwrite)
		{
			long bytes = 0;
			string destPath = m_currentDirectory + dest;
			if (overwrite || GetListing(destPath, false, false).Length == 0)
			{
				bytes = new System.IO.FileInfo(src).Length;
				using (WebClient client = _GetWebClient())
				{
					client.UploadFile(destPath, "PUT", src);
				}
			}
			return bytes;
		}
		
		/// <summary>
		/// Same overwrite rule as SendFile; the byte count comes from Utils.CopyStream as it copies
		/// into the PUT request stream.
		/// </summary>
		public long SendStream(object src, string dest, bool overwrite)
		{
			long bytes = 0;
			string destPath = m_currentDirectory + dest;
			if (overwrite || GetListing(destPath, false, false).Length == 0)
			{
				using (WebClient client = _GetWebClient())
				{
					using (Stream destStream = client.OpenWrite(destPath, @"PUT"))
					{
						// src must be a Stream, or the cast throws.
						bytes = Utils.CopyStream((Stream)src, destStream);
					}
				}
			}
			return bytes; 
		}
		
		/// <summary>
		/// Downloads to a local path; an existing file without overwrite is left alone, and 0 is
		/// returned.
		/// </summary>
		public long ReceiveFile(string src, string dest, bool overwrite)
		{
			long bytes = 0;
			if (overwrite || !File.Exists(dest))
			{
				using (WebClient client = _GetWebClient())
				{
					client.DownloadFile(src, dest);
				}
				// The size is read from the written file after the download completes.
				bytes = new System.IO.FileInfo(dest).Length;
			}
			return bytes;
		}
		
		/// <summary>
		/// Opens a download stream and returns it after the WebClient is disposed.
		/// </summary>
		public object ReceiveStream(string src)
		{
			using (WebClient client = _GetWebClient())
			{
				Stream result = client.OpenRead(src);
				// Reads WebClient's non-public m_WebResponse field through reflection on the base
				// type and passes it to Utils.SetField with null for m_ConnectStream.
				HttpWebResponse myHttpWebResponse = (HttpWebResponse)client.GetType().BaseType.InvokeMember(
					"m_WebResponse",
					System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
					null,
					client,
					new object[0]
				);
				Utils.SetField(myHttpWebResponse, "m_ConnectStream", null);
				return result;
			}
		}
		
		public void SetFileTime(string file, DateTime time)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// A name without "/" creates a new list with template 101 and reloads the library cache.
		/// "Lib/sub" adds a folder item (FSObjType 1) named "sub" to list "Lib" through a batch
		/// update.
		/// </summary>
		public void CreateDirectory(string directory)
		{
			_CheckConnected();
			// _GetSiteList removes the library segment from directory, so the folder name sent
			// below is the remainder.
			string siteList = _GetSiteList(ref directory);
			if (string.IsNullOrEmpty(siteList))
			{
				m_lists.AddList(directory, string.Empty, 101);
				m_filesList = _GetFilesList();
			}
			else
			{
				m_lists.UpdateListItems
				(
					siteList,
					_GetXmlNode(
						string.Format(
							@"<Batch OnError=""Continue""><Method ID=""1"" Cmd=""New""><Field Name=""ID"">New</Field><Field Name=""FSObjType"">1</Field><Field Name=""BaseName"">{0}</Field></Method></Batch>", 
							SecurityElement.Escape(directory)
						)
					)
				);
			}
		}

		/// <summary>
		/// Strips one trailing "/" so that "Docs/" reaches DeleteFile as "Docs" and is treated as a
		/// whole list.
		/// </summary>
		public void DeleteDirectory(string directory)
		{
			if (directory.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				directory = directory.Substring(0, directory.Length - 1);
			DeleteFile(directory);
		}
		
		/// <summary>
		/// A path without "/" deletes the whole list. Otherwise the item's ID is looked up first,
		/// because the Delete batch command needs both the ID and the FileRef.
		/// </summary>
		public void DeleteFile(string path)
		{
			_CheckConnected();
			string filePath = path;
			string siteList = _GetSiteList(ref filePath);
			if (string.IsNullOrEmpty(siteList))
			{
				m_lists.DeleteList(filePath);
			}
			else
			{
				// The full path is passed here, while filePath now holds only the part after the
				// library name.
				FileInfo fileInfo = _GetFileInfo(path);
				m_lists.UpdateListItems
				(
					siteList,
					_GetXmlNode(
						string.Format(
							@"<Batch OnError=""Continue""><Method ID=""1"" Cmd=""Delete""><Field Name=""ID"">{0}</Field><Field Name=""FileRef"">{1}</Field></Method></Batch>", 
							SecurityElement.Escape(fileInfo.ID), 
							SecurityElement.Escape(path)
						)
					)
				);
			}
		}
		
		/// <summary>
		/// Renaming a top-level library is unsupported. For items, a Move batch sends the ID, the
		/// old FileRef and the new URL.
		/// </summary>
		public void RenameFile(string oldFile, string newFile)
		{
			_CheckConnected();
			string filePath = oldFile;
			string siteList = _GetSiteList(ref oldFile);
			if (string.IsNullOrEmpty(siteList))
			{
				throw new NotSupportedException();
			}
			else
			{
				FileInfo fileInfo = _GetFileInfo(filePath);
				m_lists.UpdateListItems
				(
					siteList,
					_GetXmlNode(
						string.Format(
							@"<Batch OnError=""Continue""><Method ID=""1"" Cmd=""Move""><Field Name=""ID"">{0}</Field><Field Name=""FileRef"">{1}</Field><Field Name=""MoveNewUrl"">{2}</Field></Method></Batch>", 
							SecurityElement.Escape(fileInfo.ID), 
							SecurityElement.Escape(filePath),
							SecurityElement.Escape(newFile)
						)
					)
				);
			}
		}

		/// <summary>
		/// A shortcut that lists without recursion or filter.
		/// </summary>
		public IFileInfo[] GetListing(string path, bool isWildcard, bool includeDir)
		{
			return GetListing(path, isWildcard, includeDir, false, string.Empty);
		}
		
		/// <summary>
		/// A path without "/" lists the cached libraries, filtered by wildcard and an optional Flee
		/// boolean expression over FileInfo. A path with "/" queries items inside that library
		/// through _GetListing.
		/// </summary>
		public IFileInfo[] GetListing(string path, bool isWildcard, bool includeDir, bool recursive, string filter)
		{
			_CheckConnected();
			ArrayList files = new ArrayList();
			string siteList = _GetSiteList(ref path);
			if (string.IsNullOrEmpty(siteList))
			{
				// Libraries are directories, so a root listing that excludes directories and is
				// not recursive is empty.
				if (!includeDir && !recursive)
					return new IFileInfo[0];
				
				string wildcard = @"*";
				if (isWildcard && Utils.IsWildcard(path))
					wildcard = path.ToUpper();

				Ciloci.Flee.IGenericExpression<bool> expression = null;
				if (!string.IsNullOrEmpty(filter))
				{
					Ciloci.Flee.ExpressionContext ctx = Utils.GetFLEEContext(new FileInfo());
					expression = ctx.CompileGeneric<bool>(filter);
				}
				
				foreach (IFileInfo fileInfo in m_filesList)
				{
					if (recursive)
					{
						// Library entry names end in "/", such as "Docs/", so the slash is cut off
						// to get the list key "Docs". Each library is then listed in full, and no
						// entry for the library itself is added.
						_GetListing(fileInfo.Name.Substring(0, fileInfo.Name.Length - 1), path, isWildcard, includeDir, recursive, filter, files);
						continue;
					}
					
					// Both sides are upper-cased, so matching ignores case; directory names keep
					// their trailing slash during the match.
					bool add = Utils.IsWildcardMatch(wildcard, 0, fileInfo.Name.ToUpper(), 0);
					if (add && expression != null)
					{
						expression.Owner = fileInfo;
						add = expression.Evaluate();
					}
					
					if (add)
						files.Add(fileInfo);
				}
			}
			else
			{
				_GetListing(siteList, path, isWildcard, includeDir, recursive, filter, files);
			}
			
			return (IFileInfo[])files.ToArray(typeof(IFileInfo));
		}

		/// <summary>
		/// Builds the root listing from the site's list collection, keeping visible lists whose
		/// BaseType is 1, and fills the URL-to-title map as it goes.
		/// </summary>
		private IFileInfo[] _GetFilesList()
		{
			ArrayList files = new ArrayList();
            string basePath = _GetBasePath();

            m_filesListNameToTitle = new Hashtable();
			
			XmlNodeList lists = m_lists.GetListCollection().ChildNodes;
			foreach (XmlElement list in lists)
			{
				if (Convert.ToInt32(list.GetAttribute(@"BaseType")) == 1 && !Convert.ToBoolean(list.GetAttribute(@"Hidden")))
				{
					FileInfo fileInfo = new FileInfo();
                    string url = list.GetAttribute(@"DefaultViewUrl");
					if (string.IsNullOrEmpty(url))
                        url = list.GetAttribute(@"Title");
                    else
                    {
                        // With basePath "/sites/team/", the view URL "/sites/team/Shared
                        // Documents/Forms/AllItems.aspx" gives "Shared Documents". A URL outside
                        // basePath loses only its first character before being cut at the first
                        // "/".
                        url = url.Substring(url.StartsWith(basePath) ? basePath.Length : 1);
                        url = url.Substring(0, url.IndexOf(Path.AltDirectorySeparatorChar));
                    }

                    // A later list with the same URL segment overwrites the title mapping.
                    m_filesListNameToTitle[url] = list.GetAttribute(@"Title");
                    fileInfo.FullName = url + Path.AltDirectorySeparatorChar;
					// List Modified values are parsed in the fixed "yyyyMMdd HH:mm:ss" form with
					// the invariant culture.
					fileInfo.ModifiedTime = DateTime.ParseExact(list.GetAttribute(@"Modified"), @"yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture);
					fileInfo.IsDirectory = true;
					files.Add(fileInfo);
				}
			}
			
			return (IFileInfo[])files.ToArray(typeof(IFileInfo));
		}

		/// <summary>
		/// Pages through every item under basePath/siteList/path using a ServerUrl prefix query
		/// with RecursiveAll scope. Each row becomes a FileInfo, and rows that fail the depth,
		/// directory, wildcard or filter tests are dropped before the rest are appended to result.
		/// </summary>
		private void _GetListing(string siteList, string path, bool isWildcard, bool includeDir, bool recursive, string filter, ArrayList result)
		{
			string wildcard = @"*";
			if (isWildcard && Utils.IsWildcard(path))
			{
				// The last segment becomes the upper-cased pattern and the rest the folder to
				// query, ending in a slash unless it is empty.
				wildcard = Path.GetFileName(path).ToUpper();
				path = Path.GetDirectoryName(path).Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
				if (path.Length > 0)
					path += Path.AltDirectorySeparatorChar;
			}
			
			Ciloci.Flee.IGenericExpression<bool> expression = null;
			if (!string.IsNullOrEmpty(filter))
			{
				Ciloci.Flee.ExpressionContext ctx = Utils.GetFLEEContext(new FileInfo());
				expression = ctx.CompileGeneric<bool>(filter);
			}
			string basePath = _GetBasePath();
			// The prefix ends in "/" after a non-empty folder, so only items inside the folder
			// match, not the folder item itself.
			XmlNode query = _GetXmlNode(
				string.Format(
					@"<Query><Where><BeginsWith><FieldRef Name=""ServerUrl"" /><Value Type=""String"">{0}</Value></BeginsWith></Where></Query>", 
					SecurityElement.Escape(basePath + siteList + Path.AltDirectorySeparatorChar + path)
				));
			XmlNode viewFields = _GetXmlNode(
				@"<ViewFields><FieldRef Name=""ContentType""/><FieldRef Name=""ServerUrl""/><FieldRef Name=""Modified""/><FieldRef Name=""FileSizeDisplay""/></ViewFields>"
				);
			// The Paging element starts empty and is updated in place with each page's
			// continuation value.
			XmlNode queryOptions = _GetXmlNode(
				@"<QueryOptions><IncludeMandatoryColumns>FALSE</IncludeMandatoryColumns><IncludeAttachmentUrls>TRUE</IncludeAttachmentUrls><Paging ListItemCollectionPositionNext=""""/><ViewAttributes Scope=""RecursiveAll""></ViewAttributes></QueryOptions>"
				);
			
			XmlNamespaceManager nsmgr = null;
			
			// Each request asks for up to 1000 rows using the list title from the cache map, and
			// the loop ends when a page has no continuation value.
			while (true)
			{
				XmlNode nodes = m_lists.GetListItems((string)m_filesListNameToTitle[siteList], string.Empty, query, viewFields, @"1000", queryOptions, string.Empty);
				
				// The namespace manager is built once from the first response's name table and
				// reused for later pages.
				if (nsmgr == null)
				{
					nsmgr = new XmlNamespaceManager(nodes.OwnerDocument.NameTable);
					nsmgr.AddNamespace(@"rs", @"urn:schemas-microsoft-com:rowset");
				}

				XmlElement data = (XmlElement)nodes.SelectSingleNode(@"rs:data", nsmgr);
				foreach (XmlNode node in data.ChildNodes)
				{
					if (node is XmlElement)
					{
						XmlElement eNode = (XmlElement)node;
						string url = eNode.GetAttribute(@"ows_ServerUrl");
						// ServerUrl is site-relative from the root, so removing basePath leaves
						// "Docs/a/b.txt".
						url = url.Substring(basePath.Length);

						if (!recursive)
						{
							// Searching starts just past "siteList/path". For siteList "Docs" and
							// path "a/", "Docs/a/x.txt" has no later slash and is kept, while
							// "Docs/a/s/y.txt" has one before its end and is skipped. A slash at
							// the very end is kept.
							int slashPos = url.IndexOf(Path.AltDirectorySeparatorChar, (siteList.Length + path.Length + 1));
							if (slashPos > 0 && (slashPos + 1) < url.Length)
								continue;
						}

						FileInfo fi = new FileInfo();
						fi.ID = eNode.GetAttribute(@"ows_ID");
						fi.FullName = url;
						fi.ModifiedTime = Convert.ToDateTime(eNode.GetAttribute(@"ows_Modified"));
						// Rows without a FileSizeDisplay attribute are treated as folders and get
						// a trailing "/".
						if (eNode.HasAttribute(@"ows_FileSizeDisplay"))
						{
							fi.Size = Convert.ToInt64(eNode.GetAttribute(@"ows_FileSizeDisplay"));
						}
						else 
						{
							fi.IsDirectory = true;
							fi.FullName += Path.AltDirectorySeparatorChar;
						}

						// Folders pass only when includeDir is set; files always reach the
						// wildcard test.
						bool add = fi.IsDirectory ? includeDir : true;
						if (add)
						{
							add = Utils.IsWildcardMatch(wildcard, 0, fi.Name.ToUpper(), 0);
						}
						if (add && expression != null)
						{
							expression.Owner = fi;
							add = expression.Evaluate();
						}

						if (add)
						{
							result.Add(fi);
						}
					}
				}
				
				// An empty continuation attribute means this was the last page.
				string nextPage = data.GetAttribute(@"ListItemCollectionPositionNext");
				if (string.IsNullOrEmpty(nextPage))
					break;
				queryOptions[@"Paging"].SetAttribute(@"ListItemCollectionPositionNext", nextPage);
			}
		}

		/// <summary>
		/// Splits off the text before the first "/" as the library name and leaves the rest in
		/// path. "Docs/a.txt" yields "Docs" and "a.txt"; "Docs", "" or null yield null with path
		/// unchanged.
		/// </summary>
		private string _GetSiteList(ref string path)
		{
			string siteList = null;
			if (string.IsNullOrEmpty(path))
				return siteList;
			int index = path.IndexOf(Path.AltDirectorySeparatorChar);
			if (index != -1)
			{
				siteList = path.Substring(0, index);
				path = path.Substring(index + 1);
			}
			return siteList;
		}
		
		/// <summary>
		/// Each fragment is parsed into its own document and returned as its root element.
		/// </summary>
		private XmlElement _GetXmlNode(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			return doc.DocumentElement;
		}

		/// <summary>
		/// Copies the Lists proxy's agent, timeout, credentials, proxy and token, so file transfers
		/// authenticate the same way as SOAP calls.
		/// </summary>
		private WebClient _GetWebClient()
		{
			_CheckConnected();
			WebClientSP client = new WebClientSP();
			// The base address is the host plus "/", so relative paths like "Docs/a.txt" resolve
			// against the site URL.
			client.BaseAddress = _GetUrl(ServerHost, Path.AltDirectorySeparatorChar.ToString());
			client.UserAgent = m_lists.UserAgent;
			client.Timeout = m_lists.Timeout;
			client.Compression = Compression;
			client.ConnectionSharing = ConnectionSharing;
			client.UseDefaultCredentials = m_lists.UseDefaultCredentials;
			client.Credentials = m_lists.Credentials;
			client.Token = m_lists.GetToken();
			client.Proxy = m_lists.Proxy;
			return client;
		}

		/// <summary>
		/// Lists the path including directories and returns the entry whose FullName equals the
		/// path, ignoring trailing slashes and case; it throws when no entry matches.
		/// </summary>
		private FileInfo _GetFileInfo(string path)
		{
			IFileInfo[] files = GetListing(path, false, true);
			if (files.Length == 0)
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, path));
			string target = path.TrimEnd(Path.AltDirectorySeparatorChar);
			foreach (IFileInfo file in files)
			{
				if (string.Equals(file.FullName.TrimEnd(Path.AltDirectorySeparatorChar), target, StringComparison.OrdinalIgnoreCase))
					return (FileInfo)file;
			}
			throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, path));
		}

		private string _GetBasePath()
		{
			string basePath = new Uri(ServerHost).LocalPath;
			if (!basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				basePath += Path.AltDirectorySeparatorChar;
			return basePath;
		}
		
		/// <summary>
		/// Entry built from list or item XML; FullName is library-relative, and directories end in
		/// "/".
		/// </summary>
		private class FileInfo : IFileInfo
		{
			public FileInfo()
			{
			}
			
			/// <summary>
			/// The last path segment with any trailing slash kept: "Docs/a/b.txt" gives "b.txt",
			/// and "Docs/a/" gives "a/".
			/// </summary>
			public string Name
			{
				get 
				{
					// For a directory the search moves back past the trailing slash, so "Docs/"
					// yields a start of -1 and the whole name.
					int start = FullName.LastIndexOf(Path.AltDirectorySeparatorChar);
					if (FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
						start = FullName.LastIndexOf(Path.AltDirectorySeparatorChar, start - 1);
					return FullName.Substring(start + 1);
				}
			}
			
			public string ID
			{
				get;
				set;
			}
			
			public string FullName
			{
				get;
				set;
			}
			
			public long Size
			{
				get;
				set;
			}
			
			public DateTime ModifiedTime
			{
				get;
				set;
			}
			
			public bool IsDirectory
			{
				get;
				set;
			}
		}

		/// <summary>
		/// WebClient that applies the connection's agent, timeout, compression, sharing and cookie
		/// to every request it makes.
		/// </summary>
		private class WebClientSP : WebClient
        {
		    protected override WebRequest GetWebRequest(Uri address)
		    {
		        HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(address);
		        request.PreAuthenticate = true;
				request.UserAgent = UserAgent;
				request.Timeout = Timeout;
				request.AutomaticDecompression = Compression ? DecompressionMethods.GZip : DecompressionMethods.None;
				
				if (ConnectionSharing)
				{
					request.UnsafeAuthenticatedConnectionSharing = true;
					request.ConnectionGroupName = @"default";
				}
				
				request.Headers.Add(@"X-FORMS_BASED_AUTH_ACCEPTED", @"f");
				if (!string.IsNullOrEmpty(Token))
					request.Headers.Add(@"Cookie", Token);
				// With compression on, the request asks for gzip and is also wrapped in
				// GzipWebRequest, as the SOAP proxies do.
				return Compression ? new GzipWebRequest(request) : request;
			}

		    public string UserAgent
		    {
		        get;
		        set;
		    }

		    public int Timeout
		    {
		        get;
		        set;
		    }
			
			public bool Compression
			{
		        get;
		        set;
		    }
			
			public bool ConnectionSharing
			{
		        get;
		        set;
		    }
			
			public string Token
			{
		        get;
		        set;
		    }
        }
	}
}
