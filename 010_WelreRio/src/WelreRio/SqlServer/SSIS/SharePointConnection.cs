/*
 * Holds the settings for a SharePoint web-service connection and turns them into configured Lists
 * and Views SOAP clients for SSIS. Settings arrive through the properties or through a
 * semicolon-separated connection string parsed by _Construct. Connect validates them, builds both
 * clients (with gzip wrappers when Compression is on), applies credentials, timeout, connection
 * sharing and proxy, and for Online deployments fetches a sign-in cookie through _GetTokenCookie
 * that both clients send on every request. A GetListCollection call then tests the connection.
 * GetService hands out the clients only while connected, and Close or Dispose release them unless
 * RetainSameConnection is set.
 */
using System;
using System.Text;
using System.Data.Common;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Net;
using System.IO;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
	class SharePointConnection : IDisposable, ISharePointConnection
	{
		#region Classes, Structures, Enums

		/// <summary>
		/// Each name ending in _NP is a String.Format template with N placeholders, filled by
		/// Connect or _GetTokenCookie.
		/// </summary>
		public class Consts
		{
			public const string ListsUrl_1P = "{0}/_vti_bin/Lists.asmx";

			public const string ViewsUrl_1P = "{0}/_vti_bin/Views.asmx";

			/// <summary>
			/// Connect multiplies this timeout by 1000, so it is in seconds.
			/// </summary>
			public const int DefaultServerTimeout = 100;
			public const int DefaultProxyPort = 0;
			/// <summary>
			/// Used as the DT_WSTR length by GetDtsTypeFromField when a field has no MaxLength
			/// attribute.
			/// </summary>
			public const int DefaultStringColumnLen = 4000;

			public const string Office365STS = "https://login.microsoftonline.com/extSTS.srf";
			public const string AuthUrl_1P = "{0}/_forms/default.aspx?wa=wsignin1.0";
			/// <summary>
			/// Placeholders are filled in order with user, escaped password and server host. The
			/// text after the colon in each placeholder is a format string, which String.Format
			/// ignores for string arguments.
			/// </summary>
			public const string RequestToken_3P = @"
				<s:Envelope xmlns:s=""http://www.w3.org/2003/05/soap-envelope""
				  xmlns:a=""http://www.w3.org/2005/08/addressing""
				  xmlns:u=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd"">
					<s:Header>
						<a:Action s:mustUnderstand=""1"">http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue</a:Action>
						<a:ReplyTo>
							<a:Address>http://www.w3.org/2005/08/addressing/anonymous</a:Address>
						</a:ReplyTo>
						<a:To s:mustUnderstand=""1"">https://login.microsoftonline.com/extSTS.srf</a:To>
						<o:Security s:mustUnderstand=""1""
						  xmlns:o=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd"">
							<o:UsernameToken>
								<o:Username>{0:user}</o:Username>
								<o:Password>{1:pwd}</o:Password>
							</o:UsernameToken>
						</o:Security>
					</s:Header>
					<s:Body>
						<t:RequestSecurityToken xmlns:t=""http://schemas.xmlsoap.org/ws/2005/02/trust"">
							<wsp:AppliesTo xmlns:wsp=""http://schemas.xmlsoap.org/ws/2004/09/policy"">
								<a:EndpointReference>
									<a:Address>{2:endpoint}</a:Address>
								</a:EndpointReference>
							</wsp:AppliesTo>
							<t:KeyType>http://schemas.xmlsoap.org/ws/2005/05/identity/NoProofKey</t:KeyType>
							<t:RequestType>http://schemas.xmlsoap.org/ws/2005/02/trust/Issue</t:RequestType>
							<t:TokenType>urn:oasis:names:tc:SAML:1.0:assertion</t:TokenType>
						</t:RequestSecurityToken>
					</s:Body>
				</s:Envelope>
				";
		}

		/// <summary>
		/// Lists client that attaches a stored cookie string to every outgoing request, so an
		/// Online sign-in obtained once is reused by all calls.
		/// </summary>
		private class ListsToken : WelreRio.SharePoint.Lists.Lists
		{
			string m_token;

			public ListsToken()
			{
			}

			public void SetToken(string token)
			{
				m_token = token;
			}

			protected override System.Net.WebRequest GetWebRequest(Uri uri)
			{
				WebRequest req = base.GetWebRequest(uri);

				// With no token set, as for on-premises deployments, requests go out unchanged and
				// rely on the Credentials that Connect sets.
				if (!String.IsNullOrEmpty(m_token))
					req.Headers.Add("Cookie", m_token);

				return req;
			}
		}

		/// <summary>
		/// Used by Connect when Compression is on. It turns on response decompression and wraps
		/// each request in a GzipWebRequest built on the cookie-bearing request from ListsToken.
		/// </summary>
		private class GzipListsService : ListsToken
		{
			public GzipListsService()
				: base()
			{
				EnableDecompression = true;
			}

			protected override System.Net.WebRequest GetWebRequest(Uri uri)
			{
				return new GzipWebRequest(base.GetWebRequest(uri));
			}
		}

		/// <summary>
		/// Views counterpart of ListsToken, with the same cookie handling.
		/// </summary>
		private class ViewsToken : WelreRio.SharePoint.Views.Views
		{
			string m_token;

			public ViewsToken()
			{
			}

			public void SetToken(string token)
			{
				m_token = token;
			}

			protected override System.Net.WebRequest GetWebRequest(Uri uri)
			{
				WebRequest req = base.GetWebRequest(uri);

				if (!String.IsNullOrEmpty(m_token))
					req.Headers.Add("Cookie", m_token);

				return req;
			}
		}

		/// <summary>
		/// Views counterpart of GzipListsService.
		/// </summary>
		private class GzipViewsService : ViewsToken
		{
			public GzipViewsService()
				: base()
			{
				EnableDecompression = true;
			}

			protected override System.Net.WebRequest GetWebRequest(Uri uri)
			{
				return new GzipWebRequest(base.GetWebRequest(uri));
			}
		}

		#endregion


		#region Members

		/// <summary>
		/// Written by both the ConnectionString getter and the setter, and read by _Construct,
		/// which prefers it over its arguments whenever it is non-empty.
		/// </summary>
		internal string                          m_connectionString = string.Empty;
		SharePointConnectionManager.DeploymentTypes m_depType;
		string                                   m_serverHost = string.Empty;
		string                                   m_serverUser = string.Empty;
		string                                   m_serverPwd = string.Empty;
		int                                      m_serverTimeout = Consts.DefaultServerTimeout;
		bool                                     m_retainSameConnection = true;
		bool                                     m_compression;
		bool                                     m_connectionSharing;
		string                                   m_proxyHost = string.Empty;
		int                                      m_proxyPort = Consts.DefaultProxyPort;
		string                                   m_proxyUser = string.Empty;
		string                                   m_proxyPwd = string.Empty;
		/// <summary>
		/// Null means not connected. IsConnected tests only this field, and Connect and Close
		/// always set or clear it together with m_views.
		/// </summary>
		ListsToken                               m_lists;
		ViewsToken                               m_views;

		#endregion


		#region Constructors

		public SharePointConnection()
		{
		}

		#endregion


		#region Public methods

		/// <summary>
		/// Close frees the clients only when RetainSameConnection is false, so with the default of
		/// true, disposing leaves them in place.
		/// </summary>
		public void Dispose()
		{
			if (IsConnected())
				Close();
		}


		/// <summary>
		/// Connect to the connection.
		/// </summary>
		public void Connect()
		{
			// Repeated calls are no-ops while the clients exist, so settings changed after a
			// successful Connect have no effect until the clients are released.
			if (IsConnected())
				return;

			string message = string.Empty;

			if (!_Validate(ref message))
				throw new Exception(message);

			// Both clients are created before the try block, so the catch below can always dispose
			// them.
			if (Compression)
			{
				m_lists = new GzipListsService();
				m_views = new GzipViewsService();						
			}
			else
			{
				m_lists = new ListsToken();
				m_views = new ViewsToken();
			}

			try
			{
				m_lists.Url = string.Format(Consts.ListsUrl_1P, ServerHost);
				m_views.Url = string.Format(Consts.ViewsUrl_1P, ServerHost);

				m_lists.UserAgent = m_views.UserAgent = Res.Common.LibraryTitle;
				// Seconds to milliseconds: the default of 100 becomes 100000 ms.
				m_lists.Timeout = m_views.Timeout = ServerTimeout * 1000;
				m_lists.PreAuthenticate = m_views.PreAuthenticate = true;

				// An empty user means the process identity is used. Otherwise the domain part is
				// split off the user name by Utils.GetDomainFromUser before the credential is
				// built.
				if (string.IsNullOrEmpty(ServerUser))
					m_lists.UseDefaultCredentials = m_views.UseDefaultCredentials = true;
				else
				{
					string username = ServerUser;
					string domain = Utils.GetDomainFromUser(ref username);
					m_lists.Credentials = m_views.Credentials = new NetworkCredential(username, ServerPassword, domain);
				}

				// Online sign-in happens after the credentials are set and before the test call,
				// so GetListCollection already carries the cookie.
				if (DeploymentType == SharePointConnectionManager.DeploymentTypes.Online)
				{
					string token = _GetTokenCookie();

					m_lists.SetToken(token);
					m_views.SetToken(token);
				}

				// With sharing on, both clients share the connection group "default", so
				// authenticated connections can be reused between them.
				m_lists.UnsafeAuthenticatedConnectionSharing = m_views.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;

				if (ConnectionSharing)
					m_lists.ConnectionGroupName = m_views.ConnectionGroupName = "default";

				// A proxy is set only when a host is given. ProxyPort keeps its default of 0
				// unless it has been set.
				if (!string.IsNullOrEmpty(ProxyHost))
				{
					WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);

					if (string.IsNullOrEmpty(ProxyUser))
						proxy.UseDefaultCredentials = true;
					else
						proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);

					m_lists.Proxy = m_views.Proxy = proxy;
				}

				// test connection
				m_lists.GetListCollection();
			}
			catch
			{
				// Any failure, including the test call, releases both clients and clears the
				// fields, so IsConnected reports false before the exception is rethrown.
				m_lists.Dispose();
				m_lists = null;
				m_views.Dispose();
				m_views = null;
				throw;
			}
		}


		/// <summary>
		/// Close connection.
		/// </summary>
		public void Close()
		{
			// With RetainSameConnection true, Close keeps the clients, and a later Connect returns
			// early and reuses them.
			if (!RetainSameConnection && m_lists != null)
			{
				m_lists.Dispose();
				m_lists = null;
				m_views.Dispose();
				m_views = null;
			}
		}


		/// <summary>
		/// Connect/disconnect.
		/// </summary>
		public bool IsConnected()
		{
			return m_lists != null;
		}


		/// <summary>
		/// Get service.
		/// </summary>
		public object GetService(int service)
		{
			object res = null;

			if (!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// The int is cast to SharePointConnectionManager.Services. Only Lists and Views are
			// handled, and any other value throws.
			switch ((SharePointConnectionManager.Services)service)
			{
				case SharePointConnectionManager.Services.Lists:
					res = m_lists;
					break;

				case SharePointConnectionManager.Services.Views:
					res = m_views;
					break;

				default:
					throw new Exception("Unhandled service type.");
			}

			return res;
		}


		#endregion


		#region Public properties

		/// <summary>
		/// Explicit interface form of DeploymentType, exposed as an int and cast to and from the
		/// enum.
		/// </summary>
		int ISharePointConnection.DeploymentType
		{
			get { return (int)m_depType; }
			set { m_depType = (SharePointConnectionManager.DeploymentTypes)value; }
		}

		/// <summary>
		/// Optional SharePoint host url.
		/// </summary>
		public string ServerHost
		{
			get { return m_serverHost; }
			set { m_serverHost = value; }
		}


		/// <summary>
		/// User.
		/// </summary>
		public string ServerUser
		{
			get { return m_serverUser; }
			set { m_serverUser = value; }
		}


		/// <summary>
		/// Password.
		/// </summary>
		public string ServerPassword
		{
			get { return m_serverPwd; }
			set { m_serverPwd = value; }
		}


		/// <summary>
		/// SharePoint web serice timeout in seconds.
		/// </summary>
		public int ServerTimeout
		{
			get { return m_serverTimeout; }
			set { m_serverTimeout = value; }
		}


		/// <summary>
		/// Keep SharePoint Web Service connection open after connection is closed.
		/// </summary>
		public bool RetainSameConnection
		{
			get { return m_retainSameConnection; }
			set { m_retainSameConnection = value; }
		}


		/// <summary>
		/// Enable web gzip compression.
		/// </summary>
		public bool Compression
		{
			get { return m_compression; }
			set { m_compression = value; }
		}


		/// <summary>
		/// Connection sharing.
		/// </summary>
		public bool ConnectionSharing
		{
			get { return m_connectionSharing; }
			set { m_connectionSharing = value; }
		}


		/// <summary>
		/// Proxy host.
		/// </summary>
		public string ProxyHost
		{
			get { return m_proxyHost; }
			set { m_proxyHost = value; }
		}


		/// <summary>
		/// Proxy host port.
		/// </summary>
		public int ProxyPort
		{
			get { return m_proxyPort; }
			set { m_proxyPort = value; }
		}


		/// <summary>
		/// Proxy user.
		/// </summary>
		public string ProxyUser
		{
			get { return m_proxyUser; }
			set { m_proxyUser = value; }
		}


		/// <summary>
		/// Proxy user password.
		/// </summary>
		public string ProxyPassword
		{
			get { return m_proxyPwd; }
			set { m_proxyPwd = value; }
		}


		/// <summary>
		/// Simple list of property:value pairs.
		/// </summary>
		public string ConnectionString
		{
			// The returned string leaves out both passwords. m_connectionString gets the full
			// string with ServerPassword and ProxyPassword appended, so a later _Construct can
			// restore them.
			get
			{
				string res = string.Format("DeploymentType={0};ServerHost={1};ServerUser={2};ServerTimeout={3};",
					DeploymentType, ServerHost, ServerUser, ServerTimeout);
				res += string.Format("RetainSameConnection={0};Compression={1};ConnectionSharing={2};",
					RetainSameConnection, Compression, ConnectionSharing);
				res += string.Format("ProxyHost={0};ProxyPort={1};ProxyUser={2};",
					ProxyHost, ProxyPort, ProxyUser);

				m_connectionString = res + string.Format("ServerPassword={0};ProxyPassword={1};",
					ServerPassword, ProxyPassword);

				return res;
			}
			set
			{
				// Null becomes an empty string. The _Construct call below then parses this string
				// if it is non-empty, and otherwise applies its literal arguments by the rules in
				// its else branch.
				m_connectionString = value ?? "";

				_Construct(
					SharePointConnectionManager.DeploymentTypes.Premise,
					"",
					"",
					"",
					100,
					true,
					false,
					false,
					"",
					0,
					"",
					"");
			}
		}


		/// <summary>
		/// Deployment type.
		/// </summary>
		public SharePointConnectionManager.DeploymentTypes DeploymentType
		{
			get { return m_depType; }
			set { m_depType = value; }
		}

		#endregion


		#region Private members

		/// <summary>
		/// Fills the settings from m_connectionString when it is non-empty, using each current
		/// property value as the fallback for a missing key. Otherwise the arguments are merged
		/// into the current values.
		/// </summary>
		void _Construct(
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
			string proxyPwd)
		{
			if (!string.IsNullOrEmpty(m_connectionString))
			{
				// The deployment type is read as text and parsed with Enum.Parse, so the value
				// must be an enum member name or number.
				DeploymentType = (SharePointConnectionManager.DeploymentTypes)Enum.Parse(
					typeof(SharePointConnectionManager.DeploymentTypes),
					Utils.GetParameter(m_connectionString, "DeploymentType", DeploymentType));

				ServerHost = Utils.GetParameter(m_connectionString, "ServerHost", ServerHost);
				ServerUser = Utils.GetParameter(m_connectionString, "ServerUser", ServerUser);
				ServerPassword = Utils.GetParameter(m_connectionString, "ServerPassword", ServerPassword);
				// The numeric and boolean keys go through Convert, so a value that cannot be
				// converted throws here.
				ServerTimeout = Convert.ToInt32(Utils.GetParameter
					(m_connectionString, "ServerTimeout", ServerTimeout));
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter
					(m_connectionString, "RetainSameConnection", RetainSameConnection));
				Compression = Convert.ToBoolean(Utils.GetParameter
					(m_connectionString, "Compression", Compression));
				ConnectionSharing = Convert.ToBoolean(Utils.GetParameter
					(m_connectionString, "ConnectionSharing", ConnectionSharing));

				ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter
					(m_connectionString, "ProxyPort", ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
			}
			else // _Construct by the attrbiute arguments!
			{
				// In this branch an argument replaces a property only when it differs from its
				// "unset" value: 0 for the enum, empty for strings, 100 for the timeout and 0 for
				// the proxy port. For example, a timeout argument of 30 sets 30, while 100 keeps
				// the current value.
				DeploymentType = (int)depType==0 ? DeploymentType : depType;
				ServerHost = string.IsNullOrEmpty(serverHost) ? ServerHost : serverHost;
				ServerUser = string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
				ServerPassword = string.IsNullOrEmpty(serverPwd) ? ServerPassword : serverPwd;
				ServerTimeout = serverTimeout==Consts.DefaultServerTimeout ? ServerTimeout : serverTimeout;
				// A false argument sets RetainSameConnection to false, and true keeps the current
				// value. For Compression and ConnectionSharing, true sets the flag and false keeps
				// the current value.
				RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
				Compression = compression ? compression : Compression;
				ConnectionSharing = connectionSharing ? connectionSharing : ConnectionSharing;

				ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
				ProxyPort = proxyPort==Consts.DefaultProxyPort ? ProxyPort : proxyPort;
				ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
				ProxyPassword = string.IsNullOrEmpty(proxyPwd) ? ProxyPassword : proxyPwd;
			}
		}

		bool _Validate(ref string message)
		{
			bool valid = false;

			if (string.IsNullOrEmpty(ServerHost))
				message = Res.Connections.InvalidServerHost;

			// For Online, the user must pass Utils.CheckEmail and the password must be non-empty.
			// Any other deployment type is reported valid here.
			if (DeploymentType==SharePointConnectionManager.DeploymentTypes.Online)
			{
				if (!Utils.CheckEmail(ServerUser))
					message = Res.Connections.InvalidServerUser;
				else if (string.IsNullOrEmpty(ServerPassword))
					message = Res.Connections.InvalidServerPwd;
				else
					valid = true;
			}
			else
				valid = true;

			return valid;
		}

		/// <summary>
		/// Maps a SharePoint list field element to SSIS column metadata, choosing the DTS type from
		/// the field's Type attribute. Length, Precision, Scale and CodePage start at 0 and only
		/// Length is ever changed.
		/// </summary>
		internal static void GetDtsTypeFromField(XmlElement field, out DataType DtsType, out int Length, out int Precision, out int Scale, out int CodePage)
		{
			DtsType = DataType.DT_WSTR;
			Length = 0;
			Precision = 0;
			Scale = 0;
			CodePage = 0;

			switch (field.Attributes["Type"].Value)
			{
				case "Boolean":
				case "AllDayEvent":
				case "CrossProjectLink":
				case "Recurrence":
					DtsType = DataType.DT_BOOL;
					break;

				case "DateTime":
					DtsType = DataType.DT_DBTIMESTAMP;
					break;

				case "Number":
				case "Currency":
					DtsType = DataType.DT_R8;
					break;

				case "Counter":
				case "Integer":
					DtsType = DataType.DT_I4;
					break;

				case "Guid":
					DtsType = DataType.DT_GUID;
					break;

				// Any unlisted type, such as Text or Choice, becomes DT_WSTR. Its length comes
				// from MaxLength when present, or 4000 otherwise.
				default:
					Length = field.HasAttribute("MaxLength") ?
						Convert.ToInt32(field.Attributes["MaxLength"].Value) :
						Consts.DefaultStringColumnLen;
					break;
			}
		}

		/// <summary>
		/// Returns the first Set-Cookie header value that begins with the given name, including any
		/// attributes that follow. It throws when no header matches, for example when sign-in was
		/// rejected.
		/// </summary>
		string _GetCookieByName(WebHeaderCollection headers, string name)
		{
			string res = string.Empty;

			string[] cookies = headers.GetValues("Set-Cookie");

			if (cookies != null)
				foreach (string cookie in cookies)
					if (cookie.StartsWith(name))
					{
						res = cookie;
						break;
					}

			if (string.IsNullOrEmpty(res))
				throw new Exception(string.Format("'{0}' cookie not found.", name));

			return res;
		}

		/// <remarks>
		/// http://msdn.microsoft.com/en-us/library/ee272238.aspx - Authenticating with a Bearer token in the Authorization HTTP header
		/// http://msdn.microsoft.com/en-us/library/gg547664.aspx - Claims based authentication in SharePoint
		/// </remarks>
		string _GetTokenCookie()
		{
			string res = string.Empty;

			// Only the password is XML-escaped before being placed in the envelope.
			string	reqTokenTemplate = string.Format(Consts.RequestToken_3P, ServerUser, System.Security.SecurityElement.Escape(ServerPassword), ServerHost);
			XmlDocument reqTokenResult = Utils.CallWebService(Consts.Office365STS, null, reqTokenTemplate);

			XmlNamespaceManager nsmgr = new XmlNamespaceManager(reqTokenResult.NameTable);
			nsmgr.AddNamespace("S", "http://www.w3.org/2003/05/soap-envelope");
			nsmgr.AddNamespace("wst", "http://schemas.xmlsoap.org/ws/2005/02/trust");
			nsmgr.AddNamespace("wsse", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");

			XmlNode node = reqTokenResult.SelectSingleNode(
				"S:Envelope/S:Body/wst:RequestSecurityTokenResponse/wst:RequestedSecurityToken/wsse:BinarySecurityToken", nsmgr);
			
			// When the token node is missing, the whole STS reply is included, formatted, in the
			// exception text.
			if (node==null)
				throw new InvalidOperationException("Unable to find token" + Environment.NewLine + Utils.FormatXml(reqTokenResult));

			// Create a request for the URL. 		
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(string.Format(Consts.AuthUrl_1P, new Uri(ServerHost).GetLeftPart(UriPartial.Authority)));

			req.Method = "POST";
			// Redirects are turned off so the cookies are read from the sign-in response itself
			// rather than from the page it redirects to.
			req.AllowAutoRedirect = false;

			using (Stream reqStm = req.GetRequestStream())
			{
				byte[] token = Encoding.UTF8.GetBytes(node.InnerText);
				reqStm.Write(token, 0, token.Length);
			}

			// Get the response.
			using (WebResponse response = req.GetResponse())
				res = string.Format("{0}; {1}", _GetCookieByName(response.Headers, "FedAuth"), _GetCookieByName(response.Headers, "rtFa"));

			return res;
		}

		#endregion
	}
}
