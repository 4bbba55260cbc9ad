//------------------------------------------------------------------------------
// Salesforce tooling API SOAP client (document/literal, urn:tooling.soap.sforce.com): the members this
// assembly calls. The endpoint is set by the caller or read from the application setting
// "WelreRio.Sforce.ToolingService.SforceToolingService"; there is no built-in address.
//------------------------------------------------------------------------------
namespace WelreRio.Sforce.ToolingService
{
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Web.Services;
	using System.Web.Services.Protocols;
	using System.Xml.Serialization;

	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[WebServiceBinding(Name = "SforceServiceBinding", Namespace = "urn:tooling.soap.sforce.com")]
	public partial class SforceToolingService : SoapHttpClientProtocol
	{
		internal const string Ns = "urn:tooling.soap.sforce.com";

		private SessionHeader sessionHeaderValueField;

		public SforceToolingService()
		{
			string urlSetting = System.Configuration.ConfigurationManager.AppSettings["WelreRio.Sforce.ToolingService.SforceToolingService"];
			if (urlSetting != null)
			{
				this.Url = urlSetting;
			}
		}

		public SessionHeader SessionHeaderValue { get { return this.sessionHeaderValueField; } set { this.sessionHeaderValueField = value; } }

		[SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public LoginResult login(string username, string password)
		{
			object[] results = this.Invoke("login", new object[] { username, password });
			return ((LoginResult)(results[0]));
		}
	}

	[XmlType(Namespace = SforceToolingService.Ns)]
	[XmlRoot(Namespace = SforceToolingService.Ns, IsNullable = false)]
	public partial class SessionHeader : SoapHeader
	{
		public string sessionId;
	}

	[XmlType(Namespace = SforceToolingService.Ns)]
	public partial class LoginResult
	{
		[XmlElement(IsNullable = true)]
		public string serverUrl;
		[XmlElement(IsNullable = true)]
		public string sessionId;
	}
}
