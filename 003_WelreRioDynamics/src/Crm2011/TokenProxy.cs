/*
 * Obtains and caches credentials for calling a WCF service whose metadata advertises its own
 * authentication policy. It imports the service's endpoints from its WSDL, reads the policy's
 * authentication type, and then either leaves authentication to the caller's Windows credentials,
 * runs a WS-Trust exchange built from hand-written SOAP envelopes, or gets an OAuth2 bearer token.
 * Callers set ServiceUrl, User and Password, plus DeviceFolder for the device-based flow, and then
 * call GetToken. GetEndpointAddress and GetBearerToken only read the state that this first call
 * fills in. The token, endpoint and authentication type are shared instance state: each
 * authentication pass rewrites them, and a change of ServiceUrl or User clears them.
 */
namespace WelreRio.Dynamics.Crm2011
{
	using System;
	using System.Text;
	using System.Xml;
	using System.IO;
	using System.Net;
	using System.Web;
	using System.Globalization;
	using System.Security;
	using Microsoft.IdentityModel;
	using System.IdentityModel.Protocols.WSTrust;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.ServiceModel.Description;
	using System.ServiceModel.Security;
	using System.IdentityModel.Tokens;
	using LitJson;
	using System.Collections.Generic;
	using System.Net.Security;
	using System.Collections;
	using Microsoft.IdentityModel.Protocols.WSTrust.Bindings;
	using System.Security.Cryptography.X509Certificates;
	using System.Reflection;
	#pragma warning disable 162

	/// <summary>
	/// Keeps one authenticated session per instance. Instance members are not synchronised, so
	/// callers on several threads must serialise access themselves.
	/// </summary>
	internal class TokenProxy
	{
		/// <summary>
		/// SOAP and URL templates used with String.Format. Text after a colon in a placeholder such
		/// as {1:password} is a format string, and string arguments ignore it, so only the argument
		/// is inserted. Any literal brace added to a template would have to be doubled.
		/// </summary>
		private class Consts
		{
			public const string EndpointWsdlSuffix = "?wsdl";
			/// <summary>
			/// Chosen instead of the plain "?wsdl" suffix when ServiceVersion is 7.1 or higher. See
			/// _GetEndpointAddress.
			/// </summary>
			public const string EndpointWsdl2015Suffix = "?singleWSDL&sdkversion=7.1";
			public const string DiscoveryServiceFlatWsdlSuffix = "?wsdl=wsdl1";
			public const string OrganizationServiceFlatWSDLSuffix = "?wsdl=wsdl0";
			/// <summary>
			/// {0} takes either nothing or "-" followed by the environment name that
			/// _AuthenticateLive discovers.
			/// </summary>
			public const string FederationMetadataUrlFormat = @"https://nexus.passport{0}.com/federationmetadata/2007-06/FederationMetaData.xml";
			/// <summary>
			/// 'T' and 'Z' are not custom format specifiers, so they are copied literally. The Z
			/// suffix is accurate only because every caller formats a UtcNow value.
			/// </summary>
			public const string DateTimeFormat = @"yyyy-MM-ddTHH:mm:ss.fffZ";

			#region LiveId
			/// <summary>
			/// Asks the device token endpoint to issue a token for the registered device. {0} and
			/// {1} are the device credentials from LoadOrRegisterDevice.
			/// </summary>
			public const string RequestDeviceToken_2P = @"<?xml version=""1.0"" encoding=""UTF-8""?>
				<s:Envelope 
				  xmlns:s=""http://www.w3.org/2003/05/soap-envelope"" 
				  xmlns:wsse=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd"" 
				  xmlns:wsp=""http://schemas.xmlsoap.org/ws/2004/09/policy"" 
				  xmlns:wsu=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd"" 
				  xmlns:wsa=""http://www.w3.org/2005/08/addressing"" 
				  xmlns:wst=""http://schemas.xmlsoap.org/ws/2005/02/trust"">
				   <s:Header>
					<wsa:Action s:mustUnderstand=""1"">http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue</wsa:Action>
					<wsa:To s:mustUnderstand=""1"">http://Passport.NET/tb</wsa:To>    
					<wsse:Security>
					  <wsse:UsernameToken wsu:Id=""devicesoftware"">
						<wsse:Username>{0:deviceName}</wsse:Username>
						<wsse:Password>{1:password}</wsse:Password>
					  </wsse:UsernameToken>
					</wsse:Security>
				  </s:Header>
				  <s:Body>
					<wst:RequestSecurityToken Id=""RST0"">
						 <wst:RequestType>http://schemas.xmlsoap.org/ws/2005/02/trust/Issue</wst:RequestType>
						 <wsp:AppliesTo>
							<wsa:EndpointReference>
							   <wsa:Address>http://Passport.NET/tb</wsa:Address>
							</wsa:EndpointReference>
						 </wsp:AppliesTo>
					  </wst:RequestSecurityToken>
				  </s:Body>
				</s:Envelope>
				";

			/// <summary>
			/// Second step of the device-based flow. {3} receives the raw inner XML of the device
			/// token, unescaped, while user name and password are XML-escaped by the caller. {0} is
			/// filled with a new GUID.
			/// </summary>
			public const string RequestLiveToken_6P = @"<?xml version=""1.0"" encoding=""UTF-8""?>
				<s:Envelope 
				  xmlns:s=""http://www.w3.org/2003/05/soap-envelope""
				  xmlns:wsa=""http://www.w3.org/2005/08/addressing""
				  xmlns:wsse=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd""
				  xmlns:wsu=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd""
				  xmlns:wsp=""http://schemas.xmlsoap.org/ws/2004/09/policy""
				  xmlns:wst=""http://schemas.xmlsoap.org/ws/2005/02/trust"">
					<s:Header>
						<wsa:Action s:mustUnderstand=""1"">http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue</wsa:Action>
						<wsa:To s:mustUnderstand=""1"">http://Passport.NET/tb</wsa:To>
						<ps:AuthInfo Id=""PPAuthInfo"" xmlns:ps=""http://schemas.microsoft.com/LiveID/SoapServices/v1"">
							<ps:HostingApp>{0:clientId}</ps:HostingApp>
						</ps:AuthInfo>
						<wsse:Security>
							<wsse:UsernameToken wsu:Id=""user"">
								<wsse:Username>{1:userName}</wsse:Username>
								<wsse:Password>{2:password}</wsse:Password>
							</wsse:UsernameToken>
							<wsse:BinarySecurityToken ValueType=""urn:liveid:device"">
								{3:deviceTokenValue}
							</wsse:BinarySecurityToken>
						</wsse:Security>
					</s:Header>
					<s:Body>
						<wst:RequestSecurityToken Id=""RST0"">
							<wst:RequestType>http://schemas.xmlsoap.org/ws/2005/02/trust/Issue</wst:RequestType>
							<wsp:AppliesTo>
								<wsa:EndpointReference>
									<wsa:Address>{4:partnerUrl}</wsa:Address>
								</wsa:EndpointReference>
							</wsp:AppliesTo>
							<wsp:PolicyReference URI=""{5:policy}""/>
						</wst:RequestSecurityToken>
					</s:Body>
				</s:Envelope>";
			#endregion // LiveId

