/*
 * Wraps a generated NetSuite SOAP client for the SSIS components: it stores settings, creates an
 * authenticated service on demand, lists record and search types, and builds search requests.
 * Connect validates the credentials, creates the service, moves its URL to the account's data
 * center and signs requests with a token passport whose HMAC-SHA256 signature is recomputed before
 * every web request. Most listing and search methods call CheckConnected first, so Connect must
 * have succeeded before they are used. Custom record types and custom fields are fetched in
 * batches and cached per instance by customization type. GetCustomFields and SetField rely on that
 * cache, and GetCustomFields changes labels on the cached records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

using System.Net;
using System.Web.Services.Protocols;

using WelreRio.SqlServer.SSIS;
using WelreRio.NetSuite.Service;

namespace WelreRio.NetSuite
{
	/// <summary>
	/// Keeps one NetSuiteService per instance. Connect and Dispose lock on the instance while
	/// creating or clearing it. The other members read Service without taking the lock.
	/// </summary>
	internal sealed class Connection : WelreRio.SqlServer.SSIS.BaseConnection, IConnection
	{
		/// <summary>
		/// Maps a record class name to the customization type whose fields GetCustomFields returns
		/// for it. Names not in the map get no custom fields. It is filled once in the static
		/// constructor and only read after that.
		/// </summary>
		private static Hashtable customMap;

		/// <summary>
		/// Runs once per AppDomain, before the first use of the class. Every service created by any
		/// instance therefore starts after the TLS setup and with the map already filled.
		/// </summary>
		static Connection()
		{
			Utils.EnableStrongTls();

			customMap = new Hashtable();

			// Keys are compared exactly as written, with the Hashtable's default case-sensitive
			// comparison. A class name must match a key letter for letter to get custom fields.
			customMap["addressBook"] = GetCustomizationType.entityCustomField;
			customMap["addressBookAddress"] = GetCustomizationType.entityCustomField;
			customMap["addressBookSubscription"] = GetCustomizationType.entityCustomField;
			customMap["bomRevision"] = GetCustomizationType.entityCustomField;
			customMap["billOfMaterials"] = GetCustomizationType.entityCustomField;
			customMap["billOfMaterialsCostSchedule"] = GetCustomizationType.entityCustomField;
			customMap["calendarEvent"] = GetCustomizationType.entityCustomField;
			customMap["campaign"] = GetCustomizationType.entityCustomField;
			// Assigning a key that already exists replaces its value in the Hashtable. The last
			// assignment for a key decides which customization type it maps to.
			customMap["billOfMaterialsCostSchedule"] = GetCustomizationType.entityCustomField;
			customMap["campaignSubscription"] = GetCustomizationType.itemCustomField;
			customMap["case"] = GetCustomizationType.itemCustomField;
			customMap["charge"] = GetCustomizationType.itemCustomField;
			customMap["charityType"] = GetCustomizationType.itemCustomField;
			customMap["completeRevenueArrangement"] = GetCustomizationType.itemCustomField;
			customMap["consoleRatesJob"] = GetCustomizationType.itemCustomField;
			customMap["contact"] = GetCustomizationType.itemCustomField;
			customMap["contactCategory"] = GetCustomizationType.itemCustomField;
			customMap["contactRole"] = GetCustomizationType.itemCustomField;
			customMap["costCategory"] = GetCustomizationType.itemCustomField;
			customMap["couponCode"] = GetCustomizationType.itemCustomField;
			customMap["crmCustomField"] = GetCustomizationType.itemCustomField;
			customMap["crmCustomFieldSubTab"] = GetCustomizationType.itemCustomField;
			customMap["customer"] = GetCustomizationType.itemCustomField;
			customMap["customerCategory"] = GetCustomizationType.itemCustomField;
			customMap["customerMessage"] = GetCustomizationType.itemCustomField;
			customMap["customerStatus"] = GetCustomizationType.itemCustomField;
			customMap["customerSubsidiaryRelationship"] = GetCustomizationType.itemCustomField;
			customMap["customList"] = GetCustomizationType.itemCustomField;
			customMap["customListCustom"] = GetCustomizationType.itemCustomField;
			customMap["customListCustomValue"] = GetCustomizationType.itemCustomField;
			customMap["customListValue"] = GetCustomizationType.itemCustomField;
			customMap["customRecord"] = GetCustomizationType.itemCustomField;
			customMap["customRecordCustom"] = GetCustomizationType.itemCustomField;
			customMap["customRecordCustomField"] = GetCustomizationType.itemCustomField;
			customMap["customRecordType"] = GetCustomizationType.itemCustomField;
			customMap["customRecordTypeCustomField"] = GetCustomizationType.crmCustomField;
			customMap["departmentCustom"] = GetCustomizationType.crmCustomField;
			customMap["departmentCustomValue"] = GetCustomizationType.crmCustomField;
			customMap["email"] = GetCustomizationType.crmCustomField;
			customMap["emailTemplate"] = GetCustomizationType.crmCustomField;
			customMap["entityCustomField"] = GetCustomizationType.crmCustomField;
			customMap["employee"] = GetCustomizationType.crmCustomField;
			customMap["entityGroup"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeeCustomField"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeeAddress"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeeAddressbook"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeeChange"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeeCompensation"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeePayHistory"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeePerformanceReview"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeePerformanceReviewGoal"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeePreferences"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeeRequest"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeeTask"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeeTimeOffRequest"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeeWithholdingAllowance"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeeWithholdingAllowanceHR"] = GetCustomizationType.transactionBodyCustomField;
			customMap["employeeWithholdingTax"] = GetCustomizationType.transactionBodyCustomField;
			customMap["entitlement"] = GetCustomizationType.transactionBodyCustomField;
			customMap["entityAddress"] = GetCustomizationType.transactionBodyCustomField;
			customMap["entityCampaignEvent"] = GetCustomizationType.transactionBodyCustomField;
			customMap["entityCustom"] = GetCustomizationType.transactionBodyCustomField;
			customMap["entityCustomValue"] = GetCustomizationType.transactionBodyCustomField;
			customMap["entityPermission"] = GetCustomizationType.transactionBodyCustomField;
			customMap["file"] = GetCustomizationType.transactionBodyCustomField;
			customMap["folder"] = GetCustomizationType.transactionBodyCustomField;
			customMap["group"] = GetCustomizationType.transactionBodyCustomField;
			customMap["hrSection"] = GetCustomizationType.transactionBodyCustomField;
			customMap["hrSectionElement"] = GetCustomizationType.transactionBodyCustomField;
			customMap["inventoryNumber"] = GetCustomizationType.transactionBodyCustomField;
			customMap["itemAccountMapping"] = GetCustomizationType.transactionBodyCustomField;
			customMap["itemCustomField"] = GetCustomizationType.transactionBodyCustomField;
			customMap["itemCustomForm"] = GetCustomizationType.transactionBodyCustomField;
			customMap["itemDemandPlan"] = GetCustomizationType.transactionBodyCustomField;
			customMap["itemSupplyPlan"] = GetCustomizationType.transactionBodyCustomField;
			customMap["itemMember"] = GetCustomizationType.transactionBodyCustomField;
			customMap["itemOptionAssignment"] = GetCustomizationType.transactionBodyCustomField;
			customMap["itemOptionCustomField"] = GetCustomizationType.transactionBodyCustomField;
			customMap["itemOptionCustomField"] = GetCustomizationType.transactionBodyCustomField;
			customMap["itemOptionsMap"] = GetCustomizationType.transactionBodyCustomField;
			customMap["itemRevision"] = GetCustomizationType.otherCustomField;
			customMap["kpiscorecard"] = GetCustomizationType.otherCustomField;
			customMap["manufacturingCostTemplate"] = GetCustomizationType.otherCustomField;
			customMap["issue"] = GetCustomizationType.otherCustomField;
			customMap["issueProduct"] = GetCustomizationType.otherCustomField;
			customMap["issueRelease"] = GetCustomizationType.otherCustomField;
			customMap["issueVersion"] = GetCustomizationType.otherCustomField;
			customMap["issueVersionProduct"] = GetCustomizationType.otherCustomField;
			customMap["locationCustom"] = GetCustomizationType.itemOptionCustomField;
			customMap["locationCustomValue"] = GetCustomizationType.transactionColumnCustomField;
			customMap["merchandiseRuleActionItem"] = GetCustomizationType.transactionColumnCustomField;
			customMap["merchandiseRuleActionItemRestriction"] = GetCustomizationType.itemNumberCustomField;
		}

		/// <summary>
		/// Chooses GzipService over the plain service in CreateService. Only services created after
		/// the value changes are affected.
		/// </summary>
		private bool Compression_ = false;
		private int ProxyPort_ = 0;

		/// <summary>
		/// Stays null until Connect succeeds and is set back to null by Dispose. IsConnected and
		/// CheckConnected test exactly this value.
		/// </summary>
		private Service.NetSuiteService Service { get; set; }

		/// <summary>
		/// The connection string read by SetConnectionInfo. The ConnectionString getter also
		/// overwrites it with a longer form that includes the secret values.
		/// </summary>
		internal string m_connectionString = string.Empty;

		/// <summary>
		/// When empty, CreateService keeps the service's built-in URL. Either way, the data-center
		/// lookup then replaces the host part.
		/// </summary>
		private string ServerUrl_ = string.Empty;
		/// <summary>
		/// Token is the only type CreateService can complete; any other value stops with an
		/// UnhandledType error.
		/// </summary>
		private WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes AuthenticationType_ = WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes.Token;
		private string ServerUser_ = string.Empty;
		private string ServerPassword_ = string.Empty;
		private string AccountId_ = string.Empty;
		private string ConsumerKey_ = string.Empty;
		private string ConsumerSecret_ = string.Empty;
		private string TokenId_ = string.Empty;
		private string TokenSecret_ = string.Empty;
		/// <summary>
		/// Sent as the role in the token passport unless the connection string supplies another
		/// value.
		/// </summary>
		private string RoleId_ = "3";
		private string ApplicationId_ = string.Empty;
		/// <summary>
		/// Given in seconds. CreateService multiplies it by 1000 for the service timeout, so the
		/// default 100 becomes 100000 ms.
		/// </summary>
		private int ServerTimeout_ = 100;
		private string ProxyHost_ = string.Empty;
		private string ProxyUser_ = string.Empty;
		private string ProxyPassword_ = string.Empty;

		// [20140302] Added customizations cache.
		private Hashtable _customizations = new Hashtable();

		public Connection()
		{
		}

		//
		// Methods.
		//
		public override object Connect()
		{
			// Locking on the instance means concurrent callers create at most one service. A
			// second caller waits and then gets the same object.
			lock (this)
			{
				// Returns the existing service without checking whether its session is still
				// valid. Only a null Service causes a new one to be built.
				if (!IsConnected())
				{
					Service = CreateService();
				}
				return Service;
			}
		}

		/// <summary>
		/// Disposing clears Service, so a later Connect builds and authenticates a fresh service.
		/// The customization cache is not cleared and is reused.
		/// </summary>
		public override void Dispose()
		{
			lock (this)
			{
				if (IsConnected())
				{
					Service.Dispose();
					Service = null;
				}
			}
		}

		public bool IsConnected()
		{
			return Service != null;
		}

		/// <summary>
		/// Returns null before Connect and after Dispose. It reads the property without taking the
		/// lock.
		/// </summary>
		public object GetService()
		{
			return Service;
		}

		/// <summary>
		/// listType 0 returns search names: each SearchRecord subtype ending in "SearchBasic" has
		/// the suffix removed, so "CustomerSearchBasic" becomes "Customer". Any other value returns
		/// all Record subtype names, plus one "CustomRecord.&lt;name&gt;" entry per custom record
		/// type.
		/// </summary>
		public string[] GetRecordList(uint listType)
		{
			CheckConnected();

			ArrayList arList = new ArrayList();

			if (listType == 0)
			{
				foreach (XmlIncludeAttribute xmlInc in (XmlIncludeAttribute[])typeof(SearchRecord).GetCustomAttributes(typeof(XmlIncludeAttribute), true))
				{
					string recName = xmlInc.Type.Name;
					// IgnoreSearchRecords is compared against the full type name, including the
					// suffix, ignoring case.
					if (recName.EndsWith("SearchBasic") && !Array.Exists(Consts.IgnoreSearchRecords, f => recName.Equals(f, StringComparison.OrdinalIgnoreCase)))
					{
						// Only the trailing suffix is cut. Names that merely contain "SearchBasic"
						// somewhere else are skipped by the EndsWith test.
						recName = recName.Substring(0, recName.Length - "SearchBasic".Length);
						arList.Add(recName);
					}
				}
			}
			else
			{
				foreach (XmlIncludeAttribute xmlInc in (XmlIncludeAttribute[])typeof(Record).GetCustomAttributes(typeof(XmlIncludeAttribute), true))
				{
					string recName = xmlInc.Type.Name;
					if (!Array.Exists(Consts.IgnoreSearchRecords, f => recName.Equals(f, StringComparison.OrdinalIgnoreCase)))
					{
						arList.Add(recName);
					}
				}

				// This may call the service for the custom record types the first time; afterwards
				// the cached list is used.
				foreach (Customization customization in GetCustomizations(GetCustomizationType.customRecordType))
				{
					arList.Add(string.Format("{0}{1}{2}", Consts.CustomRecord, Consts.FieldSep, customization.Reference.name));
				}
			}

			return (string[])arList.ToArray(typeof(string));
		}

		/// <summary>
		/// The returned list holds the name as passed, followed by the nested field paths from
		/// GetFields, sorted together. Custom records contribute only their own name. This method
		/// does not require a connection.
		/// </summary>
		public string[] GetCompositeRecordList(string className)
		{
			ArrayList arList = new ArrayList();
			arList.Add(className);
			// IsCustomRecord strips the "CustomRecord." prefix from className, but the entry
			// already added keeps the full name.
			if (!IsCustomRecord(ref className))
			{
				// [20100114] Dodane dodatkowych pol relacyjnych przewidzianych w zwyklym typie.
				GetFields(className + Consts.FieldSep, GetNsType(className), arList);
			}
			arList.Sort();
			return (string[])arList.ToArray(typeof(string));
		}

		/// <summary>
		/// Wraps a class name, or a Record instance named through GetRecordName, in an NsRecord
		/// bound to this connection. For a null argument both type tests fail and the error
		/// message's obj.GetType() throws.
		/// </summary>
		public IRecord GetRecord(object obj)
		{
			NsRecord record = null;
			if (obj is string)
			{
				record = new NsRecord(this, (string)obj);
			}
			else if (obj is Record)
			{
				record = new NsRecord(this, GetRecordName(obj));
			}
			else
			{
				// Any other argument type is rejected with its runtime type name.
				throw new ArgumentException(string.Format(Res.Common.UnhandledType_1P, obj.GetType().Name), "obj");
			}
			return record;
		}

		/// <summary>
		/// Builds a basic search for className, fills it from filter (field name to value) and runs
		/// it on the service. Custom records are searched by the internal id of their record type.
		/// Other classes use the generated "&lt;className&gt;SearchBasic" type.
		/// </summary>
		public object SearchBasic(string className, IDictionary filter)
		{
			CheckConnected();

			SearchRecord record = null;

			// A name like "CustomRecord.Foo" becomes "Foo" here. GetCustomization then looks it up
			// ignoring case and throws if the cache has no such custom record type.
			if (IsCustomRecord(ref className))
			{
				CustomRecordSearchBasic recordBasic = new CustomRecordSearchBasic();

				Customization customization = GetCustomization(GetCustomizationType.customRecordType, className);
				RecordRef object1 = new RecordRef();
				object1.internalId = customization.Reference.internalId;
				recordBasic.recType = object1;

				record = recordBasic;
			}
			else
			{
				// The type is found by name through GetNsType and created through its
				// parameterless constructor. An unknown class name throws ObjectNotFound.
				record = (SearchRecord)GetNsType(className + Consts.SearchBasicSuffix).GetConstructor(new Type[0]).Invoke(new object[0]);
			}

			// Dodanie pol.
			if (filter != null)
			{
				// Keys must be strings, because the cast fails otherwise. Entries whose value is
				// null are skipped inside SetField.
				foreach (DictionaryEntry entry in filter)
				{
					SetField(record, (string)entry.Key, entry.Value);
				}
			}
			// The raw service result is returned without checking its status.
			return Service.search(record);
		}

		/// <summary>
		/// The XML's root element picks the SearchRecord type to deserialize. When
		/// bDefaultSerializer is true, the XML is only parsed and deserialized, nothing is sent and
		/// null is returned.
		/// </summary>
		public object Search(string xml, bool bDefaultSerializer)
		{
			object record = null;
			SearchRecord searchRecord = (SearchRecord)DeserializeObject(xml);
			// The connection check happens only on the path that actually calls the service.
			// Deserialization errors surface even when disconnected.
			if (!bDefaultSerializer)
			{
				CheckConnected();
				record = Service.search(searchRecord);
			}
			return record;
		}

		public ISearchRow GetSearchRow(object row)
		{
			return new NsSearchRow(this, row);
		}

		/// <summary>
		/// Returns the internal ids of the saved searches for the search record type matching
		/// searchType's name.
		/// </summary>
		public string[] GetSavedSearch(Type searchType)
		{
			CheckConnected();

			ArrayList arList = new ArrayList();

			// An unmatched type gives -1, and the method returns an empty array without calling
			// the service.
			int typeIndex = GetSearchRecordType(searchType);

			// The empty result is returned after the connection check, so a disconnected instance
			// still throws.
			if (typeIndex == -1)
			{
				return new string[] { };
			}

			GetSavedSearchRecord getSavedSearchRecord = new GetSavedSearchRecord();
			getSavedSearchRecord.searchTypeSpecified = true;
			getSavedSearchRecord.searchType = (SearchRecordType)typeIndex;

			// The int index is cast back to SearchRecordType, so it must be a value
			// GetSearchRecordType obtained from the enum.
			GetSavedSearchResult getSavedSearchResult = Service.getSavedSearch(getSavedSearchRecord);

			if (!getSavedSearchResult.status.isSuccess)
			{
				throw new Exception(GetStatusDetail(getSavedSearchResult.status.statusDetail));
			}
			else
			{
				// The list keeps the service's order, one internalId per RecordRef.
				foreach (RecordRef recordRef in getSavedSearchResult.recordRefList)
				{
					arList.Add(recordRef.internalId);
				}
			}
			return (string[])arList.ToArray(typeof(string));
		}

		//
		// Properties.
		//
		public string ServerUrl
		{
			get
			{
				return ServerUrl_;
			}
			set
			{
				ServerUrl_ = value;
			}
		}

		/// <summary>
		/// Exposes the enum as an int for IConnection. Setting it casts the number without checking
		/// that it names a defined member.
		/// </summary>
		int IConnection.AuthenticationType
		{
			get
			{
				return (int)AuthenticationType_;
			}
			set
			{
				AuthenticationType_ = (NetSuiteConnectionManager.AuthenticationTypes)value;
			}
		}

		public string ServerUser
		{
			get
			{
				return ServerUser_;
			}
			set
			{
				ServerUser_ = value;
			}
		}

		public string ServerPassword
		{
			get
			{
				return ServerPassword_;
			}
			set
			{
				ServerPassword_ = value;
			}
		}

		public string AccountId
		{
			get
			{
				return AccountId_;
			}
			set
			{
				AccountId_ = value;
			}
		}

		public string RoleId
		{
			get
			{
				return RoleId_;
			}
			set
			{
				RoleId_ = value;
			}
		}

		public string ApplicationId
		{
			get
			{
				return ApplicationId_;
			}
			set
			{
				ApplicationId_ = value;
			}
		}

		public int ServerTimeout
		{
			get
			{
				return ServerTimeout_;
			}
			set
			{
				ServerTimeout_ = value;
			}
		}

		public bool Compression
		{
			get
			{
				return Compression_;
			}
			set
			{
				Compression_ = value;
			}
		}

		public string ConsumerKey
		{
			get
			{
				return ConsumerKey_;
			}
			set
			{
				ConsumerKey_ = value;
			}
		}

		public string ConsumerSecret
		{
			get
			{
				return ConsumerSecret_;
			}
			set
			{
				ConsumerSecret_ = value;
			}
		}

		public string TokenId
		{
			get
			{
				return TokenId_;
			}
			set
			{
				TokenId_ = value;
			}
		}

		public string TokenSecret
		{
			get
			{
				return TokenSecret_;
			}
			set
			{
				TokenSecret_ = value;
			}
		}

		public string ProxyHost
		{
			get
			{
				return ProxyHost_;
			}
			set
			{
				ProxyHost_ = value;
			}
		}

		public int ProxyPort
		{
			get
			{
				return ProxyPort_;
			}
			set
			{
				ProxyPort_ = value;
			}
		}

		public string ProxyUser
		{
			get
			{
				return ProxyUser_;
			}
			set
			{
				ProxyUser_ = value;
			}
		}

		public string ProxyPassword
		{
			get
			{
				return ProxyPassword_;
			}
			set
			{
				ProxyPassword_ = value;
			}
		}

		/// <summary>
		/// The getter returns the settings without the passwords and secrets. As a side effect it
		/// stores the full form, secrets included, in m_connectionString. The setter stores a
		/// string and reloads every setting from it.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				// Parameters are written as name and value separated by ParamSep. The unqualified
				// AuthenticationType here is the enum property, so its member name is written,
				// which Enum.Parse in SetConnectionInfo can read back.
				string ConnectionString =
					string.Format(
						  "url{0}{1}{0}authenticationType{0}{2}{0}user{0}{3}{0}accountId{0}{4}{0}consumerKey{0}{5}{0}tokenId{0}{6}{0}roleId{0}{7}{0}applicationId{0}{8}{0}serverTimeout{0}{9}{0}",
						Consts.ParamSep,
						ServerUrl,
						AuthenticationType,
						ServerUser,
						AccountId,
						ConsumerKey,
						TokenId,
						RoleId,
						ApplicationId,
						ServerTimeout
					);
				ConnectionString += string.Format("string:retainSameConnection:{0}{1}bool:compression:{2}{1}",
					 RetainSameConnection,
					 Consts.ParamSep,
					 Compression
				);
				ConnectionString += string.Format("string:proxyHost:{0}{1}int:proxyPort:{2}{1}string:proxyUser:{3}{1}",
					 ProxyHost,
					 Consts.ParamSep,
					 ProxyPort,
					 ProxyUser
				);
				// The secrets are appended only to m_connectionString; the returned string stops
				// before them.
				m_connectionString = ConnectionString + string.Format("string:serverPassword:{0}{1}string:consumerSecret:{2}{1}string:tokenSecret:{3}{1}string:proxyPassword:{4}{1}",
					 ServerPassword_,
					 Consts.ParamSep,
					 ConsumerSecret_,
					 TokenSecret_,
					 ProxyPassword
				);
				return ConnectionString;
			}
			// A null value is stored as an empty string. SetConnectionInfo then either parses the
			// string or, when it is empty, keeps every current value.
			set
			{
				m_connectionString = value;
				if (m_connectionString == null)
					m_connectionString = string.Empty;
				// Every argument passed here is an empty or default value. When m_connectionString
				// is empty, each ternary in SetConnectionInfo falls back to the current property,
				// so nothing changes.
				SetConnectionInfo(string.Empty, WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes.Token, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, Consts.DefaultServerTimeout, true, false, string.Empty, Consts.DefaultProxyPort, string.Empty, string.Empty);
			}
		}

		public WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes AuthenticationType
		{
			get
			{
				return AuthenticationType_;
			}
			set
			{
				AuthenticationType_ = value;
			}
		}

		/// <summary>
		/// With a non-empty m_connectionString, each property is read from it by name, and the
		/// current value is passed as the default. The arguments are used only when the string is
		/// empty.
		/// </summary>
		private void SetConnectionInfo(
			string serverUrl,
			WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes authenticationType,
			string serverUser,
			string serverPassword,
			string applicationId,
			string consumerKey,
			string consumerSecret,
			string tokenId,
			string tokenSecret,
			string accountId,
			string roleId,
			int serverTimeout,
			bool retainSameConnection,
			bool compression,
			string proxyHost,
			int proxyPort,
			string proxyUser,
			string proxyPassword)
		{
			// Parsing takes priority: the method returns after this block, so the arguments are
			// not applied.
			if (!string.IsNullOrEmpty(m_connectionString))
			{
				// The parameter value must be an AuthenticationTypes member name or number, or
				// Enum.Parse throws.
				AuthenticationType = (WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes)Enum.Parse(
					typeof(WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes),
					Utils.GetParameter(m_connectionString, "authenticationType", (object)AuthenticationType));
				ServerUser = Utils.GetParameter(m_connectionString, "user", ServerUser);
				ServerPassword = Utils.GetParameter(m_connectionString, "serverPassword", ServerPassword);
				ApplicationId = Utils.GetParameter(m_connectionString, "applicationId", ApplicationId);
				ConsumerKey = Utils.GetParameter(m_connectionString, "consumerKey", ConsumerKey);
				ConsumerSecret = Utils.GetParameter(m_connectionString, "consumerSecret", ConsumerSecret);
				TokenId = Utils.GetParameter(m_connectionString, "tokenId", TokenId);
				TokenSecret = Utils.GetParameter(m_connectionString, "tokenSecret", TokenSecret);
				AccountId = Utils.GetParameter(m_connectionString, "accountId", AccountId);
				RoleId = Utils.GetParameter(m_connectionString, "roleId", RoleId);
				// Numeric and boolean parameters go through Convert. Text that does not parse
				// throws here and leaves the properties already set above changed.
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "serverTimeout", (object)ServerTimeout));
				ServerUrl = Utils.GetParameter(m_connectionString, "url", ServerUrl);
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "retainSameConnection", (object)RetainSameConnection));
				Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "compression", (object)Compression));
				ProxyHost = Utils.GetParameter(m_connectionString, "proxyHost", ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "proxyPort", (object)ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, "proxyUser", ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, "proxyPassword", ProxyPassword);
				return;
			}
			// An argument equal to its default (Token, empty, DefaultServerTimeout,
			// DefaultProxyPort) means "keep current". For example, proxyPort 0 keeps ProxyPort,
			// while 8080 replaces it.
			AuthenticationType = authenticationType == WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes.Token ? AuthenticationType : authenticationType;
			ServerUser = string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
			ServerPassword = string.IsNullOrEmpty(serverPassword) ? ServerPassword : serverPassword;
			ApplicationId = string.IsNullOrEmpty(applicationId) ? ApplicationId : applicationId;
			ConsumerKey = string.IsNullOrEmpty(consumerKey) ? ConsumerKey : consumerKey;
			ConsumerSecret = string.IsNullOrEmpty(consumerSecret) ? ConsumerSecret : consumerSecret;
			TokenId = string.IsNullOrEmpty(tokenId) ? TokenId : tokenId;
			TokenSecret = string.IsNullOrEmpty(tokenSecret) ? TokenSecret : tokenSecret;
			AccountId = string.IsNullOrEmpty(accountId) ? AccountId : accountId;
			RoleId = string.IsNullOrEmpty(roleId) ? RoleId : roleId;
			ServerTimeout = serverTimeout == Consts.DefaultServerTimeout ? ServerTimeout : serverTimeout;
			ServerUrl = string.IsNullOrEmpty(serverUrl) ? ServerUrl : serverUrl;
			RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
			Compression = !compression ? Compression : compression;
			ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
			ProxyPort = proxyPort == Consts.DefaultProxyPort ? ProxyPort : proxyPort;
			ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
			ProxyPassword = string.IsNullOrEmpty(proxyPassword) ? ProxyPassword : proxyPassword;
		}

		//
		// Internal.
		//
		private bool ConnectBySoapHeaders(ref string errMsg)
		{
			// Reports the first missing credential for the chosen authentication type through
			// errMsg and returns whether errMsg stayed empty. The caller must pass an empty
			// errMsg, or the result is false.
			switch (this.AuthenticationType)
			{
				case WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes.Session:
					if (string.IsNullOrEmpty(ServerUser))
					{
						errMsg = Res.Connections.InvalidServerUser;
					}
					else if (string.IsNullOrEmpty(ServerPassword_))
					{
						errMsg = Res.Connections.InvalidServerPwd;
					}
					else if (string.IsNullOrEmpty(ApplicationId))
					{
						errMsg = Res.Connections.InvalidApplication;
					}
					break;
				case WelreRio.SqlServer.SSIS.NetSuiteConnectionManager.AuthenticationTypes.Token:
					if (string.IsNullOrEmpty(ConsumerKey_))
					{
						errMsg = Res.Connections.InvalidConsumerKey;
					}
					else if (string.IsNullOrEmpty(ConsumerSecret_))
					{
						errMsg = Res.Connections.InvalidConsumerSecret;
					}
					else if (string.IsNullOrEmpty(TokenId_))
					{
						errMsg = Res.Connections.InvalidTokenId;
					}
					else if (string.IsNullOrEmpty(TokenSecret_))
					{
						errMsg = Res.Connections.InvalidTokenSecret;
					}
					break;
			}
			// The account id is checked last, and only if no earlier check failed, so one message
			// is reported at a time. Types other than Session and Token reach only this check.
			if (string.IsNullOrEmpty(errMsg) && string.IsNullOrEmpty(AccountId))
			{
				errMsg = Res.Connections.InvalidAccountId;
			}
			return string.IsNullOrEmpty(errMsg);
		}

		/// <summary>
		/// Throws ErrNotConnected when Service is null. It is used before the calls that need the
		/// service.
		/// </summary>
		private void CheckConnected()
		{
			if (!IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
		}

		/// <summary>
		/// Formats each detail as "type [code]: message", one per line. For two details the result
		/// is "ERROR [A]: x" and "WARN [B]: y" joined by a newline. A null or empty array gives an
		/// empty string.
		/// </summary>
		internal static string GetStatusDetail(StatusDetail[] details)
		{
			if (details == null || details.Length == 0)
			{
				return string.Empty;
			}
			StringBuilder builder = new StringBuilder();
			foreach (StatusDetail detail in details)
			{
				// A separator is added only between lines, so there is no leading or trailing
				// newline.
				if (builder.Length > 0)
				{
					builder.Append(Environment.NewLine);
				}
				string line = string.Format("{0} [{1}]: {2}", detail.type, detail.code, detail.message);
				builder.Append(line);
			}
			return builder.ToString();
		}

		//  [20130621] Refleksja dla tworzenia z nazwy.
		internal static Type GetNsType(string className)
		{
			// Builds an assembly-qualified name in the WelreRio.NetSuite.Service namespace of the
			// assembly holding Record. "Customer" resolves to WelreRio.NetSuite.Service.Customer
			// in that assembly.
			Type type = Type.GetType(string.Format("WelreRio.NetSuite.Service.{0}, {1}", className, typeof(Record).Assembly.FullName));
			if (type == null)
			{
				throw new Exception(string.Format(WelreRio.NetSuite.Res.Common.ObjectNotFound_1P, className));
			}
			return type;
		}

		// [20121210] DeserializeTo.
		internal static object DeserializeObject(string data)
		{
			// Turns a generated service object's XML back into an object. The root element's local
			// name picks the target type.
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the XML are not fetched
			// while loading.
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(data);
			// The root element must name a type in the service namespace, or GetNsType throws
			// before deserializing.
			XmlSerializer serializer = new XmlSerializer(GetNsType(xmlDocument.DocumentElement.LocalName));
			return serializer.Deserialize(new StringReader(xmlDocument.InnerXml));
		}

		/// <summary>
		/// Lists the concrete SearchRecord subtypes declared through XmlInclude; abstract ones are
		/// left out.
		/// </summary>
		internal static Type[] GetSearchRecordTypeList()
		{
			ArrayList arList = new ArrayList();
			foreach (XmlIncludeAttribute xmlInc in (XmlIncludeAttribute[])typeof(SearchRecord).GetCustomAttributes(typeof(XmlIncludeAttribute), true))
			{
				if (!xmlInc.Type.IsAbstract)
					arList.Add(xmlInc.Type);
			}
			return (Type[])arList.ToArray(typeof(Type));
		}

		/// <summary>
		/// Adds a dotted path for each nested array property of type to arList, and recurses into
		/// complex properties. A complex non-array property adds only its descendants. An array
		/// property "A" adds "prefix.A" and then descends into its element type with "prefix.A.".
		/// </summary>
		private void GetFields(string prefix, Type type, ArrayList arList)
		{
			foreach (PropertyInfo pInfo in type.GetProperties())
			{
				// Research. Czy wszystkie pola powinny byc wylistowane. Web service
				// rzuca wyjatek, gdy pole ma pusta wartosc ale typu nie referencyjnego.
				if (!(pInfo.PropertyType.IsArray || NsRecord.IsComplexType(pInfo.PropertyType)))
					continue;

				if (pInfo.Name.Equals(Consts.NullFieldList, StringComparison.OrdinalIgnoreCase))
					continue;

				if (pInfo.Name.Equals(Consts.CustomFieldList, StringComparison.OrdinalIgnoreCase))
					continue;
				// Generowanie typow odziedziczonych oraz typow tablicowych (KLUDGA). W rzeczywistosci jest
				// tablica klasy CustomFieldRef. Tu, celem uproszczania struktury zeklejona w jedna klase.
				if (pInfo.PropertyType.IsArray && !NsRecord.IsComplexType(pInfo.PropertyType.GetElementType()))
					continue;

				// Reference and custom-field holder types end the walk. Their inner properties are
				// never listed.
				if (pInfo.PropertyType == typeof(RecordRef) ||
					pInfo.PropertyType == typeof(CustomFieldRef[]) ||
					pInfo.PropertyType == typeof(ListOrRecordRef)
					)
					continue;

				string fieldName = prefix + pInfo.Name;

				// Only array paths are added to the list. Single complex properties serve as
				// intermediate path segments only.
				if (pInfo.PropertyType.IsArray)
				{
					arList.Add(fieldName);
					GetFields(fieldName + Consts.FieldSep, pInfo.PropertyType.GetElementType(), arList);
				}
				else
				{
					GetFields(fieldName + Consts.FieldSep, pInfo.PropertyType, arList);
				}
			}
		}

		/// <summary>
		/// Pairs a customization reference with the record read for it. If the service returned no
		/// record, a placeholder built from the reference is used.
		/// </summary>
		public sealed class Customization
		{
			public CustomizationRef Reference = null;
			public Service.Record Record = null;
		}

		/// <summary>
		/// Gets all customizations of one type from the service and caches them per instance.
		/// Results are returned from the cache on later calls. A failed status throws before
		/// anything is cached.
		/// </summary>
		internal Customization[] GetCustomizations(GetCustomizationType customizationType)
		{
			// [20140302] Nastapilo cachowanie wynikow.
			if (_customizations.Contains(customizationType))
				return (Customization[])_customizations[customizationType];

			// The getCustomizationTypeSpecified flag must be set, or the serializer leaves the
			// type out of the request.
			CustomizationType customization = new CustomizationType();
			customization.getCustomizationTypeSpecified = true;
			customization.getCustomizationType = customizationType;
			GetCustomizationIdResult getCustomizationIdResult = Service.getCustomizationId(customization, false);
			if (!getCustomizationIdResult.status.isSuccess)
				throw new Exception(GetStatusDetail(getCustomizationIdResult.status.statusDetail));
			// An empty result is returned without being cached, so the next call asks the service
			// again.
			if (getCustomizationIdResult.customizationRefList.Length == 0)
				return new Customization[0];

			// [20110425]	Netsuite nie dopuszcza wiecej niz xxx pozycji w pobieranych metoda przyrostowa.

			int total = getCustomizationIdResult.customizationRefList.Length;
			// Slots are filled by position. Element offset + i always matches the reference at the
			// same index in customizationRefList.
			Customization[] customizations = new Customization[total];

			int offset = 0, max = 0;
			// Reads at most 100 references per getList call. For 250 references the batches are
			// 100, 100 and 50, and the loop ends when offset reaches total.
			while ((max = Math.Min(100, total - offset)) > 0)
			{
				CustomizationRef[] customizationRefs = new CustomizationRef[max];
				Array.Copy(getCustomizationIdResult.customizationRefList, offset, customizationRefs, 0, max);
				
				// The batch's responses are read by index, so the i-th response is paired with the
				// i-th reference of the batch.
				ReadResponseList response = Service.getList(customizationRefs);
				for (int i = 0; i < max; i++)
				{
					// The response status is not checked. A failed read simply leaves the record
					// null and falls into the placeholder branch.
					ReadResponse readResponse = response.readResponse[i];
					// Ustawienie referencji i typu rekordu.
					Customization customization2 = new Customization();
					customization2.Reference = getCustomizationIdResult.customizationRefList[offset + i];
					// [20120619] Ladowanie typu rekordu.
					customization2.Record = readResponse.record;
					// Przypadek - CustomField dla wyspecyfikowanego pola nie istnieje.
					// W tym przypadku ustawiamy dummy uzupelniajac, nazwe i identyfikator. Typ rekordu
					// nie jest znany.
					if (customization2.Record == null)
					{
						// For custom record types, the placeholder keeps only the name and
						// internal id. It has no custom field list.
						if (customizationType == GetCustomizationType.customRecordType)
						{
							CustomRecordType customRecord = new CustomRecordType();
							customRecord.recordName = customization2.Reference.name;
							customRecord.internalId = customization2.Reference.internalId;
							customization2.Record = customRecord;
						}
						else
						{
							// Other customization types get a text-area custom field placeholder
							// labelled with the reference name. SetField therefore treats it as a
							// string field.
							CustomRecordCustomField customField = new CustomRecordCustomField();
							customField.label = customization2.Reference.name;
							customField.fieldType = CustomizationFieldType._textArea;
							customField.internalId = customization2.Reference.internalId;
							customField.scriptId = customization2.Reference.scriptId;
							customization2.Record = customField;
						}
					}
					customizations[offset + i] = customization2;
				}

				offset += max;
			}

			// [20140302] Po wykonaniu operacji zapiszemy wyniki, unikajac w ten sposob
			// powtorzenia tej operacji.
			_customizations[customizationType] = customizations;
			// The same array instance is returned to every caller. Changes to its records, such as
			// label prefixes, are visible to all of them.
			return customizations;
		}

		/// <summary>
		/// Finds a customization by reference name, ignoring case. If several share a name, the
		/// first in service order is returned. Throws ObjectNotFound when none matches.
		/// </summary>
		internal Customization GetCustomization(GetCustomizationType customizationType, string refName)
		{
			Customization customization =
				Array.Find<Customization>(
					GetCustomizations(customizationType),
					c => c.Reference.name.Equals(refName, StringComparison.OrdinalIgnoreCase)
				);
			if (customization == null)
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, refName));
			return customization;
		}

		/// <summary>
		/// Validates credentials, then configures the client (compression, timeout, cookies, URL,
		/// proxy). It redirects the client to the account's data center and authenticates it. On
		/// any failure after creation the service is disposed and the exception rethrown.
		/// </summary>
		private NetSuiteService CreateService()
		{
			NetSuiteServiceEx service = null;
			string connectionError = string.Empty;
			if (!ConnectBySoapHeaders(ref connectionError))
			{
				throw new Exception(connectionError);
			}
			else
			{
				// GzipService turns on response decompression and wraps each web request in
				// GzipWebRequest.
				if (Compression)
				{
					service = new GzipService();
				}
				else
				{
					service = new NetSuiteServiceEx();
				}

				service.UserAgent = "NS SSIS Plus";
				// ServerTimeout_ is in seconds; the client's Timeout is in milliseconds.
				service.Timeout = ServerTimeout_ * 1000;
				service.CookieContainer = new CookieContainer();
				if (!string.IsNullOrEmpty(ServerUrl))
					service.Url = ServerUrl;

				// With no proxy user, the proxy uses the process's default credentials. Otherwise
				// it uses the configured user and password.
				if (!string.IsNullOrEmpty(ProxyHost))
				{
					WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
					// Ustawianie domyslnych danych hasla. Tylko gdy uzytkownik w samej konfiguracji
					// inaczej nie zostana ustawione.
					if (string.IsNullOrEmpty(ProxyUser))
					{
						proxy.UseDefaultCredentials = true;
					}
					else
					{
						proxy.Credentials =
							 new NetworkCredential(ProxyUser, ProxyPassword);
					}
					service.Proxy = proxy;
				}

				//[20160929] Routing miedzy datacentrami.
				GetDataCenterUrlsResult getDataCenterUrlsResult =
					service.getDataCenterUrls(AccountId);

				// tokenPassport is still null at this point, so the data-center request goes out
				// unsigned.
				if (getDataCenterUrlsResult != null)
				{
					if (!getDataCenterUrlsResult.status.isSuccess)
					{
						throw new Exception(
							GetStatusDetail(getDataCenterUrlsResult.status.statusDetail)
						);
					}
					string webServicesDomain =
						getDataCenterUrlsResult.dataCenterUrls.webservicesDomain;
					// Only the scheme and host are replaced: the returned domain is joined with
					// the current URL's path. This depends on service.Url being absolute.
					service.Url = webServicesDomain + new Uri(service.Url).AbsolutePath;
				}

				//[20160929] Stan kontroli jest sekwencyjny. Na podstawie ustawionych danych
				//  wybierany jest rodzaj testu.
				try
				{
					// Token is the only case set up here; Session and any other type throw
					// UnhandledType. The catch then disposes the service.
					switch (AuthenticationType)
					{
						case NetSuiteConnectionManager.AuthenticationTypes.Token:
							// [20190704] Dodana weryfikacja algorytmu wyliczania identyfikatora tokenu.
							ConnectByHeaderToken(service);
							break;
						default:
							throw new Exception(string.Format(
								Res.Common.UnhandledType_1P, AuthenticationType
							));
					}
				}
				catch
				{
					// Disposing also releases the HMAC held by NetSuiteServiceEx, before the
					// exception is rethrown.
					service.Dispose();
					throw;
				}
			}
			return service;
		}

		/// <summary>
		/// Compressed variant used when Compression is set. Signing still happens in the base
		/// class's GetWebRequest.
		/// </summary>
		private sealed class GzipService : NetSuiteServiceEx
		{
			public GzipService()
			{
				EnableDecompression = true;
			}

			/// <summary>
			/// base.GetWebRequest runs first, so the token signature is already computed before the
			/// request is wrapped.
			/// </summary>
			protected override WebRequest GetWebRequest(Uri uri)
			{
				return new GzipWebRequest(base.GetWebRequest(uri));
			}
		}

		/// <summary>
		/// Adds request signing to the generated client. It owns the HMAC passed to
		/// SetSignatureGenerator and disposes it on replacement or on Dispose.
		/// </summary>
		private class NetSuiteServiceEx : NetSuiteService
		{
			/// <summary>
			/// Keyed with the consumer and token secrets. It must be set before any request with a
			/// tokenPassport is sent, because GenerateSignature uses it directly.
			/// </summary>
			private HMAC _macCalculator;

			public NetSuiteServiceEx()
			{
			}

			/// <summary>
			/// Only an explicit Dispose releases the HMAC. A finalizer call with disposing false
			/// leaves it alone.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (disposing)
					SetSignatureGenerator(null);
				base.Dispose(disposing);
			}

			/// <summary>
			/// Takes ownership of hmac: the previous instance is disposed first, and passing null
			/// just releases the current one.
			/// </summary>
			public void SetSignatureGenerator(HMAC hmac)
			{
				if (_macCalculator != null)
				{
					_macCalculator.Dispose();
					_macCalculator = null;
				}
				_macCalculator = hmac;
			}

			/// <summary>
			/// Called for every SOAP request. Every signed request therefore gets a new nonce,
			/// timestamp and signature.
			/// </summary>
			protected override WebRequest GetWebRequest(Uri uri)
			{
				// Generowanie podpisu. Przy pomocy dostepnej metody wyliczania podpisu.
				if (tokenPassport != null)
				{
					GenerateSignature();
				}
				return base.GetWebRequest(uri);
			}

			/// <summary>
			/// Refreshes nonce and timestamp, then signs them with the preset HMAC and stores the
			/// Base64 result in the passport.
			/// </summary>
			private void GenerateSignature()
			{
				// Obliczanie na nowo glownych parametrow.
				byte[] nonceBytes = new byte[4];
				using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
				{
					rng.GetBytes(nonceBytes);
				}
				// Four random bytes masked to 31 bits give a non-negative nonce from 0 to
				// 2147483647, written in decimal.
				tokenPassport.nonce = (BitConverter.ToUInt32(nonceBytes, 0) & 0x7FFFFFFF).ToString();
				tokenPassport.timestamp = DateTime.Now.ToUnixTimeSeconds();
				// The base string is account&consumerKey&token&nonce&timestamp. Its order and
				// separators must match what the service checks, or the signature is rejected.
				string baseString =
					string.Format(
						  "{0}&{1}&{2}&{3}&{4}",
						  tokenPassport.account,
						  tokenPassport.consumerKey,
						  tokenPassport.token,
						  tokenPassport.nonce,
						  tokenPassport.timestamp
					 );
				// Wyliczanie podpisu.
				byte[] hashedBytes = _macCalculator.ComputeHash(Encoding.UTF8.GetBytes(baseString));
				// The HMAC-SHA256 result is 32 bytes, which Base64 writes as 44 characters.
				tokenPassport.signature.Value = Convert.ToBase64String(hashedBytes);
			}
		}

		// [20190704] Dodana weryfikacja algorymu szyfrujacego.
		private void ConnectByHeaderToken(NetSuiteServiceEx service)
		{
			// [20190707] Obliczanie klucza w oparciu o poprawny secret token.
			service.tokenPassport = new TokenPassport();
			// Passport fields are copied from the current settings. Later changes to the settings
			// do not reach an already created service.
			service.tokenPassport.consumerKey = ConsumerKey_;
			service.tokenPassport.token = TokenId_;
			service.tokenPassport.account = AccountId_;
			service.tokenPassport.Role = RoleId_;
			service.tokenPassport.signature = new TokenPassportSignature();
			service.tokenPassport.signature.algorithm = "HMAC-SHA256";
			// The signing key is consumerSecret&tokenSecret, encoded as UTF-8. It must match the
			// order and separator the service expects.
			string secretKey = string.Format("{0}&{1}", ConsumerSecret_, TokenSecret_);
			// [20160929] Prealokowanie algorytm HMACSHA256 dostarczajacy mozliwosci generowania
			//	podpisu w pozniejszym czasie.
			service.SetSignatureGenerator(
				new HMACSHA256(Encoding.UTF8.GetBytes(secretKey))
			);

			// A first signed round trip: a bad token or signature throws here, inside
			// CreateService's try block.
			service.getServerTime();
		}

		// [20120206] Pobieranie rekordow pomijajac te nie bedace jeszcze w oryginalnej dystrybucji.
		private int GetSearchRecordType(Type type)
		{
			// Matches the type name against every SearchRecordType name as a case-insensitive
			// prefix. When several names match, the one declared last in the enum wins. No match
			// returns -1.
			int index = -1;
			foreach (string sRecordType in Enum.GetNames(typeof(SearchRecordType)))
			{
				// This is a prefix test, so any enum name that starts the type name counts as a
				// match.
				if (type.Name.StartsWith(sRecordType, StringComparison.OrdinalIgnoreCase))
				{
					index = (int)Enum.Parse(typeof(SearchRecordType), sRecordType);
				}
			}
			return index;
		}

		/// <summary>
		/// Returns Field objects for a record's custom fields. Custom records use the field list of
		/// their cached custom record type. Other classes use the customization type given by
		/// customMap. An unmapped class gives an empty array.
		/// </summary>
		internal Field[] GetCustomFields(string className)
		{
			CheckConnected();

			ArrayList arList = new ArrayList();
			// Here className loses its "CustomRecord." prefix before the lookup.
			if (IsCustomRecord(ref className))
			{
				Customization customizationType = GetCustomization(GetCustomizationType.customRecordType, className);
				CustomRecordType customRecord = (CustomRecordType)customizationType.Record;
				if (customRecord.customFieldList != null)
				{
					foreach (CustomRecordCustomField customRecordField in customRecord.customFieldList.customField)
					{
						// Finds the custom record type that owns the field through the field's
						// recType. If no cached type matches that id, Array.Find returns null and
						// reading its Reference throws.
						string crName =
							Array.Find<Customization>(
								GetCustomizations(GetCustomizationType.customRecordType),
								f => f.Reference.internalId.Equals(customRecordField.recType)).Reference.name;
						// Fields that belong to a different custom record type are labelled
						// "Owner." + label. Fields of the record itself keep their label.
						if (!crName.Equals(className, StringComparison.OrdinalIgnoreCase))
						{
							// The label is changed on the cached record itself, so the prefix is
							// only added to a label that does not already start with it.
							string prefix = crName + Consts.FieldSep;
							if (customRecordField.label == null || !customRecordField.label.StartsWith(prefix))
								customRecordField.label = prefix + customRecordField.label;
						}
						arList.Add(new Field(customRecordField));
					}
				}
			}
			else
			{
				// [20120330] Mapa nazw rekordow typy na przepis customizacji.
				if (customMap.Contains(className))
				{
					// All customizations of the mapped type are returned, whatever record type
					// they were defined on.
					GetCustomizationType customizationType = (GetCustomizationType)customMap[className];
					foreach (Customization cr in GetCustomizations(customizationType))
					{
						// Only OtherCustomField records get a "recType." label prefix. Other field
						// kinds keep their labels.
						if (cr.Record is OtherCustomField)
						{
							OtherCustomField ocr = (OtherCustomField)cr.Record;
							// This also mutates the cached record, so the "recType." prefix is
							// only added to a label that does not already start with it.
							string prefix = ocr.recType.name + Consts.FieldSep;
							if (ocr.label == null || !ocr.label.StartsWith(prefix))
								ocr.label = string.Format("{0}{1}{2}", ocr.recType.name, Consts.FieldSep, ocr.label);
						}
						arList.Add(new Field(cr.Record));
					}
				}
			}
			// An empty array is also returned when a custom record has no customFieldList.
			return (Field[])arList.ToArray(typeof(Field));
		}

		//
		// Static.
		//
		static internal bool IsCustomRecord(ref string className)
		{
			// The prefix test is case-sensitive: "CustomRecord.Foo" matches and className becomes
			// "Foo", while "customrecord.Foo" does not match and stays unchanged.
			bool custom = className.StartsWith(Consts.CustomRecord + Consts.FieldSep);
			if (custom)
			{
				className = className.Substring(Consts.CustomRecord.Length + Consts.FieldSep.Length);
			}
			return custom;
		}

		// [20130512]
		internal static ListOrRecordRef GetListReference(object value)
		{
			// Parses "type:internalId[:externalId]", so "12:345:X" gives typeId "12", internalId
			// "345" and externalId "X". Parts after the third are ignored.
			WelreRio.NetSuite.Service.ListOrRecordRef listRef = new WelreRio.NetSuite.Service.ListOrRecordRef();
			// Surrounding whitespace is trimmed. A null value becomes an empty string, splits into
			// one part and is rejected below.
			string[] listItem = Convert.ToString(value).Trim().Split(new string[] { Consts.TypeSep }, StringSplitOptions.None);
			if (listItem.Length < 2)
			{
				throw new Exception("List type:internalId[:externalId] expected.");
			}
			listRef.typeId = listItem[0];
			listRef.internalId = listItem[1];
			if (listItem.Length > 2)
			{
				listRef.externalId = listItem[2];
			}
			return listRef;
		}

		/// <summary>
		/// Puts customField into the array property named by field on obj. An entry with the same
		/// internalId, ignoring case, is replaced in place; otherwise a new array one element
		/// longer is built.
		/// </summary>
		internal static void SetCustomField(object obj, string field, object customField)
		{
			object[] fields = (object[])Utils.GetProperty(obj, field);
			string fieldId = (string)Utils.GetProperty(customField, Consts.IdField);
			int index = -1;
			if (fields != null)
			{
				// Each existing entry must have a non-null internalId, since it is cast and
				// compared directly.
				index =
					Array.FindIndex<object>(
						fields,
						f => ((string)Utils.GetProperty(f, Consts.IdField)).Equals(fieldId, StringComparison.OrdinalIgnoreCase)
					);
			}
			// A replacement writes into the existing array, so no setter call is needed.
			if (index != -1)
			{
				fields[index] = customField;
				return;
			}
			ArrayList arList = new ArrayList();
			if (fields != null)
				arList.AddRange(fields);
			arList.Add(customField);
			// The new array is typed to the property's element type so it can be assigned back. A
			// plain object[] would not fit.
			Type type = obj.GetType().GetProperty(field).PropertyType.GetElementType();
			Utils.SetProperty(obj, field, arList.ToArray(type));
		}

		//  [20130623] SetField.
		private void SetField(SearchRecord record, string fieldName, object value)
		{
			// Null values are ignored. An absent filter value leaves that search field unset.
			if (value == null)
			{
				return;
			}
			Type type = record.GetType();

			// Names starting with customFieldList are custom fields, for example
			// "customFieldList.custfield1". Everything after the first dot is the field name.
			if (IsCustomField(fieldName))
			{
				fieldName = fieldName.Substring(fieldName.IndexOf(Consts.FieldSep) + 1);

				// Custom fields are supported only on SearchBasic records whose name gives back
				// the base record name; a custom record search is named after the custom record
				// type it targets.
				int nDelim = type.Name.IndexOf(Consts.SearchBasicSuffix);
				if (nDelim == -1)
				{
					throw new Exception(string.Format(Res.Connections.NotSupported_1P, type.Name));
				}

				// For "CustomerSearchBasic" the record name is "Customer". It is used to look up
				// the record's custom fields.
				string recordName = type.Name.Substring(0, nDelim);
				// For a custom record search, the name becomes "CustomRecord.<type name>", found
				// through the cached type with the same internal id.
				if (record is CustomRecordSearchBasic)
				{
					string recTypeId = ((CustomRecordSearchBasic)record).recType.internalId;
					recordName = string.Format("{0}{1}{2}", Consts.CustomRecord, Consts.FieldSep,
						Array.Find<Customization>(GetCustomizations(GetCustomizationType.customRecordType), c => c.Reference.internalId.Equals(recTypeId)).Reference.name);
				}

				// The field name is matched against Field.Name, ignoring case. No match ends in
				// PropertyNotFound.
				Field customRecord =
					Array.Find<Field>(
						GetCustomFields(recordName), f => f.Name.Equals(fieldName, StringComparison.OrdinalIgnoreCase)
					);
				if (customRecord == null)
				{
					throw new Exception(
						 string.Format(Res.Connections.PropertyNotFound_1P, "customFieldList" + fieldName)
					);
				}
				// The custom field type decides which search field class is built and which
				// operator it uses. The value is converted with Convert to the matching CLR type,
				// so a value that does not convert throws here.
				switch (customRecord.CustomType)
				{
					// Check boxes carry only a value; no operator is set.
					case CustomizationFieldType._checkBox:
						SearchBooleanCustomField checkBox = new SearchBooleanCustomField();
						checkBox.internalId = customRecord.InternalId;
						checkBox.searchValueSpecified = true;
						checkBox.searchValue = Convert.ToBoolean(value);
						value = checkBox;
						break;
					// Both date kinds search with the "on" operator, against the value converted
					// to DateTime.
					case CustomizationFieldType._datetime:
					case CustomizationFieldType._date:
						SearchDateCustomField date = new SearchDateCustomField();
						date.internalId = customRecord.InternalId;
						date.operatorSpecified = true;
						date.@operator = SearchDateFieldOperator.on;
						date.searchValueSpecified = true;
						date.searchValue = Convert.ToDateTime(value);
						value = date;
						break;
					case CustomizationFieldType._currency:
					case CustomizationFieldType._decimalNumber:
						SearchDoubleCustomField currency = new SearchDoubleCustomField();
						currency.internalId = customRecord.InternalId;
						currency.operatorSpecified = true;
						currency.@operator = SearchDoubleFieldOperator.equalTo;
						currency.searchValueSpecified = true;
						currency.searchValue = Convert.ToDouble(value);
						value = currency;
						break;
					case CustomizationFieldType._integerNumber:
						SearchLongCustomField integer = new SearchLongCustomField();
						integer.internalId = customRecord.InternalId;
						integer.operatorSpecified = true;
						integer.@operator = SearchLongFieldOperator.equalTo;
						integer.searchValueSpecified = true;
						integer.searchValue = Convert.ToInt32(value);
						value = integer;
						break;
					//[20240320] Multiselect & selekcja rekordow.
					case CustomizationFieldType._multipleSelect:
					// Multi-select and list fields take one "type:internalId[:externalId]"
					// reference and search with anyOf.
					case CustomizationFieldType._listRecord:
						SearchMultiSelectCustomField multiselect = new SearchMultiSelectCustomField();
						multiselect.internalId = customRecord.InternalId;
						multiselect.operatorSpecified = true;
						multiselect.@operator = SearchMultiSelectFieldOperator.anyOf;
						WelreRio.NetSuite.Service.ListOrRecordRef returnRef = GetListReference(value);
						multiselect.searchValue = new ListOrRecordRef[] { returnRef };
						value = multiselect;
						break;
					// Any other custom type, including the text-area placeholders from
					// GetCustomizations, is searched as a string with "is".
					default:
						SearchStringCustomField list = new SearchStringCustomField();
						list.internalId = customRecord.InternalId;
						list.operatorSpecified = true;
						list.@operator = SearchStringFieldOperator.@is;
						list.searchValue = Convert.ToString(value);
						value = list;
						break;
				}
				// The built criterion replaces an existing one with the same internalId, or is
				// added to the record's customFieldList.
				SetCustomField(record, Consts.CustomFieldList, value);
			}
			else
			{
				// Standard fields are dispatched on the property's type name. An unknown field
				// name makes GetProperty return null, and this line throws.
				string fieldType = type.GetProperty(fieldName).PropertyType.Name;
				switch (fieldType)
				{
					case "SearchStringField":
						value =
							(SearchStringField)new SearchStringField
							{
								operatorSpecified = true,
								@operator = SearchStringFieldOperator.@is,
								searchValue = Convert.ToString(value)
							};
						break;
					case "SearchLongField":
						value =
							 (SearchLongField)new SearchLongField
							 {
								 operatorSpecified = true,
								 @operator = SearchLongFieldOperator.equalTo,
								 searchValueSpecified = true,
								 searchValue = Convert.ToInt64(value)
							 };
						break;
					//[20240320] Dodanie numeru odniesienia.
					case "SearchTextNumberField":
						value = 
							(SearchTextNumberField) new SearchTextNumberField
							{
								operatorSpecified = true,
								@operator = SearchTextNumberFieldOperator.equalTo,
								searchValue = Convert.ToString(value)
							};						
						break;
					case "SearchDoubleField":
						value =
							 (SearchDoubleField)new SearchDoubleField
							 {
								 operatorSpecified = true,
								 @operator = SearchDoubleFieldOperator.equalTo,
								 searchValueSpecified = true,
								 searchValue = Convert.ToDouble(value)
							 };
						break;
					case "SearchBooleanField":
						value =
							 (SearchBooleanField)new SearchBooleanField
							 {
								 searchValueSpecified = true,
								 searchValue = Convert.ToBoolean(value)
							 };
						break;
					case "SearchDateField":
						value =
							 (SearchDateField)new SearchDateField
							 {
								 operatorSpecified = true,
								 @operator = SearchDateFieldOperator.on,
								 searchValueSpecified = true,
								 searchValue = Convert.ToDateTime(value)
							 };
						break;
					// The value is treated as one internal id, wrapped in a single RecordRef.
					case "SearchMultiSelectField":
						value =
							 (SearchMultiSelectField)new SearchMultiSelectField
							 {
								 operatorSpecified = true,
								 @operator = SearchMultiSelectFieldOperator.anyOf,
								 searchValue = new RecordRef[] { new RecordRef { internalId = Convert.ToString(value) } }
							 };
						break;
					// The value becomes a single-element array of enum value names.
					case "SearchEnumMultiSelectField":
						value =
							 (SearchEnumMultiSelectField)new SearchEnumMultiSelectField
							 {
								 operatorSpecified = true,
								 @operator = SearchEnumMultiSelectFieldOperator.anyOf,
								 // [20130621] searchValue to tablica identyfiaktorow.
								 searchValue = new string[] { Convert.ToString(value) }
							 };
						break;
					// Property types not listed here cannot be used as filter fields.
					default:
						throw new Exception(string.Format(WelreRio.NetSuite.Res.Common.UnhandledType_1P, fieldType));
				}
				// The criterion is written to the property with the same name on the search
				// record.
				Utils.SetProperty(record, fieldName, value);
			}
		}

		/// <summary>
		/// Returns the object's type name. A CustomRecord instance gets ".&lt;recType name&gt;"
		/// appended, as in "CustomRecord.Foo", which is the form IsCustomRecord recognises.
		/// </summary>
		internal static string GetRecordName(object obj)
		{
			string name = obj.GetType().Name;
			// For a CustomRecord, its recType must be set, since its name is read without a null
			// check.
			if (name == Consts.CustomRecord)
			{
				RecordRef recordRef = (RecordRef)Utils.GetProperty(obj, "recType");
				name = string.Format("{0}{1}{2}", name, Consts.FieldSep, recordRef.name);
			}
			return name;
		}

		/// <summary>
		/// Follows the XmlSerializer convention of a "&lt;field&gt;Specified" bool property. Fields
		/// without one are always treated as specified.
		/// </summary>
		internal static bool IsValueSpecified(object record, string fieldName)
		{
			PropertyInfo pInfo = record.GetType().GetProperty(fieldName + Consts.SpecifiedSuffix);
			if (pInfo == null)
				return true;
			// The Specified property is cast directly to bool, so it must exist as a bool.
			return (bool)pInfo.GetValue(record, null);
		}

		//  [20130623] IsCustomField.
		internal static bool IsCustomField(string fieldName)
		{
			// This is a case-sensitive prefix test on the raw name.
			return fieldName.StartsWith(Consts.CustomFieldList);
		}

		/// <summary>
		/// Shared names and separators used to build and split field paths, parameter strings and
		/// list references.
		/// </summary>
		public static class Consts
		{
			/// <summary>
			/// Given in seconds. SetConnectionInfo treats a timeout equal to this as "keep
			/// current".
			/// </summary>
			public const int DefaultServerTimeout = 100;
			/// <summary>
			/// Names compared case-insensitively against full generated type names in
			/// GetRecordList.
			/// </summary>
			public static string[] IgnoreSearchRecords = new string[]
			{
				"CustomizationTypeSearchRow",
				"CustomizationTypeSearch",
				"CustomizationTypeSearchBasic",
				"CustomListCustomSearchRow",
				"CustomRecordCustomSearchRow",
				"CustomRecordTypeCustomSearchRow",
				"EntityCustomSearchRow",
			};
			/// <summary>
			/// Port 0 acts as "not given" in SetConnectionInfo, which keeps the current ProxyPort.
			/// </summary>
			public const int DefaultProxyPort = 0;
			public const int DefaultStringColumnLen = 250;

			public const string SearchBasicSuffix = "SearchBasic";
			public const string NullFieldList = "nullFieldList";
			public const string SpecifiedSuffix = "Specified";
			/// <summary>
			/// Separates record, property and owner names in paths such as "CustomRecord.Foo" and
			/// in field labels.
			/// </summary>
			public const string FieldSep = ".";
			public const string ListSuffix = "List";
			public const string IdField = "internalId";
			public const string ParamSep = ";";
			public const string CustomRecord = "CustomRecord";
			/// <summary>
			/// Separates the parts of a list reference, and the type, name and value of
			/// connection-string entries.
			/// </summary>
			public const string TypeSep = ":";
			public const string CustomFieldList = "customFieldList";
			public const string SearchValue = "searchValue";
			public const string Options = "options";
			public const string ItemOptions = "itemOptionCustomField";
			public const string TransactionColumn = "transactionColumnCustomField";
			public const string Basic = "basic";
			public const string CustomSearchJoin = "customSearchJoin";
			public const string SearchRowSuffix = "SearchRow";
		}

		//
		// Constants.
		//
		internal enum OperationTypes
		{
			/// <summary>
			/// Each member has an explicit number, so converting to and from int gives fixed values
			/// from 0 to 4.
			/// </summary>
			Read = 0,
			Create = 1,
			Update = 2,
			Delete = 3,
			Upsert = 4,
		}
	}
}
