//------------------------------------------------------------------------------
// SharePoint Views web service SOAP client (views.asmx, document/literal, http://schemas.microsoft.com/sharepoint/soap/):
// the member this assembly calls. The endpoint is set by the caller (the connection's server host + /_vti_bin/Views.asmx)
// or read from the application setting "WelreRio.SharePoint.Views.Views"; there is no built-in address.
//------------------------------------------------------------------------------
namespace WelreRio.SharePoint.Views
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Web.Services;
	using System.Web.Services.Protocols;
	using System.Xml;
	using System.Xml.Serialization;
	using Ns = WelreRio.SharePoint.Lists.Factory.Consts;

	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[WebServiceBinding(Name = "ViewsSoap", Namespace = Ns.Namespace)]
	public partial class Views : SoapHttpClientProtocol
	{
		public Views()
		{
			string urlSetting = System.Configuration.ConfigurationManager.AppSettings["WelreRio.SharePoint.Views.Views"];
			if (urlSetting != null)
			{
				this.Url = urlSetting;
			}
		}

		[SoapDocumentMethod(Ns.Namespace + "GetViewCollection", RequestNamespace = Ns.Namespace, ResponseNamespace = Ns.Namespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode GetViewCollection(string listName)
		{
			object[] results = this.Invoke("GetViewCollection", new object[] { listName });
			return ((XmlNode)(results[0]));
		}
	}
}
