//------------------------------------------------------------------------------
// SharePoint Lists web service SOAP client (lists.asmx, document/literal, http://schemas.microsoft.com/sharepoint/soap/):
// the members this assembly calls. Results are the XML the service returns inside each *Result element. The endpoint
// is set by the caller (the connection's server host + /_vti_bin/Lists.asmx) or read from the application setting
// "WelreRio.SharePoint.Lists.Lists"; there is no built-in address.
//------------------------------------------------------------------------------
namespace WelreRio.SharePoint.Lists
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Web.Services;
	using System.Web.Services.Protocols;
	using System.Xml;
	using System.Xml.Serialization;

	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[WebServiceBinding(Name = "ListsSoap", Namespace = Factory.Consts.Namespace)]
	public partial class Lists : SoapHttpClientProtocol
	{
		public Lists()
		{
			string urlSetting = System.Configuration.ConfigurationManager.AppSettings["WelreRio.SharePoint.Lists.Lists"];
			if (urlSetting != null)
			{
				this.Url = urlSetting;
			}
		}

		[SoapDocumentMethod(Factory.Consts.Namespace + "GetListCollection", RequestNamespace = Factory.Consts.Namespace, ResponseNamespace = Factory.Consts.Namespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode GetListCollection()
		{
			object[] results = this.Invoke("GetListCollection", new object[0]);
			return ((XmlNode)(results[0]));
		}

		[SoapDocumentMethod(Factory.Consts.Namespace + "GetListAndView", RequestNamespace = Factory.Consts.Namespace, ResponseNamespace = Factory.Consts.Namespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode GetListAndView(string listName, string viewName)
		{
			object[] results = this.Invoke("GetListAndView", new object[] { listName, viewName });
			return ((XmlNode)(results[0]));
		}

		[SoapDocumentMethod(Factory.Consts.Namespace + "GetListItems", RequestNamespace = Factory.Consts.Namespace, ResponseNamespace = Factory.Consts.Namespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode GetListItems(string listName, string viewName, XmlNode query, XmlNode viewFields, string rowLimit, XmlNode queryOptions, string webID)
		{
			object[] results = this.Invoke("GetListItems", new object[] { listName, viewName, query, viewFields, rowLimit, queryOptions, webID });
			return ((XmlNode)(results[0]));
		}

		[SoapDocumentMethod(Factory.Consts.Namespace + "UpdateListItems", RequestNamespace = Factory.Consts.Namespace, ResponseNamespace = Factory.Consts.Namespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode UpdateListItems(string listName, XmlNode updates)
		{
			object[] results = this.Invoke("UpdateListItems", new object[] { listName, updates });
			return ((XmlNode)(results[0]));
		}

		[SoapDocumentMethod(Factory.Consts.Namespace + "AddList", RequestNamespace = Factory.Consts.Namespace, ResponseNamespace = Factory.Consts.Namespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public XmlNode AddList(string listName, string description, int templateID)
		{
			object[] results = this.Invoke("AddList", new object[] { listName, description, templateID });
			return ((XmlNode)(results[0]));
		}

		[SoapDocumentMethod(Factory.Consts.Namespace + "DeleteList", RequestNamespace = Factory.Consts.Namespace, ResponseNamespace = Factory.Consts.Namespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public void DeleteList(string listName)
		{
			this.Invoke("DeleteList", new object[] { listName });
		}
	}

	/// <summary>The service's XML namespace and the prefix the callers bind it to in XPath.</summary>
	public static class Factory
	{
		public static class Consts
		{
			public const string Prefix = "sp";
			public const string Namespace = "http://schemas.microsoft.com/sharepoint/soap/";
		}
	}
}