			#region Federation
			/// <summary>
			/// WS-Trust Feb2005 issue request. {4} is inserted verbatim into the Security header,
			/// so it must already be valid XML: either a UsernameToken_3P fragment or a SAML
			/// assertion's OuterXml. The Timestamp window the callers supply is five minutes.
			/// </summary>
			public const string RequestFedToken_6P = @"<?xml version=""1.0"" encoding=""UTF-8""?>
				<s:Envelope
				  xmlns:s=""http://www.w3.org/2003/05/soap-envelope""
				  xmlns:wsa=""http://www.w3.org/2005/08/addressing""
				  xmlns:wsse=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd""
				  xmlns:wsu=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd""
				  xmlns:wsp=""http://schemas.xmlsoap.org/ws/2004/09/policy""
				  xmlns:wst=""http://schemas.xmlsoap.org/ws/2005/02/trust"">
					<s:Header>
						<wsa:Action s:mustUnderstand=""1"">http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue</wsa:Action>
						<wsa:MessageID>urn:uuid:{0:messageId}</wsa:MessageID>
						<wsa:ReplyTo>
							<wsa:Address>http://www.w3.org/2005/08/addressing/anonymous</wsa:Address>
						</wsa:ReplyTo>
						<wsa:To s:mustUnderstand=""1"">{1:To}</wsa:To>
						<wsse:Security s:mustUnderstand=""1"">
							<wsu:Timestamp wsu:Id=""_0"">
								<wsu:Created>{2:created}</wsu:Created>
								<wsu:Expires>{3:expires}</wsu:Expires>
							</wsu:Timestamp>
							{4:token}
						</wsse:Security>
					</s:Header>
					<s:Body>
						<wst:RequestSecurityToken>
							<wsp:AppliesTo>
								<wsa:EndpointReference>
									<wsa:Address>{5:serviceEndpoint}</wsa:Address>
								</wsa:EndpointReference>
							</wsp:AppliesTo>
							<wst:RequestType>http://schemas.xmlsoap.org/ws/2005/02/trust/Issue</wst:RequestType>
						</wst:RequestSecurityToken>
					</s:Body>
				</s:Envelope>
				";
			#endregion

			#region Bearer Authentication
			/// <summary>
			/// WS-Trust 1.3 request for a bearer key. {2} is either a full Security_5P header or an
			/// empty string when credentials travel over HTTP instead. The result is a SAML
			/// assertion that is later fed into RequestFedToken_6P.
			/// </summary>
			public const string RequestFedBearerToken_4P = @"<?xml version=""1.0"" encoding=""UTF-8""?>
				<s:Envelope
				  xmlns:s=""http://www.w3.org/2003/05/soap-envelope""
				  xmlns:wsa=""http://www.w3.org/2005/08/addressing""
				  xmlns:wsse=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd""
				  xmlns:wsu=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd""
				  xmlns:wsp=""http://schemas.xmlsoap.org/ws/2004/09/policy""
				  xmlns:wst=""http://docs.oasis-open.org/ws-sx/ws-trust/200512"">
					<s:Header>
						<wsa:Action s:mustUnderstand=""1"">http://docs.oasis-open.org/ws-sx/ws-trust/200512/RST/Issue</wsa:Action>
						<wsa:MessageID>urn:uuid:{0:messageId}</wsa:MessageID>
						<wsa:ReplyTo>
							<wsa:Address>http://www.w3.org/2005/08/addressing/anonymous</wsa:Address>
						</wsa:ReplyTo>
						<wsa:To s:mustUnderstand=""1"">{1:To}</wsa:To>
						{2:security}
					</s:Header>
					<s:Body>
						<wst:RequestSecurityToken>
							<wsp:AppliesTo>
								<wsa:EndpointReference>
									<wsa:Address>{3:serviceEndpoint}</wsa:Address>
								</wsa:EndpointReference>
							</wsp:AppliesTo>
							<wst:KeyType>http://docs.oasis-open.org/ws-sx/ws-trust/200512/Bearer</wst:KeyType>
							<wst:RequestType>http://docs.oasis-open.org/ws-sx/ws-trust/200512/Issue</wst:RequestType>
						</wst:RequestSecurityToken>
					</s:Body>
				</s:Envelope>
			";
			#endregion // Bearer Authentication

			#region Common
			/// <summary>
			/// Fills the {4} slot of RequestFedToken_6P. Callers pass user name and password
			/// through SecurityElement.Escape so characters such as '&amp;' or '&lt;' keep the
			/// envelope well-formed.
			/// </summary>
			public const string UsernameToken_3P = @"
				<wsse:UsernameToken wsu:Id=""uuid-{0:tokenId}-2"">
					<wsse:Username>{1:userName}</wsse:Username>
					<wsse:Password Type=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText"">{2:password}</wsse:Password>
				</wsse:UsernameToken>
			";
			/// <summary>
			/// Realm lookup URL: {0} is the scheme and {1} the host of the policy's live endpoint,
			/// and {2} is the login. The XML reply tells whether the user's domain is federated.
			/// </summary>
			public const string RequestRealm_3P = @"{0}://{1}/GetUserRealm.srf?login={2}&xml=1";
			/// <summary>
			/// Complete Security header carrying a timestamp and a username token, used when the
			/// token endpoint URL ends with "usernamemixed".
			/// </summary>
			public const string Security_5P = @"
				<wsse:Security s:mustUnderstand=""1"">
					<wsu:Timestamp wsu:Id=""_0"">
						<wsu:Created>{0:created}</wsu:Created>
						<wsu:Expires>{1:expires}</wsu:Expires>
					</wsu:Timestamp>
					<wsse:UsernameToken wsu:Id=""uuid-{2:tokenId}-1"">
						<wsse:Username>{3:userName}</wsse:Username>
						<wsse:Password Type=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText"">{4:password}</wsse:Password>
					</wsse:UsernameToken>
				</wsse:Security>
			";
			#endregion

			#region Miscellaneous
			/// <summary>
			/// translate() lower-cases the binding attribute, so 'username' matches in any casing.
			/// The [1] selects only the first matching port, and the result is the address inside
			/// that port's endpoint reference.
			/// </summary>
			public const string TokenNodeXpath = "wsdl:service/wsdl:port[contains(translate(@binding, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz'), 'username')][1]/ad:EndpointReference/ad:Address";
			#endregion
		}

		/// <summary>
		/// Result of the OAuth2 flow. RefreshToken is kept so a later pass can use the
		/// refresh_token grant instead of resending the password.
		/// </summary>
		private class BearerToken
		{
			public string Token;
			public string RefreshToken;
			/// <summary>
			/// UTC instant computed as the response time plus expires_in seconds. GetBearerToken
			/// compares it against UtcNow plus five minutes.
			/// </summary>
			public DateTime Expiration;
		}

		/// <summary>
		/// Selects the organisation flat WSDL (wsdl0) over the discovery one (wsdl1). It also
		/// decides whether the OAuth2 token URL comes from the service's challenge header or from
		/// the common endpoint.
		/// </summary>
		private bool m_organization;
		private string m_serviceUrl;
		private string m_user;
		private string m_pwd;
		private string m_deviceFolder;

		/// <summary>
		/// Authentication type text read from the service policy. An empty value tells GetToken
		/// that no discovery pass has run since the last reset.
		/// </summary>
		private string m_authenticate;
		private SecurityToken m_token;
		private EndpointAddress m_epAddress;

