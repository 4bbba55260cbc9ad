/*
 * Exposes SharePoint lists as a file-transfer style connection: selected non-hidden lists act as
 * root folders, and the items inside them act as files and subfolders. Settings come either from
 * properties or from a semicolon-separated key=value string. Connect checks them, builds the Lists
 * and Views service proxies, obtains an authentication cookie and caches the root lists with their
 * IDs; Dispose tears this down. Listing, upload, download, rename and delete all use that cached
 * state, so every operation except setting properties needs a prior Connect.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using Flee.PublicTypes;
using WelreRio.SqlServer.SSIS;
using WelreRio.SharePoint.Lists;
using WelreRio.SharePoint.Views;
using Wrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SharePoint
{
	/// <summary>
	/// Holds the settings, the two service proxies, the cached root listing and the name-to-ID map
	/// for one server. Connect and Dispose lock on the instance, but the other members take no
	/// lock.
	/// </summary>
	internal sealed class Connection : BaseConnection, IConnection, IFtpClient
	{
		/// <summary>
		/// Fixed URLs, defaults and SOAP templates for building service addresses and token
		/// requests. In the templates, the text after each colon in a placeholder is only a label,
		/// because string arguments ignore format specifiers.
		/// </summary>
		public static class Consts
		{
			public const string ListsSuffix = @"/_vti_bin/Lists.asmx";
			public const string ViewsSuffix = @"/_vti_bin/Views.asmx";

			/// <summary>
			/// In seconds. InternalConnect multiplies it by 1000 for the proxies' millisecond
			/// Timeout, so 100 gives 100000 ms.
			/// </summary>
			public const int DefaultServerTimeout = 100;
			public const int DefaultProxyPort = 0;

			/// <summary>
			/// String columns longer than this become DT_NTEXT in GetDtsTypeFromField. A field with
			/// no MaxLength gets exactly this length.
			/// </summary>
			public const int DefaultStringColumnLen = 4000;

			public const string Office365STS = @"https://login.microsoftonline.com/extSTS.srf";
			public const string AuthUrl_1P = "{0}/_forms/default.aspx?wa=wsignin1.0";
			public const string GetUserRealm_1P = "https://login.microsoftonline.com/GetUserRealm.srf?login={0}&xml=1";
			/// <summary>
			/// Filled with string.Format in this order: target STS address, security element,
			/// AppliesTo address, and optional policy element. The template has no literal braces,
			/// and any added later would have to be doubled or Format throws.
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
			/// Nested into the security slot of RequestToken_4P. Callers pass the user and password
			/// through SecurityElement.Escape first, so XML special characters cannot break the
			/// envelope.
			/// </summary>
			public const string UsernameToken_2P = @"
				<o:UsernameToken>
					<o:Username>{0:user}</o:Username>
					<o:Password>{1:pwd}</o:Password>
				</o:UsernameToken>
			";

			/// <summary>
			/// Relative path used by Get365FedToken, both as the first GET target and as the final
			/// POST target for the wtrealm/wresult form.
			/// </summary>
			public const string PremiseFedSuffix = "/_trust/default.aspx";
			public const string PremiseFedContentType = "application/x-www-form-urlencoded";
		}

		/// <summary>
		/// Holds either the string last assigned through ConnectionString, or the full string,
		/// secrets included, rebuilt each time the getter runs. SetConnectionInfo parses from this
		/// field rather than from its arguments whenever it is non-empty.
		/// </summary>
		internal string m_connectionString = string.Empty;
		private SharePointConnectionManager.DeploymentTypes m_deploymentType;
		private string m_serverHost = string.Empty;
		private string m_serverUser = string.Empty;
		private string m_serverPassword = string.Empty;
		private int m_serverTimeout = Consts.DefaultServerTimeout;
		private bool m_compression = false;
		private bool m_connectionSharing = false;
		private string m_token = string.Empty;
		private string m_proxyHost = string.Empty;
		private int m_proxyPort = Consts.DefaultProxyPort;
		private string m_proxyUser = string.Empty;
		private string m_proxyPassword = string.Empty;
		private string m_proxyBypassList = string.Empty;
		private bool m_proxyBypassLocal = false;

		/// <summary>
		/// A non-null value is what IsConnected tests. It is set in InternalConnect and cleared in
		/// InternalDisconnect together with m_views.
		/// </summary>
		private ListsEx m_lists;
		private ViewsEx m_views;
		/// <summary>
		/// Root listing: one FileInfo per visible list, marked as a directory, with FullName ending
		/// in a slash. It is rebuilt after a list is added.
		/// </summary>
		private IFileInfo[] m_items;
		/// <summary>
		/// Maps each root folder name to its list ID. Every UpdateListItems and GetListItems call
		/// looks up its list through this map, so a folder missing from it passes a null list name.
		/// </summary>
		private Hashtable m_itemCaches;

		public Connection()
		{
			// Runs before any request this instance makes, so every later call, token requests
			// included, goes out under the TLS settings that Utils.EnableStrongTls applies.
			Utils.EnableStrongTls();
		}

		/// <summary>
		/// Turns a known SharePoint error code into its enum name. Any other code becomes its hex
		/// form in brackets; for example, 255 gives "[ff]". CheckUpdateError calls this only when
		/// the server sent no error text.
		/// </summary>
		public static string GetErrorString(uint errorCode)
		{
			string err = String.Format("[{0:x}]", errorCode);
			switch (errorCode)
			{
				case (uint)ErrorCodes.BadUrl:
					err = "BadUrl";
					break;
				case (uint)ErrorCodes.Connect:
					err = "Connect";
					break;
				case (uint)ErrorCodes.DenyDoc:
					err = "DenyDoc";
					break;
				case (uint)ErrorCodes.FileNotFound:
					err = "FileNotFound";
					break;
				case (uint)ErrorCodes.FileExists:
					err = "FileExists";
					break;
				case (uint)ErrorCodes.Find:
					err = "Find";
					break;
				case (uint)ErrorCodes.ItemDeleted:
					err = "ItemDeleted";
					break;
				case (uint)ErrorCodes.ListNotFound:
					err = "ListNotFound";
					break;
				case (uint)ErrorCodes.MetaDataObsolete:
					err = "MetaDataObsolete";
					break;
				case (uint)ErrorCodes.NoDocBarCode:
					err = "NoDocBarCode";
					break;
				case (uint)ErrorCodes.SoapSrvException:
					err = "SoapSrvException";
					break;
			}
			return err;
		}

		#region IConnection
		/// <summary>
		/// Does nothing when already connected, and returns the instance either way. The lock keeps
		/// two threads from both seeing no connection and building the proxies twice.
		/// </summary>
		public override object Connect()
		{
			lock (this)
			{
				if (IsConnected() == false)
					InternalConnect();
			}
			return this;
		}
		/// <summary>
		/// Disconnects only when connected, so calling it twice is harmless.
		/// </summary>
		public override void Dispose()
		{
			lock (this)
			{
				if (IsConnected() == true)
					InternalDisconnect();
			}
		}

		public bool IsConnected()
		{
			return (m_lists != null);
		}

		/// <summary>
		/// Index 0 returns the Lists proxy and 1 the Views proxy. Any other value throws, and so
		/// does any call before Connect.
		/// </summary>
		public object GetService(int serviceType)
		{
			object service = null;

			EnsureConnection();

			switch (serviceType)
			{
				case 0:
					service = m_lists;
					break;
				case 1:
					service = m_views;
					break;
				default:
					throw new Exception(String.Format(Res.Common.UnhandledType_1P, serviceType));
			}

			return service;
		}

		/// <summary>
		/// Returns the cookie string that InternalConnect gave the Lists proxy. It is null when no
		/// token was set, for example when the form-based flow returned nothing.
		/// </summary>
		public string GetTokenCookie()
		{
			EnsureConnection();
			return m_lists.GetToken();
		}

		int IConnection.DeploymentType
		{
			get { return (int)m_deploymentType; }
			set { m_deploymentType = (SharePointConnectionManager.DeploymentTypes)value; }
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
			get { return m_serverPassword; }
			set { m_serverPassword = value; }
		}

		public int ServerTimeout
		{
			get { return m_serverTimeout; }
			set { m_serverTimeout = value; }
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

		/// <summary>
		/// The returned string leaves out the server password, token, proxy password and bypass
		/// settings, while m_connectionString receives the full string, secrets included. So
		/// reading this property also overwrites whatever string was assigned before.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				string cs =
					"deploymentType=" + DeploymentType +
					";serverHost=" + ServerHost +
					";serverUser=" + ServerUser +
					";serverTimeout=" + ServerTimeout +
					";retainSameConnection=" + RetainSameConnection.ToString() +
					";compression=" + Compression.ToString() +
					";connectionSharing=" + ConnectionSharing.ToString() +
					";proxyHost=" + ProxyHost +
					";proxyPort=" + ProxyPort +
					";proxyUser=" + ProxyUser +
					";";
				// Keys here use the same names SetConnectionInfo parses, so assigning
				// m_connectionString back through the setter restores every value.
				m_connectionString = cs +
					"serverPassword=" + ServerPassword +
					";token=" + Token +
					";proxyPassword=" + ProxyPassword +
					";proxyBypassList=" + ProxyBypassList +
					";proxyBypassLocal=" + ProxyBypassLocal.ToString() +
					";";

				return cs;
			}
			// A null value is stored as empty. SetConnectionInfo then either parses the stored
			// string or, when it is empty, merges the default arguments below into the current
			// values.
			set 
			{
                m_connectionString = value;
                if (m_connectionString == null)
                    m_connectionString = string.Empty;

                // Because m_connectionString is already set, a non-empty value makes these
                // arguments unused. For an empty value, they only overwrite settings that differ
                // from their unset value.
                SetConnectionInfo(
					SharePointConnectionManager.DeploymentTypes.Premise,
					string.Empty,
					string.Empty,
					string.Empty,
					Consts.DefaultServerTimeout,
					true,
					false,
					false,
					string.Empty,
					string.Empty,
					Consts.DefaultProxyPort,
					string.Empty,
					string.Empty,
					string.Empty,
					false);
			}
		}

		public SharePointConnectionManager.DeploymentTypes DeploymentType
		{
			get { return m_deploymentType; }
			set { m_deploymentType = value; }
		}
		#endregion

		/// <summary>
		/// Sets the connection info.
		/// </summary>
		/// <param name="deploymentTypes">The type of deployment.</param>
		/// <param name="serverHost">The server host.</param>
		/// <param name="serverUser">The server user.</param>
		/// <param name="serverPassword">The server password.</param>
		/// <param name="serverTimeout">The server timeout.</param>
		/// <param name="retainSameConnection">Whether to retain the same connection.</param>
		/// <param name="compression">if set to <c>true</c> [compression].</param>
		/// <param name="connectionSharing">if set to <c>true</c> [connection sharing].</param>
		/// <param name="token">The token.</param>
		/// <param name="proxyHost">The proxy host.</param>
		/// <param name="proxyPort">The proxy port.</param>
		/// <param name="proxyUser">The proxy user.</param>
		/// <param name="proxyPassword">The proxy password.</param>
		/// <param name="proxyBypassList">The proxy bypass list.</param>
		/// <param name="proxyBypassLocal">if set to <c>true</c> [proxy bypass local].</param>
		private void SetConnectionInfo(
			SharePointConnectionManager.DeploymentTypes deploymentTypes, 
			string serverHost,
			string serverUser,
			string serverPassword,
			int serverTimeout,
			bool retainSameConnection,
			bool compression,
			bool connectionSharing,
			string token,
			string proxyHost,
			int proxyPort,
			string proxyUser,
			string proxyPassword,
			string proxyBypassList,
			bool proxyBypassLocal)
		{
			// Parsing branch. Each key is looked up with the current property value as the
			// fallback argument, so keys left out of the string keep their present value.
			// Non-numeric or non-boolean text makes the Convert calls throw, and an unknown
			// deployment name makes Enum.Parse throw.
			if (!String.IsNullOrEmpty(m_connectionString))
			{
				// parse
				DeploymentType = (SharePointConnectionManager.DeploymentTypes)Enum.Parse(typeof(SharePointConnectionManager.DeploymentTypes), Utils.GetParameter(m_connectionString, "deploymentType", DeploymentType));
				ServerHost = Utils.GetParameter(m_connectionString, "serverHost", ServerHost);
				ServerUser = Utils.GetParameter(m_connectionString, "serverUser", ServerUser);
				ServerPassword = Utils.GetParameter(m_connectionString, "serverPassword", ServerPassword);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "serverTimeout", ServerTimeout));
				Token = Utils.GetParameter(m_connectionString, "token", Token);
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "retainSameConnection", RetainSameConnection));
				Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "compression", Compression));
				ConnectionSharing = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "connectionSharing", ConnectionSharing));
				ProxyHost = Utils.GetParameter(m_connectionString, "proxyHost", ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "proxyPort", ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, "proxyUser", ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, "proxyPassword", ProxyPassword);
				ProxyBypassList = Utils.GetParameter(m_connectionString, "proxyBypassList", ProxyBypassList);
				ProxyBypassLocal = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "proxyBypassLocal", ProxyBypassLocal));
			}
			else
			{
				// Merge branch. Each argument replaces the current value only when it differs from
				// its unset form: zero for the deployment type, an empty string, the default
				// timeout or port, or false.
				DeploymentType = ((int)deploymentTypes == 0 ? DeploymentType : deploymentTypes);
				ServerHost = (string.IsNullOrEmpty(serverHost) ? ServerHost : serverHost);
				ServerUser = (string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser);
				ServerPassword = (string.IsNullOrEmpty(serverPassword) ? ServerPassword : serverPassword);
				ServerTimeout = (serverTimeout == Consts.DefaultServerTimeout ? ServerTimeout : serverTimeout);
				Token = (string.IsNullOrEmpty(token) ? Token : token);
				// This flag works the other way round from the others: true keeps the current
				// value, and false sets it to false.
				RetainSameConnection = (retainSameConnection ? RetainSameConnection : retainSameConnection);
				Compression = (!compression ? Compression : compression);
				ConnectionSharing = (!connectionSharing ? ConnectionSharing : connectionSharing);
				ProxyHost = (string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost);
				ProxyPort = (proxyPort == Consts.DefaultProxyPort ? ProxyPort : proxyPort);
				ProxyUser = (string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser);
				ProxyPassword = (string.IsNullOrEmpty(proxyPassword) ? ProxyPassword : proxyPassword);
				ProxyBypassList = (string.IsNullOrEmpty(proxyBypassList) ? ProxyBypassList : proxyBypassList);
				ProxyBypassLocal = (!proxyBypassLocal ? ProxyBypassLocal : proxyBypassLocal);
			}
		}

		/// <summary>
		/// Returns true when the settings are enough to connect, and otherwise puts a resource
		/// message in error. The host is always required. Online deployments also need either a
		/// token, or an e-mail-shaped user together with a password.
		/// </summary>
		private bool CheckConnectionInfo(ref string error)
		{
			bool success = false;
			if (string.IsNullOrEmpty(ServerHost))
				error = Res.Connections.InvalidServerHost;
			else
			if (DeploymentType == SharePointConnectionManager.DeploymentTypes.Online)
			{
				if (string.IsNullOrEmpty(Token))
				{
					if (!Utils.CheckEmail(ServerUser))
						error = Res.Connections.InvalidServerUser;
					else
					if (string.IsNullOrEmpty(ServerPassword))
						error = Res.Connections.InvalidServerPwd;
					else
						success = true;
				}
				else
					success = true;
			}
			else
				success = true;
			return success;
		}

		#region test schema

		/// <summary>
		/// Maps a list field element to an SSIS data type through its Type attribute, which must be
		/// present. Boolean-like, date, numeric, counter and GUID types return at once with zero
		/// length. Everything else is a Unicode string; for example, MaxLength 255 gives DT_WSTR of
		/// length 255, and MaxLength 8000 gives DT_NTEXT of length 0.
		/// </summary>
		internal static void GetDtsTypeFromField(XmlElement fieldElement, out Wrapper.DataType dtsDataType, out int len, out int precision, out int scale, out int lcid)
		{
			dtsDataType = Wrapper.DataType.DT_WSTR;
			len = 0;
			precision = 0;
			scale = 0;
			lcid = 0;

			string type = fieldElement.Attributes["Type"].Value;
			switch (type)
			{
				case "Boolean":
				case "Attachments":
				case "AllDayEvent":
				case "Recurrence":
					dtsDataType = Wrapper.DataType.DT_BOOL;
					return;
				case "DateTime":
					dtsDataType = Wrapper.DataType.DT_DBTIMESTAMP;
					return;
				case "Currency":
				case "Number":
					dtsDataType = Wrapper.DataType.DT_R8;
					return;
				case "Counter":
				case "Integer":
					dtsDataType = Wrapper.DataType.DT_I4;
					return;
				case "Guid":
					dtsDataType = Wrapper.DataType.DT_GUID;
					return;
			}

			// get length
			len = (fieldElement.HasAttribute("MaxLength") ? Convert.ToInt32(fieldElement.Attributes["MaxLength"].Value) : Consts.DefaultStringColumnLen);
			if (len > Consts.DefaultStringColumnLen)
			{
				dtsDataType = Wrapper.DataType.DT_NTEXT;
				len = 0;
			}
		}
		#endregion

		#region	Connect internal
		/// <summary>
		/// Guard used by every operation that needs the proxies or the cached maps.
		/// </summary>
		private void EnsureConnection()
		{
			if (IsConnected() == false)
				throw new Exception(Res.Connections.ErrNotConnected);
		}

		/// <summary>
		/// Returns the first Set-Cookie header that starts with cookieName, including any
		/// attributes after the value, and throws when there is none. The token flows rely on this
		/// exception to fail the connect.
		/// </summary>
		private string GetCookieFromHeaders(WebHeaderCollection headers, string cookieName)
		{
			string cookie = string.Empty;

			string[] setCookieArray = headers.GetValues("Set-Cookie");
			if (setCookieArray != null)
			{
				foreach (string testCookie in setCookieArray)
				{
					if (testCookie.StartsWith(cookieName))
					{
						cookie = testCookie;
						break;
					}
				}
			}

			if (string.IsNullOrEmpty(cookie))
				throw new Exception(String.Format("Could not find {0} cookie in web request response", cookieName));

			return cookie;
		}

		/// <summary>
		/// Gets the token.
		/// </summary>
		private string GetToken()
		{
			// Online token flow. It reads the server's authentication challenge for a service
			// policy, looks up the user's realm, gets a binary security token (two steps for
			// federated realms, one otherwise), and posts it to the sign-in page to collect the
			// FedAuth and rtFa cookies. It uses m_lists.Proxy, so it must run after
			// InternalConnect has built and configured the proxies.
			string token = string.Empty;

			// get auth header
			AuthHeader header = GetAuthHeader(new Uri(ServerHost).GetLeftPart(UriPartial.Authority));

				// build context header
				string contextHeader = string.IsNullOrEmpty(header?.ServicePolicy) ? string.Empty : string.Format("<wsp:PolicyReference URI=\"{0}\"></wsp:PolicyReference>", header.ServicePolicy);


				// get security token
				XmlDocument infoDoc =
					Utils.CallWebService(
						string.Format(
							Consts.GetUserRealm_1P,
							SecurityElement.Escape(ServerUser)),
						m_lists.Proxy,
						null);

				XmlDocument xmlResponse;
				// The realm lookup's NamespaceType chooses the route. "Federated" sends the
				// credentials to the organisation's own STS first; any other value sends them
				// straight to the online STS.
				if (infoDoc.DocumentElement.SelectSingleNode("NamespaceType").InnerText == "Federated")
				{
					// obtain STS endpoint
					string endpoint = infoDoc.DocumentElement.SelectSingleNode("STSAuthURL")?.InnerText;

					// validate
					if (string.IsNullOrEmpty(endpoint))
						throw new InvalidOperationException("Missing federated STS URL." + Environment.NewLine + Utils.FormatXml(infoDoc));

					// Returns the online STS response that carries the binary token, in the same
					// shape as the non-federated call below, so the extraction after this branch
					// serves both routes.
					xmlResponse = GetToken(endpoint, contextHeader);
				}
				else
				{
					string webReq =
						string.Format(
							Consts.RequestToken_4P,
							Consts.Office365STS,
							string.Format(
								Consts.UsernameToken_2P,
								SecurityElement.Escape(ServerUser),
								SecurityElement.Escape(ServerPassword)),
							ServerHost,
							contextHeader);

					// A null body in the realm lookup above, and a template body here, are the
					// only differences between the GET-style and POST-style uses of
					// Utils.CallWebService in this file.
					xmlResponse = Utils.CallWebService(Consts.Office365STS, m_lists.Proxy, webReq);
				}

				// get binary token
				XmlNamespaceManager nsmgr1 = new XmlNamespaceManager(xmlResponse.NameTable);
				nsmgr1.AddNamespace("S", "http://www.w3.org/2003/05/soap-envelope");
				nsmgr1.AddNamespace("trust", "http://schemas.xmlsoap.org/ws/2005/02/trust");
				nsmgr1.AddNamespace("wsse", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
				// Whichever branch ran, the token must sit at this fixed path in the response.
				// Otherwise the whole response is formatted into the exception so the server's
				// answer can be read.
				XmlNode binaryToken = xmlResponse.SelectSingleNode("/S:Envelope/S:Body/trust:RequestSecurityTokenResponse/trust:RequestedSecurityToken/wsse:BinarySecurityToken", nsmgr1);
				if (binaryToken == null)
					throw new InvalidOperationException("Missing binary token." + Environment.NewLine + Utils.FormatXml(xmlResponse));


				// finally get token cookie
				HttpWebRequest wt = (HttpWebRequest) WebRequest.Create(string.Format("{0}/_forms/default.aspx?wa=wsignin1.0", new Uri(ServerHost).GetLeftPart(UriPartial.Authority)));
				wt.Method = "POST";
				// Redirects are switched off so the Set-Cookie headers come from the sign-in
				// response itself, not from the page it redirects to.
				wt.AllowAutoRedirect = false;
				wt.Proxy = m_lists.Proxy;
				using (Stream stream = wt.GetRequestStream())
				{
					byte[] bytes = Encoding.UTF8.GetBytes(binaryToken.InnerText);
					stream.Write(bytes, 0, bytes.Length);
				}

				using (WebResponse wres = wt.GetResponse()) // logon with token
				{
					// Joins the two cookie headers with line breaks. InternalConnect then replaces
					// each Environment.NewLine in the result with a semicolon before it becomes
					// the Cookie header.
					token = string.Format("{0}\r\n{1}\r\n{2}", GetCookieFromHeaders(wres.Headers, "FedAuth"), Environment.NewLine, GetCookieFromHeaders(wres.Headers, "rtFa"));
				}

			return token;
		}

		/// <summary>
		/// Federated step. It reads the STS metadata to find the SOAP logon address, sends the
		/// username token there for a fixed AppliesTo address, and then forwards the returned
		/// SecurityTokenReference as the security element of a second request to the online STS for
		/// ServerHost. It returns that second response unparsed.
		/// </summary>
		private XmlDocument GetToken(string endpoint, string contextHeader)
		{
			// get logon endpoint
			XmlDocument doc0 = Utils.CallWebService(endpoint, m_lists.Proxy, null);
			XmlNamespaceManager nsmgr0 = new XmlNamespaceManager(doc0.NameTable);
			nsmgr0.AddNamespace("wsdl", "http://schemas.xmlsoap.org/wsdl/");
			nsmgr0.AddNamespace("soap", "http://schemas.xmlsoap.org/wsdl/soap/");

			// The logon address is the location attribute of the first service port in the
			// metadata.
			XmlNode logonEndpoint = doc0.DocumentElement.SelectSingleNode("wsdl:service/wsdl:port/soap:address/@location", nsmgr0);
			if (logonEndpoint == null)
				throw new InvalidOperationException("Missing logon endpoint." + Environment.NewLine + Utils.FormatXml(doc0));

			// get template
			string webReq1 =
				string.Format(
					Consts.RequestToken_4P,
					logonEndpoint.InnerText,
					string.Format(
						Consts.UsernameToken_2P,
						SecurityElement.Escape(ServerUser),
						SecurityElement.Escape(ServerPassword)),
					"http://www.microsoftonline.com/sharepoint",
					string.Empty);

			XmlDocument doc1 = Utils.CallWebService(logonEndpoint.InnerText, m_lists.Proxy, webReq1);
			XmlNamespaceManager nsmgr1 = new XmlNamespaceManager(doc1.NameTable);
			nsmgr1.AddNamespace("S", "http://www.w3.org/2003/05/soap-envelope");
			nsmgr1.AddNamespace("trust", "http://schemas.xmlsoap.org/ws/2005/02/trust");
			nsmgr1.AddNamespace("wsse", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
			// Although it is selected from the document element, the path starts with a slash, so
			// it is still resolved from the document root.
			XmlNode ciphertext = doc1.DocumentElement.SelectSingleNode("/S:Envelope/S:Body/trust:RequestSecurityTokenResponse/trust:RequestedSecurityToken/wsse:SecurityTokenReference", nsmgr1);
			if (ciphertext == null)
				throw new InvalidOperationException("Missing ciphertext." + Environment.NewLine + Utils.FormatXml(doc1));


			// request final token
			string webReq2 =
				string.Format(
					Consts.RequestToken_4P,
					Consts.Office365STS,
					ciphertext.OuterXml,
					ServerHost,
					contextHeader);

			return Utils.CallWebService(Consts.Office365STS, m_lists.Proxy, webReq2);
		}
		/// <summary>
		/// Trust-page sign-in used for non-Online deployments. It follows redirects by hand from
		/// /_trust/default.aspx while keeping cookies, posts the login form, loads the resulting
		/// page, and re-posts its hidden wtrealm and wresult fields to get a FedAuth cookie. Any
		/// failure in the first redirect phase returns null, and InternalConnect then connects
		/// without a cookie.
		/// </summary>
		private string Get365FedToken()
		{
			CookieContainer container = new CookieContainer();

			string sURL = this.ServerHost + Consts.PremiseFedSuffix;
			HttpWebRequest wr;
			HttpStatusCode code;
			
			try
			{
				// Each 302 sends the next GET to its Location header. Cookies are kept only from
				// the final non-302 response, and the loop ends on the first non-302 status.
				do
				{
					wr = WebRequest.Create(sURL) as HttpWebRequest;
					wr.Method = "GET";
					wr.AllowAutoRedirect = false;
					wr.UserAgent = "Microsoft SQL Server Integration Services";

					using (HttpWebResponse wres = (HttpWebResponse)wr.GetResponse())
					{
						code = wres.StatusCode;
						if (code == HttpStatusCode.Found)
						{
							// accept location URL
							sURL = wres.Headers[HttpResponseHeader.Location];
						}
						else
						{
							// save cookies
							container.Add(wres.Cookies);
						}
					}
				}
				while (code == HttpStatusCode.Found);
			}
			catch (Exception ex)
			{
				// A null result here is the signal InternalConnect checks to skip setting a token.
				return null;
			}

			// now post loging info with intermediate cookies, server redirects in case of success
			string postBody = string.Format("login={0}&passwd={1}", HttpUtility.UrlEncode(ServerUser), HttpUtility.UrlEncode(ServerPassword));
			
			// Posts to the last URL reached by the redirect loop, that is, the page that served
			// the login form.
			HttpWebRequest wr2 = WebRequest.Create(sURL) as HttpWebRequest;
			wr2.CookieContainer = container;
			wr2.ContentType = "application/x-www-form-urlencoded";
			// Uses the character count. That equals the byte count because UrlEncode output and
			// the field names are all ASCII.
			wr2.ContentLength = postBody.Length;
			wr2.Method = "POST";
			wr2.AllowAutoRedirect = false;

			using (StreamWriter oRqWSt = new StreamWriter(wr2.GetRequestStream()))
			{
				oRqWSt.Write(postBody);
				oRqWSt.Flush();
				oRqWSt.Close();
			}

			using (HttpWebResponse wres2 = (HttpWebResponse)wr2.GetResponse())
			{
				// Success is signalled only by a 302. Any other status throws, and that exception
				// is not caught here, so it reaches InternalConnect and fails the connect.
				if (wres2.StatusCode != HttpStatusCode.Found)
					throw new Exception("Logon post failed");

				container.Add(wres2.Cookies);

				sURL = wres2.Headers[HttpResponseHeader.Location];
			}


			// final GET that should return user fed cookies
			HttpWebRequest wr3 = WebRequest.Create(sURL) as HttpWebRequest;
			wr3.CookieContainer = container;
			wr3.AllowAutoRedirect = false;

			XmlDocument xDoc = new XmlDocument();
			using (WebResponse wres3 = wr3.GetResponse())
			{
				// The page has to load as well-formed XML; otherwise XmlDocument.Load throws and
				// the connect fails.
				xDoc.Load(wres3.GetResponseStream());
				
			}


			// parse hidden hidden form fields (wtrealm & wresult)
			NameValueCollection hFields = GetDocInputFields(xDoc);


			// final token
			string postBody2 = string.Format("wtrealm={0}&wresult={1}", HttpUtility.UrlEncode(hFields["wtrealm"]), HttpUtility.UrlEncode(hFields["wresult"]));

			HttpWebRequest wr4 = WebRequest.Create(this.ServerHost + "/_trust/default.aspx") as HttpWebRequest;
			wr4.Method = "POST";
			wr4.ContentType = "application/x-www-form-urlencoded";
			wr4.CookieContainer = container;
			wr4.UserAgent = "Microsoft SQL Server Integration Services";
			wr4.AllowAutoRedirect = false;

			using (Stream postStream = wr4.GetRequestStream())
			{
				using (StreamWriter postWSt = new StreamWriter(postStream))
				{
					postWSt.Write(postBody2);
					postWSt.Flush();
					postWSt.Close();
				}
			}

			string result = null;
			using (WebResponse wres4 = wr4.GetResponse())
			{
				result = GetCookieFromHeaders(wres4.Headers, "FedAuth");
			}

			return result;
		}

		/// <summary>
		/// Collects name/value pairs from INPUT elements. The XPath matches only upper-case INPUT
		/// tag names, submit and reset inputs are skipped, and inputs with an empty name or value
		/// are dropped. If a name repeats, NameValueCollection joins its values with commas.
		/// </summary>
		private static NameValueCollection GetDocInputFields(XmlDocument doc)
		{
			XmlNodeList inputs = doc.SelectNodes("//INPUT");
			
			NameValueCollection coll = new NameValueCollection();

			for (int i=0; i<inputs.Count; i++)
			{

				XmlAttributeCollection attr = inputs[i].Attributes;

				string type = attr["type"] != null ? attr["type"].Value : string.Empty;

				if (type.ToLower().Equals("submit") || type.ToLower().Equals("reset")) continue; // form doesn't matter

				string id = attr["name"] != null ? attr["name"].Value : string.Empty;
				string value = attr["value"] != null ? attr["value"].Value : string.Empty;
				if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(value)) coll.Add(id, value);

			}

			return coll;
		}

		/// <summary>
		/// Intiate connection.
		/// </summary>
		private void InternalConnect()
		{
			// Validates the settings first, so bad settings throw before any proxy is created and
			// the instance stays disconnected.
			string error = string.Empty;
			if (!CheckConnectionInfo(ref error))
				throw new Exception(error);

			// The compressed variants extend ListsEx and ViewsEx, so everything below works on
			// both.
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
				m_lists.Url = Combine(ServerHost, Consts.ListsSuffix);
				m_views.Url = Combine(ServerHost, Consts.ViewsSuffix);

				m_lists.UserAgent = m_views.UserAgent = "Microsoft SQL Server Integration Services";
				// ServerTimeout is in seconds; the proxies expect milliseconds.
				m_lists.Timeout = m_views.Timeout = ServerTimeout * 1000;
				m_lists.PreAuthenticate = m_views.PreAuthenticate = true;

				// Windows or basic credentials are set only when no token was given. With no user
				// name, the process identity is used. Otherwise Utils.GetDomainFromUser splits off
				// a domain and leaves the remaining name in user.
				if (string.IsNullOrEmpty(Token))
				{
					if (string.IsNullOrEmpty(ServerUser))
						m_lists.UseDefaultCredentials = m_views.UseDefaultCredentials = true;
					else
					{
						string user = ServerUser;
						string domain = Utils.GetDomainFromUser(ref user);
						m_lists.Credentials = m_views.Credentials = new NetworkCredential(user, ServerPassword, domain);
					}
				}

				m_lists.UnsafeAuthenticatedConnectionSharing = m_views.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;
				// A fixed group name is set only when sharing is on, so the Lists and Views
				// proxies can share authenticated connections with each other.
				if (ConnectionSharing)
					m_lists.ConnectionGroupName = m_views.ConnectionGroupName = "WelreRio SharePoint Integration Services 2014";

				// A proxy is set only when a host is given. Its bypass list is split on semicolons
				// with empty entries dropped; for example, "a;;b" gives two entries.
				if (!string.IsNullOrEmpty(ProxyHost))
				{
					WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
					if (string.IsNullOrEmpty(ProxyUser))
						proxy.UseDefaultCredentials = true;
					else
						proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
					if (!string.IsNullOrEmpty(ProxyBypassList))
						proxy.BypassList = ProxyBypassList.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					proxy.BypassProxyOnLocal = ProxyBypassLocal;

					m_lists.Proxy = m_views.Proxy = proxy;
				}

				if (DeploymentType == SharePointConnectionManager.DeploymentTypes.Online)
				{
					// A supplied token is used as it is. Only when it is blank is the online token
					// flow run, and either way line breaks become semicolon separators for the
					// Cookie header.
					string tokenNorm = Token.Trim();
					if (string.IsNullOrEmpty(tokenNorm))
						tokenNorm = GetToken();
					tokenNorm = tokenNorm.Replace(Environment.NewLine, ";");
					m_lists.SetToken(tokenNorm);
					m_views.SetToken(tokenNorm);
				}
				else
				{
					string token365Fed = Get365FedToken();
					if (token365Fed != null)
					{ 
						m_lists.SetToken(token365Fed);
						m_views.SetToken(token365Fed);
					}
				}

				// fetch all items
				m_items = GetItemCollection();
			}
			catch
			{
				// Both proxies were created before the try block, so InternalDisconnect can
				// dispose them. Because it clears m_lists, IsConnected is false again before the
				// exception is rethrown.
				InternalDisconnect();
				throw;
			}

		}

		private string Combine(string serverHost, string servicePath)
		{
			string url = serverHost;
			if (!url.StartsWith(@"http", StringComparison.OrdinalIgnoreCase))
				url = @"http://" + url;

			url += servicePath;

			return url;
		}

		/// <summary>
		/// Sends a request that asks the server to force authentication, and reads WWW-Authenticate
		/// from the response. A 401 arrives as a WebException that carries a response, so its
		/// headers are still read, while network failures with no response are rethrown. It returns
		/// null when the header is absent.
		/// </summary>
		private AuthHeader GetAuthHeader(string endpoint)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(endpoint);
			request.Headers["X-RequestForceAuthentication"] = "true";
			request.Headers["X-FORMS_BASED_AUTH_ACCEPTED"] = "f";
			request.Proxy = m_lists.Proxy;

			WebResponse response = null;
			try
			{
				response = request.GetResponse();
			}
			catch (WebException wex)
			{
				response = wex.Response;
				if (response == null)
					throw;
			}

			string headerValue = response.Headers["WWW-Authenticate"];
			if (string.IsNullOrEmpty(headerValue))
				headerValue = response.Headers[HttpResponseHeader.WwwAuthenticate];
			response.Close();

			return string.IsNullOrEmpty(headerValue) ? null : ParseAuthHeader(headerValue);
		}

		public sealed class AuthHeader
		{
			public string Endpoint;
			public string IdcrlType;
			public string ServicePolicy;
			public string ServiceTarget;
		}

		/// <summary>
		/// Splits on commas, then on '='. Keys are compared without regard to case, and quotes and
		/// spaces are trimmed from values; for example, 'ServicePolicy="P1"' sets ServicePolicy to
		/// P1. Only the text between the first and second '=' is kept, and unknown keys are
		/// ignored.
		/// </summary>
		private AuthHeader ParseAuthHeader(string text)
		{
			AuthHeader header = new AuthHeader();
			string[] tokens = text.Split(',');
			for (int i = 0, cnt = tokens.Length; i < cnt; i++)
			{
				string[] subTokens = tokens[i].Trim().Split('=');
				if (subTokens.Length < 2)
					continue;
				subTokens[1] = subTokens[1].Trim(' ', '"');
				switch (subTokens[0].Trim().ToUpperInvariant())
				{
					case "IDCRLTYPE":
						header.IdcrlType = subTokens[1];
						break;
					case "ENDPOINT":
						header.Endpoint = subTokens[1];
						break;
					case "SERVICETARGET":
						header.ServiceTarget = subTokens[1];
						break;
					case "SERVICEPOLICY":
						header.ServicePolicy = subTokens[1];
						break;
				}
			}
			return header;
		}

		/// <summary>
		/// Disconnect.
		/// </summary>
		private void InternalDisconnect()
		{
			// Called only when m_lists is non-null, either from Dispose or from the connect
			// rollback.
			m_lists.Dispose();
			m_lists = null;
			m_views.Dispose();
			m_views = null;

			m_items = null;
			m_itemCaches = null;
		}
		#endregion

		/// <summary>
		/// The root path counts as a directory. Otherwise the path's parent area is listed, folders
		/// included, and the entry whose FullName matches the caller's original urlPath is checked
		/// without regard to case. For example, "Docs/" is found among the root entries, which are
		/// named "Docs/".
		/// </summary>
		public bool IsDirectory(string urlPath)
		{
			bool isDir = false;

			// check root
			string path = NormalizeOSPath(urlPath).TrimEnd(Path.AltDirectorySeparatorChar);
			if (string.IsNullOrEmpty(path))
				return true;

			// get files
			foreach (FileInfo item in GetListing(path, false, true))
			{
				if (item.FullName.Equals(urlPath, StringComparison.OrdinalIgnoreCase))
				{
					isDir = item.IsDirectory;
					break;
				}
			}

			return isDir;
		}

		#region file operations

		public long SendFile(string pathFrom, string pathTo, bool overwriteExisting)
		{
			long transferred = 0;
			// When overwriting is off, an upload goes ahead only if listing the target returns
			// nothing. The returned count is the local file size, or 0 when the upload was
			// skipped.
			if (overwriteExisting || GetListing(pathTo, false, false).Length == 0) // check file existence
			{
				System.IO.FileInfo sfi = new System.IO.FileInfo(pathFrom);
				transferred = sfi.Length;

				// pathTo is resolved against the client's BaseAddress, which is the server host
				// with a trailing slash.
				using (WebClient wc = GetWebClient())
					wc.UploadFile(pathTo, "PUT", pathFrom);
			}
			return transferred;
		}

		public long SendStream(Stream s, string pathTo, bool overwriteExisting)
		{
			long transferred = 0;
			// Returns the byte count that Utils.CopyStream reports while writing into the PUT
			// request stream. The stream is closed by the using block, which completes the upload.
			if (overwriteExisting || GetListing(pathTo, false, false).Length == 0) // check file existence
			{
				using (WebClient wc = GetWebClient())
				using (Stream us = wc.OpenWrite(pathTo, "PUT"))
					transferred = Utils.CopyStream(s, us);
			}
			return transferred;
		}

		public long ReceiveFile(string pathFrom, string pathTo, bool overwriteExisting)
		{
			long transferred = 0;
			// Unlike the send methods, the existence check here is on the local target file.
			if (overwriteExisting || !File.Exists(pathTo))
			{
				using (WebClient wc = GetWebClient())
					wc.DownloadFile(pathFrom, pathTo);

				System.IO.FileInfo dfi = new System.IO.FileInfo(pathTo);
				transferred = dfi.Length;
			}
			return transferred;
		}

		public Stream ReceiveStream(string pathFrom)
		{
			using (WebClient wc = GetWebClient())
			{
				// wc's runtime type is WebClientSP, so BaseType is WebClient, whose non-public
				// m_WebResponse field is read by reflection.
				Stream s = wc.OpenRead(pathFrom);
				// set field m_ResponseHeaders to NULL to workaround WebClient cookies defect
				Utils.SetField((HttpWebResponse)wc.GetType().BaseType.InvokeMember("m_WebResponse", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetField, null, wc, new object[] { }), "m_ResponseHeaders", null);
				return s;
			}
		}

		public void SetFileTime(string remoteFile, DateTime fileTime)
		{
			throw new NotSupportedException();
		}
		#endregion


		#region dir operations

		/// <summary>
		/// A path with no slash creates a new root list with the fixed template number and reloads
		/// the root cache so the new ID is in m_itemCaches. A deeper path adds one folder item to
		/// its root list; for example, "Docs/a/b" creates folder b with BaseName
		/// "&lt;root&gt;Docs/a".
		/// </summary>
		public void CreateDirectory(string remoteDir)
		{
			EnsureConnection();

			remoteDir = NormalizeOSPath(remoteDir).TrimEnd(Path.AltDirectorySeparatorChar);
			string rootDir = GetFirstFolder(ref remoteDir);
			if (string.IsNullOrEmpty(rootDir))
			{
				rootDir = remoteDir;
				remoteDir = string.Empty;
				m_lists.AddList(rootDir, string.Empty, 101);
				m_items = GetItemCollection();
			}
			if (!string.IsNullOrEmpty(remoteDir))
			{
				// The parent path is built from the server root, the list name and the directory
				// part of the remainder. Trailing slashes are trimmed so that a folder directly
				// under the list gets the list's own path.
				string pattern = (GetRootFolder() + rootDir + Path.AltDirectorySeparatorChar + NormalizeOSPath(Path.GetDirectoryName(remoteDir))).TrimEnd(Path.AltDirectorySeparatorChar);
				// The library is addressed by the ID cached at connect time or when it was added.
				CheckUpdateError(m_lists.UpdateListItems((string)m_itemCaches[rootDir], CreateXmlElement("<Batch OnError=\"Continue\"><Method ID=\"1\" Cmd=\"New\"><Field Name=\"ID\">New</Field><Field Name=\"FSObjType\">1</Field><Field Name=\"BaseName\">{0:folderPath}</Field><Field Name=\"Title\">{1:folderName}</Field></Method></Batch>", new string[] { pattern, Path.GetFileName(remoteDir) })));
			}
		}

		public void DeleteDirectory(string remoteDir)
		{
			// Trimming the trailing slash lets "Docs/" reach the root-list branch of DeleteFile
			// and delete the whole list.
			remoteDir = NormalizeOSPath(remoteDir).TrimEnd(Path.AltDirectorySeparatorChar);
			DeleteFile(remoteDir);
		}
		#endregion

		#region item operations

		/// <summary>
		/// A name with no slash deletes the whole list. Otherwise the item's ID is looked up
		/// through a listing, and a Delete batch is sent that gives both the ID and the
		/// server-relative FileRef.
		/// </summary>
		public void DeleteFile(string remoteFile)
		{
			EnsureConnection();

			remoteFile = NormalizeOSPath(remoteFile);

			string relPath = remoteFile;
			string rootDir = GetFirstFolder(ref relPath);
			if (string.IsNullOrEmpty(rootDir))
			{
				rootDir = relPath;
				m_lists.DeleteList(rootDir);
			}
			else
			{
				string serverRootFolder = GetRootFolder();

				FileInfo f = GetFileInfo(remoteFile);
				CheckUpdateError(m_lists.UpdateListItems((string)m_itemCaches[rootDir], CreateXmlElement("<Batch OnError=\"Continue\"><Method ID=\"1\" Cmd=\"Delete\"><Field Name=\"ID\">{0}</Field><Field Name=\"FileRef\">{1}</Field></Method></Batch>", new string[] { f.ID, serverRootFolder + rootDir + Path.AltDirectorySeparatorChar + relPath })));
			}
		}

		/// <summary>
		/// Only items inside a root list can be renamed, not root lists themselves. The Update
		/// batch passes the item's current FileRef and sets FileLeafRef to the server root plus the
		/// new path.
		/// </summary>
		public void RenameFile(string remoteFileFrom, string remoteFileTo)
		{
			EnsureConnection();

			remoteFileFrom = NormalizeOSPath(remoteFileFrom);
			remoteFileTo= NormalizeOSPath(remoteFileTo);

			string relPathFrom = remoteFileFrom;
			string rootDir = GetFirstFolder(ref relPathFrom);
			if (string.IsNullOrEmpty(rootDir))
				throw new NotSupportedException();

			string serverRootFolder = GetRootFolder();

			FileInfo f = GetFileInfo(remoteFileFrom);
			CheckUpdateError(m_lists.UpdateListItems((string)m_itemCaches[rootDir], CreateXmlElement("<Batch OnError=\"Continue\"><Method ID=\"1\" Cmd=\"Update\"><Field Name=\"ID\">{0}</Field><Field Name=\"FileRef\">{1}</Field><Field Name=\"FileLeafRef\">{2}</Field></Method></Batch>", new string[] { f.ID, serverRootFolder + f.FullName, serverRootFolder + remoteFileTo })));
		}
		#endregion

		#region listings

		/// <summary>
		/// Shorthand for a non-recursive listing with no filter expression.
		/// </summary>
		public IFileInfo[] GetListing(string urlPath, bool allowWildcards, bool listFolder)
		{
			return GetListing(urlPath, allowWildcards, listFolder, false, string.Empty);
		}

		/// <summary>
		/// A path with no slash lists the cached root folders. Wildcard masks apply only when
		/// allowed, an optional filter expression is compiled once, and a recursive listing
		/// searches inside every root list. A path with a slash is passed with its first segment as
		/// the list name to ProcessListItem.
		/// </summary>
		public IFileInfo[] GetListing(string urlPath, bool allowWildcards, bool listFolder, bool recursive, string filter)
		{
			EnsureConnection();

			ArrayList list = new ArrayList();

			string rootFolder = GetFirstFolder(ref urlPath);
			if (string.IsNullOrEmpty(rootFolder))
			{
				// list root
				if (!listFolder && !recursive)
					return new IFileInfo[0];
				string wildcardMask = "*";
				if (allowWildcards && Utils.IsWildcard(urlPath))
					wildcardMask = urlPath;

				IGenericExpression<bool> exp = null;
				if (!string.IsNullOrEmpty(filter))
					exp = Utils.GetFLEEContext(new FileInfo()).CompileGeneric<bool>(filter);

				foreach (IFileInfo fi in m_items)
				{
					if (recursive)
					{
						// Root names end with a slash, which is removed to get the list key. For
						// example, "Docs/" gives "Docs". urlPath has no slash here, so each root
						// list is queried with the same remainder.
						ProcessListItem(fi.Name.Substring(0, fi.Name.Length - 1), urlPath, allowWildcards, listFolder, recursive, filter, list);
						continue;
					}

					// Root matching compares the mask and the name in lower case, and the name
					// keeps its trailing slash.
					bool match = Utils.IsWildcardMatch(wildcardMask.ToLower(), 0, fi.Name.ToLower(), 0);
					if (match && exp != null)
					{
						// The compiled expression reads its variables from its Owner, so it is
						// pointed at each entry before Evaluate.
						exp.Owner = fi;
						match = exp.Evaluate();
					}

					if (match)
						list.Add(fi);
				}
			}


			else
				ProcessListItem(rootFolder, urlPath, allowWildcards, listFolder, recursive, filter, list);


			return (IFileInfo[])list.ToArray(typeof(IFileInfo));
		}
		#endregion

		#region unsupported members

		public void SetOptions(IDictionary opts)
		{
			throw new NotSupportedException();
		}
		#endregion


		#region private
		/// <summary>
		/// Builds the root listing from the list collection, keeping entries whose BaseType is 1
		/// and that are not hidden. It also resets m_itemCaches so that each folder name maps to
		/// its list ID. Modified and Created must be in exact "yyyy-MM-dd HH:mm:ss" form or
		/// ParseExact throws.
		/// </summary>
		private IFileInfo[] GetItemCollection()
		{
			ArrayList al = new ArrayList();

			string pathPrefix = GetRootFolder();

			m_itemCaches = Utils.CreateCaseInsensitiveHashtable(true);
			XmlNode nodes = m_lists.GetListCollection();
			foreach (XmlElement xe in nodes.ChildNodes)
			{
				if (Convert.ToInt32(xe.GetAttribute("BaseType")) == 1 && !Convert.ToBoolean(xe.GetAttribute("Hidden")))
				{
					FileInfo item = new FileInfo();
					string fullName = xe.GetAttribute("RootFolder");
					if (string.IsNullOrEmpty(fullName)) // for older versions of SP
						fullName = xe.GetAttribute("ID");
					else
					{
						// Removes the server root prefix, or only the leading slash when the
						// prefix does not match. The remainder must contain a slash: the text
						// before the first one becomes the folder name, and a remainder without a
						// slash makes Substring throw. For example, "Docs/Forms" gives "Docs".
						fullName = fullName.Substring(fullName.StartsWith(pathPrefix, StringComparison.OrdinalIgnoreCase) ? pathPrefix.Length : 1);
						fullName = fullName.Substring(0, fullName.IndexOf(Path.AltDirectorySeparatorChar));
					}
					m_itemCaches[fullName] = xe.GetAttribute("ID");

					item.FullName = fullName + Path.AltDirectorySeparatorChar;
					item.ModifiedTime = DateTime.ParseExact(xe.GetAttribute("Modified"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
					item.CreatedTime = DateTime.ParseExact(xe.GetAttribute("Created"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
					item.IsDirectory = true;
					al.Add(item);
				}
			}

			return (IFileInfo[])al.ToArray(typeof(IFileInfo));
		}

		/// <summary>
		/// Lists proxy that keeps the authentication cookie and turns SOAP faults into plain
		/// exceptions that carry the fault detail XML. The wrappers hide the base methods with new
		/// rather than override them, so they run only when called through a ListsEx reference, as
		/// m_lists is.
		/// </summary>
		internal class ListsEx : Lists.Lists
		{
			private string m_token = null;

			public void SetToken(string token)
			{
				m_token = token;
			}

			public string GetToken()
			{
				return m_token;
			}

			public new XmlNode GetListAndView(string listName, string viewName)
			{
				XmlNode xn = null;
				try
				{
					xn = base.GetListAndView(listName, viewName);
				}
				catch (SoapException se)
				{
					DecodeSoapException(se);
				}
				return xn;
			}

			public new XmlNode GetListItems(string listName, string viewName, XmlNode query, XmlNode viewFields, string rowLimit, XmlNode queryOptions, string webID)
			{
				XmlNode xn = null;
				try
				{
					xn = base.GetListItems(listName, viewName, query, viewFields, rowLimit, queryOptions, webID);
				}
				catch (SoapException se)
				{
					DecodeSoapException(se);
				}
				return xn;
			}

			public new XmlNode UpdateListItems(string listName, XmlNode updates)
			{
				XmlNode xn = null;
				try
				{
					xn = base.UpdateListItems(listName, updates);
				}
				catch (SoapException se)
				{
					DecodeSoapException(se);
				}
				return xn;
			}

			public new XmlNode GetListCollection()
			{
				XmlNode xn = null;
				try
				{
					xn = base.GetListCollection();
				}
				catch (SoapException se)
				{
					DecodeSoapException(se);
				}
				return xn;
			}

			/// <summary>
			/// Every request forces authentication and, when a token is set, sends it whole as the
			/// Cookie header.
			/// </summary>
			protected override WebRequest GetWebRequest(Uri uri)
			{
				WebRequest rq = base.GetWebRequest(uri);
				rq.Headers.Add("X-RequestForceAuthentication", "true");
				if (!String.IsNullOrEmpty(m_token))
				{
					rq.Headers.Add("Cookie", m_token);
				}
				return rq;
			}

			private void DecodeSoapException(SoapException se)
			{
				// Always throws, so the wrappers' return after the catch is reached only on
				// success.
				throw new Exception(se.Detail.InnerXml, se);
			}
		}

		/// <summary>
		/// Views proxy with the same cookie handling as ListsEx, but SOAP faults pass through
		/// unchanged.
		/// </summary>
		internal class ViewsEx : Views.Views
		{
			private string m_token = null;

			public void SetToken(string token)
			{
				m_token = token;
			}

			protected override WebRequest GetWebRequest(Uri uri)
			{
				WebRequest rq = base.GetWebRequest(uri);
				rq.Headers.Add("X-RequestForceAuthentication", "true");
				if (!String.IsNullOrEmpty(m_token))
				{
					rq.Headers.Add("Cookie", m_token);
				}
				return rq;
			}
		}










		/// <summary>
		/// In-memory entry used for root lists, list items and, empty, as the type context when a
		/// filter is compiled. Folder entries carry a trailing slash in FullName.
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

			public string Name
			{
				get
				{
					// Skips a trailing slash so that folders keep theirs. For example, "Docs/a/"
					// gives "a/", "Docs/a/b.txt" gives "b.txt", and "Docs/" gives "Docs/".
					int slash = m_fullName.LastIndexOf(Path.AltDirectorySeparatorChar);
					if (m_fullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
						slash = m_fullName.LastIndexOf(Path.AltDirectorySeparatorChar, slash - 1);
					return m_fullName.Substring(slash + 1);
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

		/// <summary>
		/// Queries one root list for every item whose FileRef begins with the server root, the list
		/// name and urlPath, scoped to all levels, and fetches it page by page. Entries are then
		/// filtered by depth, folder inclusion, wildcard mask and filter expression, and matches
		/// are added to list.
		/// </summary>
		private void ProcessListItem(string rootFolder, string urlPath, bool allowWildcards, bool listFolder, bool recursive, string filter, ArrayList list)
		{
			// check root folder name, possible wildcard mask
			string wildcardMask = "*";
			if (allowWildcards && Utils.IsWildcard(urlPath))
			{
				wildcardMask = Path.GetFileName(urlPath).ToUpper();
				urlPath = Path.GetDirectoryName(urlPath);
				if (urlPath.Length > 0)
					urlPath = NormalizeOSPath(urlPath) + Path.AltDirectorySeparatorChar;
			}

			IGenericExpression<bool> exp = null;
			if (!string.IsNullOrEmpty(filter))
				exp = Utils.GetFLEEContext(new FileInfo()).CompileGeneric<bool>(filter);


			string serverRootFolder = GetRootFolder();
			XmlElement query = CreateXmlElement("<Query><Where><BeginsWith><FieldRef Name='FileRef'/><Value Type='Text'>{0}</Value></BeginsWith></Where></Query>", new string[] { serverRootFolder + rootFolder + Path.AltDirectorySeparatorChar + urlPath });
			XmlElement viewFields = CreateXmlElement("<ViewFields><FieldRef Name='FileRef'/><FieldRef Name='File_x0020_Size'/><FieldRef Name='Created'/><FieldRef Name='Modified'/></ViewFields>", new string[] { });
			XmlElement queryOptions = CreateXmlElement("<QueryOptions><ViewAttributes Scope='RecursiveAll' /><IncludeMandatoryColumns>TRUE</IncludeMandatoryColumns><Paging /></QueryOptions>", new string[] { });

			XmlNamespaceManager nsmgr = null;
			while (true)
			{
				// The row limit is the largest Int32 value. Paging is still handled, because the
				// server may return fewer rows and a position for the next page.
				XmlNode listItems = m_lists.GetListItems((string)m_itemCaches[rootFolder], string.Empty, query, viewFields, "2147483647", queryOptions, string.Empty);
				if (nsmgr == null)
				{
					nsmgr = new XmlNamespaceManager(listItems.OwnerDocument.NameTable);
					nsmgr.AddNamespace("rs", "urn:schemas-microsoft-com:rowset");
				}

				XmlElement rows = (XmlElement)listItems.SelectSingleNode(@"rs:data", nsmgr);
				foreach (XmlNode node in rows.ChildNodes)
					if (node is XmlElement)
					{
						XmlElement row = (XmlElement)node;

						string fullName = row.GetAttribute("ows_FileRef");
						// Removes the server root so FullName starts with the list name, as root
						// entries do.
						fullName = fullName.Substring(serverRootFolder.Length);
						if (!recursive)
						{
							// The search starts just after the listed level. For example, with
							// list "Docs" and prefix "a/" it starts at index 7: "Docs/a/b/c.txt"
							// has a slash at 8 that is not the last character, so it is skipped,
							// while "Docs/a/b" has none there and is kept.
							int slashIndex = fullName.IndexOf(Path.AltDirectorySeparatorChar, rootFolder.Length + urlPath.Length + 1);
							if (slashIndex > 0 && (slashIndex + 1 < fullName.Length))
								continue; // skip files in sub folders
						}

						FileInfo item = new FileInfo();
						item.ID = row.GetAttribute("ows_ID");
						item.FullName = fullName;
						item.ModifiedTime = Convert.ToDateTime(row.GetAttribute("ows_Modified"));

						// Rows without a file size are treated as folders and get a trailing
						// slash; rows with a size get Size set and stay files.
						if (row.HasAttribute("ows_File_x0020_Size"))
							item.Size = Convert.ToInt64(row.GetAttribute("ows_File_x0020_Size"));
						else
						{
							item.IsDirectory = true;
							item.FullName += Path.AltDirectorySeparatorChar;
						}

						// Folders pass only when listFolder is set. Matching uses upper-case names
						// against the upper-case mask.
						bool match = item.IsDirectory ? listFolder : true;
						if (match)
							match = Utils.IsWildcardMatch(wildcardMask, 0, item.Name.ToUpper(), 0);

						if (match && exp != null)
						{
							exp.Owner = item;
							match = exp.Evaluate();
						}

						if (match)
							list.Add(item);
					}

				// check for more pages
				string hasNext = rows.GetAttribute("ListItemCollectionPositionNext");
				if (string.IsNullOrEmpty(hasNext))
					break;


				// queryOptions is reused for each request, so the next request asks for the page
				// after this position. The loop ends when the server sends no position.
				queryOptions["Paging"].SetAttribute("ListItemCollectionPositionNext", hasNext);
			}
		}

		/// <summary>
		/// Splits off the first segment. For example, "Docs/a/b.txt" returns "Docs" and leaves
		/// "a/b.txt". When there is no slash, it returns null and leaves path unchanged; callers
		/// treat that case as the root level.
		/// </summary>
		private string GetFirstFolder(ref string path)
		{
			string first = null;
			if (string.IsNullOrEmpty(path))
				return first;
			int slashIndex = path.IndexOf(Path.AltDirectorySeparatorChar);
			if (slashIndex != -1)
			{
				first = path.Substring(0, slashIndex);
				path = path.Substring(slashIndex + 1);
			}
			return first;
		}

		/// <summary>
		/// Creates the XML element.
		/// </summary>
		/// <param name="xmlFragment">The XML fragment.</param>
		/// <param name="args">The args.</param>
		private XmlElement CreateXmlElement(string xmlFragment, string[] args)
		{
			XmlDocument doc = new XmlDocument();
			// Each argument is XML-escaped before it is placed into the fragment, so names with &
			// or < stay well-formed. The fragments contain no braces other than their
			// placeholders.
			doc.LoadXml(string.Format(xmlFragment, Array.ConvertAll<string, string>(args, delegate(string value) { return SecurityElement.Escape(value); })));
			return doc.DocumentElement;
		}

		/// <summary>
		/// Copies agent, timeout, credentials, cookie and proxy from the connected Lists proxy, so
		/// transfers authenticate the same way as the SOAP calls. Callers dispose the client.
		/// </summary>
		private WebClient GetWebClient()
		{
			EnsureConnection();
			WebClientSP webClient = new WebClientSP();
			webClient.BaseAddress = Combine(ServerHost, @"/");
			webClient.UserAgent = m_lists.UserAgent;
			webClient.Timeout = m_lists.Timeout;
			webClient.Compression = Compression;
			webClient.ConnectionSharing = ConnectionSharing;
			webClient.UseDefaultCredentials = m_lists.UseDefaultCredentials;
			webClient.Credentials = m_lists.Credentials;
			webClient.Token = m_lists.GetToken();
			webClient.Proxy = m_lists.Proxy;
			return webClient;
		}

		private FileInfo GetFileInfo(string path)
		{
			// Lists the path with folders included and returns the entry whose name, with any
			// trailing slash trimmed, matches exactly without regard to case. It throws when
			// nothing matches, so callers always get an entry with an ID.
			IFileInfo[] items = GetListing(path, false, true);
			// The prefix query can also return siblings whose names start with this one.
			string target = path.TrimEnd(Path.AltDirectorySeparatorChar);
			foreach (IFileInfo item in items)
			{
				if (string.Equals(item.FullName.TrimEnd(Path.AltDirectorySeparatorChar), target, StringComparison.OrdinalIgnoreCase))
					return (FileInfo)item;
			}
			throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, path));
		}

		private string GetRootFolder()
		{
			string rootFolder = new Uri(ServerHost).LocalPath;
			if (!rootFolder.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				rootFolder = rootFolder + Path.AltDirectorySeparatorChar;
			return rootFolder;
		}

		/// <summary>
		/// Reads only the first result of an update batch. Its ErrorCode text such as "0x00000000"
		/// has the "0x" removed and is parsed as hex; a non-zero value throws with the server's
		/// ErrorText or, when that is empty, the name from GetErrorString.
		/// </summary>
		private void CheckUpdateError(XmlNode results)
		{
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(results.OwnerDocument.NameTable);
			nsmgr.AddNamespace("sp", "http://schemas.microsoft.com/sharepoint/soap/");

			XmlElement result = (XmlElement)results.ChildNodes[0];
			uint errorCode = uint.Parse(result.SelectSingleNode("sp:ErrorCode", nsmgr).InnerText.Substring(2), NumberStyles.AllowHexSpecifier);
			if (errorCode != 0)
			{
				XmlNode errorNode = result.SelectSingleNode("sp:ErrorText", nsmgr);
				string error = errorNode != null ? errorNode.InnerText : string.Empty;
				if (string.IsNullOrEmpty(error))
					error = GetErrorString(errorCode);
				throw new Exception(error);
			}
		}

		/// <summary>
		/// Trims, converts separators through Utils.GetAltDirectoryPath, and turns an empty result
		/// into "/", which callers then usually trim back to empty.
		/// </summary>
		private static string NormalizeOSPath(string path)
		{
			path = Utils.GetAltDirectoryPath(path.Trim());
			if (path == string.Empty)
				path = Path.AltDirectorySeparatorChar.ToString();
			return path;
		}

		/// <summary>
		/// WebClient that applies the connection's settings to every request it makes.
		/// </summary>
		private sealed class WebClientSP : WebClient
		{
			private string m_userAgent;
			private int m_timeout;
			private bool m_compression = false;
			private bool m_connectionSharing = false;
			private string m_token = null;

			// Methods
			protected override WebRequest GetWebRequest(Uri address)
			{
				// The cast assumes an HTTP or HTTPS address; Combine only ever produces such base
				// addresses.
				HttpWebRequest webRequest = (HttpWebRequest)base.GetWebRequest(address);
				webRequest.PreAuthenticate = true;
				webRequest.UserAgent = UserAgent;
				webRequest.Timeout = Timeout;
				webRequest.AutomaticDecompression = Compression ? DecompressionMethods.GZip : DecompressionMethods.None;
				if (ConnectionSharing)
				{
					webRequest.UnsafeAuthenticatedConnectionSharing = true;
					webRequest.ConnectionGroupName = "WelreRio SharePoint Integration Services 2014";
				}

				webRequest.Headers.Add("X-RequestForceAuthentication", "true");
				if (!String.IsNullOrEmpty(Token))
				{
					webRequest.Headers.Add("Cookie", Token);
				}

				// The request is wrapped only after all headers are set, so the wrapper receives a
				// fully configured request.
				if (Compression)
					return new GzipWebRequest(webRequest);
				else
					return webRequest;
			}

			// Properties
			public string UserAgent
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
		/// Lists proxy for compressed connections. It turns on response decompression and wraps
		/// each request, which already carries the headers ListsEx adds, in a GzipWebRequest.
		/// </summary>
		private sealed class GzipListsService : ListsEx
		{
			public GzipListsService()
			{
				EnableDecompression = true;
			}

			// Methods
			protected override WebRequest GetWebRequest(Uri address)
			{
				return new GzipWebRequest(base.GetWebRequest(address));
			}
		}

		/// <summary>
		/// Views counterpart of GzipListsService, with the same decompression flag and request
		/// wrapping.
		/// </summary>
		private sealed class GzipViewsService : ViewsEx
		{
			// Methods
			public GzipViewsService()
			{
				EnableDecompression = true;
			}

			protected override WebRequest GetWebRequest(Uri address)
			{
				return new GzipWebRequest(base.GetWebRequest(address));
			}
		}
		#endregion
	}
}
