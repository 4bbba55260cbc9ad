/*
 * Connects an SSIS component to a Dynamics NAV web-service instance and exposes company, page,
 * field, read, create, update and delete operations on it. Connection holds the settings, which
 * come from properties or a "key=value;" connection string, and builds one NavService when Connect
 * is called. Every data call first needs that service and a non-empty CompanyName, then passes
 * through to NavService. NavService writes SOAP or plain GET requests and turns the XML replies
 * into flat strings: "Name:Type" for fields and "Field:Value" joined by ColumnSeparator for
 * records. PageField turns each "Name:Type" string into SSIS column metadata.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using System.Xml;
using WelreRio.SqlServer.SSIS;
using System.Security;

namespace WelreRio.Dynamics.Nav
{
	/// <summary>
	/// Holds the settings and at most one live NavService in m_service. Connect and Close lock on
	/// this instance, but the data methods read m_service without a lock.
	/// </summary>
	internal sealed class Connection : IDisposable, IConnection
	{
		/// <summary>
		/// Defaults that match the field initializers and the literals passed to ApplySettings.
		/// </summary>
		public static class Consts
		{
			public const int DefaultServerTimeout = 100;

			public const int DefaultProxyPort = 0;

			public const int DefaultStringColumnLen = 250;

			public const string DefaultInstanceName = "DynamicsNAV";

			public const string ValueSeparator = ":";

			/// <summary>
			/// Static and not const, so it can be reassigned at run time. ReadMultiple uses it to
			/// join columns and BuildRecords uses it to split them, so one value serves both
			/// directions.
			/// </summary>
			public static string ColumnSeparator = "~";
		}
		/// <summary>
		/// Built by CreateService when Compression is true. It turns on response decompression and
		/// wraps each request from the base protocol in GzipWebRequest.
		/// </summary>
		private sealed class GzipService : NavService
		{
			public GzipService()
			{
				base.EnableDecompression = true;
			}
			protected override WebRequest GetWebRequest(Uri uri)
			{
				return new GzipWebRequest(base.GetWebRequest(uri));
			}
		}
		/// <summary>
		/// Holds the text last given to the ConnectionString setter, or the getter's text plus both
		/// passwords after a read.
		/// </summary>
		internal string m_connectionString = string.Empty;
		private string m_serverHost = string.Empty;
		private string m_serverUser = string.Empty;
		private string m_serverPassword = string.Empty;
		private string m_companyName = string.Empty;
		/// <summary>
		/// Seconds; CreateService multiplies it by 1000 because the protocol's Timeout is in
		/// milliseconds.
		/// </summary>
		private int m_serverTimeout = 100;
		private string m_instanceName = "DynamicsNAV";
		private bool m_retainSameConnection = true;
		private bool m_compression;
		private bool m_connectionSharing;
		private string m_proxyHost = string.Empty;
		private int m_proxyPort;
		private string m_proxyUser = string.Empty;
		private string m_proxyPassword = string.Empty;
		/// <summary>
		/// Null means not connected; IsConnected only tests this field.
		/// </summary>
		private NavService m_service;
		/// <summary>
		/// Filled by the GetCompanies probe in CreateService and cleared by Close, so GetCompanies
		/// returns the cached list without another request.
		/// </summary>
		private string[] m_companies;
		public Connection()
		{
			Utils.EnableStrongTls();
		}
		/// <summary>
		/// Goes through Close, so the service is released only when RetainSameConnection is false;
		/// with the default true, Dispose leaves it in place.
		/// </summary>
		public void Dispose()
		{
			if (this.IsConnected())
			{
				this.Close();
			}
		}
		/// <summary>
		/// Does nothing when a service already exists. If CreateService throws, m_service stays
		/// null and the exception reaches the caller.
		/// </summary>
		public void Connect()
		{
			lock (this)
			{
				if (!this.IsConnected())
				{
					this.m_service = this.CreateService();
				}
			}
		}
		/// <summary>
		/// With RetainSameConnection true this does nothing. Otherwise it disposes the service and
		/// drops the cached company list under the lock, so the next Connect builds a new service
		/// and fetches the companies again.
		/// </summary>
		public void Close()
		{
			if (!this.RetainSameConnection)
			{
				lock (this)
				{
					if (this.IsConnected())
					{
						this.m_service.Dispose();
						this.m_service = null;
						this.m_companies = null;
					}
				}
			}
		}
		public bool IsConnected()
		{
			return this.m_service != null;
		}
		public string[] GetCompanies()
		{
			if (!this.IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
			return this.m_companies;
		}
		/// <summary>
		/// Same two guards as the calls below: no service gives ErrNotConnected, and an empty
		/// CompanyName gives InvalidOrganization before any request is made.
		/// </summary>
		public string[] GetPages()
		{
			if (!this.IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
			if (string.IsNullOrEmpty(this.CompanyName))
			{
				throw new Exception(Res.Connections.InvalidOrganization);
			}
			return this.m_service.GetPages(this.CompanyName);
		}
		/// <summary>
		/// Wraps each "Name:Type" string from the service in a PageField, keeping the server's
		/// order.
		/// </summary>
		public IPageField[] GetPageFields(string page)
		{
			if (!this.IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
			if (string.IsNullOrEmpty(this.CompanyName))
			{
				throw new Exception(Res.Connections.InvalidOrganization);
			}
			string[] pageFields = this.m_service.GetPageFields(this.CompanyName, page);
			int num = pageFields.Length;
			IPageField[] array = new IPageField[num];
			for (int i = 0; i < num; i++)
			{
				array[i] = new PageField(pageFields[i]);
			}
			return array;
		}
		/// <summary>
		/// The bookmark and pageSize pass straight through, so a caller pages through results by
		/// passing back a key it got from an earlier call.
		/// </summary>
		public string[] ReadMultiple(string page, string bookmark, string filter, int pageSize)
		{
			if (!this.IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
			if (string.IsNullOrEmpty(this.CompanyName))
			{
				throw new Exception(Res.Connections.InvalidOrganization);
			}
			return this.m_service.ReadMultiple(this.CompanyName, page, bookmark, filter, pageSize);
		}
		public string[] CreateMultiple(string page, string[] records)
		{
			if (!this.IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
			if (string.IsNullOrEmpty(this.CompanyName))
			{
				throw new Exception(Res.Connections.InvalidOrganization);
			}
			return this.m_service.CreateMultiple(this.CompanyName, page, records);
		}
		public string[] UpdateMultiple(string page, string[] records)
		{
			if (!this.IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
			if (string.IsNullOrEmpty(this.CompanyName))
			{
				throw new Exception(Res.Connections.InvalidOrganization);
			}
			return this.m_service.UpdateMultiple(this.CompanyName, page, records);
		}
		public bool Delete(string page, string key)
		{
			if (!this.IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
			if (string.IsNullOrEmpty(this.CompanyName))
			{
				throw new Exception(Res.Connections.InvalidOrganization);
			}
			return this.m_service.Delete(this.CompanyName, page, key);
		}
		public string ServerHost
		{
			get
			{
				return this.m_serverHost;
			}
			set
			{
				this.m_serverHost = value;
			}
		}
		public string ServerUser
		{
			get
			{
				return this.m_serverUser;
			}
			set
			{
				this.m_serverUser = value;
			}
		}
		public string ServerPassword
		{
			get
			{
				return this.m_serverPassword;
			}
			set
			{
				this.m_serverPassword = value;
			}
		}
		public string CompanyName
		{
			get
			{
				return this.m_companyName;
			}
			set
			{
				this.m_companyName = value;
			}
		}
		public int ServerTimeout
		{
			get
			{
				return this.m_serverTimeout;
			}
			set
			{
				this.m_serverTimeout = value;
			}
		}
		public string InstanceName
		{
			get
			{
				return this.m_instanceName;
			}
			set
			{
				this.m_instanceName = value;
				// An empty or null name reverts to the default instance, so GetServiceUrl always
				// has a path segment.
				if (string.IsNullOrEmpty(this.m_instanceName))
				{
					this.m_instanceName = "DynamicsNAV";
				}
			}
		}
		public bool RetainSameConnection
		{
			get
			{
				return this.m_retainSameConnection;
			}
			set
			{
				this.m_retainSameConnection = value;
				// Setting false on a live connection closes it at once; setting true leaves any
				// current service open.
				this.Close();
			}
		}
		public bool Compression
		{
			get
			{
				return this.m_compression;
			}
			set
			{
				this.m_compression = value;
			}
		}
		public bool ConnectionSharing
		{
			get
			{
				return this.m_connectionSharing;
			}
			set
			{
				this.m_connectionSharing = value;
			}
		}
		public string ProxyHost
		{
			get
			{
				return this.m_proxyHost;
			}
			set
			{
				this.m_proxyHost = value;
			}
		}
		public int ProxyPort
		{
			get
			{
				return this.m_proxyPort;
			}
			set
			{
				this.m_proxyPort = value;
			}
		}
		public string ProxyUser
		{
			get
			{
				return this.m_proxyUser;
			}
			set
			{
				this.m_proxyUser = value;
			}
		}
		public string ProxyPassword
		{
			get
			{
				return this.m_proxyPassword;
			}
			set
			{
				this.m_proxyPassword = value;
			}
		}
		/// <summary>
		/// The getter builds text such as
		/// "host=h;user=u;organization=c;timeout=100;instance=DynamicsNAV;reconnect=True;compress=False;sharing=False;phost=;pport=0;puser=;".
		/// bool.ToString gives "True"/"False", which Convert.ToBoolean reads back in ApplySettings.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				string text = string.Concat(new object[]
					{
						"host=",
						this.ServerHost,
						";user=",
						this.ServerUser,
						";organization=",
						this.CompanyName,
						";timeout=",
						this.ServerTimeout,
						";"
					});
				text = text + "instance=" + this.InstanceName + ";";
				text = text + "reconnect=" + this.RetainSameConnection.ToString() + ";compress=" + this.Compression.ToString() + ";sharing=" + this.ConnectionSharing.ToString() + ";";
				text = string.Concat(new object[]
					{
						text,
						"phost=",
						this.ProxyHost,
						";pport=",
						this.ProxyPort,
						";puser=",
						this.ProxyUser,
						";"
					});
				// The stored string adds password and ppassword, but the returned text leaves both
				// out, so callers see the string without the passwords.
				this.m_connectionString = text + "password=" + this.ServerPassword + ";ppassword=" + this.ProxyPassword + ";";
				return text;
			}
			// A null value is stored as empty. Then ApplySettings runs with all default arguments,
			// so only keys found in a non-empty string change the properties.
			set
			{
				this.m_connectionString = value;
				if (this.m_connectionString == null)
				{
					this.m_connectionString = string.Empty;
				}
				this.ApplySettings(string.Empty, string.Empty, string.Empty, string.Empty, 100, "DynamicsNAV", true, false, false, string.Empty, 0, string.Empty, string.Empty);
			}
		}
		/// <summary>
		/// With a non-empty stored string, each key is read through Utils.GetParameter with the
		/// current property value as the third argument. Otherwise each argument replaces the
		/// current value only when it differs from its default: an empty string, 100,
		/// "DynamicsNAV", 0, or false for compression and sharing.
		/// </summary>
		private void ApplySettings(string serverHost, string serverUser, string serverPassword, string companyName, int serverTimeout, string instanceName, bool retainSameConnection, bool compression, bool connectionSharing, string proxyHost, int proxyPort, string proxyUser, string proxyPassword)
		{
			if (!string.IsNullOrEmpty(this.m_connectionString))
			{
				this.ServerHost = Utils.GetParameter(this.m_connectionString, "host", this.ServerHost);
				this.ServerUser = Utils.GetParameter(this.m_connectionString, "user", this.ServerUser);
				this.ServerPassword = Utils.GetParameter(this.m_connectionString, "password", this.ServerPassword);
				this.CompanyName = Utils.GetParameter(this.m_connectionString, "organization", this.CompanyName);
				this.ServerTimeout = Convert.ToInt32(Utils.GetParameter(this.m_connectionString, "timeout", (object)this.ServerTimeout));
				this.InstanceName = Utils.GetParameter(this.m_connectionString, "instance", this.InstanceName);
				// Goes through the RetainSameConnection setter, so parsing "reconnect=False" also
				// closes any live service.
				this.RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(this.m_connectionString, "reconnect", (object)this.RetainSameConnection));
				this.Compression = Convert.ToBoolean(Utils.GetParameter(this.m_connectionString, "compress", (object)this.Compression));
				this.ConnectionSharing = Convert.ToBoolean(Utils.GetParameter(this.m_connectionString, "sharing", (object)this.ConnectionSharing));
				this.ProxyHost = Utils.GetParameter(this.m_connectionString, "phost", this.ProxyHost);
				this.ProxyPort = Convert.ToInt32(Utils.GetParameter(this.m_connectionString, "pport", (object)this.ProxyPort));
				this.ProxyUser = Utils.GetParameter(this.m_connectionString, "puser", this.ProxyUser);
				this.ProxyPassword = Utils.GetParameter(this.m_connectionString, "ppassword", this.ProxyPassword);
				return;
			}
			this.ServerHost = ((string.IsNullOrEmpty(serverHost)) ? this.ServerHost : serverHost);
			this.ServerUser = ((string.IsNullOrEmpty(serverUser)) ? this.ServerUser : serverUser);
			this.ServerPassword = ((string.IsNullOrEmpty(serverPassword)) ? this.ServerPassword : serverPassword);
			this.CompanyName = ((string.IsNullOrEmpty(companyName)) ? this.CompanyName : companyName);
			this.ServerTimeout = ((serverTimeout == 100) ? this.ServerTimeout : serverTimeout);
			this.InstanceName = ((instanceName == "DynamicsNAV") ? this.InstanceName : instanceName);
			this.RetainSameConnection = (retainSameConnection ? this.RetainSameConnection : retainSameConnection);
			this.Compression = (compression ? compression : this.Compression);
			this.ConnectionSharing = (connectionSharing ? connectionSharing : this.ConnectionSharing);
			this.ProxyHost = ((string.IsNullOrEmpty(proxyHost)) ? this.ProxyHost : proxyHost);
			this.ProxyPort = ((proxyPort == 0) ? this.ProxyPort : proxyPort);
			this.ProxyUser = ((string.IsNullOrEmpty(proxyUser)) ? this.ProxyUser : proxyUser);
			this.ProxyPassword = ((string.IsNullOrEmpty(proxyPassword)) ? this.ProxyPassword : proxyPassword);
		}
		/// <summary>
		/// Only ServerHost is required; on failure message gets the resource text that
		/// CreateService throws.
		/// </summary>
		private bool Validate(ref string message)
		{
			bool result = false;
			if (string.IsNullOrEmpty(this.ServerHost))
			{
				message = Res.Connections.InvalidServerHost;
			}
			else
			{
				result = true;
			}
			return result;
		}
		private string GetServiceUrl(string instanceHost)
		{
			string text = instanceHost;
			if (!text.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !text.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				text = "http://" + text;
			}
			text += string.Format("/{0}/Services", this.InstanceName);
			return text;
		}
		/// <summary>
		/// Checks the settings, builds the protocol object, then calls GetCompanies as a first
		/// round trip. A bad host, credentials or proxy therefore fail inside Connect rather than
		/// on the first data call.
		/// </summary>
		private NavService CreateService()
		{
			NavService navService = null;
			string text = string.Empty;
			if (!this.Validate(ref text))
			{
				throw new Exception(text);
			}
			if (this.Compression)
			{
				navService = new GzipService();
			}
			else
			{
				navService = new NavService();
			}
			navService.UserAgent = "WelreRio SqlServerIntegrationServices";
			// Example: the default 100 seconds becomes 100000 ms.
			navService.Timeout = this.ServerTimeout * 1000;
			navService.PreAuthenticate = true;
			navService.Url = this.GetServiceUrl(this.ServerHost);
			if (!string.IsNullOrEmpty(this.ServerUser))
			{
				string serverUser = this.ServerUser;
				// The helper returns a domain and may rewrite serverUser through ref, so the
				// credential is built from the adjusted user name.
				string domainFromUser = Utils.GetDomainFromUser(ref serverUser);
				navService.Credentials = new NetworkCredential(serverUser, this.ServerPassword, domainFromUser);
			}
			// Authenticated connection sharing is only turned on together with a connection
			// group name per server user, so pooled authenticated sockets are shared only among
			// services of this connector that use the same user.
			navService.UnsafeAuthenticatedConnectionSharing = this.ConnectionSharing;
			if (this.ConnectionSharing)
			{
				navService.ConnectionGroupName = "DynamicsNAV:" + this.ServerUser;
			}
			if (!string.IsNullOrEmpty(this.ProxyHost))
			{
				// With no proxy user, the proxy gets the process's default credentials; otherwise
				// ProxyUser and ProxyPassword are used without a domain.
				WebProxy webProxy = new WebProxy(this.ProxyHost, this.ProxyPort);
				if (string.IsNullOrEmpty(this.ProxyUser))
				{
					webProxy.UseDefaultCredentials = true;
				}
				else
				{
					webProxy.Credentials = new NetworkCredential(this.ProxyUser, this.ProxyPassword);
				}
				navService.Proxy = webProxy;
			}
			// On failure the half-built service is disposed before rethrowing, and m_companies
			// keeps whatever it held before.
			try
			{
				this.m_companies = navService.GetCompanies();
			}
			catch
			{
				navService.Dispose();
				throw;
			}
			return navService;
		}
	}
	/// <summary>
	/// Each public method builds its own HttpWebRequest from the base protocol's GetWebRequest, so
	/// Url, credentials, timeout, proxy and user agent set by CreateService apply to every call.
	/// All methods parse the reply with XmlDocument and namespace-bound XPath.
	/// </summary>
	internal class NavService : HttpWebClientProtocol
	{
		/// <summary>
		/// The methods below write these same strings inline, so editing a value here does not
		/// change the requests.
		/// </summary>
		private static class Consts
		{
			public const string ActionCompanies = "urn:microsoft-dynamics-schemas/nav/system/:Companies";
			public const string ActionReadMulti_1P = "urn:microsoft-dynamics-schemas/page/{0}:ReadMultiple";
			public const string ActionCreateMulti_1P = "urn:microsoft-dynamics-schemas/page/{0}:CreateMultiple";
			public const string ActionUpdateMulti_1P = "urn:microsoft-dynamics-schemas/page/{0}:UpdateMultiple";
			public const string ActionDelete_1P = "urn:microsoft-dynamics-schemas/page/{0}:Delete";
			public const string SystemService = "/SystemService";
			public const string Services_1P = "/{0}/Services";
			public const string PageService_2P = "/{0}/Page/{1}";
			public const string SoapAction = "SOAPAction";
			public const string SoapEnvelope_1P = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>{0}</soap:Body></soap:Envelope>";
			public const string GetCompanies = "<Companies xmlns=\"urn:microsoft-dynamics-schemas/nav/system/\" />";
			public const string ReadMultiple_2P = "<ReadMultiple xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\">{1}</ReadMultiple>";
			public const string Filter_2P = "<filter><Field>{0}</Field><Criteria>{1}</Criteria></filter>";
			public const string Bookmark_1P = "<bookmarkKey>{0}</bookmarkKey>";
			public const string SetSize_1P = "<setSize>{0}</setSize>";
			public const string CreateMultiple_3P = "<CreateMultiple xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\"><{1}_List>{2}</{1}_List></CreateMultiple>";
			public const string UpdateMultiple_3P = "<UpdateMultiple xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\"><{1}_List>{2}</{1}_List></UpdateMultiple>";
			public const string Delete_2P = "<Delete xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\"><Key>{1}</Key></Delete>";
		}
		public NavService()
		{
		}
		/// <summary>
		/// Posts the Companies SOAP envelope to the SystemService endpoint and returns the text of
		/// each return_value element in reply order. It returns an empty array when the reply holds
		/// none.
		/// </summary>
		public string[] GetCompanies()
		{
			ArrayList arrayList = new ArrayList();
			HttpWebRequest httpWebRequest = (HttpWebRequest)base.GetWebRequest(new Uri(Url + "/SystemService"));
			httpWebRequest.Headers.Add("SOAPAction", "urn:microsoft-dynamics-schemas/nav/system/:Companies");
			httpWebRequest.Method = "POST";
			httpWebRequest.ContentType = "text/xml;charset=utf-8";
			using (Stream requestStream = httpWebRequest.GetRequestStream())
			{
				byte[] bytes = this.GetBytes(string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>{0}</soap:Body></soap:Envelope>", "<Companies xmlns=\"urn:microsoft-dynamics-schemas/nav/system/\" />"));
				requestStream.Write(bytes, 0, bytes.Length);
			}
			using (WebResponse webResponse = Utils.GetWebResponse(httpWebRequest))
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(webResponse.GetResponseStream());
				XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
				xmlNamespaceManager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
				xmlNamespaceManager.AddNamespace("ns", "urn:microsoft-dynamics-schemas/nav/system/");
				foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/soap:Envelope/soap:Body/ns:Companies_Result/ns:return_value", xmlNamespaceManager))
				{
					arrayList.Add(xmlNode.InnerText);
				}
			}
			return (string[])arrayList.ToArray(typeof(string));
		}
		/// <summary>
		/// Plain GET of the company's page list in XML. Each atom collection's href is cut after
		/// its last '/', e.g. ".../Page/Customer" gives "Customer".
		/// </summary>
		public string[] GetPages(string companyName)
		{
			ArrayList arrayList = new ArrayList();
			using (WebResponse webResponse = Utils.GetWebResponse((HttpWebRequest)base.GetWebRequest(new Uri(Url + string.Format("/{0}/Page?$format=xml", SecurityElement.Escape(companyName))))))
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(webResponse.GetResponseStream());
				XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
				xmlNamespaceManager.AddNamespace("atom", "http://www.w3.org/2005/Atom");
				xmlNamespaceManager.AddNamespace("APPNS", "urn:microsoft-dynamics-nav/odata/");
				foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/atom:service/atom:workspace/atom:collection", xmlNamespaceManager))
				{
					string attribute = ((XmlElement)xmlNode).GetAttribute("href");
					arrayList.Add(attribute.Substring(attribute.LastIndexOf('/') + 1));
				}
			}
			return (string[])arrayList.ToArray(typeof(string));
		}
		/// <summary>
		/// Reads the page's metadata document and returns one "Name:Type" string per kept property
		/// of the entity type named like the page.
		/// </summary>
		public string[] GetPageFields(string companyName, string page)
		{
			ArrayList arrayList = new ArrayList();
			// The escaped name is used both in the URL and inside the XPath predicate below.
			page = SecurityElement.Escape(page);
			using (WebResponse webResponse = Utils.GetWebResponse((HttpWebRequest)base.GetWebRequest(new Uri(Url + string.Format("/{0}/Page/{1}?$format=xml", SecurityElement.Escape(companyName), page)))))
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(webResponse.GetResponseStream());
				XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
				xmlNamespaceManager.AddNamespace("atom", "http://www.w3.org/2005/Atom");
				xmlNamespaceManager.AddNamespace("d", "http://schemas.microsoft.com/ado/2007/08/dataservices");
				// edmx is bound to whatever namespace the root element uses, and edm to the Schema
				// element's namespace, or to the root's when there is no Schema. This lets the
				// XPath match without fixed schema versions.
				xmlNamespaceManager.AddNamespace("edmx", xmlDocument.DocumentElement.NamespaceURI);
				XmlNode schemaNode = xmlDocument.SelectSingleNode("//*[local-name()='Schema']");
				xmlNamespaceManager.AddNamespace("edm", (schemaNode != null) ? schemaNode.NamespaceURI : xmlDocument.DocumentElement.NamespaceURI);
				// Only properties of the entity type whose name matches the page are listed. The
				// prefixes edmx and edm take the namespaces of the root and Schema elements.
				foreach (XmlElement xmlElement in xmlDocument.SelectNodes(string.Format("/edmx:Edmx/edmx:DataServices/edm:Schema/edm:EntityType[@Name='{0}']/edm:Property", page), xmlNamespaceManager))
				{
					string attribute = xmlElement.GetAttribute("Type");
					int num = attribute.IndexOf(':');
					string text = attribute.Substring(num + 1);
					// Type is split at its first ':' into prefix and name. The property is kept
					// when the prefix is "Edm" or a ComplexType whose Key equals the name exists.
					// For example, Name "No" with Type "Edm:String" yields "No:String".
					if (!(attribute.Substring(0, num) != "Edm") || xmlDocument.SelectSingleNode(string.Format("/edmx:Edmx/edmx:DataServices/edm:Schema/edm:ComplexType[@Key='{0}']", text), xmlNamespaceManager) != null)
					{
						arrayList.Add(string.Format("{0}{1}{2}", xmlElement.GetAttribute("Name"), ':', text));
					}
				}
			}
			return (string[])arrayList.ToArray(typeof(string));
		}
		/// <summary>
		/// Posts a ReadMultiple SOAP call and returns one string per record. Each string holds that
		/// record's child elements as "LocalName:InnerText" joined by ColumnSeparator, e.g.
		/// "No:1000~Name:Shop".
		/// </summary>
		public string[] ReadMultiple(string company, string page, string bookmark, string filter, int pageSize)
		{
			ArrayList arrayList = new ArrayList();
			page = SecurityElement.Escape(page);
			HttpWebRequest httpWebRequest = (HttpWebRequest)base.GetWebRequest(new Uri(Url + string.Format("/{0}/Page/{1}?$format=xml", SecurityElement.Escape(company), page)));
			// The SOAP action and namespace use the lower-cased page name, while the result list
			// element keeps the page's own case.
			httpWebRequest.Headers.Add("SOAPAction", string.Format("urn:microsoft-dynamics-schemas/page/{0}:ReadMultiple", page.ToLower()));
			httpWebRequest.Method = "POST";
			httpWebRequest.ContentType = "text/xml;charset=utf-8";
			using (Stream requestStream = httpWebRequest.GetRequestStream())
			{
				string text = string.Format("<bookmarkKey>{0}</bookmarkKey>", SecurityElement.Escape(bookmark));
				text += string.Format("<setSize>{0}</setSize>", pageSize);
				if (!string.IsNullOrEmpty(filter))
				{
					// The filter is unescaped with Regex.Unescape and split into CRLF lines,
					// dropping empty ones. Each line is cut at its first ':', e.g. "No:10..20"
					// becomes Field No and Criteria 10..20. Only the criteria text is XML-escaped.
					string[] array = Regex.Unescape(filter).Split(new string[]
						{
							"\r\n"
						}, StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i < array.Length; i++)
					{
						string text2 = array[i];
						int num = text2.IndexOf(':');
						text += string.Format("<filter><Field>{0}</Field><Criteria>{1}</Criteria></filter>", text2.Substring(0, num), SecurityElement.Escape(text2.Substring(num + 1)));
					}
				}
				text = string.Format("<ReadMultiple xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\">{1}</ReadMultiple>", page.ToLower(), text);
				byte[] bytes = this.GetBytes(string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>{0}</soap:Body></soap:Envelope>", text));
				requestStream.Write(bytes, 0, bytes.Length);
			}
			using (WebResponse webResponse = Utils.GetWebResponse(httpWebRequest))
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(webResponse.GetResponseStream());
				XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
				xmlNamespaceManager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
				xmlNamespaceManager.AddNamespace("ns", string.Format("urn:microsoft-dynamics-schemas/page/{0}", page.ToLower()));
				StringBuilder stringBuilder = new StringBuilder();
				foreach (XmlElement xmlElement in xmlDocument.SelectNodes(string.Format("/soap:Envelope/soap:Body/ns:ReadMultiple_Result/ns:{0}_List", page), xmlNamespaceManager))
				{
					// Reset per record so columns from one record do not carry into the next.
					stringBuilder.Length = 0;
					foreach (XmlElement xmlElement2 in xmlElement.ChildNodes)
					{
						if (stringBuilder.Length > 0)
						{
							stringBuilder.Append(Connection.Consts.ColumnSeparator);
						}
						stringBuilder.Append(string.Format("{0}:{1}", xmlElement2.LocalName, xmlElement2.InnerText));
					}
					arrayList.Add(stringBuilder.ToString());
				}
			}
			return (string[])arrayList.ToArray(typeof(string));
		}
		/// <summary>
		/// Returns the Key values the server reports for the created records. An empty record list
		/// returns an empty array before any body is written or reply read.
		/// </summary>
		public string[] CreateMultiple(string company, string page, string[] records)
		{
			ArrayList arrayList = new ArrayList();
			page = SecurityElement.Escape(page);
			HttpWebRequest httpWebRequest = (HttpWebRequest)base.GetWebRequest(new Uri(Url + string.Format("/{0}/Page/{1}?$format=xml", SecurityElement.Escape(company), page)));
			httpWebRequest.Headers.Add("SOAPAction", string.Format("urn:microsoft-dynamics-schemas/page/{0}:CreateMultiple", page.ToLower()));
			httpWebRequest.Method = "POST";
			httpWebRequest.ContentType = "text/xml;charset=utf-8";
			using (Stream requestStream = httpWebRequest.GetRequestStream())
			{
				// The escaped page name is the element name for each record and the prefix of the
				// _List wrapper.
				string text = this.BuildRecords(page, records);
				if (string.IsNullOrEmpty(text))
				{
					return new string[0];
				}
				text = string.Format("<CreateMultiple xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\"><{1}_List>{2}</{1}_List></CreateMultiple>", page.ToLower(), page, text);
				byte[] bytes = this.GetBytes(string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>{0}</soap:Body></soap:Envelope>", text));
				requestStream.Write(bytes, 0, bytes.Length);
			}
			using (WebResponse webResponse = Utils.GetWebResponse(httpWebRequest))
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(webResponse.GetResponseStream());
				XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
				xmlNamespaceManager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
				xmlNamespaceManager.AddNamespace("ns", string.Format("urn:microsoft-dynamics-schemas/page/{0}", page.ToLower()));
				// Collects only the Key child of each returned record, in reply order.
				foreach (XmlNode xmlNode in xmlDocument.SelectNodes(string.Format("/soap:Envelope/soap:Body/ns:CreateMultiple_Result/ns:{0}_List/ns:Key", page), xmlNamespaceManager))
				{
					arrayList.Add(xmlNode.InnerText);
				}
			}
			return (string[])arrayList.ToArray(typeof(string));
		}
		/// <summary>
		/// Same flow as CreateMultiple but with the UpdateMultiple action; it returns the keys from
		/// the UpdateMultiple result list.
		/// </summary>
		public string[] UpdateMultiple(string company, string page, string[] records)
		{
			ArrayList arrayList = new ArrayList();
			page = SecurityElement.Escape(page);
			HttpWebRequest httpWebRequest = (HttpWebRequest)base.GetWebRequest(new Uri(Url + string.Format("/{0}/Page/{1}?$format=xml", SecurityElement.Escape(company), page)));
			httpWebRequest.Headers.Add("SOAPAction", string.Format("urn:microsoft-dynamics-schemas/page/{0}:UpdateMultiple", page.ToLower()));
			httpWebRequest.Method = "POST";
			httpWebRequest.ContentType = "text/xml;charset=utf-8";
			using (Stream requestStream = httpWebRequest.GetRequestStream())
			{
				string text = this.BuildRecords(page, records);
				if (string.IsNullOrEmpty(text))
				{
					return new string[0];
				}
				text = string.Format("<UpdateMultiple xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\"><{1}_List>{2}</{1}_List></UpdateMultiple>", page.ToLower(), page, text);
				byte[] bytes = this.GetBytes(string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>{0}</soap:Body></soap:Envelope>", text));
				requestStream.Write(bytes, 0, bytes.Length);
			}
			using (WebResponse webResponse = Utils.GetWebResponse(httpWebRequest))
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(webResponse.GetResponseStream());
				XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
				xmlNamespaceManager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
				xmlNamespaceManager.AddNamespace("ns", string.Format("urn:microsoft-dynamics-schemas/page/{0}", page.ToLower()));
				foreach (XmlNode xmlNode in xmlDocument.SelectNodes(string.Format("/soap:Envelope/soap:Body/ns:UpdateMultiple_Result/ns:{0}_List/ns:Key", page), xmlNamespaceManager))
				{
					arrayList.Add(xmlNode.InnerText);
				}
			}
			return (string[])arrayList.ToArray(typeof(string));
		}
		/// <summary>
		/// Sends one Delete call for the escaped key and returns the server's return_value parsed
		/// with Convert.ToBoolean.
		/// </summary>
		public bool Delete(string company, string page, string key)
		{
			bool result = false;
			page = SecurityElement.Escape(page);
			HttpWebRequest httpWebRequest = (HttpWebRequest)base.GetWebRequest(new Uri(Url + string.Format("/{0}/Page/{1}?$format=xml", SecurityElement.Escape(company), page)));
			httpWebRequest.Headers.Add("SOAPAction", string.Format("urn:microsoft-dynamics-schemas/page/{0}:Delete", page.ToLower()));
			httpWebRequest.Method = "POST";
			httpWebRequest.ContentType = "text/xml;charset=utf-8";
			using (Stream requestStream = httpWebRequest.GetRequestStream())
			{
				string text = string.Format("<Delete xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\"><Key>{1}</Key></Delete>", page.ToLower(), SecurityElement.Escape(key));
				byte[] bytes = this.GetBytes(string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>{0}</soap:Body></soap:Envelope>", text));
				requestStream.Write(bytes, 0, bytes.Length);
			}
			using (WebResponse webResponse = Utils.GetWebResponse(httpWebRequest))
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(webResponse.GetResponseStream());
				XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
				xmlNamespaceManager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
				xmlNamespaceManager.AddNamespace("ns", string.Format("urn:microsoft-dynamics-schemas/page/{0}", page.ToLower()));
				result = Convert.ToBoolean(xmlDocument.SelectSingleNode("/soap:Envelope/soap:Body/ns:Delete_Result/ns:return_value", xmlNamespaceManager).InnerText);
			}
			return result;
		}
		private byte[] GetBytes(string s)
		{
			return Encoding.UTF8.GetBytes(s);
		}
		/// <summary>
		/// Turns "Field:Value" records into XML elements. For example, obj "Customer" and the
		/// record "No:1~Name:A&amp;B" give
		/// "&lt;Customer&gt;&lt;No&gt;1&lt;/No&gt;&lt;Name&gt;A&amp;amp;B&lt;/Name&gt;&lt;/Customer&gt;".
		/// Empty columns between separators are dropped, and zero records give an empty string.
		/// </summary>
		private string BuildRecords(string obj, string[] records)
		{
			StringBuilder stringBuilder = new StringBuilder();
			StringBuilder stringBuilder2 = new StringBuilder();
			for (int i = records.Length, j = 0; j < i; j++)
			{
				string[] array = records[j].Split(new string[]
					{
						Connection.Consts.ColumnSeparator
					}, StringSplitOptions.RemoveEmptyEntries);
				stringBuilder2.Length = 0;
				for (int k = array.Length, l = 0; l < k; l++)
				{
					string text = array[l];
					// Splits at the first ':' only, so any further colons stay in the value.
					int num = text.IndexOf(':');
					stringBuilder2.Append(string.Format("<{0}>{1}</{0}>", SecurityElement.Escape(text.Substring(0, num)), SecurityElement.Escape(text.Substring(num + 1))));
				}
				stringBuilder.Append(string.Format("<{0}>{1}</{0}>", obj, stringBuilder2.ToString()));
			}
			return stringBuilder.ToString();
		}
	}
	/// <summary>
	/// The length, precision and scale stay 0 unless a rule below sets them.
	/// </summary>
	internal sealed class PageField : IPageField
	{
		private string m_name;
		private DataType m_dataType;
		private int m_length;
		private int m_precision;
		private int m_scale;
		public PageField(string field)
		{
			int num = field.IndexOf(':');
			this.m_name = field.Substring(0, num);
			this.m_precision = 0;
			this.m_scale = 0;
			this.m_dataType = Utils.GetDataTypeFromXmlType(field.Substring(num + 1));
			DataType dataType = this.m_dataType;
			// DT_NUMERIC gets precision 18 with scale 0.
			if (dataType == DataType.DT_NUMERIC)
			{
				this.m_precision = 18;
			}
			string text = this.m_name.ToLower();
			// A field named "value" in any letter case gets length 4000 whatever its type, and
			// skips the string rule below.
			if (text == "value")
			{
				this.m_length = 4000;
				return;
			}
			// Other DT_WSTR fields get 250, the same as Consts.DefaultStringColumnLen.
			if (this.m_dataType == DataType.DT_WSTR)
			{
				this.m_length = 250;
			}
		}
		public string Name
		{
			get
			{
				return this.m_name;
			}
		}
		public int FieldType
		{
			get
			{
				return (int)this.m_dataType;
			}
		}
		public int Length
		{
			get
			{
				return this.m_length;
			}
		}
		public int Precision
		{
			get
			{
				return this.m_precision;
			}
		}
		public int Scale
		{
			get
			{
				return this.m_scale;
			}
		}
	}
}
