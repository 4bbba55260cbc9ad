//------------------------------------------------------------------------------
// NetSuite SuiteTalk SOAP client (document/literal, 2023_1 namespaces): the operations, headers and types this
// assembly calls or reaches by reflection. The endpoint is set by the caller (the connection's server URL, then the
// account's data-center domain) or read from the application setting "WelreRio.NetSuite.Service.NetSuiteService";
// there is no built-in address. The record types are the ones the tree holds (Budget, the customization records and
// the custom record); the lists built from the XmlInclude attributes below name only these.
//------------------------------------------------------------------------------
namespace WelreRio.NetSuite.Service
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Web.Services;
	using System.Web.Services.Protocols;
	using System.Xml.Serialization;

	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[WebServiceBinding(Name = "NetSuiteBinding", Namespace = NetSuiteService.Messages)]
	[XmlInclude(typeof(Record))]
	[XmlInclude(typeof(BaseRef))]
	[XmlInclude(typeof(SearchRecord))]
	[XmlInclude(typeof(SearchRow))]
	[XmlInclude(typeof(CustomFieldRef))]
	public partial class NetSuiteService : SoapHttpClientProtocol
	{
		internal const string Messages = "urn:messages_2023_1.platform.webservices.netsuite.com";
		internal const string Core = "urn:core_2023_1.platform.webservices.netsuite.com";

		private TokenPassport tokenPassportField;
		private SearchPreferences searchPreferencesField;

		public NetSuiteService()
		{
			string urlSetting = System.Configuration.ConfigurationManager.AppSettings["WelreRio.NetSuite.Service.NetSuiteService"];
			if (urlSetting != null)
			{
				this.Url = urlSetting;
			}
		}

		public TokenPassport tokenPassport { get { return this.tokenPassportField; } set { this.tokenPassportField = value; } }
		public SearchPreferences searchPreferences { get { return this.searchPreferencesField; } set { this.searchPreferencesField = value; } }

		[SoapDocumentMethod("getDataCenterUrls", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public GetDataCenterUrlsResult getDataCenterUrls(string account)
		{
			object[] results = this.Invoke("getDataCenterUrls", new object[] { account });
			return ((GetDataCenterUrlsResult)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapDocumentMethod("getServerTime", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public GetServerTimeResult getServerTime()
		{
			object[] results = this.Invoke("getServerTime", new object[0]);
			return ((GetServerTimeResult)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapHeader("searchPreferences")]
		[SoapDocumentMethod("search", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public SearchResult search(SearchRecord searchRecord)
		{
			object[] results = this.Invoke("search", new object[] { searchRecord });
			return ((SearchResult)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapHeader("searchPreferences")]
		[SoapDocumentMethod("searchMoreWithId", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public SearchResult searchMoreWithId(string searchId, int pageIndex)
		{
			object[] results = this.Invoke("searchMoreWithId", new object[] { searchId, pageIndex });
			return ((SearchResult)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapDocumentMethod("getSavedSearch", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public GetSavedSearchResult getSavedSearch(GetSavedSearchRecord record)
		{
			object[] results = this.Invoke("getSavedSearch", new object[] { record });
			return ((GetSavedSearchResult)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapDocumentMethod("getCustomizationId", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public GetCustomizationIdResult getCustomizationId(CustomizationType customizationType, bool includeInactives)
		{
			object[] results = this.Invoke("getCustomizationId", new object[] { customizationType, includeInactives });
			return ((GetCustomizationIdResult)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapDocumentMethod("getList", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public ReadResponseList getList([XmlElement("baseRef")] BaseRef[] baseRef)
		{
			object[] results = this.Invoke("getList", new object[] { baseRef });
			return ((ReadResponseList)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapDocumentMethod("addList", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public WriteResponseList addList([XmlElement("record")] Record[] record)
		{
			object[] results = this.Invoke("addList", new object[] { record });
			return ((WriteResponseList)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapDocumentMethod("updateList", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public WriteResponseList updateList([XmlElement("record")] Record[] record)
		{
			object[] results = this.Invoke("updateList", new object[] { record });
			return ((WriteResponseList)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapDocumentMethod("upsertList", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public WriteResponseList upsertList([XmlElement("record")] Record[] record)
		{
			object[] results = this.Invoke("upsertList", new object[] { record });
			return ((WriteResponseList)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapDocumentMethod("deleteList", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public WriteResponseList deleteList([XmlElement("baseRef")] BaseRef[] baseRef, DeletionReason deletionReason)
		{
			object[] results = this.Invoke("deleteList", new object[] { baseRef, deletionReason });
			return ((WriteResponseList)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapDocumentMethod("asyncAddList", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public AsyncStatusResult asyncAddList([XmlElement("record")] Record[] record)
		{
			object[] results = this.Invoke("asyncAddList", new object[] { record });
			return ((AsyncStatusResult)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapDocumentMethod("asyncUpdateList", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public AsyncStatusResult asyncUpdateList([XmlElement("record")] Record[] record)
		{
			object[] results = this.Invoke("asyncUpdateList", new object[] { record });
			return ((AsyncStatusResult)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapDocumentMethod("asyncUpsertList", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public AsyncStatusResult asyncUpsertList([XmlElement("record")] Record[] record)
		{
			object[] results = this.Invoke("asyncUpsertList", new object[] { record });
			return ((AsyncStatusResult)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapDocumentMethod("asyncDeleteList", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public AsyncStatusResult asyncDeleteList([XmlElement("baseRef")] BaseRef[] baseRef, DeletionReason deletionReason)
		{
			object[] results = this.Invoke("asyncDeleteList", new object[] { baseRef, deletionReason });
			return ((AsyncStatusResult)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapDocumentMethod("checkAsyncStatus", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public AsyncStatusResult checkAsyncStatus(string jobId)
		{
			object[] results = this.Invoke("checkAsyncStatus", new object[] { jobId });
			return ((AsyncStatusResult)(results[0]));
		}

		[SoapHeader("tokenPassport")]
		[SoapDocumentMethod("getAsyncResult", RequestNamespace = Messages, ResponseNamespace = Messages, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("result")]
		public AsyncResult getAsyncResult(string jobId, int pageIndex)
		{
			object[] results = this.Invoke("getAsyncResult", new object[] { jobId, pageIndex });
			return ((AsyncResult)(results[0]));
		}
	}

	// ---- headers ----

	[XmlType(Namespace = NetSuiteService.Core)]
	[XmlRoot(Namespace = NetSuiteService.Messages, IsNullable = false)]
	public partial class TokenPassport : SoapHeader
	{
		public string account { get; set; }
		public string consumerKey { get; set; }
		public string token { get; set; }
		public string nonce { get; set; }
		public long timestamp { get; set; }
		public TokenPassportSignature signature { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class TokenPassportSignature
	{
		[XmlAttribute()]
		public string algorithm { get; set; }
		[XmlText()]
		public string Value { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Messages)]
	[XmlRoot(Namespace = NetSuiteService.Messages, IsNullable = false)]
	public partial class SearchPreferences : SoapHeader
	{
		public bool bodyFieldsOnly { get; set; } = true;
		public bool returnSearchColumns { get; set; } = true;
		public int pageSize { get; set; }
		[XmlIgnore()]
		public bool pageSizeSpecified { get; set; }
	}

	// ---- status and results ----

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class Status
	{
		[XmlElement("statusDetail")]
		public StatusDetail[] statusDetail { get; set; }
		[XmlAttribute()]
		public bool isSuccess { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class StatusDetail
	{
		public StatusDetailCodeType code { get; set; }
		public string message { get; set; }
		[XmlAttribute()]
		public StatusDetailType type { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public enum StatusDetailType
	{
		ERROR,
		WARN,
		INFO,
	}

	/// <summary>The codes a status detail carries (the service's own list is open: these are the ones answered here).</summary>
	[XmlType(Namespace = NetSuiteService.Core)]
	public enum StatusDetailCodeType
	{
		INVALID_KEY_OR_REF,
		RCRD_DSNT_EXIST,
		INVALID_LOGIN_CREDENTIALS,
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class GetDataCenterUrlsResult
	{
		public Status status { get; set; }
		public DataCenterUrls dataCenterUrls { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class DataCenterUrls
	{
		public string webservicesDomain { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class GetServerTimeResult
	{
		public Status status { get; set; }
		public DateTime serverTime { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class ReadResponse
	{
		public Status status { get; set; }
		public Record record { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class ReadResponseList
	{
		public Status status { get; set; }
		[XmlElement("readResponse")]
		public ReadResponse[] readResponse { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class WriteResponse
	{
		public Status status { get; set; }
		public BaseRef baseRef { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class WriteResponseList
	{
		public Status status { get; set; }
		[XmlElement("writeResponse")]
		public WriteResponse[] writeResponse { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public enum AsyncStatusType
	{
		pending,
		processing,
		finished,
		failed,
		finishedWithErrors,
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class AsyncStatusResult
	{
		public string jobId { get; set; }
		public AsyncStatusType status { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class AsyncResult
	{
		public string jobId { get; set; }
		public WriteResponseList writeResponseList { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class DeletionReason
	{
		public RecordRef deletionReasonCode { get; set; }
		public string deletionReasonMemo { get; set; }
	}

	// ---- references ----

	[XmlType(Namespace = NetSuiteService.Core)]
	[XmlInclude(typeof(RecordRef))]
	[XmlInclude(typeof(CustomizationRef))]
	[XmlInclude(typeof(CustomRecordRef))]
	public abstract partial class BaseRef
	{
		public string name { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class RecordRef : BaseRef
	{
		[XmlAttribute()]
		public string internalId { get; set; }
		[XmlAttribute()]
		public string externalId { get; set; }
		[XmlAttribute()]
		public RecordType type { get; set; }
		[XmlIgnore()]
		public bool typeSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class CustomizationRef : RecordRef
	{
		[XmlAttribute()]
		public string scriptId { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class CustomRecordRef : BaseRef
	{
		[XmlAttribute()]
		public string internalId { get; set; }
		[XmlAttribute()]
		public string externalId { get; set; }
		[XmlAttribute()]
		public string typeId { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class ListOrRecordRef
	{
		public string name { get; set; }
		[XmlAttribute()]
		public string internalId { get; set; }
		[XmlAttribute()]
		public string externalId { get; set; }
		[XmlAttribute()]
		public string typeId { get; set; }
	}

	/// <summary>The record types this client holds (the names match the record classes, case aside).</summary>
	[XmlType(Namespace = NetSuiteService.Core)]
	public enum RecordType
	{
		budget,
		customRecord,
		customRecordType,
		customRecordCustomField,
		otherCustomField,
	}

	// ---- records ----

	[XmlType(Namespace = NetSuiteService.Core)]
	[XmlInclude(typeof(Budget))]
	[XmlInclude(typeof(CustomRecord))]
	[XmlInclude(typeof(CustomRecordType))]
	[XmlInclude(typeof(CustomFieldType))]
	[XmlInclude(typeof(CustomRecordCustomField))]
	[XmlInclude(typeof(OtherCustomField))]
	public abstract partial class Record
	{
		[XmlArray(Namespace = NetSuiteService.Core)]
		[XmlArrayItem("name", IsNullable = false)]
		public string[] nullFieldList { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class CustomRecord : Record
	{
		public RecordRef recType { get; set; }
		public string name { get; set; }
		[XmlArrayItem("customField", IsNullable = false)]
		public CustomFieldRef[] customFieldList { get; set; }
		[XmlAttribute()]
		public string internalId { get; set; }
		[XmlAttribute()]
		public string externalId { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class CustomRecordType : Record
	{
		public string recordName { get; set; }
		public CustomRecordTypeCustomFieldList customFieldList { get; set; }
		[XmlAttribute()]
		public string internalId { get; set; }
		[XmlAttribute()]
		public string scriptId { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class CustomRecordTypeCustomFieldList
	{
		[XmlElement("customField")]
		public CustomRecordCustomField[] customField { get; set; }
	}

	/// <summary>A custom field definition (the base the field records share: the label, type and script id a column is built from).</summary>
	[XmlType(Namespace = NetSuiteService.Core)]
	public abstract partial class CustomFieldType : Record
	{
		public string label { get; set; }
		public CustomizationFieldType fieldType { get; set; }
		public int maxLength { get; set; }
		[XmlAttribute()]
		public string internalId { get; set; }
		[XmlAttribute()]
		public string scriptId { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class CustomRecordCustomField : CustomFieldType
	{
		/// <summary>The internal id of the custom record type the field belongs to.</summary>
		public string recType { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class OtherCustomField : CustomFieldType
	{
		public RecordRef recType { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public enum CustomizationFieldType
	{
		_checkBox,
		_currency,
		_date,
		_datetime,
		_decimalNumber,
		_document,
		_eMailAddress,
		_freeFormText,
		_help,
		_hyperlink,
		_image,
		_inlineHTML,
		_integerNumber,
		_listRecord,
		_longText,
		_multipleSelect,
		_password,
		_percent,
		_phoneNumber,
		_richText,
		_textArea,
		_timeOfDay,
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public enum GetCustomizationType
	{
		crmCustomField,
		customRecordType,
		entityCustomField,
		itemCustomField,
		itemNumberCustomField,
		itemOptionCustomField,
		otherCustomField,
		transactionBodyCustomField,
		transactionColumnCustomField,
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class CustomizationType
	{
		[XmlAttribute()]
		public GetCustomizationType getCustomizationType { get; set; }
		[XmlIgnore()]
		public bool getCustomizationTypeSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class GetCustomizationIdResult
	{
		public Status status { get; set; }
		public int totalRecords { get; set; }
		[XmlArrayItem("customizationRef", IsNullable = false)]
		public CustomizationRef[] customizationRefList { get; set; }
	}

	// ---- custom field values ----

	[XmlType(Namespace = NetSuiteService.Core)]
	[XmlInclude(typeof(BooleanCustomFieldRef))]
	[XmlInclude(typeof(DoubleCustomFieldRef))]
	[XmlInclude(typeof(DateCustomFieldRef))]
	[XmlInclude(typeof(StringCustomFieldRef))]
	[XmlInclude(typeof(LongCustomFieldRef))]
	[XmlInclude(typeof(SelectCustomFieldRef))]
	[XmlInclude(typeof(MultiSelectCustomFieldRef))]
	public abstract partial class CustomFieldRef
	{
		[XmlAttribute()]
		public string internalId { get; set; }
		[XmlAttribute()]
		public string scriptId { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class BooleanCustomFieldRef : CustomFieldRef { public bool value { get; set; } }

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class DoubleCustomFieldRef : CustomFieldRef { public double value { get; set; } }

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class DateCustomFieldRef : CustomFieldRef { public DateTime value { get; set; } }

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class StringCustomFieldRef : CustomFieldRef { public string value { get; set; } }

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class LongCustomFieldRef : CustomFieldRef { public long value { get; set; } }

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SelectCustomFieldRef : CustomFieldRef { public ListOrRecordRef value { get; set; } }

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class MultiSelectCustomFieldRef : CustomFieldRef
	{
		[XmlElement("value")]
		public ListOrRecordRef[] value { get; set; }
	}

	// ---- search ----

	[XmlType(Namespace = NetSuiteService.Core)]
	[XmlInclude(typeof(CustomRecordSearchBasic))]
	public abstract partial class SearchRecord
	{
		[XmlArrayItem("customField", IsNullable = false)]
		public SearchCustomField[] customFieldList { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class CustomRecordSearchBasic : SearchRecord
	{
		public RecordRef recType { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public enum SearchRecordType
	{
		budget,
		customRecord,
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class GetSavedSearchRecord
	{
		[XmlAttribute()]
		public SearchRecordType searchType { get; set; }
		[XmlIgnore()]
		public bool searchTypeSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class GetSavedSearchResult
	{
		public Status status { get; set; }
		[XmlArrayItem("recordRef", IsNullable = false)]
		public RecordRef[] recordRefList { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchResult
	{
		public Status status { get; set; }
		public int totalRecords { get; set; }
		public int pageSize { get; set; }
		public int totalPages { get; set; }
		public int pageIndex { get; set; }
		public string searchId { get; set; }
		[XmlArrayItem("record", IsNullable = false)]
		public Record[] recordList { get; set; }
		[XmlArrayItem("searchRow", IsNullable = false)]
		public SearchRow[] searchRowList { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	[XmlInclude(typeof(SearchRowBasic))]
	public abstract partial class SearchRow
	{
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	[XmlInclude(typeof(CustomRecordSearchRowBasic))]
	public abstract partial class SearchRowBasic : SearchRow
	{
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class CustomRecordSearchRowBasic : SearchRowBasic
	{
		public RecordRef recType { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class CustomSearchRowBasic
	{
		public CustomizationRef customizationRef { get; set; }
		public SearchRowBasic searchRowBasic { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public abstract partial class SearchColumnCustomField
	{
		[XmlAttribute()]
		public string internalId { get; set; }
		[XmlAttribute()]
		public string scriptId { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)] public enum SearchStringFieldOperator { @is }
	[XmlType(Namespace = NetSuiteService.Core)] public enum SearchLongFieldOperator { equalTo }
	[XmlType(Namespace = NetSuiteService.Core)] public enum SearchDoubleFieldOperator { equalTo }
	[XmlType(Namespace = NetSuiteService.Core)] public enum SearchTextNumberFieldOperator { equalTo }
	[XmlType(Namespace = NetSuiteService.Core)] public enum SearchDateFieldOperator { on }
	[XmlType(Namespace = NetSuiteService.Core)] public enum SearchMultiSelectFieldOperator { anyOf }
	[XmlType(Namespace = NetSuiteService.Core)] public enum SearchEnumMultiSelectFieldOperator { anyOf }

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchStringField
	{
		public string searchValue { get; set; }
		[XmlAttribute("operator")]
		public SearchStringFieldOperator @operator { get; set; }
		[XmlIgnore()]
		public bool operatorSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchLongField
	{
		public long searchValue { get; set; }
		[XmlIgnore()]
		public bool searchValueSpecified { get; set; }
		[XmlAttribute("operator")]
		public SearchLongFieldOperator @operator { get; set; }
		[XmlIgnore()]
		public bool operatorSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchTextNumberField
	{
		public string searchValue { get; set; }
		[XmlAttribute("operator")]
		public SearchTextNumberFieldOperator @operator { get; set; }
		[XmlIgnore()]
		public bool operatorSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchDoubleField
	{
		public double searchValue { get; set; }
		[XmlIgnore()]
		public bool searchValueSpecified { get; set; }
		[XmlAttribute("operator")]
		public SearchDoubleFieldOperator @operator { get; set; }
		[XmlIgnore()]
		public bool operatorSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchBooleanField
	{
		public bool searchValue { get; set; }
		[XmlIgnore()]
		public bool searchValueSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchDateField
	{
		public DateTime searchValue { get; set; }
		[XmlIgnore()]
		public bool searchValueSpecified { get; set; }
		[XmlAttribute("operator")]
		public SearchDateFieldOperator @operator { get; set; }
		[XmlIgnore()]
		public bool operatorSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchMultiSelectField
	{
		[XmlElement("searchValue")]
		public RecordRef[] searchValue { get; set; }
		[XmlAttribute("operator")]
		public SearchMultiSelectFieldOperator @operator { get; set; }
		[XmlIgnore()]
		public bool operatorSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchEnumMultiSelectField
	{
		[XmlElement("searchValue")]
		public string[] searchValue { get; set; }
		[XmlAttribute("operator")]
		public SearchEnumMultiSelectFieldOperator @operator { get; set; }
		[XmlIgnore()]
		public bool operatorSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	[XmlInclude(typeof(SearchBooleanCustomField))]
	[XmlInclude(typeof(SearchDateCustomField))]
	[XmlInclude(typeof(SearchDoubleCustomField))]
	[XmlInclude(typeof(SearchLongCustomField))]
	[XmlInclude(typeof(SearchMultiSelectCustomField))]
	[XmlInclude(typeof(SearchEnumMultiSelectCustomField))]
	[XmlInclude(typeof(SearchStringCustomField))]
	public abstract partial class SearchCustomField
	{
		[XmlAttribute()]
		public string internalId { get; set; }
		[XmlAttribute()]
		public string scriptId { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchBooleanCustomField : SearchCustomField
	{
		public bool searchValue { get; set; }
		[XmlIgnore()]
		public bool searchValueSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchDateCustomField : SearchCustomField
	{
		public DateTime searchValue { get; set; }
		[XmlIgnore()]
		public bool searchValueSpecified { get; set; }
		[XmlAttribute("operator")]
		public SearchDateFieldOperator @operator { get; set; }
		[XmlIgnore()]
		public bool operatorSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchDoubleCustomField : SearchCustomField
	{
		public double searchValue { get; set; }
		[XmlIgnore()]
		public bool searchValueSpecified { get; set; }
		[XmlAttribute("operator")]
		public SearchDoubleFieldOperator @operator { get; set; }
		[XmlIgnore()]
		public bool operatorSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchLongCustomField : SearchCustomField
	{
		public long searchValue { get; set; }
		[XmlIgnore()]
		public bool searchValueSpecified { get; set; }
		[XmlAttribute("operator")]
		public SearchLongFieldOperator @operator { get; set; }
		[XmlIgnore()]
		public bool operatorSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchMultiSelectCustomField : SearchCustomField
	{
		[XmlElement("searchValue")]
		public ListOrRecordRef[] searchValue { get; set; }
		[XmlAttribute("operator")]
		public SearchMultiSelectFieldOperator @operator { get; set; }
		[XmlIgnore()]
		public bool operatorSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchEnumMultiSelectCustomField : SearchCustomField
	{
		[XmlElement("searchValue")]
		public string[] searchValue { get; set; }
		[XmlAttribute("operator")]
		public SearchEnumMultiSelectFieldOperator @operator { get; set; }
		[XmlIgnore()]
		public bool operatorSpecified { get; set; }
	}

	[XmlType(Namespace = NetSuiteService.Core)]
	public partial class SearchStringCustomField : SearchCustomField
	{
		public string searchValue { get; set; }
		[XmlAttribute("operator")]
		public SearchStringFieldOperator @operator { get; set; }
		[XmlIgnore()]
		public bool operatorSpecified { get; set; }
	}

	// ---- types the 2023_1 records in the tree name ----

	/// <summary>Budget.budgetType (global or per-book budget); no value is read or set by this assembly.</summary>
	[XmlType(Namespace = "urn:types.financial_2023_1.transactions.webservices.netsuite.com")]
	public enum BudgetBudgetType
	{
		_global,
		_legacy,
	}

	/// <summary>The element of OpportunityCompetitorsList: no member is read or set by this assembly.</summary>
	[XmlType(Namespace = "urn:sales_2023_1.transactions.webservices.netsuite.com")]
	public partial class OpportunityCompetitors
	{
	}
}