		private BearerToken m_bearerToken;
		/// <summary>
		/// Default of 6.1 is below 7.1, so the plain "?wsdl" suffix is used until a caller raises
		/// ServiceVersion.
		/// </summary>
		private Version m_serviceVersion = new Version("6.1");

		/// <summary>
		/// Runs once per AppDomain before first use. It raises the process-wide default reader
		/// quotas kept in a non-public WCF type, so large metadata and token responses read through
		/// default encoders are not rejected.
		/// </summary>
		static TokenProxy()
		{
			// The type is looked up by name in the assembly that defines EndpointAddress. If it is
			// not found, the whole adjustment is skipped silently.
			Type encoderDefaults = Type.GetType("System.ServiceModel.Channels.EncoderDefaults, " + typeof (EndpointAddress).Assembly.FullName);
			if (encoderDefaults != null)
			{
				// Reads a non-public static field by reflection. The returned quotas object is
				// then modified in place, so the change affects every later user of those
				// defaults.
				object _readerQuotas = encoderDefaults.InvokeMember(
					"ReaderQuotas",
					BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField,
					null,
					null,
					new object[] {});

				XmlDictionaryReaderQuotas readerQuotas = (XmlDictionaryReaderQuotas) _readerQuotas;
				readerQuotas.MaxStringContentLength = Int32.MaxValue;
				readerQuotas.MaxArrayLength = Int32.MaxValue;
				readerQuotas.MaxBytesPerRead = Int32.MaxValue;
				readerQuotas.MaxNameTableCharCount = Int32.MaxValue;
			}
		}

		/// <summary>
		/// Only records which WSDL flavour and token URL source to use; no network call happens
		/// until GetToken.
		/// </summary>
		public TokenProxy(bool organization)
		{
			m_organization = organization;		
		}

		/// <summary>
		/// Returns the cached WS-Trust token, authenticating first when needed. It returns null for
		/// the ActiveDirectory type and whenever the bearer flow succeeded, because those paths
		/// never set m_token.
		/// </summary>
		public SecurityToken GetToken()
		{
			if (String.IsNullOrEmpty(m_serviceUrl))
			{
				throw new ArgumentNullException("ServiceUrl");
			}

			// First call after construction or a reset runs full discovery. Later calls
			// re-authenticate only when IsTokenExpired reports the token is inside its 15-minute
			// margin.
			if (String.IsNullOrEmpty(m_authenticate))
			{
				_Authenticate();
			}
			else if (IsTokenExpired(m_token))
			{
				// Renewal is attempted early, so a failure is tolerated while the old token is
				// still valid. For example, if ValidTo is 10:12 and renewal fails at 10:00, the
				// old token is returned; at 10:12 or later the exception is rethrown.
				try
				{
					_Authenticate();
				}
				catch (Exception)
				{
					if (DateTime.UtcNow >= m_token.ValidTo)
					{
						throw;
					}
				}
			}

			return m_token;
		}

		/// <summary>
		/// Endpoint chosen by the last authentication pass, possibly rewritten to end with "/web"
		/// by the bearer flow. It is null before the first GetToken and after a reset.
		/// </summary>
		public EndpointAddress GetEndpointAddress()
		{
			return m_epAddress;
		}

		/// <summary>
		/// 900 seconds is a 15-minute margin. A token valid until 10:10 counts as expired from
		/// 09:55 on, because UtcNow plus 15 minutes is then at or past ValidTo. A null token is
		/// reported as not expired.
		/// </summary>
		public static bool IsTokenExpired(SecurityToken token)
		{
			var TokenExpirationBufferSeconds = 900;
			return (token != null) ? DateTime.UtcNow.AddSeconds(TokenExpirationBufferSeconds) >= token.ValidTo : false;
		}

		/// <summary>
		/// Returns "Bearer " plus the access token, or an empty string when no bearer token is
		/// held. It never starts a first authentication, so GetToken must have run and chosen the
		/// bearer path before this can return a value.
		/// </summary>
		public string GetBearerToken()
		{
			if (m_bearerToken == null)
			{
				return String.Empty;
			}

			// Renews five minutes before expiry. With expires_in of 3600, a token fetched at 09:00
			// is renewed by the first call at or after 09:55.
			if (DateTime.UtcNow.AddMinutes(5) >= m_bearerToken.Expiration)
			{
				try
				{
					_Authenticate();
				}
				catch (Exception)
				{
					// A failed renewal is rethrown only once the current bearer token has actually
					// expired. Otherwise the old token is still returned.
					if (m_bearerToken == null || DateTime.UtcNow >= m_bearerToken.Expiration)
					{
						throw;
					}
				}
			}

			// Checked again because _Authenticate sets m_bearerToken to null when the refresh
			// grant fails and it falls back to the WS-Trust flow. In that case an empty string
			// comes back without an exception.
			if (m_bearerToken == null)
			{
				return String.Empty;
			}

			return String.Format("Bearer {0}", m_bearerToken.Token);
		}

		public string ServiceUrl
		{
			get { return m_serviceUrl; }
			set
			{
				// Assigning the same URL again keeps the cached token. Only a real change forces
				// re-discovery through _Reset.
				if (m_serviceUrl != value)
				{
					m_serviceUrl = value;
					_Reset();
				}
			}
		}

		public string User
		{
			get { return m_user; }
			set
			{
				if (m_user != value)
				{
					m_user = value;
					_Reset();
				}
			}
		}

		public string Password
		{
			get { return m_pwd; }
			set { m_pwd = value; }
		}

		public string DeviceFolder
		{
			get { return m_deviceFolder; }
			set { m_deviceFolder = value; }
		}

		/// <summary>
		/// Read-only: set only by _Authenticate from the policy document and cleared by _Reset.
		/// </summary>
		public string Authenticate
		{
			get { return m_authenticate; }
		}

		/// <summary>
		/// Only compared against 7.1 when building the WSDL URL in _GetEndpointAddress.
		/// </summary>
		public Version ServiceVersion
		{
			get { return m_serviceVersion; }
			set { m_serviceVersion = value; }
		}

