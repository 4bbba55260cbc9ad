//------------------------------------------------------------------------------
// Salesforce partner API SOAP client (document/literal, urn:partner.soap.sforce.com): the members this
// assembly calls. The endpoint is set by the caller (the connection's login/server URL) or read from the
// application setting "WelreRio.Sforce.Service.SforceService"; there is no built-in address.
//------------------------------------------------------------------------------
namespace WelreRio.Sforce.Service
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Net;
	using System.Web.Services;
	using System.Web.Services.Protocols;
	using System.Xml;
	using System.Xml.Serialization;

	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[WebServiceBinding(Name = "SoapBinding", Namespace = "urn:partner.soap.sforce.com")]
	public partial class SforceService : SoapHttpClientProtocol
	{
		internal const string Ns = "urn:partner.soap.sforce.com";

		private SessionHeader sessionHeaderValueField;
		private LoginScopeHeader loginScopeHeaderValueField;
		private CallOptions callOptionsValueField;
		private QueryOptions queryOptionsValueField;
		private AssignmentRuleHeader assignmentRuleHeaderValueField;
		private AllowFieldTruncationHeader allowFieldTruncationHeaderValueField;
		private AllOrNoneHeader allOrNoneHeaderValueField;
		private DuplicateRuleHeader duplicateRuleHeaderValueField;

		public SforceService()
		{
			string urlSetting = System.Configuration.ConfigurationManager.AppSettings["WelreRio.Sforce.Service.SforceService"];
			if (urlSetting != null)
			{
				this.Url = urlSetting;
			}
		}

		public SessionHeader SessionHeaderValue { get { return this.sessionHeaderValueField; } set { this.sessionHeaderValueField = value; } }
		public LoginScopeHeader LoginScopeHeaderValue { get { return this.loginScopeHeaderValueField; } set { this.loginScopeHeaderValueField = value; } }
		public CallOptions CallOptionsValue { get { return this.callOptionsValueField; } set { this.callOptionsValueField = value; } }
		public QueryOptions QueryOptionsValue { get { return this.queryOptionsValueField; } set { this.queryOptionsValueField = value; } }
		public AssignmentRuleHeader AssignmentRuleHeaderValue { get { return this.assignmentRuleHeaderValueField; } set { this.assignmentRuleHeaderValueField = value; } }
		public AllowFieldTruncationHeader AllowFieldTruncationHeaderValue { get { return this.allowFieldTruncationHeaderValueField; } set { this.allowFieldTruncationHeaderValueField = value; } }
		public AllOrNoneHeader AllOrNoneHeaderValue { get { return this.allOrNoneHeaderValueField; } set { this.allOrNoneHeaderValueField = value; } }
		public DuplicateRuleHeader DuplicateRuleHeaderValue { get { return this.duplicateRuleHeaderValueField; } set { this.duplicateRuleHeaderValueField = value; } }

		/// <summary>
		/// A request to the Bulk API (async) on this session: the session id goes in the X-SFDC-Session header.
		/// </summary>
		public WebRequest GetRequest(string url)
		{
			WebRequest request = this.GetWebRequest(new Uri(url));
			request.Headers["X-SFDC-Session"] = this.SessionHeaderValue == null ? null : this.SessionHeaderValue.sessionId;
			return request;
		}

		[SoapHeader("LoginScopeHeaderValue")]
		[SoapHeader("CallOptionsValue")]
		[SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public LoginResult login(string username, string password)
		{
			object[] results = this.Invoke("login", new object[] { username, password });
			return ((LoginResult)(results[0]));
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapHeader("CallOptionsValue")]
		[SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public DescribeGlobalResult describeGlobal()
		{
			object[] results = this.Invoke("describeGlobal", new object[0]);
			return ((DescribeGlobalResult)(results[0]));
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapHeader("CallOptionsValue")]
		[SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public DescribeSObjectResult describeSObject(string sObjectType)
		{
			object[] results = this.Invoke("describeSObject", new object[] { sObjectType });
			return ((DescribeSObjectResult)(results[0]));
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapHeader("CallOptionsValue")]
		[SoapHeader("QueryOptionsValue")]
		[SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public QueryResult query(string queryString)
		{
			object[] results = this.Invoke("query", new object[] { queryString });
			return ((QueryResult)(results[0]));
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapHeader("CallOptionsValue")]
		[SoapHeader("QueryOptionsValue")]
		[SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public QueryResult queryAll(string queryString)
		{
			object[] results = this.Invoke("queryAll", new object[] { queryString });
			return ((QueryResult)(results[0]));
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapHeader("CallOptionsValue")]
		[SoapHeader("QueryOptionsValue")]
		[SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public QueryResult queryMore(string queryLocator)
		{
			object[] results = this.Invoke("queryMore", new object[] { queryLocator });
			return ((QueryResult)(results[0]));
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapHeader("CallOptionsValue")]
		[SoapHeader("AssignmentRuleHeaderValue")]
		[SoapHeader("AllowFieldTruncationHeaderValue")]
		[SoapHeader("AllOrNoneHeaderValue")]
		[SoapHeader("DuplicateRuleHeaderValue")]
		[SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public SaveResult[] create([XmlElement("sObjects")] sObject[] sObjects)
		{
			object[] results = this.Invoke("create", new object[] { sObjects });
			return ((SaveResult[])(results[0]));
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapHeader("CallOptionsValue")]
		[SoapHeader("AssignmentRuleHeaderValue")]
		[SoapHeader("AllowFieldTruncationHeaderValue")]
		[SoapHeader("AllOrNoneHeaderValue")]
		[SoapHeader("DuplicateRuleHeaderValue")]
		[SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public SaveResult[] update([XmlElement("sObjects")] sObject[] sObjects)
		{
			object[] results = this.Invoke("update", new object[] { sObjects });
			return ((SaveResult[])(results[0]));
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapHeader("CallOptionsValue")]
		[SoapHeader("AssignmentRuleHeaderValue")]
		[SoapHeader("AllowFieldTruncationHeaderValue")]
		[SoapHeader("AllOrNoneHeaderValue")]
		[SoapHeader("DuplicateRuleHeaderValue")]
		[SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public UpsertResult[] upsert(string externalIDFieldName, [XmlElement("sObjects")] sObject[] sObjects)
		{
			object[] results = this.Invoke("upsert", new object[] { externalIDFieldName, sObjects });
			return ((UpsertResult[])(results[0]));
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapHeader("CallOptionsValue")]
		[SoapHeader("AllOrNoneHeaderValue")]
		[SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public DeleteResult[] delete([XmlElement("ids")] string[] ids)
		{
			object[] results = this.Invoke("delete", new object[] { ids });
			return ((DeleteResult[])(results[0]));
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapHeader("CallOptionsValue")]
		[SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public EmptyRecycleBinResult[] emptyRecycleBin([XmlElement("ids")] string[] ids)
		{
			object[] results = this.Invoke("emptyRecycleBin", new object[] { ids });
			return ((EmptyRecycleBinResult[])(results[0]));
		}
	}

	[XmlType(Namespace = SforceService.Ns)]
	[XmlRoot(Namespace = SforceService.Ns, IsNullable = false)]
	public partial class SessionHeader : SoapHeader
	{
		public string sessionId;
	}

	[XmlType(Namespace = SforceService.Ns)]
	[XmlRoot(Namespace = SforceService.Ns, IsNullable = false)]
	public partial class LoginScopeHeader : SoapHeader
	{
		public string organizationId;
		public string portalId;
	}

	[XmlType(Namespace = SforceService.Ns)]
	[XmlRoot(Namespace = SforceService.Ns, IsNullable = false)]
	public partial class CallOptions : SoapHeader
	{
		public string client;
	}

	[XmlType(Namespace = SforceService.Ns)]
	[XmlRoot(Namespace = SforceService.Ns, IsNullable = false)]
	public partial class QueryOptions : SoapHeader
	{
		public int batchSize;
		[XmlIgnore()]
		public bool batchSizeSpecified;
	}

	[XmlType(Namespace = SforceService.Ns)]
	[XmlRoot(Namespace = SforceService.Ns, IsNullable = false)]
	public partial class AssignmentRuleHeader : SoapHeader
	{
		[XmlElement(IsNullable = true)]
		public string assignmentRuleId;
	}

	[XmlType(Namespace = SforceService.Ns)]
	[XmlRoot(Namespace = SforceService.Ns, IsNullable = false)]
	public partial class AllowFieldTruncationHeader : SoapHeader
	{
		public bool allowFieldTruncation;
	}

	[XmlType(Namespace = SforceService.Ns)]
	[XmlRoot(Namespace = SforceService.Ns, IsNullable = false)]
	public partial class AllOrNoneHeader : SoapHeader
	{
		public bool allOrNone;
	}

	[XmlType(Namespace = SforceService.Ns)]
	[XmlRoot(Namespace = SforceService.Ns, IsNullable = false)]
	public partial class DuplicateRuleHeader : SoapHeader
	{
		public bool allowSave;
	}

	[XmlType(Namespace = SforceService.Ns)]
	public partial class LoginResult
	{
		public bool passwordExpired;
		[XmlElement(IsNullable = true)]
		public string serverUrl;
		[XmlElement(IsNullable = true)]
		public string sessionId;
	}

	[XmlType(Namespace = "urn:sobject.partner.soap.sforce.com")]
	public partial class sObject
	{
		public string type;
		[XmlElement("fieldsToNull", IsNullable = true)]
		public string[] fieldsToNull;
		[XmlElement(IsNullable = true)]
		public string Id;
		[XmlAnyElement()]
		public XmlElement[] Any;
	}

	[XmlType(Namespace = SforceService.Ns)]
	public partial class QueryResult
	{
		public bool done;
		[XmlElement(IsNullable = true)]
		public string queryLocator;
		[XmlElement("records", IsNullable = true)]
		public sObject[] records;
		public int size;
	}

	[XmlType(Namespace = SforceService.Ns)]
	public partial class Error
	{
		[XmlElement("fields")]
		public string[] fields;
		public string message;
		public StatusCode statusCode;
	}

	[XmlType(Namespace = SforceService.Ns)]
	public partial class SaveResult
	{
		[XmlElement("errors")]
		public Error[] errors;
		[XmlElement(IsNullable = true)]
		public string id;
		public bool success;
	}

	[XmlType(Namespace = SforceService.Ns)]
	public partial class UpsertResult
	{
		public bool created;
		[XmlElement("errors")]
		public Error[] errors;
		[XmlElement(IsNullable = true)]
		public string id;
		public bool success;
	}

	[XmlType(Namespace = SforceService.Ns)]
	public partial class DeleteResult
	{
		[XmlElement("errors", IsNullable = true)]
		public Error[] errors;
		[XmlElement(IsNullable = true)]
		public string id;
		public bool success;
	}

	[XmlType(Namespace = SforceService.Ns)]
	public partial class EmptyRecycleBinResult
	{
		[XmlElement("errors")]
		public Error[] errors;
		[XmlElement(IsNullable = true)]
		public string id;
		public bool success;
	}

	[XmlType(Namespace = SforceService.Ns)]
	public partial class DescribeGlobalResult
	{
		[XmlElement("sobjects")]
		public DescribeGlobalSObjectResult[] sobjects;
	}

	[XmlType(Namespace = SforceService.Ns)]
	public partial class DescribeGlobalSObjectResult
	{
		public bool createable;
		public bool deletable;
		public string name;
		public bool queryable;
		public bool updateable;
	}

	[XmlType(Namespace = SforceService.Ns)]
	public partial class DescribeSObjectResult
	{
		[XmlElement("fields", IsNullable = true)]
		public Field[] fields;
	}

	[XmlType(Namespace = SforceService.Ns)]
	public partial class Field
	{
		public bool createable;
		public bool externalId;
		public bool idLookup;
		public int length;
		public string name;
		public int precision;
		[XmlElement("referenceTo", IsNullable = true)]
		public string[] referenceTo;
		[XmlElement(IsNullable = true)]
		public string relationshipName;
		public int relationshipOrder;
		[XmlIgnore()]
		public bool relationshipOrderSpecified;
		public int scale;
		public soapType soapType;
		public fieldType type;
		public bool updateable;
	}

	[XmlType(Namespace = SforceService.Ns)]
	public enum soapType
	{
		[XmlEnum("tns:ID")]
		tnsID,
		[XmlEnum("xsd:base64Binary")]
		xsdbase64Binary,
		[XmlEnum("xsd:boolean")]
		xsdboolean,
		[XmlEnum("xsd:double")]
		xsddouble,
		[XmlEnum("xsd:int")]
		xsdint,
		[XmlEnum("xsd:long")]
		xsdlong,
		[XmlEnum("xsd:string")]
		xsdstring,
		[XmlEnum("xsd:date")]
		xsddate,
		[XmlEnum("xsd:dateTime")]
		xsddateTime,
		[XmlEnum("xsd:time")]
		xsdtime,
		[XmlEnum("xsd:anyType")]
		xsdanyType,
		[XmlEnum("urn:address")]
		urnaddress,
		[XmlEnum("urn:location")]
		urnlocation,
		[XmlEnum("urn:JunctionIdListNames")]
		urnJunctionIdListNames,
		[XmlEnum("urn:RelationshipReferenceTo")]
		urnRelationshipReferenceTo,
		[XmlEnum("urn:json")]
		urnjson,
		// a field with no value of its own (the preview gives it no column)
		Item,
	}

	[XmlType(Namespace = SforceService.Ns)]
	public enum fieldType
	{
		@string,
		picklist,
		multipicklist,
		combobox,
		reference,
		base64,
		boolean,
		currency,
		textarea,
		@int,
		@double,
		percent,
		phone,
		id,
		date,
		datetime,
		time,
		url,
		email,
		encryptedstring,
		datacategorygroupreference,
		location,
		address,
		anyType,
		complexvalue,
		@long,
		json,
	}

	[XmlType(Namespace = SforceService.Ns)]
	public enum StatusCode
	{
		DUPLICATE_VALUE,
		ENTITY_IS_DELETED,
		FIELD_CUSTOM_VALIDATION_EXCEPTION,
		INVALID_CROSS_REFERENCE_KEY,
		INVALID_FIELD,
		INVALID_ID_FIELD,
		INVALID_TYPE,
		MALFORMED_ID,
		REQUIRED_FIELD_MISSING,
		UNKNOWN_EXCEPTION,
	}
}