		/// <summary>
		/// Sends a GET, or a UTF-8 POST when content is non-empty, and returns the response body as
		/// text. An HTTP error response is not thrown: its body is returned as if successful and
		/// its headers are copied into the optional headers table. Only transport failures, or an
		/// error response that cannot be read, become InvalidOperationException.
		/// </summary>
		private string _CallService(string url, string content, string contentType, NetworkCredential credentials, Hashtable headers)
		{
			WebRequest webRequest = WebRequest.Create(url);
			webRequest.Method = "GET";
			webRequest.Timeout = 180000; // 3 min
			webRequest.Credentials = credentials;
			// Setting ContentType and writing the body must happen before GetResponse. Opening the
			// request stream is what commits the POST.
			if (!String.IsNullOrEmpty(content))
			{
				webRequest.Method = "POST";
				webRequest.ContentType = contentType;
				using (Stream stream = webRequest.GetRequestStream())
				{
					byte[] bytes = Encoding.UTF8.GetBytes(content);
					stream.Write(bytes, 0, bytes.Length);
				}
			}


			string responseValue = String.Empty;
			try
			{
				// grab the response
				using (WebResponse webResponse = webRequest.GetResponse())
				using (StreamReader sr = new StreamReader(webResponse.GetResponseStream()))
				{
					responseValue = sr.ReadToEnd();
				}
			}
			catch(WebException we)
			{
				// Reading the error body lets callers parse SOAP faults or report them in their
				// own not-found messages. When the exception carries no response, the resulting
				// failure is caught and wrapped with the URL.
				try
				{
					// trying to return error response

					using (StreamReader sr = new StreamReader(we.Response.GetResponseStream()))
					{
						responseValue = sr.ReadToEnd();
					}

					// Headers are copied only on this error path. _GetOrganizationAuthUrl depends
					// on an error reply to obtain the WWW-Authenticate challenge.
					if (headers != null)
					{
						foreach (string key in we.Response.Headers)
						{
							headers[key] = we.Response.Headers[key];
						}
					}
				}
				catch(Exception)
				{
					// exception occured while retrieving error response
					throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "Failed to download from '{0}'.", url), we);
				}
			}
			catch(Exception ex)
			{
				throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "Failed to download from '{0}'.", url), ex);
			}

			return responseValue;
		}

		/// <summary>
		/// Posts with the SOAP 1.2 content type and parses the reply as XML. When parsing fails,
		/// the exception message includes the raw response text.
		/// </summary>
		private XmlDocument _CallService(string url, string content, NetworkCredential credentials)
		{
			XmlDocument doc = new XmlDocument();
			string xmlStr = _CallService(url, content, "application/soap+xml; charset=UTF-8", credentials, null);
			try
			{
				doc.LoadXml(xmlStr);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "Failed to load '{0}'.", xmlStr), ex);
			}
			return doc;
		}

		private XmlDocument _CallService(string url, string content)
		{
			return _CallService(url, content, null);
		}

		private XmlDocument _CallService(string url)
		{
			return _CallService(url, null, null);
		}

		/// <summary>
		/// Produces indented XML without a declaration. It is used only to attach the offending
		/// document to exception messages.
		/// </summary>
		private string _FormatXml(XmlDocument doc)
		{
			XmlWriterSettings xmlSettings = new XmlWriterSettings();
			xmlSettings.Indent = true;
			xmlSettings.OmitXmlDeclaration = true;

			using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
			{
				using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, xmlSettings))
				{
					doc.Save(xmlWriter);
				}
				return stringWriter.ToString();
			}
		}

		private void _Reset()
		{
			// Clearing m_authenticate forces the next GetToken to run the full policy discovery
			// again. m_bearerToken is cleared too, so the next bearer sign-in uses the current user.
			m_authenticate = String.Empty;
			m_token = null;
			m_bearerToken = null;
			m_epAddress = null;
		}

		/// <summary>
		/// One full discovery pass: import endpoints, fetch the flat WSDL of the chosen endpoint,
		/// read its authentication policy, and dispatch to the matching flow. m_epAddress must be
		/// set first, because every flow reads it or its policy document.
		/// </summary>
		private void _Authenticate()
		{
			m_epAddress = _GetEndpointAddress();

			XmlDocument discoDoc = null;
			// For example, an endpoint address ending in ".../Organization.svc" with
			// m_organization true is fetched as ".../Organization.svc?wsdl=wsdl0".
			string url = m_epAddress.Uri.ToString() + (m_organization ? Consts.OrganizationServiceFlatWSDLSuffix : Consts.DiscoveryServiceFlatWsdlSuffix);
			discoDoc = _CallService(url);

			XmlNamespaceManager ns = new XmlNamespaceManager(discoDoc.NameTable);
			ns.AddNamespace("wsp", "http://schemas.xmlsoap.org/ws/2004/09/policy");
			ns.AddNamespace("ms-xrm", "http://schemas.microsoft.com/xrm/2011/Contracts/Services");
			ns.AddNamespace("ms-xrm2012", "http://schemas.microsoft.com/xrm/2012/Contracts/Services");

			// fetch az policy node
			XmlNode policyNode = discoDoc.DocumentElement.SelectSingleNode("wsp:Policy", ns);
			if (policyNode == null)
			{
				throw new Exception("Policy node not found." + Environment.NewLine + _FormatXml(discoDoc));
			}

			// see if we are dealing with xrm or xrm2012 namespace
			string nsPrefix = "ms-xrm2012";
			// The 2012 contract namespace is tried first and the 2011 one second. The prefix that
			// matched is reused for the Authentication child below.
			XmlNode authenticationPolicyNode = policyNode.SelectSingleNode(String.Format("wsp:ExactlyOne/wsp:All/{0}:AuthenticationPolicy", nsPrefix), ns);
			if (authenticationPolicyNode == null)
			{
				nsPrefix = "ms-xrm";
				authenticationPolicyNode = policyNode.SelectSingleNode(String.Format("wsp:ExactlyOne/wsp:All/{0}:AuthenticationPolicy", nsPrefix), ns);
			}

			if (authenticationPolicyNode == null)
			{
				throw new Exception("Authentication policy node not found." + Environment.NewLine + _FormatXml(discoDoc));
			}

			XmlNode authenticationNode = authenticationPolicyNode.SelectSingleNode(String.Format("{0}:Authentication", nsPrefix), ns);
			if (authenticationNode == null)
			{
				throw new Exception("Authentication node not found." + Environment.NewLine + _FormatXml(discoDoc));
			}

			// analyze authentication type and process token

			m_authenticate = authenticationNode.InnerText;
			// The policy's text decides the flow. Any value other than the four names below
			// throws, but m_authenticate already holds that value at that point.
			switch (m_authenticate)
			{
				// No token is requested here, so m_token stays as it was and GetToken returns it
				// unchanged.
				case "ActiveDirectory":
					// rely on system credentials
					break;
				case "LiveId":
					_AuthenticateLive(discoDoc);
					break;
				case "Federation":
					_AuthenticateFed(discoDoc);
					break;
				// The OAuth2 flow is tried first. Any failure clears the bearer token and falls
				// back to the WS-Trust online flow, so GetBearerToken will then return an empty
				// string.
				case "OnlineFederation":
					try
					{
						m_bearerToken = _AuthenticateBearer();
					}
					catch (Exception)
					{
						m_bearerToken = null;
						_AuthenticateOnlineFed(discoDoc);
					}
					break;
				default:
					throw new Exception("Unhandled authentication type: " + authenticationNode.InnerText);
			}
		}

		/// <summary>
		/// Device-based flow in four requests: read the live trust settings and device issuer from
		/// the policy; fetch federation metadata for the discovered environment to find the device
		/// endpoint; obtain a device token with the device's stored credentials; then request the
		/// user's service token with that device token attached.
		/// </summary>
		private void _AuthenticateLive(XmlDocument discoDoc)
		{
			if (String.IsNullOrEmpty(DeviceFolder))
			{
				throw new ArgumentNullException("DeviceFolder");
			}

			XmlNamespaceManager ns = new XmlNamespaceManager(discoDoc.NameTable);
			ns.AddNamespace("wsp", "http://schemas.xmlsoap.org/ws/2004/09/policy");
			ns.AddNamespace("ms-xrm", "http://schemas.microsoft.com/xrm/2011/Contracts/Services");
			ns.AddNamespace("sp", "http://docs.oasis-open.org/ws-sx/ws-securitypolicy/200702");
			ns.AddNamespace("ad", "http://www.w3.org/2005/08/addressing");

			// get node with device id info
			XmlNode policyNode = discoDoc.DocumentElement.SelectSingleNode("wsp:Policy", ns);
			XmlNode liveTrustNode = policyNode.SelectSingleNode("wsp:ExactlyOne/wsp:All/ms-xrm:AuthenticationPolicy/ms-xrm:SecureTokenService/ms-xrm:LiveTrust", ns);
			if (liveTrustNode == null)
			{
				throw new Exception("Trust node not found." + Environment.NewLine + _FormatXml(discoDoc));
			}
			// AppliesTo and LivePolicy fill the {4} and {5} slots of RequestLiveToken_6P.
			string appliesTo = liveTrustNode.SelectSingleNode("ms-xrm:AppliesTo", ns).InnerText;
			string livePolicy = liveTrustNode.SelectSingleNode("ms-xrm:LivePolicy", ns).InnerText;

			XmlNode deviceIssuerNode = policyNode.SelectSingleNode("wsp:ExactlyOne/wsp:All/sp:SignedSupportingTokens/wsp:Policy/sp:IssuedToken/sp:Issuer/ad:Address", ns);
			if (deviceIssuerNode == null)
			{
				throw new Exception("Issuer node not found." + Environment.NewLine + _FormatXml(discoDoc));
			}

			// The same issuer URI is passed to both DeviceIdManager calls below. The environment
			// and the device credentials are therefore tied to the same issuer.
			Uri deviceIssuerUri = new Uri(deviceIssuerNode.InnerText);

			// discover environment based an device issuer element inside security tokens

			string env = LiveId.DeviceIdManager.DiscoverEnvironment(DeviceFolder, deviceIssuerUri);

			// request MEX document

			string fedMetaDocUrl = String.Format(CultureInfo.InvariantCulture, Consts.FederationMetadataUrlFormat, String.IsNullOrEmpty(env) ? null : "-" + env);
			// A null or empty environment formats as nothing, so the default metadata host is
			// used. Otherwise "-" plus the environment name is inserted into the host name.
			XmlDocument fedMetaDoc = _CallService(fedMetaDocUrl);

			// extract device endpoint

			ns = new XmlNamespaceManager(fedMetaDoc.NameTable);
			ns.AddNamespace("fed", "http://docs.oasis-open.org/wsfed/federation/200706");
			ns.AddNamespace("wsa", "http://www.w3.org/2005/08/addressing");
			ns.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
			ns.AddNamespace("core", "urn:oasis:names:tc:SAML:2.0:metadata");

			string deviceEndpoint = fedMetaDoc.SelectSingleNode("//core:EntityDescriptor/core:RoleDescriptor[@xsi:type='fed:ApplicationServiceType']/fed:ApplicationServiceEndpoint/wsa:EndpointReference/wsa:Address", ns).InnerText.Trim();
			// Returns stored device credentials from DeviceFolder, or registers a device there.
			// Its UserName and Password fill the two slots of RequestDeviceToken_2P.
			NetworkCredential device = LiveId.DeviceIdManager.LoadOrRegisterDevice(DeviceFolder, deviceIssuerUri);

			// obtaining device token

			string requestDeviceTokenStr = String.Format(CultureInfo.InvariantCulture, Consts.RequestDeviceToken_2P, device.UserName, device.Password);
			// Response reuses the fedMetaDoc variable. A new namespace manager follows because the
			// prefixes below refer to the new document's name table.
			fedMetaDoc = _CallService(deviceEndpoint, requestDeviceTokenStr);

			// extract device token

			ns = new XmlNamespaceManager(fedMetaDoc.NameTable);
			ns.AddNamespace("wst", "http://schemas.xmlsoap.org/ws/2005/02/trust");
			ns.AddNamespace("S", "http://www.w3.org/2003/05/soap-envelope");
			ns.AddNamespace("wsu", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");

			XmlNode tokenNode = fedMetaDoc.SelectSingleNode("S:Envelope/S:Body/wst:RequestSecurityTokenResponse/wst:RequestedSecurityToken", ns);
			if (tokenNode == null)
			{
				throw new InvalidOperationException("Unable to Issue Device Token due to error" + Environment.NewLine + _FormatXml(fedMetaDoc));
			}

			// InnerXml, not OuterXml, so only the token content, without the
			// RequestedSecurityToken wrapper, goes into the BinarySecurityToken element.
			string deviceTokenValue = tokenNode.InnerXml;

			// requesting service token

			string requestLiveTokenStr = String.Format(CultureInfo.InvariantCulture, Consts.RequestLiveToken_6P, 
				Guid.NewGuid().ToString(),
				SecurityElement.Escape(User), 
				SecurityElement.Escape(Password), 
				deviceTokenValue, 
				appliesTo, 
				livePolicy);
			// Device token and user token are both requested from the same device endpoint taken
			// from the metadata.
			fedMetaDoc = _CallService(deviceEndpoint, requestLiveTokenStr);

			_LoadToken(fedMetaDoc);
		}

		/// <summary>
		/// On-premises federation: follow the policy's issuer metadata reference to the STS's WSDL,
		/// pick its username endpoint, and request a Feb2005 token whose AppliesTo is the service
		/// endpoint chosen in _GetEndpointAddress.
		/// </summary>
		private void _AuthenticateFed(XmlDocument discoDoc)
		{
			// extract fed server data

			XmlNamespaceManager ns = new XmlNamespaceManager(discoDoc.NameTable);
			ns.AddNamespace("wsp", "http://schemas.xmlsoap.org/ws/2004/09/policy");
			ns.AddNamespace("ms-xrm", "http://schemas.microsoft.com/xrm/2011/Contracts/Services");
			ns.AddNamespace("sp", "http://docs.oasis-open.org/ws-sx/ws-securitypolicy/200702");
			ns.AddNamespace("ad", "http://www.w3.org/2005/08/addressing");
			ns.AddNamespace("wsx", "http://schemas.xmlsoap.org/ws/2004/09/mex");

			// The issuer sits under EndorsingSupportingTokens here, whereas the live flows read it
			// from SignedSupportingTokens.
			XmlNode fedMexUrlNode = discoDoc.DocumentElement.SelectSingleNode("wsp:Policy/wsp:ExactlyOne/wsp:All/sp:EndorsingSupportingTokens/wsp:Policy/sp:IssuedToken/sp:Issuer/ad:Metadata/wsx:Metadata/wsx:MetadataSection/wsx:MetadataReference/ad:Address", ns);
			if (fedMexUrlNode == null)
			{
				throw new Exception("Metadata node not found." + Environment.NewLine + _FormatXml(discoDoc));
			}

			XmlDocument fedDoc = _CallService(fedMexUrlNode.InnerText);

			ns = new XmlNamespaceManager(fedDoc.NameTable);
			ns.AddNamespace("wsdl", "http://schemas.xmlsoap.org/wsdl/");
			ns.AddNamespace("ad", "http://www.w3.org/2005/08/addressing");

			// The named Feb2005 username port is preferred. If it is absent, TokenNodeXpath takes
			// the first port of any binding containing "username".
			XmlNode authUrlNode = fedDoc.DocumentElement.SelectSingleNode("wsdl:service/wsdl:port[@name='UserNameWSTrustBinding_IWSTrustFeb2005Async']/ad:EndpointReference/ad:Address", ns);
			if (authUrlNode == null)
			{
				authUrlNode = fedDoc.DocumentElement.SelectSingleNode(Consts.TokenNodeXpath, ns);
				if (authUrlNode == null)
				{
					throw new Exception("Token node not found." + Environment.NewLine + _FormatXml(fedDoc));
				}
			}
			string authUrl = authUrlNode.InnerText;
			// One timestamp is taken so that Created and Expires are exactly five minutes apart.
			DateTime utcNow = DateTime.UtcNow;
			
			// request token

			string tokenRequest = String.Format(CultureInfo.InvariantCulture, Consts.RequestFedToken_6P,
				Guid.NewGuid().ToString(), 
				authUrl,
				utcNow.ToString(Consts.DateTimeFormat), 
				utcNow.AddMinutes(5).ToString(Consts.DateTimeFormat), 
				String.Format(Consts.UsernameToken_3P, Guid.NewGuid().ToString(), SecurityElement.Escape(User), SecurityElement.Escape(Password)),
				m_epAddress.Uri.ToString());
			// The token is posted to the same URL that the request's To header names.
			fedDoc = _CallService(authUrl, tokenRequest);

			// load token into instance member
			_LoadToken(fedDoc);
		}

		/// <summary>
		/// Online flow: look up the user's realm at the policy's live endpoint. A federated domain
		/// is handed to _AuthenticateDelegate; otherwise a username token goes directly to the
		/// issuer named in the policy.
		/// </summary>
		private void _AuthenticateOnlineFed(XmlDocument discoDoc)
		{
			// extract fed server data

			XmlNamespaceManager ns = new XmlNamespaceManager(discoDoc.NameTable);
			ns.AddNamespace("wsp", "http://schemas.xmlsoap.org/ws/2004/09/policy");
			ns.AddNamespace("ms-xrm2012", "http://schemas.microsoft.com/xrm/2012/Contracts/Services");
			ns.AddNamespace("sp", "http://docs.oasis-open.org/ws-sx/ws-securitypolicy/200702");
			ns.AddNamespace("ad", "http://www.w3.org/2005/08/addressing");

			XmlNode policyNode = discoDoc.DocumentElement.SelectSingleNode("wsp:Policy", ns);
			XmlNode trustNode = policyNode.SelectSingleNode("wsp:ExactlyOne/wsp:All/ms-xrm2012:AuthenticationPolicy/ms-xrm2012:SecureTokenService/ms-xrm2012:OrgTrust", ns);
			if (trustNode == null)
			{
				throw new Exception("Trust node not found." + Environment.NewLine + _FormatXml(discoDoc));
			}

			// Only the scheme and host of this URI are used for the realm request. The full text
			// is not used again in this method.
			Uri liveEndpoint = new Uri(trustNode.SelectSingleNode("ms-xrm2012:LiveEndpoint", ns).InnerText);

			// request realm

			string requestRealmUrl = String.Format(CultureInfo.InvariantCulture, Consts.RequestRealm_3P, liveEndpoint.Scheme, liveEndpoint.Host, SecurityElement.Escape(User));
			// The realm document is plain XML without namespaces, which is why the child lookups
			// below need no namespace manager.
			XmlDocument realmDoc = _CallService(requestRealmUrl);

			
			// determine type of service: managed or not

			string realmType = realmDoc.DocumentElement.SelectSingleNode("NameSpaceType").InnerText;
			// Any value other than "Federated" takes the direct username path below, and the realm
			// document is not consulted again.
			if (realmType == "Federated")
			{
				// handle managed domains properly
				string federationMetadataUrl = realmDoc.DocumentElement.SelectSingleNode("MEXURL").InnerText;

				_AuthenticateDelegate(discoDoc, federationMetadataUrl);
				return;
			}

			// extract token info 

			string appliedTo = trustNode.SelectSingleNode("ms-xrm2012:AppliesTo", ns).InnerText;

			// Issuer address read from SignedSupportingTokens. It is both where the request is
			// posted and the To header of that request.
			XmlNode tokenNode = policyNode.SelectSingleNode("wsp:ExactlyOne/wsp:All/sp:SignedSupportingTokens/wsp:Policy/sp:IssuedToken/sp:Issuer/ad:Address", ns);
			if (tokenNode == null)
			{
				throw new Exception("Issuer node not found." + Environment.NewLine + _FormatXml(discoDoc));
			}
			string tokenUrl = tokenNode.InnerText;
			DateTime utcNow = DateTime.UtcNow;

			// request token

			string tokenRequest = String.Format(CultureInfo.InvariantCulture, Consts.RequestFedToken_6P,
				Guid.NewGuid().ToString(), 
				tokenUrl,
				utcNow.ToString(Consts.DateTimeFormat), 
				utcNow.AddMinutes(5).ToString(Consts.DateTimeFormat), 
				String.Format(Consts.UsernameToken_3P, Guid.NewGuid().ToString(), SecurityElement.Escape(User), SecurityElement.Escape(Password)),
				appliedTo);
			XmlDocument tokenDoc = _CallService(tokenUrl, tokenRequest);

			// load token into instance member
			_LoadToken(tokenDoc);
		}

		/// <summary>
		/// Two-hop flow for a federated domain. First the domain's own STS issues a SAML bearer
		/// assertion, over WS-Trust 1.3, for the policy's Identifier. That assertion is then placed
		/// into the Feb2005 security header of a request to the live endpoint, which issues the
		/// token for AppliesTo.
		/// </summary>
		private void _AuthenticateDelegate(XmlDocument discoDoc, string mexUrl)
		{
			// extract fed server data

			XmlNamespaceManager ns = new XmlNamespaceManager(discoDoc.NameTable);
			ns.AddNamespace("wsp", "http://schemas.xmlsoap.org/ws/2004/09/policy");
			ns.AddNamespace("ms-xrm2012", "http://schemas.microsoft.com/xrm/2012/Contracts/Services");
			ns.AddNamespace("sp", "http://docs.oasis-open.org/ws-sx/ws-securitypolicy/200702");
			ns.AddNamespace("ad", "http://www.w3.org/2005/08/addressing");

			XmlNode trustNode = discoDoc.DocumentElement.SelectSingleNode("wsp:Policy/wsp:ExactlyOne/wsp:All/ms-xrm2012:AuthenticationPolicy/ms-xrm2012:SecureTokenService/ms-xrm2012:OrgTrust", ns);
			if (trustNode == null)
			{
				throw new Exception("Trust node not found." + Environment.NewLine + _FormatXml(discoDoc));
			}

			string liveEndpoint = trustNode.SelectSingleNode("ms-xrm2012:LiveEndpoint", ns).InnerText;
			// Identifier is the audience of the first hop; AppliesTo is used only in the second
			// hop.
			string identifier = trustNode.SelectSingleNode("ms-xrm2012:Identifier", ns).InnerText;
			string appliedTo = trustNode.SelectSingleNode("ms-xrm2012:AppliesTo", ns).InnerText;

			XmlDocument mexDoc = _CallService(mexUrl);

			ns = new XmlNamespaceManager(mexDoc.NameTable);
			ns.AddNamespace("wsdl", "http://schemas.xmlsoap.org/wsdl/");
			ns.AddNamespace("ad", "http://www.w3.org/2005/08/addressing");

			// The WS-Trust 1.3 username port is preferred here, with the same case-insensitive
			// "username" fallback as the on-premises flow.
			XmlNode authUrlNode = mexDoc.DocumentElement.SelectSingleNode("wsdl:service/wsdl:port[@name='UserNameWSTrustBinding_IWSTrust13Async']/ad:EndpointReference/ad:Address", ns);
			if (authUrlNode == null)
			{
				authUrlNode = mexDoc.DocumentElement.SelectSingleNode(Consts.TokenNodeXpath, ns);
				if (authUrlNode == null)
				{
					throw new Exception("Token node not found." + Environment.NewLine + _FormatXml(mexDoc));
				}
			}
			string authUrl = authUrlNode.InnerText;
			DateTime utcNow = DateTime.UtcNow;

			string securityStr = String.Empty;
			NetworkCredential authCredentials = null;

			// Suffix matching is case-sensitive. An address ending in any other way, including a
			// different casing, throws below.
			if (authUrl.EndsWith("usernamemixed"))
			{
				// if binding type ends with 'usernamemixed', means client is allowed to form its own security envelope for authentication
				securityStr = String.Format(CultureInfo.InvariantCulture, Consts.Security_5P,
					utcNow.ToString(Consts.DateTimeFormat), 
					utcNow.AddMinutes(5).ToString(Consts.DateTimeFormat), 
					Guid.NewGuid().ToString(), 
					SecurityElement.Escape(User), 
					SecurityElement.Escape(Password));
			}
			else if (authUrl.EndsWith("usernamebasictransport"))
			{
				// if binding type ends with 'usernamebasictransport', means the credentials must be passed through http transport

				authCredentials = new NetworkCredential(User, Password);
			}
			else
			{
				throw new Exception("Unhandled delegated authentication: " + authUrl);
			}

			// securityStr is empty in the transport case, leaving the header without a Security
			// element. Authentication then relies on the HTTP credentials passed alongside.
			string tokenRequest = String.Format(CultureInfo.InvariantCulture, Consts.RequestFedBearerToken_4P, Guid.NewGuid().ToString(), authUrl, securityStr, identifier);
			mexDoc = _CallService(authUrl, tokenRequest, authCredentials);

			ns = new XmlNamespaceManager(mexDoc.NameTable);
			ns.AddNamespace("S", "http://www.w3.org/2003/05/soap-envelope");
			ns.AddNamespace("wst", "http://docs.oasis-open.org/ws-sx/ws-trust/200512");
			ns.AddNamespace("saml", "urn:oasis:names:tc:SAML:1.0:assertion");

			// Extracts the SAML 1.0 assertion from the 1.3 response collection. Its OuterXml,
			// wrapper included, becomes the security token of the next request.
			XmlNode tokenNode = mexDoc.DocumentElement.SelectSingleNode("S:Body/wst:RequestSecurityTokenResponseCollection/wst:RequestSecurityTokenResponse/wst:RequestedSecurityToken/saml:Assertion", ns);
			if (tokenNode == null)
			{
				throw new Exception("Delegate token node not found." + Environment.NewLine + _FormatXml(mexDoc));
			}

			utcNow = DateTime.UtcNow;

			// A fresh timestamp is taken because the first round trip has consumed part of the
			// earlier five-minute window.
			tokenRequest = String.Format(CultureInfo.InvariantCulture, Consts.RequestFedToken_6P,
				Guid.NewGuid().ToString(), 
				liveEndpoint, 
				utcNow.ToString(Consts.DateTimeFormat), 
				utcNow.AddMinutes(5).ToString(Consts.DateTimeFormat), 
				tokenNode.OuterXml,
				appliedTo);
			// The final response is a Feb2005 RSTR, the version that _LoadToken parses.
			mexDoc = _CallService(liveEndpoint, tokenRequest);

			// load token into instance member
			_LoadToken(mexDoc);
		}

		/// <summary>
		/// Turns a Feb2005 RequestSecurityTokenResponse into a SecurityToken stored in m_token. Any
		/// other trust version or a SOAP fault fails the lookup below, and the whole document is
		/// included in the exception.
		/// </summary>
		private void _LoadToken(XmlDocument doc)
		{
			XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
			ns.AddNamespace("S", "http://www.w3.org/2003/05/soap-envelope");
			ns.AddNamespace("wst", "http://schemas.xmlsoap.org/ws/2005/02/trust");

			// Only the first response element in the body is used.
			XmlElement tokenEl = (XmlElement) doc.DocumentElement.SelectSingleNode("S:Body/wst:RequestSecurityTokenResponse", ns);
			if (tokenEl == null)
			{
				throw new Exception("Token node not found." + Environment.NewLine + _FormatXml(doc));
			}

			#region Deserialize Security Token

			// get token info

			WS2007FederationHttpBinding binding = new WS2007FederationHttpBinding(WSFederationHttpSecurityMode.TransportWithMessageCredential, false);
			
			// The channel is created only to reach its response serializer and
			// GetTokenFromResponse. No message is sent through it here, so the placeholder address
			// is never used.
			WSTrustChannelFactory channelFactory = new WSTrustChannelFactory(binding, new EndpointAddress("https://null-EndPoint"));

			// Must match the namespace of the response being read. Otherwise the serializer would
			// not recognise the Feb2005 elements.
			channelFactory.TrustVersion = TrustVersion.WSTrustFeb2005;

			WSTrustChannel channel = (WSTrustChannel) channelFactory.CreateChannel();

			RequestSecurityTokenResponse wsTrustResponse = 
				channel.WSTrustResponseSerializer.ReadXml(
					XmlReader.Create(new StringReader(tokenEl.OuterXml)),
					new WSTrustSerializationContext());

			// Describes the Feb2005 issue request with a symmetric key type, which
			// GetTokenFromResponse pairs with the parsed response to build the token.
			RequestSecurityToken wsTrustRequest = new RequestSecurityToken(
				"http://schemas.xmlsoap.org/ws/2005/02/trust/Issue",
				"http://schemas.xmlsoap.org/ws/2005/02/trust/SymmetricKey");

			// Use above data to create the proper token to present

			m_token = channel.GetTokenFromResponse(wsTrustRequest, wsTrustResponse);

			#endregion Deserialize Security Token
		}

		/// <summary>
		/// Downloads the service's metadata, imports every endpoint, and returns the first one that
		/// matches the WSDL URL's scheme and port. If none matches, it falls back to an address
		/// built from ServiceUrl itself.
		/// </summary>
		private EndpointAddress _GetEndpointAddress()
		{
			EndpointAddress ep = null;

			// For example, ServiceUrl ".../Organization.svc" with ServiceVersion 6.1 becomes
			// ".../Organization.svc?wsdl"; with 7.1 or higher the single-WSDL suffix is used.
			Uri serviceWsdlUrl = new Uri(ServiceUrl + (ServiceVersion >= new Version("7.1") ? Consts.EndpointWsdl2015Suffix : Consts.EndpointWsdlSuffix));

			// Both factory methods return a WSHttpBinding, which the cast relies on. The https
			// variant is chosen whenever the WSDL URL uses https.
			WSHttpBinding mexBinding = (WSHttpBinding) (serviceWsdlUrl.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase) 
				? MetadataExchangeBindings.CreateMexHttpsBinding()
				: MetadataExchangeBindings.CreateMexHttpBinding());
			mexBinding.MaxReceivedMessageSize = Int32.MaxValue;
			mexBinding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;

			MetadataExchangeClient mexClient = new MetadataExchangeClient(mexBinding);
			// Imported WSDL and schema references are followed up to 100 documents, with the same
			// three-minute limit that _CallService uses.
			mexClient.ResolveMetadataReferences = true;
			mexClient.MaximumResolvedReferences = 100;
			mexClient.OperationTimeout = TimeSpan.FromMilliseconds(180000);
			MetadataSet metaSet = mexClient.GetMetadata(serviceWsdlUrl, MetadataExchangeClientMode.HttpGet);

			// discover server service and port
			WsdlImporter importer = new WsdlImporter(metaSet);
			// The second importer is built on the same metadata with the first importer's default
			// policy and WSDL extension lists. The endpoints are imported from it.
			WsdlImporter importer2 = new WsdlImporter(metaSet, importer.PolicyImportExtensions, importer.WsdlImportExtensions);

			ServiceEndpointCollection endpointCollection = importer2.ImportAllEndpoints();
			foreach (ServiceEndpoint endpoint in endpointCollection)
			{
				// Endpoints whose path ends with "web" are skipped, as are endpoints on a
				// different port or scheme. For example, with an https WSDL on port 443, an http
				// endpoint on port 80 is not chosen.
				if (!endpoint.Address.Uri.AbsolutePath.EndsWith("web", StringComparison.OrdinalIgnoreCase)
					&& endpoint.Address.Uri.Port == serviceWsdlUrl.Port
					&& endpoint.Address.Uri.Scheme == serviceWsdlUrl.Scheme)
				{
					ep = endpoint.Address;
					break;
				}
			}

			// if there is an issue during automatic endpoint detection use default attribute setting
			if (ep == null)
				ep = new EndpointAddress(ServiceUrl);

			return ep;
		}

		/// <summary>
		/// Performs an OAuth2 token request. It uses the password grant on the first call and the
		/// refresh_token grant when a bearer token already exists. On success it also rewrites
		/// m_epAddress to end with "/web". The caller stores the returned token in m_bearerToken.
		/// </summary>
		private BearerToken _AuthenticateBearer()
		{
			BearerToken token = new BearerToken();
			// The resource is only the scheme, host and port of ServiceUrl, without its path.
			Hashtable request = new Hashtable
			{
				{"scope", "openid"},
				{"client_id", "YOUR_CLIENT_ID"},
				{"resource", new Uri(m_serviceUrl).GetLeftPart(UriPartial.Authority)},
			};

			// check if it's first authentication 

			if (m_bearerToken == null)
			{
				// Password grant, used whenever no bearer token exists, including after _Reset.
				request["grant_type"] = "password";
				request["username"] = m_user;
				request["password"] = m_pwd;
			}
			else
			{
				// Refresh grant reuses the stored refresh token. If it is rejected, the exception
				// reaches _Authenticate, which falls back to the WS-Trust flow.
				request["grant_type"] = "refresh_token";
				request["refresh_token"] = m_bearerToken.RefreshToken;
			}

			// request authentication token

			string responseStr = _CallService(
				m_organization ? _GetOrganizationAuthUrl() : "https://login.windows.net/common/oauth2/token", 
				_EncodeRequest(request),
				"application/x-www-form-urlencoded",
				null, 
				null);

			// The response body is parsed even for HTTP errors, because _CallService returns error
			// bodies. A reply without these fields fails here and triggers that fallback.
			JsonData response = JsonMapper.ToObject(responseStr);
			token.Token = Convert.ToString(response["access_token"]);
			token.RefreshToken = Convert.ToString(response["refresh_token"]);
			// expires_in is read as text and converted, so both numeric and string JSON values
			// work. For example, "3599" gives an expiry 3599 seconds after now.
			token.Expiration = DateTime.UtcNow.AddSeconds(Convert.ToInt32(Convert.ToString(response["expires_in"])));

			// adjust URI in the endpoint address for XrmDiscovery assembly

			if (!m_epAddress.Uri.AbsolutePath.EndsWith("/web"))
			{
				// EndpointAddress has no setter for its URI, so the non-public field is
				// overwritten by reflection on the cached instance. The check keeps repeated
				// passes from appending "/web" twice.
				m_epAddress.GetType().InvokeMember(
					"uri",
					BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, 
					null,
					m_epAddress,
					new object[] { new Uri(m_epAddress.Uri + "/web") });
			}

			return token;
		}

		/// <summary>
		/// Builds an application/x-www-form-urlencoded body. Each key and value is percent-escaped
		/// and the pairs are joined by "&amp;". For example, scope=openid and grant_type=password
		/// give "scope=openid&amp;grant_type=password", in whatever order the Hashtable enumerates.
		/// An empty table gives an empty string.
		/// </summary>
		private string _EncodeRequest(IDictionary request)
		{
			string paramStr = String.Empty;
			foreach (DictionaryEntry entry in request)
			{
				if (!String.IsNullOrEmpty(paramStr))
					paramStr += "&";

				// Repeated string concatenation; the request has at most six entries.
				paramStr += String.Format("{0}={1}", Uri.EscapeDataString(Convert.ToString(entry.Key)), Uri.EscapeDataString(Convert.ToString(entry.Value)));
			}
			return paramStr;
		}

		/// <summary>
		/// Finds the OAuth2 token URL for an organisation service. It probes ServiceUrl plus "/web"
		/// and reads the Bearer challenge from the WWW-Authenticate header of the error reply.
		/// </summary>
		private string _GetOrganizationAuthUrl()
		{
			Hashtable headers = new Hashtable();
			// The body is discarded; only the headers matter. They are filled only when the
			// service answers with an error status.
			_CallService(String.Format(CultureInfo.InvariantCulture, "{0}/web?SDKClientVersion=8.2.0.713", m_serviceUrl), null, null, null, headers);
			
			// The header is split on ", " and then each piece on "=". For example, "Bearer
			// authorization_uri=X/oauth2/authorize, resource_id=Y" yields the key "Bearer
			// authorization_uri" with value "X/oauth2/authorize".
			string[] parts = Convert.ToString(headers["WWW-Authenticate"]).Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
			string authorization_uri = String.Empty;
			foreach (string entry in parts)
			{
				string[] param = entry.Split('=');
				// The match is case-insensitive and includes the "Bearer " scheme prefix, so only
				// the first parameter of a Bearer challenge can match.
				if (param[0].Equals("Bearer authorization_uri", StringComparison.OrdinalIgnoreCase))
				{
					authorization_uri = param[1];
					break;
				}
			}
			
			if (String.IsNullOrEmpty(authorization_uri))
			{
				throw new Exception("Bearer authorization_uri not found." + Environment.NewLine + _DictionaryToString(headers));
			}

			// Turns the authorize URL into the token URL. For example, "X/oauth2/authorize"
			// becomes "X/oauth2/token".
			return authorization_uri.Replace("/authorize", "/token");
		}

		/// <summary>
		/// Writes one "key=value" line per entry. It is used to show every received header when the
		/// Bearer challenge is missing.
		/// </summary>
		private string _DictionaryToString(IDictionary dict)
		{
			string result = String.Empty;
			foreach (DictionaryEntry kvp in dict)
			{
				result += String.Format("{0}={1}{2}", kvp.Key, kvp.Value, Environment.NewLine);
			}
			return result;
		}
	}
}
#pragma warning restore 162
