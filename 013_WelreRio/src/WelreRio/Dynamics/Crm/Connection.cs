/*
 * Wraps a Dynamics CRM connection for SSIS components and routes each request by deployment type:
 * CRM 3 SOAP clients, CRM 4 SOAP clients for on-premise, Live or hosted servers, or a
 * Connection2011 object for CRM 2011. Settings come from properties or a semicolon-separated
 * connection string, and Connect builds the matching clients from them. The query methods throw
 * unless IsConnected is true. Entity metadata, object type codes and option labels are loaded on
 * first use and kept until Close, which releases anything only when RetainSameConnection is false.
 * Fetch results are read page by page into hashtables, which also back party-list expansion,
 * record comparison and lookup resolution.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Dynamics.Crm
{
	/// <summary>The services GetService hands out (the CRM 2011 connection numbers them the same way).</summary>
	internal enum ConnectionServiceType
	{
		CrmService = 0,
		MetadataService = 1,
		/// <summary>
		/// GetService serves this value only for CRM 4 style deployments; the CRM 3 branch throws
		/// for it, and CRM 2011 passes it on to Connection2011.
		/// </summary>
		DiscoveryService = 2
	}

	/// <summary>Microsoft CRM connection wrapper class.</summary>
	internal class Connection: IDisposable, IConnection
	{
		// The service numbers under the names the entity classes use.
		internal const int CRM_SERVICE = (int)ConnectionServiceType.CrmService;
		internal const int METADATA_SERVICE = (int)ConnectionServiceType.MetadataService;
		// The type name of the CRM connection manager (CrmConnectionManager's ConnectionType), as the editors ask for it.
		internal const string ConnectionManagerType = "DYNAMICS-CRM";

		/// <summary>
		/// A second set of names for the same two numbers: SDK is the CRM service and METADATA the
		/// metadata service.
		/// </summary>
		internal static class ServiceType
		{
			internal const int SDK = CRM_SERVICE;
			internal const int METADATA = METADATA_SERVICE;
		}

		/// <summary>
		/// The getter and setter of ConnectionString both write here, and ParseConnStr reads it.
		/// After the getter runs, this holds the full text including passwords and proxy bypass
		/// settings, which the getter's return value leaves out.
		/// </summary>
		internal string m_connectionString = string.Empty;

		/// <summary>
		/// Crm2011 until a property or the connection string changes it; Connect, GetService and
		/// the query methods all switch on this value.
		/// </summary>
		private WelreRio.SqlServer.SSIS.CrmConnectionManager.DeploymentTypes m_DeploymentType = WelreRio.SqlServer.SSIS.CrmConnectionManager.DeploymentTypes.Crm2011;
		private string m_ServerHost = string.Empty;
		private string m_ServerUser = string.Empty;
		private string m_ServerPassword = string.Empty;
		private string m_OrganizationName = string.Empty;
		/// <summary>
		/// Seconds; Connect3 and Connect4 multiply it by 1000 for the SOAP clients' millisecond
		/// Timeout, so the default 100 becomes 100000 ms.
		/// </summary>
		private int m_ServerTimeout = Consts.DefaultServerTimeout;
		/// <summary>
		/// While true, Close does nothing and Dispose leaves the clients and caches alive;
		/// assigning the property also calls Close.
		/// </summary>
		private bool m_RetainSameConnection = true;
		private bool m_Compression = false;
		private bool m_ConnectionSharing = false;
		/// <summary>
		/// Same text as Consts.DefaultLive; the fallback path of ParseConnStr treats this value as
		/// not given and keeps the current one.
		/// </summary>
		private string m_LiveUrl = @"crm.dynamics.com";
		private string m_CallerId = string.Empty;
		private string m_OrganizationUrl = string.Empty;
		private string m_ProxyHost = string.Empty;
		private int m_ProxyPort = Consts.DefaultProxyPort;
		private string m_ProxyUser = string.Empty;
		private string m_ProxyPassword = string.Empty;
		private string m_ProxyBypassList = string.Empty;
		private bool m_ProxyBypassLocal = false;
		/// <summary>
		/// Filled by ConnectLive from the logon manager or by ConnectHosted from the chosen
		/// organization; GetNavigationData hands both out, and they stay empty for other deployment
		/// types.
		/// </summary>
		private string m_NavigateUrl = string.Empty;
		private string m_NavigateData = string.Empty;

		/// <summary>
		/// Set only for CRM 2011, when most public methods delegate to it and the CRM 3 and 4
		/// clients below stay null.
		/// </summary>
		private Connection2011 m_Connection2011;
		/// <summary>
		/// Entity name to EntityCache, built on first use by GetEntityCacheInt and cleared by
		/// Close.
		/// </summary>
		private Hashtable m_EntityCache;
		/// <summary>
		/// Object type code to entity name, built on first use by CacheEntityTypeCode;
		/// DualHashtable also gives the reverse lookup through ValueToKey.
		/// </summary>
		private DualHashtable m_htEntityTypeCodeRev;
		private System.Version m_ServerVersion;
		private CrmServiceEx3 m_CrmServiceEx3;
		private WelreRio.Dynamics.Crm3.MetadataService.MetadataService m_MetadataService3;
		private CrmService4 m_CrmService4;
		private MetadataService4 m_MetadataService4;
		private WelreRio.Dynamics.Crm.DiscoveryService.CrmDiscoveryService m_DiscoveryService;
		/// <summary>
		/// Organizations returned by the discovery service during ConnectPremise, ConnectLive or
		/// ConnectHosted; FindOrganization searches it and GetOrganizationsInt lists their friendly
		/// names.
		/// </summary>
		private WelreRio.Dynamics.Crm.DiscoveryService.OrganizationDetail[] m_Organizations;

		private const string ColumnNameProperty = "ColumnName";

		public sealed class Consts
		{
			/// <summary>
			/// Seconds, used as the starting ServerTimeout and as the value the fallback path of
			/// ParseConnStr treats as unset.
			/// </summary>
			public const int DefaultServerTimeout = 100;
			/// <summary>
			/// Starting ProxyPort; the fallback path of ParseConnStr treats a port equal to this as
			/// unset.
			/// </summary>
			public const int DefaultProxyPort = 0;
			public const int DefaultStringColumnLen = 250;

			public const string StateCode = "statecode";
			public const string StatusCode = "statuscode";
			public const string ActivityId = "activityid";
			public const string ActivityParty = "activityparty";
			public const string PartyTypeMask = "participationtypemask";
			public const string PartyId = "partyid";
			public const string Type = "type";
			public const string AddressUsed = "addressused";
			public const string ObjectTC = "objecttypecode";
			public const string PartyDelimiter = @";";
			public const string ElementDelimiter = @":";

			/// <summary>
			/// Placeholders: {0} record count per page, {1} page, {2} paging cookie, {3} entity
			/// name, {4} attribute elements such as FetchAllAttributes, {5} filter conditions such
			/// as FetchCondition_2P. Callers here fill {1} and {2} with empty strings, and
			/// GetHashCollection overwrites page and paging-cookie itself when more pages follow.
			/// </summary>
			public const string FetchEntity_6P =
				"\r\n\t\t\t\t<fetch mapping='logical' count='{0}' page='{1}' paging-cookie='{2}'>" +
				"\r\n\t\t\t\t\t<entity name='{3}'>{4}<filter type='and'>{5}</filter></entity>" +
				"\r\n\t\t\t\t</fetch>";

			/// <summary>
			/// Equality condition where {0} is the attribute name and {1} the value; the value goes
			/// into the XML as given, so GetLookupId escapes it first.
			/// </summary>
			public const string FetchCondition_2P = @"<condition attribute='{0}' operator='eq' value='{1}' />";
			public const string FetchAttribute_1P = @"<attribute name='{0}'/>";
			public const string FetchAllAttributes = @"<all-attributes/>";
			public const int DefaultBatchSize = 2000;

			/// <summary>
			/// Entity names that GetEntityList returns even without the requested privilege;
			/// IsMissingEntity matches them ignoring case.
			/// </summary>
			public static string[] MissingEntityList = new string[] {
				"listmember",
				"listid",
				"entityid",
				"ownerid",
				"systemuser",
				"team"
			};

			public const string ListMember = "listmember";
			public const string ListId = "listid";
			public const string EntityId = "entityid";
			public const string OwnerId = "ownerid";
			public const int SystemUserType = 8;
			public const string ParentSystemuserId = "parentsystemuserid";
			public const string Opportunity = "opportunity";
			public const string BusinessUnitId = "businessunitid";
			public const string ParentBusinessunitId = "parentbusinessunitid";
			public const string DefaultLive = "crm.dynamics.com";
			public const string CampaignActivityItem = "campaignactivityitem";
			public const string CampaignItem = "campaignitem";
			public const string CampaignId = "campaignid";
			public const string EntityType = "entitytype";
			public const string CampaignItemId = "campaignitemid";
			public const string CampaignActivityId = "campaignactivityid";
			public const string ItemId = "itemid";
			public const string ItemObjectTypeCode = "itemobjecttypecode";
			public const string CampaignActivityItemId = "campaignactivityitemid";
			public const string ListMemberId = "listmemberid";
			public const string SalesOrder = "salesorder";
			public const string SystemUser = "systemuser";
			public const string Team = "team";
			public const string Incident = "incident";
			public const string TypeCode = "typecode";
			public const string StringMap = "stringmap";
			public const string AttributeName = "attributename";
			public const string AttributeValue = "attributevalue";
			public const string LangId = "langid";
			public const string Value = "value";
			public const string OwnerIdType = "owneridtype";
			public const string IsDisabled = "isdisabled";
			public const string Quote = "quote";
			public const string IdType = "idtype";

			public const string Service3_1P = @"{0}/mscrmservices/2006/CrmService.asmx";
			public const string Metadata3_1P = @"{0}/mscrmservices/2006/MetadataService.asmx";

			public const string DiscoverPremise_1P = @"{0}/mscrmservices/2007/AD/CrmDiscoveryService.asmx";
			public const string DiscoverHosted_1P = @"{0}/mscrmservices/2007/SPLA/CrmDiscoveryService.asmx";
			/// <summary>
			/// ConnectHosted fills the address with the host part of the chosen organization's
			/// CrmServiceUrl, and the data template with the user name and password.
			/// </summary>
			public const string HostedNavigateUrl_1P = @"https://{0}/signin.aspx";
			public const string HostedNavigateData_2P = @"txtUserName={0}&txtPassword={1}";

			public static System.Version Server71 = new System.Version("5.0.13612.1004");
		}

		/// <summary>
		/// Runs once before the class is first used: calls Utils.EnableStrongTls before any client
		/// exists, then fills m_htType.
		/// </summary>
		static Connection()
		{
			WelreRio.SqlServer.SSIS.Utils.EnableStrongTls();

			// Maps a lowercase party-list attribute name to the participationtypemask number that
			// IncludePartyList filters activity parties by. Several names share a number, such as
			// telephone2 and telephone3.
			m_htType = new Hashtable();

			m_htType["accountnumber"] = 1;
			m_htType["contactnumber"] = 1;
			m_htType["from"] = 2;
			m_htType["ownername"] = 3;
			m_htType["customer1address"] = 4;
			m_htType["customer2address"] = 5;
			m_htType["customer3address"] = 6;
			m_htType["preferdcustomeraddress"] = 7;
			m_htType["primarycontactid"] = 8;
			m_htType["telephone1"] = 9;
			m_htType["telephone2"] = 10;
			m_htType["telephone3"] = 10;
			m_htType["preferredcustomertype"] = 11;
			m_htType["preferredcustomerid"] = 11;
			m_htType["preferredaccountid"] = 12;
			m_htType["preferredcontactid"] = 12;
		}

		#region IDisposable Members

		/// <summary>Releases unmanaged resources.</summary>
		public void Dispose()
		{
			// Close checks RetainSameConnection itself, so while it is true this disposes nothing.
			if(IsConnected()) Close();
		}
		#endregion

		#region GetNavigationData()
		/// <summary>
		/// Returns the sign-in address and post data set while connecting to Live or hosted CRM;
		/// both are empty for other deployment types. Throws when not connected.
		/// </summary>
		public void GetNavigationData(out string url, out string postData)
		{
			if(!IsConnected()) throw new Exception(Res.Connections.ErrNotConnected);

			url = m_NavigateUrl;
			postData = m_NavigateData;
		}
		#endregion

		#region Connect()

		/// <summary>
		/// Locks on the instance so two threads cannot build clients at once; a call made while
		/// already connected returns without change.
		/// </summary>
		public void Connect()
		{
			lock(this)
			{
				if(IsConnected()) return;

				string s = string.Empty;
				if(!ValidateConnectionString(ref s)) 
					throw new Exception(s);

				// Crm3 and Crm2011 get their own paths; every other type, including Premise, Live
				// and Hosted, goes through Connect4, which throws for any type it does not handle.
				switch(DeploymentType)
				{
					case WelreRio.SqlServer.SSIS.CrmConnectionManager.DeploymentTypes.Crm3:
						Connect3();
						break;
					case WelreRio.SqlServer.SSIS.CrmConnectionManager.DeploymentTypes.Crm2011:
						m_Connection2011 = new Connection2011(this);
						try
						{
							m_Connection2011.Connect();
						}
						catch
						{
							// Resetting the field keeps IsConnected false after a failed connect,
							// so a later Connect retries instead of returning early.
							m_Connection2011 = null;
							throw;
						}
						break;
					default:
						Connect4();
						break;
				}
			}
		}
		#endregion

		#region Close()
		/// <summary>
		/// With RetainSameConnection true nothing is released, and the same clients and caches
		/// serve later calls. Otherwise the caches and organization list are dropped and whichever
		/// client set exists is disposed, leaving IsConnected false.
		/// </summary>
		public void Close()
		{
			if(!RetainSameConnection)
			{
				lock(this)
				{
					m_Organizations = null;
					m_EntityCache = null;
					m_htEntityTypeCodeRev = null;
					// Connect fills one client set at a time, so the first non-null one decides
					// which group is disposed.
					if(m_Connection2011 != null)
					{
						m_Connection2011.Close();
						m_Connection2011 = null;
					}
					else if(m_CrmService4 != null)
					{
						m_CrmService4.Dispose();
						m_CrmService4 = null;
						m_MetadataService4.Dispose();
						m_MetadataService4 = null;
						m_DiscoveryService.Dispose();
						m_DiscoveryService = null;
					}
					else if(m_CrmServiceEx3 != null)
					{
						m_CrmServiceEx3.Dispose();
						m_CrmServiceEx3 = null;
						m_MetadataService3.Dispose();
						m_MetadataService3 = null;
					}
				}
			}
		}
		#endregion

		#region IsConnected()

		/// <summary>
		/// True once any of the three deployment paths has its main client; Connect3, Connect4 and
		/// the 2011 branch of Connect null these fields again when setup fails.
		/// </summary>
		public bool IsConnected() { return m_Connection2011 != null || m_CrmService4 != null || m_CrmServiceEx3 != null; }

		#endregion

		#region GetService()
		/// <summary>
		/// nType is cast to ConnectionServiceType; unknown values throw for CRM 3 and CRM 4
		/// deployments, and CRM 3 has no discovery client, so value 2 throws there too. The caller
		/// must cast the result to the client type of the current deployment.
		/// </summary>
		public object GetService(int nType)
		{
			// validate
			object service = null;
			if(!IsConnected()) throw new Exception(Res.Connections.ErrNotConnected);

			switch(DeploymentType)
			{
				case CrmConnectionManager.DeploymentTypes.Crm3:
					switch((ConnectionServiceType)nType)
					{
						case ConnectionServiceType.CrmService:
							service = m_CrmServiceEx3;
							break;
						case ConnectionServiceType.MetadataService:
							service = m_MetadataService3;
							break;
						default:
							throw new Exception(@"GetService() : unexpected type!");
					}
					break;
				case CrmConnectionManager.DeploymentTypes.Crm2011:
					// Connection2011 decides what each number means for CRM 2011.
					service = m_Connection2011.GetService(nType);
					break;
				default:
					switch((ConnectionServiceType)nType)
					{
						case ConnectionServiceType.CrmService:
							service = m_CrmService4;
							break;
						case ConnectionServiceType.MetadataService:
							service = m_MetadataService4;
							break;
						case ConnectionServiceType.DiscoveryService:
							service = m_DiscoveryService;
							break;
						default:
							throw new Exception(@"GetService() : unexpected type!");
					}
					break;
			}

			return service;
		}
		#endregion

		#region GetOrganizations()
		/// <summary>
		/// CRM 3 has no discovery step, so it throws NotSupportedException. For CRM 4 types the
		/// names come from the organizations gathered while connecting, which gives an empty array
		/// before Connect.
		/// </summary>
		public string[] GetOrganizations()
		{
			string[] values = null;
			switch(DeploymentType)
			{
				case CrmConnectionManager.DeploymentTypes.Crm3:
					throw new NotSupportedException();
				case CrmConnectionManager.DeploymentTypes.Crm2011:
					values = m_Connection2011.GetOrganizations();
					break;
				default:
					values = this.GetOrganizationsInt();
					break;
			}
			return values;
		}
		#endregion

		#region GetEntityList()
		/// <summary>
		/// privilegeType is cast to the deployment's PrivilegeType enum. An entity is listed when
		/// that type is None, when the entity carries the privilege, or when its name is in
		/// MissingEntityList; CRM 4 also lists every importable entity. Order follows the entity
		/// cache hashtable, with no sorting.
		/// </summary>
		public string[] GetEntityList(int privilegeType)
		{
			ArrayList list = new ArrayList();
			// validate
			if(!IsConnected()) throw new Exception(Res.Connections.ErrNotConnected);

			// Loaded before the switch, so even the CRM 2011 branch fills the entity cache on its
			// first call.
			Hashtable cache = GetEntityCache();
			switch(DeploymentType)
			{
				case CrmConnectionManager.DeploymentTypes.Crm3:
					WelreRio.Dynamics.Crm3.MetadataService.PrivilegeType privTypeEx = (WelreRio.Dynamics.Crm3.MetadataService.PrivilegeType)privilegeType;
					foreach(EntityCache cached in cache.Values)
					{
						if(privTypeEx == WelreRio.Dynamics.Crm3.MetadataService.PrivilegeType.None
							||
							HasPrivilege(((WelreRio.Dynamics.Crm3.MetadataService.EntityMetadata)cached.Metadata).Privileges, privTypeEx)
							||
							IsMissingEntity(cached.Name)
							) 
							list.Add(cached.Name);
					}
					break;
				case CrmConnectionManager.DeploymentTypes.Crm2011:
					list = m_Connection2011.GetEntityList(privilegeType);
					break;
				default:
					WelreRio.Dynamics.Crm.MetadataService.PrivilegeType privType = (WelreRio.Dynamics.Crm.MetadataService.PrivilegeType)privilegeType;
					foreach(EntityCache cached in cache.Values)
					{
						WelreRio.Dynamics.Crm.MetadataService.EntityMetadata metadata = (WelreRio.Dynamics.Crm.MetadataService.EntityMetadata)cached.Metadata;
						if(privType == WelreRio.Dynamics.Crm.MetadataService.PrivilegeType.None
							||
							metadata.IsImportable.Value
							||
							HasPrivilege(metadata.Privileges, privType)
							||
							IsMissingEntity(cached.Name)
							) 
							list.Add(cached.Name);
					}
					break;
			}

			// The cast to string[] requires every list entry to be a string, including those in
			// the list Connection2011 returns.
			return (string[])list.ToArray(typeof(string));
		}
		#endregion

		#region Fetch()

		/// <summary>
		/// Runs fetch XML on the current deployment and returns the result XML. For CRM 3 and 4 the
		/// result is passed through IncludePartyList, which appends party-list values built from
		/// separate activityparty fetches; CRM 2011 returns its result as it comes.
		/// </summary>
		public string Fetch(string strFetchXml)
		{
			string xmlResult = String.Empty;

			if(!IsConnected()) throw new Exception(Res.Connections.ErrNotConnected);

			switch(DeploymentType)
			{
				case CrmConnectionManager.DeploymentTypes.Crm3:
					xmlResult = m_CrmServiceEx3.Fetch(strFetchXml);
					// 11 is the CrmType value IncludePartyList looks for among the fetched
					// entity's attributes.
					xmlResult = IncludePartyList(strFetchXml, xmlResult, 11);
					break;
				case CrmConnectionManager.DeploymentTypes.Crm2011:
					xmlResult = m_Connection2011.Fetch(strFetchXml);
					break;
				default:
					xmlResult = m_CrmService4.Fetch(strFetchXml);
					xmlResult = IncludePartyList(strFetchXml, xmlResult, 11);
					break;
			}

			return xmlResult;
		}
		#endregion

		#region GetAttributes()

		/// <summary>
		/// Returns attribute descriptions for the columns a fetch XML query yields: those of the
		/// main entity, then those requested on link-entity elements directly under it. Attributes
		/// keep the entity's own order, not the order in the fetch.
		/// </summary>
		public IAttribute[] GetAttributes(string strFetchXml)
		{
			ArrayList list = new ArrayList();

			// validate
			if(!IsConnected()) throw new Exception(Res.Connections.ErrNotConnected);

			XmlDocument xmlFetch = new XmlDocument();
			xmlFetch.LoadXml(strFetchXml);
			// Expects a fetch root with an entity child; a query without one leaves element null
			// and the following lines throw.
			XmlNode nodeFetch = xmlFetch.SelectSingleNode(@"/fetch/entity");
			XmlElement element = (XmlElement) nodeFetch;
			IAttribute[] entityAttributes = GetEntity(element.GetAttribute("name")).GetAttributes();
			XmlNodeList aliasNodeList = element.SelectNodes("attribute");
			// No attribute elements, as with all-attributes, means every attribute of the entity
			// is returned.
			if (aliasNodeList.Count == 0)
			{
				list.AddRange(entityAttributes);
			}
			else
			{
				foreach (IAttribute attribute in entityAttributes)
				{
					XmlElement element2;

					// One fetch attribute can match several entity attributes: <attribute
					// name='ownerid' alias='o'/> matches ownerid, owneridname and owneridtype, and
					// each gets ColumnName o.
					element2 = FindAliasedElement(aliasNodeList, attribute.Name);
					if (element2 != null)
					{
						string alias = element2.GetAttribute("alias");
						if (!string.IsNullOrEmpty(alias))
							Utils.SetProperty(attribute, ColumnNameProperty, alias);
						list.Add(attribute);
					}
				}
			}
			// Linked-entity attributes are added after those of the main entity.
			TraverseLinked(element, list);
			return (IAttribute[]) list.ToArray(typeof(IAttribute));
		}
		#endregion

		/// <summary>Gets entity by name.</summary>
		public IEntity GetEntity(string name)
		{
			// Each call builds a new wrapper for the entity; nothing in this method caches it.
			IEntity result = null;
			switch(DeploymentType)
			{
				case CrmConnectionManager.DeploymentTypes.Crm3:
					result = new Entity3Legacy(this, name);
					break;
				case CrmConnectionManager.DeploymentTypes.Crm2011:
					result = new Entity2011Legacy(this, name);
					break;
				default:
					result = new Entity4Legacy(this, name);
					break;
			}
			return result;
		}

		#region Properties

		/// <summary>
		/// The explicit interface property exposes the deployment type as int; the cast does not
		/// check that the value is a defined enum member.
		/// </summary>
		int IConnection.DeploymentType { get { return (int)m_DeploymentType; }
			set { m_DeploymentType = (CrmConnectionManager.DeploymentTypes) value; }
		}

		/// <summary>CRM server host.</summary>
		public string ServerHost { get { return m_ServerHost; }
			set { m_ServerHost = value; }
		}

		/// <summary>CRM server user.</summary>
		public string ServerUser { get { return m_ServerUser; }
			set { m_ServerUser = value; }
		}

		/// <summary>CRM server password.</summary>
		public string ServerPassword { get { return m_ServerPassword; }
			set { m_ServerPassword = value; }
		}

		/// <summary>Organization name.</summary>
		public string OrganizationName { get { return m_OrganizationName; }
			set { m_OrganizationName = value; }
		}

		/// <summary>Request timeout.</summary>
		public int ServerTimeout
		{
			get { return m_ServerTimeout; }
			set { m_ServerTimeout = value; }
		}

		/// <summary>Retain same connection.</summary>
		public bool RetainSameConnection {
			get { return m_RetainSameConnection; }
			// Because Close runs here, switching to false while connected releases the connection
			// at once; switching to true changes nothing else.
			set { m_RetainSameConnection = value; Close(); }
		}

		/// <summary>Use transport level gzip compression.</summary>
		public bool Compression {
			get { return m_Compression; }
			set { m_Compression = value; }
		}

		/// <summary>Unsafe authentication connection sharing.</summary>
		public bool ConnectionSharing {
			get { return m_ConnectionSharing; }
			set { m_ConnectionSharing = value; }
		}

		/// <summary>Live.com service url.</summary>
		public string LiveUrl {
			get { return m_LiveUrl; }
			set { m_LiveUrl = value; }
		}

		/// <summary>Optional CrmService.CallerId parameter.</summary>
		public string CallerId
		{
			get { return m_CallerId; }
			set
			{
				// Only a change is applied. On CRM 2011 the new id goes to Connection2011; on CRM
				// 4 it goes into the service token, where an empty string becomes Guid.Empty and
				// any other text must parse as a Guid or the constructor throws. CRM 3 clients are
				// left as they are.
				if(m_CallerId != value)
				{
					m_CallerId = value;
					if(m_Connection2011 != null)
						m_Connection2011.SetCallerId(m_CallerId);
					else if(m_CrmService4 != null)
						m_CrmService4.CrmAuthenticationTokenValue.CallerId = string.IsNullOrEmpty(m_CallerId) ? Guid.Empty : new Guid(m_CallerId);
				}
			}
		}

		/// <summary>Optional organization service url.</summary>
		public string OrganizationUrl
		{
			get { return m_OrganizationUrl; }
			set
			{
				if(m_OrganizationUrl != value)
				{
					m_OrganizationUrl = value;
					// Pushes a change to the open CRM 2011 client at once, casting service 0 to
					// OrganizationServiceClient; for other deployment types the value is only
					// stored.
					if(m_Connection2011 != null)
						((WelreRio.Dynamics.Crm2011.OrganizationService.OrganizationServiceClient)m_Connection2011.GetService(0)).Url = m_OrganizationUrl;
				}
			}
		}

		/// <summary>Proxy endpoint host.</summary>
		public string ProxyHost { get { return m_ProxyHost; }
			set { m_ProxyHost = value; }
		}

		/// <summary>Proxy endpoint port.</summary>
		public int ProxyPort { get { return m_ProxyPort; }
			set { m_ProxyPort = value; }
		}

		/// <summary>Proxy endpoint user.</summary>
		public string ProxyUser { get { return m_ProxyUser; }
			set { m_ProxyUser = value; }
		}

		/// <summary>Proxy endpoint password.</summary>
		public string ProxyPassword { get { return m_ProxyPassword; }
			set { m_ProxyPassword = value; }
		}

		/// <summary>Proxy endpoint bypass list.</summary>
		public string ProxyBypassList { get { return m_ProxyBypassList; }
			set { m_ProxyBypassList = value; }
		}

		/// <summary>Proxy endpoint bypass local.</summary>
		public bool ProxyBypassLocal
		{
			get { return m_ProxyBypassLocal; }
			set { m_ProxyBypassLocal = value; }
		}

		/// <summary>
		/// The getter builds Name=value; pairs from the properties in four groups. The returned
		/// text stops after ProxyUser and so leaves out ServerPassword, ProxyPassword,
		/// ProxyBypassList and ProxyBypassLocal, while m_connectionString receives the full text
		/// with them. LiveUrl appears in neither.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				string cs = string.Empty;

				// core parameters
				cs += "ServerType=" + DeploymentType.ToString()
					+ ";ServerHost=" + ServerHost
					+ ";ServerUser=" + ServerUser
					+ ";OrganizationName=" + OrganizationName
					+ ";ServerTimeout=" + ServerTimeout
					+ ";";
				
				// extended parameters
				cs += "RetainSameConnection=" + RetainSameConnection
					+ ";Compression=" + Compression
					+ ";ConnectionSharing=" + ConnectionSharing
					+ ";CallerId=" + CallerId
					+ ";OrganizationUrl=" + OrganizationUrl
					+ ";";

				// proxy parameters
				cs += "ProxyHost=" + ProxyHost
					+ ";ProxyPort=" + ProxyPort
					+ ";ProxyUser=" + ProxyUser
					+ ";";

				// security
				m_connectionString = cs
					+ "ServerPassword=" + ServerPassword
					+ ";ProxyPassword=" + ProxyPassword
					+ ";ProxyBypassList=" + ProxyBypassList
					+ ";ProxyBypassLocal=" + ProxyBypassLocal
					+ ";";

				return cs;
			}
			set
			{
				// Stores the text for ParseConnStr to read; the arguments passed below are used
				// only when the stored text is empty.
				m_connectionString = value;
				// Null is kept as empty. Every argument but the deployment type equals the class's
				// starting value, so on the empty path the fallback branch of ParseConnStr leaves
				// those settings as they are, though RetainSameConnection is still reassigned and
				// Close still runs.
				if(m_connectionString == null) m_connectionString = string.Empty;

				// legacy mode
				ParseConnStr(
					CrmConnectionManager.DeploymentTypes.Premise,
					string.Empty,
					string.Empty,
					string.Empty,
					string.Empty,
					Consts.DefaultServerTimeout,
					true,
					false,
					false,
					@"crm.dynamics.com",
					string.Empty,
					string.Empty,
					string.Empty,
					Consts.DefaultProxyPort,
					string.Empty,
					string.Empty,
					string.Empty,
					false);
			}
		}

		public CrmConnectionManager.DeploymentTypes DeploymentType {
			get { return m_DeploymentType; }
			set { m_DeploymentType = value; }
		}

		/// <summary>CRM server version.</summary>
		internal System.Version ServerVersion {
			get { return m_ServerVersion; }
			set { m_ServerVersion = value; }
		}
		#endregion
		#region ConnStr Helpers

		/// <summary>
		/// Copies settings into the properties. With m_connectionString non-empty, each named entry
		/// is read with Utils.GetParameter, passing the current property value as the fallback.
		/// Otherwise each argument replaces the current value only when it differs from the
		/// starting default: serverTimeout 100 keeps the current timeout, while 30 sets it.
		/// Assignments go through the setters, so RetainSameConnection may close the connection,
		/// and CallerId and OrganizationUrl may update open clients.
		/// </summary>
		void ParseConnStr(
			CrmConnectionManager.DeploymentTypes deploymentType,
			string serverHost,
			string serverUser,
			string serverPassword,
			string organizationName,
			int serverTimeout,
			bool retainSameConnection,
			bool compression,
			bool connectionSharing,
			string liveUrl,
			string callerId,
			string organizationUrl,
			string proxyHost,
			int proxyPort,
			string proxyUser,
			string proxyPassword,
			string proxyBypassList,
			bool proxyBypassLocal
			)
		{
			// On this path Enum.Parse throws for a ServerType that names no DeploymentTypes
			// member, and Convert.ToInt32 or ToBoolean throw for malformed numbers or flags.
			if(!string.IsNullOrEmpty(m_connectionString))
			{
				// core parameters
				this.DeploymentType = (CrmConnectionManager.DeploymentTypes)Enum.Parse(typeof(CrmConnectionManager.DeploymentTypes), Utils.GetParameter(m_connectionString, "ServerType", this.DeploymentType));
				this.ServerHost = Utils.GetParameter(m_connectionString, "ServerHost", this.ServerHost);
				this.ServerUser = Utils.GetParameter(m_connectionString, "ServerUser", this.ServerUser);
				this.ServerPassword = Utils.GetParameter(m_connectionString, "ServerPassword", this.ServerPassword);
				this.OrganizationName = Utils.GetParameter(m_connectionString, "OrganizationName", this.OrganizationName);
				this.ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", this.ServerTimeout));

				// extended parameters
				this.RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", this.RetainSameConnection));
				this.Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "Compression", this.Compression));
				this.ConnectionSharing = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ConnectionSharing", this.ConnectionSharing));
				this.LiveUrl = Utils.GetParameter(m_connectionString, "LiveUrl", this.LiveUrl);
				this.CallerId = Utils.GetParameter(m_connectionString, "CallerId", this.CallerId);
				this.OrganizationUrl = Utils.GetParameter(m_connectionString, "OrganizationUrl", this.OrganizationUrl);

				// proxy parameters
				this.ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", this.ProxyHost);
				this.ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", this.ProxyPort));
				this.ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", this.ProxyUser);
				this.ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", this.ProxyPassword);
				this.ProxyBypassList = Utils.GetParameter(m_connectionString, "ProxyBypassList", this.ProxyBypassList);
				this.ProxyBypassLocal = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ProxyBypassLocal", this.ProxyBypassLocal));
			}
			else
			{
				// core
				this.DeploymentType = (int)deploymentType==0 ? this.DeploymentType : deploymentType;
				// Fallback path: empty strings, the default timeout and port, false flags and the
				// default Live host all count as not given and keep the current value.
				this.ServerHost = string.IsNullOrEmpty(serverHost) ? this.ServerHost : serverHost;
				this.ServerUser = string.IsNullOrEmpty(serverUser) ? this.ServerUser : serverUser;
				this.ServerPassword = string.IsNullOrEmpty(serverPassword) ? this.ServerPassword : serverPassword;
				this.OrganizationName = string.IsNullOrEmpty(organizationName) ? this.OrganizationName : organizationName;
				this.ServerTimeout = serverTimeout==Consts.DefaultServerTimeout ? this.ServerTimeout : serverTimeout;

				// extended
				this.RetainSameConnection = retainSameConnection ? this.RetainSameConnection : retainSameConnection;
				// RetainSameConnection above works the other way round: a true argument keeps the
				// current value, and only false is applied. Compression, ConnectionSharing and
				// ProxyBypassLocal can only be switched on here, never off.
				this.Compression = !compression ? this.Compression : compression;
				this.ConnectionSharing = !connectionSharing ? this.ConnectionSharing : connectionSharing;
				// Compared ignoring case, so any casing of the default Live host keeps the current
				// LiveUrl.
				this.LiveUrl = liveUrl.Equals(@"crm.dynamics.com", StringComparison.OrdinalIgnoreCase) ? this.LiveUrl : liveUrl;
				this.CallerId = string.IsNullOrEmpty(callerId) ? this.CallerId : callerId;
				this.OrganizationUrl = string.IsNullOrEmpty(organizationUrl) ? this.OrganizationUrl : organizationUrl;

				// proxy
				this.ProxyHost = string.IsNullOrEmpty(proxyHost) ? this.ProxyHost : proxyHost;
				this.ProxyPort = proxyPort==Consts.DefaultProxyPort ? this.ProxyPort : proxyPort;
				this.ProxyUser = string.IsNullOrEmpty(proxyUser) ? this.ProxyUser : proxyUser;
				this.ProxyPassword = string.IsNullOrEmpty(proxyPassword) ? this.ProxyPassword : proxyPassword;
				this.ProxyBypassList = string.IsNullOrEmpty(proxyBypassList) ? this.ProxyBypassList : proxyBypassList;
				this.ProxyBypassLocal = !proxyBypassLocal ? this.ProxyBypassLocal : proxyBypassLocal;
			}
		}
		#endregion
		#region ValidateConnectionString()

		/// <summary>
		/// Returns true for any input and leaves result unchanged, so Connect goes ahead for every
		/// connection string.
		/// </summary>
		bool ValidateConnectionString(ref string result)
		{
			return true;
		}
		#endregion

		#region Helper Functions

		/// <summary>
		/// Maps the keys GetHashCollection forms by joining an element name and one of its XML
		/// attribute names. Text ending in statecode gets name appended, statuscode and stringmap
		/// become value, and typecode becomes attributevalue; anything else, such as owneridtype,
		/// is returned unchanged.
		/// </summary>
		internal static string GetCorrectAttributeName(string attributeName)
		{
			string strResult = attributeName;

			if (strResult.EndsWith(Consts.StateCode))
				strResult = strResult + @"name";
			else if (strResult.Equals(Consts.StatusCode))
				strResult = Consts.Value;
			else if (strResult.Equals(Consts.TypeCode))
				strResult = Consts.AttributeValue;
			else if (strResult.Equals(Consts.StringMap))
				strResult = Consts.Value;

			return strResult;
		}

		#region GetAttributeCode()

		/// <summary>
		/// Turns an option value or label into its number. Null gives -1, and text that parses as
		/// int, such as '3', is returned as 3 without a lookup. Any other text is looked up as a
		/// label in the attribute's option table, giving -1 when absent.
		/// </summary>
		internal int GetAttributeCode(string strEntityName, string strAttributeName, object oCode)
		{
			int nCode = -1;
			if(oCode == null) return nCode;

			oCode = oCode.ToString();
			if(!int.TryParse((string)oCode, out nCode))
				lock(this)
				{
					// The lock guards the shared caches that GetAttributeCodeTable may fill on
					// first use.
					object value = GetAttributeCodeTable(strEntityName, strAttributeName)[oCode];
					nCode = value!=null ? (int)value : -1;
				}

			return nCode;
		}
		#endregion

		#region GetAttributeCodeName()

		/// <summary>
		/// Reverse of GetAttributeCode: a number, given as int or numeric text, is replaced by the
		/// label the option table stores for it. Non-numeric text is returned as it is, and null
		/// gives null.
		/// </summary>
		internal string GetAttributeCodeName(string strEntityName, string strAttributeName, object oCode)
		{
			string strAttributeCode = null;
			if(oCode == null) return strAttributeCode;

			strAttributeCode = oCode.ToString();
			int nAttributeCode = -1;
			if(int.TryParse(strAttributeCode, out nAttributeCode))
				lock(this)
					strAttributeCode = (string) GetAttributeCodeTable(strEntityName, strAttributeName).ValueToKey[nAttributeCode];

			return strAttributeCode;
		}
		#endregion

		#region IncludePartyList()

		/// <summary>
		/// Adds party-list columns to a fetch result. For each record it fetches the activityparty
		/// rows carrying the record's activityid, keeps those whose participationtypemask matches
		/// each party-list attribute, and appends an element named after the attribute. Its text
		/// joins the parties with ';', each being entityname:id, or the addressused text when there
		/// is no partyid; a contact and an account give contact:&lt;id1&gt;;account:&lt;id2&gt;.
		/// </summary>
		internal string IncludePartyList(string strFetchXml, string strResult, int partyListType)
		{
			// validate presence of requested PartyList
			IAttribute[] attributes = GetAttributes(strFetchXml);

			// A query with no attribute of the requested CrmType returns the result text
			// untouched, and no extra fetches run.
			if(!Array.Exists(attributes, attribute => attribute.CrmType == partyListType))
				return strResult;

			// parse result
			XmlDocument xmlResult = new XmlDocument();
			xmlResult.LoadXml(strResult);

			// iterate all records
			XmlNodeList xmlRecords = xmlResult.DocumentElement.ChildNodes;
			int nCount = xmlRecords.Count;

			for(int i = 0; i < nCount; i++)
			{
				// Each child of the result root is one record, and its children are the record's
				// fields.
				XmlNodeList xmlChildren = xmlRecords[i].ChildNodes;

				// construct list query
				string strPrimaryId = GetElementValue(xmlChildren, Connection.Consts.ActivityId);
				// Every record needs an activityid field: an empty or non-Guid value makes the
				// Guid constructor throw. Up to 2000 parties are requested per page, and
				// GetHashCollection follows further pages.
				string activityPartiesFetch = string.Format(Consts.FetchEntity_6P, 2000, @"", @"", @"activityparty", Consts.FetchAllAttributes, string.Format(Consts.FetchCondition_2P, Connection.Consts.ActivityId, new Guid(strPrimaryId)));
				Hashtable[] htlistMembers = GetHashCollection(activityPartiesFetch);

				// iterate all requested lists
				foreach(IAttribute a in attributes)
				{
					if(a.CrmType != partyListType) continue;

					// Throws for an attribute name missing from m_htType, which aborts the whole
					// result.
					int activityPartyType = GetActivityPartyType(a.Name);
					// ht[PartyTypeMask] is the XmlElement GetHashCollection stored under that
					// field name; its text is compared as an int, and a party row without the
					// field throws.
					Hashtable[] activityParties = Array.FindAll(
						htlistMembers,
						ht => Convert.ToInt32(((XmlNode)ht[Connection.Consts.PartyTypeMask]).InnerText) == activityPartyType
						);

					string result = string.Empty;
					foreach(Hashtable ht in activityParties)
					{
						string activityParty = string.Empty;
						XmlElement eParty = (XmlElement)ht[Connection.Consts.PartyId];
						XmlElement eAddress = (XmlElement)ht[Connection.Consts.AddressUsed];
						if(eParty != null)
						{
							// The party's type attribute holds an object type code, which
							// GetEntityName turns into the entity's logical name; a non-numeric
							// value is kept as it is.
							string entityName = GetEntityName(eParty.GetAttribute(Connection.Consts.Type));
							string entityid = eParty.InnerText;

							activityParty = entityName + Consts.ElementDelimiter + entityid;
						}
						else if(eAddress != null)
						{
							activityParty = eAddress.InnerText;
						}

						if(!string.IsNullOrEmpty(activityParty))
						{
							// The delimiter goes only between parties, so a single party yields no
							// ';'.
							if(!string.IsNullOrEmpty(result)) result += Consts.PartyDelimiter;
							result += activityParty;
						}
					}

					// No element is appended when no party of this type is found, so such records
					// lack the column entirely.
					if(!string.IsNullOrEmpty(result))
					{
						XmlElement eAttribute = xmlResult.CreateElement(a.Name);
						eAttribute.InnerText = result;
						xmlRecords[i].AppendChild(eAttribute);
					}
				}
			}

			// return xml
			return xmlResult.InnerXml;
		}
		#endregion

		#region GetElementValue()

		/// <summary>
		/// Returns the text of the first child element with the given name, or an empty string. The
		/// typed foreach casts every node, so a non-element node in the list throws.
		/// </summary>
		private string GetElementValue(XmlNodeList xmlRecords, string attributeName)
		{
			string activityId = string.Empty;

			foreach(XmlElement xmlRecord in xmlRecords)
			{
				if(xmlRecord.Name == attributeName)
				{
					activityId = xmlRecord.InnerText;
					break;
				}
			}

			return activityId;
		}
		#endregion

		#region GetHashCollection()

		/// <summary>
		/// Runs a fetch and returns one hashtable per record, following paging until morerecords is
		/// not 1. In each table the field's element name maps to the XmlElement itself, and element
		/// name plus XML attribute name, passed through GetCorrectAttributeName, maps to that
		/// attribute's string value; ownerid with attribute type gives the key owneridtype.
		/// </summary>
		private Hashtable[] GetHashCollection(string strFetchXml)
		{
			ArrayList list = new ArrayList();
			int nPage = 1;
			XmlDocument xmlResult = new XmlDocument();
			xmlResult.LoadXml(Fetch(string.Format(strFetchXml, nPage, string.Empty)));

			while(true)
			{
				XmlNodeList xmlRecords = xmlResult.DocumentElement.ChildNodes;
				int nCount = xmlRecords.Count;
				for(int i = 0; i < nCount; i++)
				{
					XmlNodeList children = xmlRecords[i].ChildNodes;
					Hashtable ht = new Hashtable();
					foreach(XmlElement child in children)
					{
						ht[child.Name] = child;
						foreach(XmlAttribute a in child.Attributes)
						{
							string strAttributeName = Connection.GetCorrectAttributeName(child.Name + a.Name);
							ht[strAttributeName] = (string)a.Value;
						}
					}
					list.Add(ht);
				}

				// For later pages the original query is parsed again and its page and
				// paging-cookie attributes are overwritten with the next page number and the
				// cookie from the last response. For example, 4500 rows at count 2000 take pages
				// 1, 2 and 3, and the third reports no more records.
				if(xmlResult.DocumentElement.GetAttribute(@"morerecords") == @"1")
				{
					nPage++;
					XmlDocument xmlFetch = new XmlDocument();
					xmlFetch.LoadXml(strFetchXml);
					xmlFetch.DocumentElement.SetAttribute(@"page", nPage.ToString(CultureInfo.InvariantCulture));
					xmlFetch.DocumentElement.SetAttribute(@"paging-cookie", xmlResult.DocumentElement.GetAttribute(@"paging-cookie"));
					xmlResult.LoadXml(
						Fetch(xmlFetch.OuterXml)
					);
				}
				else
					break;
			}

			return (Hashtable[])list.ToArray(typeof(Hashtable));
		}
		#endregion

		/// <summary>
		/// Filled by the static constructor and afterwards only read, by GetActivityPartyType.
		/// </summary>
		private static Hashtable m_htType;

		#region GetActivityPartyType()

		/// <summary>
		/// Lowercases the name before the lookup, so Telephone2 and telephone2 give the same
		/// number; unknown names throw with the name in the message.
		/// </summary>
		private static int GetActivityPartyType(string value)
		{
			object o = m_htType[value.ToLower()];
			if(o == null) throw new Exception(string.Format(@"GetActivityPartyType() failed for '{0}'", value));
			return (int)o;
		}
		#endregion

		#region GetEntityCache()

		/// <summary>
		/// Returns null for an entity name the cache does not hold.
		/// </summary>
		internal EntityCache GetEntityCache(string entityName) { return (EntityCache)GetEntityCache()[entityName]; }

		/// <summary>
		/// Locks the instance so concurrent callers build the cache only once; the lock is
		/// reentrant, so callers that already hold it can call this too.
		/// </summary>
		internal Hashtable GetEntityCache() { lock(this) return GetEntityCacheInt(); }

		#region GetEntityCacheInt()

		private Hashtable GetEntityCacheInt()
		{
			// Built once per connection; Close sets the field back to null, and the next call then
			// reloads metadata.
			if(m_EntityCache != null) return m_EntityCache;

			// Nothing is stored in the field unless the load finishes, so a failure leaves the
			// cache unset for the next attempt.
			Hashtable htReturn = WelreRio.SqlServer.SSIS.Utils.CreateCaseInsensitiveHashtable(true);

			// validate
			if(!IsConnected()) throw new Exception(Res.Connections.ErrNotConnected);

			switch(DeploymentType)
			{
				case CrmConnectionManager.DeploymentTypes.Crm3:
					// One request fetches all entities with their privileges but without attribute
					// details. Entries are keyed by Name for CRM 3 and by LogicalName for CRM 4.
					foreach(WelreRio.Dynamics.Crm3.MetadataService.EntityMetadata em in m_MetadataService3.RetrieveMetadata(
						WelreRio.Dynamics.Crm3.MetadataService.MetadataFlags.EntityOnly | WelreRio.Dynamics.Crm3.MetadataService.MetadataFlags.IncludePrivileges).Entities)
					{
						EntityCache cache = new EntityCache();
						cache.Metadata = em;
						cache.Name = em.Name;
						cache.PrimaryKey = em.PrimaryKey;
						cache.PrimaryField = em.PrimaryField;
						htReturn[cache.Name] = cache;
					}
					break;
				case CrmConnectionManager.DeploymentTypes.Crm2011:
					// CRM 2011 supplies the whole table, replacing the one created above.
					htReturn = m_Connection2011.CacheEntityList();
					break;
				default:
					WelreRio.Dynamics.Crm.MetadataService.RetrieveAllEntitiesRequest request1 = new WelreRio.Dynamics.Crm.MetadataService.RetrieveAllEntitiesRequest();
					request1.MetadataItems = WelreRio.Dynamics.Crm.MetadataService.MetadataItems.EntitiesOnly | WelreRio.Dynamics.Crm.MetadataService.MetadataItems.IncludePrivileges;
					foreach(WelreRio.Dynamics.Crm.MetadataService.CrmMetadata cm in ((WelreRio.Dynamics.Crm.MetadataService.RetrieveAllEntitiesResponse)m_MetadataService4.Execute(request1)).CrmMetadata)
					{
						WelreRio.Dynamics.Crm.MetadataService.EntityMetadata em = (WelreRio.Dynamics.Crm.MetadataService.EntityMetadata) cm;
						EntityCache cache = new EntityCache();
						cache.Metadata = em;
						cache.Name = em.LogicalName;
						cache.PrimaryKey = em.PrimaryKey;
						cache.PrimaryField = em.PrimaryField;
						htReturn[cache.Name] = cache;
					}
					break;
			}

			m_EntityCache = htReturn;
			return m_EntityCache;
		}
		#endregion
		#endregion

		#region GetEntityCodeName()

		#region CacheEntityTypeCode()

		/// <summary>
		/// Builds the object type code to entity name table once and keeps it until Close. Callers
		/// hold the instance lock, and the nested GetEntityCache call takes it again, which Monitor
		/// allows on the same thread.
		/// </summary>
		private DualHashtable CacheEntityTypeCode()
		{
			if(m_htEntityTypeCodeRev != null) return m_htEntityTypeCodeRev;

			DualHashtable htReturn = new DualHashtable();

			Hashtable htEntityCache = GetEntityCache();

			switch(DeploymentType)
			{
				case CrmConnectionManager.DeploymentTypes.Crm3:
					foreach(EntityCache cache  in htEntityCache.Values)
					{
						WelreRio.Dynamics.Crm3.MetadataService.EntityMetadata metadata = (WelreRio.Dynamics.Crm3.MetadataService.EntityMetadata)(cache.Metadata);
						// GetEntityName looks these keys up with a boxed int, so the stored keys
						// must be ints to be found.
						htReturn[metadata.ObjectTypeCode] = cache.Name;
					}
					break;
				case CrmConnectionManager.DeploymentTypes.Crm2011:
					htReturn = m_Connection2011.GetEntityTypeCode();
					break;
				default:
					foreach(EntityCache cache  in htEntityCache.Values)
					{
						WelreRio.Dynamics.Crm.MetadataService.EntityMetadata metadata = (WelreRio.Dynamics.Crm.MetadataService.EntityMetadata)(cache.Metadata);
						htReturn[metadata.ObjectTypeCode.Value] = cache.Name;
					} 
					break;
			}

			m_htEntityTypeCodeRev = htReturn;
			return m_htEntityTypeCodeRev;
		}
		#endregion

		#region GetEntityName()

		/// <summary>
		/// Turns a numeric type code, given as int or text, into the name stored for that code.
		/// Non-numeric text is returned as given, and null gives null.
		/// </summary>
		internal string GetEntityName(object value)
		{
			string entityName = null;
			if(value == null) return entityName;

			entityName = value.ToString();
			int code = -1;
			if(int.TryParse(entityName, out code))
			{
				lock(this)
				{
					DualHashtable dh = CacheEntityTypeCode();
					entityName = (string)dh[code];
				}
			}
			return entityName;
		}
		#endregion

		#region GetEntityCode()

		/// <summary>
		/// Reverse of GetEntityName: numeric text is parsed directly, and any other text is looked
		/// up as an entity name through ValueToKey. Null gives -1.
		/// </summary>
		internal int GetEntityCode(object value)
		{
			int code = -1;
			if(value == null) return code;

			value = value.ToString();
			if(!int.TryParse((string)value, out code))
				lock(this)
				{
					DualHashtable dh = CacheEntityTypeCode();
					code = (int)dh.ValueToKey[value];
				}

			return code;
		}
		#endregion
		#endregion

		#region GetAttributeCodeTable()

		/// <summary>
		/// Returns the label-to-value table for a state, picklist or, on CRM 4, boolean attribute.
		/// It is loaded from metadata on first request and kept in the entity's Code table under
		/// the attribute name. Other attribute kinds throw. Labels are the keys, so when two
		/// options share a label only the last value remains.
		/// </summary>
		private DualHashtable GetAttributeCodeTable(string strEntityName, string strAttributeName)
		{
			string attributeName = strAttributeName;
			
			EntityCache entityCache = GetEntityCache(strEntityName);
			// The entity must be in the entity cache; the attribute name is used as given both for
			// the cache key and for the metadata request.
			DualHashtable table = (DualHashtable)entityCache.Code[attributeName];

			if(table == null)
			{
				table = new DualHashtable();

				switch(DeploymentType)
				{
					case CrmConnectionManager.DeploymentTypes.Crm3:
						WelreRio.Dynamics.Crm3.MetadataService.AttributeMetadata request = m_MetadataService3.RetrieveAttributeMetadata(
							strEntityName, attributeName);

						WelreRio.Dynamics.Crm3.MetadataService.Option[] options = null;
						if(request is WelreRio.Dynamics.Crm3.MetadataService.StateAttributeMetadata)
							options = ((WelreRio.Dynamics.Crm3.MetadataService.StateAttributeMetadata)request).Options;
						else if(request is WelreRio.Dynamics.Crm3.MetadataService.PicklistAttributeMetadata)
							options = ((WelreRio.Dynamics.Crm3.MetadataService.PicklistAttributeMetadata)request).Options;
						else
							throw new Exception(string.Format(Res.Common.UnhandledType_1P, request.GetType().Name));

						foreach(WelreRio.Dynamics.Crm3.MetadataService.Option option in options)
							table[option.Description] = option.OptionValue;
						break;
					case CrmConnectionManager.DeploymentTypes.Crm2011:
						// CRM 2011 takes the options from the entity's attribute list, matching
						// the name ignoring case, and throws PropertyNotFound when nothing
						// matches.
						IAttribute attribute = Array.Find(GetEntity(strEntityName).GetAttributes(), (IAttribute c) => { return c.Name.Equals(attributeName, StringComparison.OrdinalIgnoreCase); });
						if(attribute == null) throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, attributeName));
						foreach(WelreRio.Dynamics.Crm2011.OrganizationService.OptionMetadata o in ((WelreRio.Dynamics.Crm2011.OrganizationService.EnumAttributeMetadata)attribute.CrmAttribute).OptionSet.Options)
						{
							// Prefers the label with language code 1033 and falls back to the
							// first label when none has that code.
							int indexOf = o.Label.LocalizedLabels.FindIndex(x => x.LanguageCode == 1033);
							if(indexOf == -1) indexOf = 0;
							table[o.Label.LocalizedLabels[indexOf].Label] = (int)o.Value.Value;
						}
						break;
					default:
						WelreRio.Dynamics.Crm.MetadataService.RetrieveAttributeRequest request2 = new WelreRio.Dynamics.Crm.MetadataService.RetrieveAttributeRequest();
						request2.EntityLogicalName = strEntityName;
						request2.LogicalName = attributeName;

						WelreRio.Dynamics.Crm.MetadataService.RetrieveAttributeResponse response2 = (WelreRio.Dynamics.Crm.MetadataService.RetrieveAttributeResponse)m_MetadataService4.Execute(request2);
						WelreRio.Dynamics.Crm.MetadataService.Option[] options2 = null;
						if(response2.AttributeMetadata is WelreRio.Dynamics.Crm.MetadataService.StateAttributeMetadata)
							options2 = ((WelreRio.Dynamics.Crm.MetadataService.StateAttributeMetadata)response2.AttributeMetadata).Options;
						else if(response2.AttributeMetadata is WelreRio.Dynamics.Crm.MetadataService.PicklistAttributeMetadata)
							options2 = ((WelreRio.Dynamics.Crm.MetadataService.PicklistAttributeMetadata)response2.AttributeMetadata).Options;
						else if(response2.AttributeMetadata is WelreRio.Dynamics.Crm.MetadataService.BooleanAttributeMetadata)
						{
							WelreRio.Dynamics.Crm.MetadataService.BooleanAttributeMetadata ba = (WelreRio.Dynamics.Crm.MetadataService.BooleanAttributeMetadata)response2.AttributeMetadata;
							// A boolean attribute becomes a two-entry table built from its true
							// and false options.
							options2 = new WelreRio.Dynamics.Crm.MetadataService.Option[] { ba.TrueOption, ba.FalseOption };
						}
						else
							throw new Exception(string.Format(Res.Common.UnhandledType_1P, response2.AttributeMetadata.GetType().Name));

						foreach(WelreRio.Dynamics.Crm.MetadataService.Option option in options2)
						{
							int indexOf = Array.FindIndex<WelreRio.Dynamics.Crm.MetadataService.LocLabel>(option.Label.LocLabels, (WelreRio.Dynamics.Crm.MetadataService.LocLabel y) => { return y.LanguageCode.Value == 1033; });
							if(indexOf == -1) indexOf = 0;
							table[option.Label.LocLabels[indexOf].Label] = option.Value.Value;
						}
						break;
				}

				// Stored only after every option was read, so a failed load is retried on the next
				// call.
				entityCache.Code[attributeName] = table;
			}

			return table;
		}
		#endregion

		#region EntityHasRecord()

		/// <summary>
		/// Checks once per id whether a record of the entity has that primary key, then answers
		/// from EntityCache.Ids. A miss is stored as a null value, and Hashtable.Contains still
		/// finds the key, so misses are cached as well and never queried again.
		/// </summary>
		internal bool EntityHasRecord(string strEntityName, Guid guid)
		{
			EntityCache entityCache = GetEntityCache(strEntityName);
			if(!entityCache.Ids.Contains(guid))
			{
				string strFetchXML = string.Format(Consts.FetchEntity_6P, 2000, @"", @"", strEntityName, Consts.FetchAllAttributes, string.Format(Consts.FetchCondition_2P, entityCache.PrimaryKey, guid));
				Hashtable[] ht = GetHashCollection(strFetchXML);
				entityCache.Ids[guid] = ht.Length > 0 ? new object() : null;
			}

			return entityCache.Ids[guid] != null;
		}
		#endregion

		#region IsMissingEntity()

		internal bool IsMissingEntity(string entityName)
		{
			return Array.Exists(Consts.MissingEntityList, b => { return b.Equals(entityName, StringComparison.OrdinalIgnoreCase); });
		}
		#endregion

		#region GetUrl()

		internal static string GetUrl(string host, string protocol)
		{
			string url = host;
			if(!url.StartsWith(@"https://") && !url.StartsWith(@"http://")) url = protocol + @"://" + url;
			return url;
		}
		#endregion

		#region FindAliasedElement()

		/// <summary>
		/// Returns the first fetch attribute element whose lowercased name equals the given name,
		/// or equals it once one of the suffixes name, id, type or value is dropped; null when none
		/// matches. Both ownerid and owneridname match &lt;attribute name='ownerid'/&gt;.
		/// </summary>
		XmlElement FindAliasedElement(XmlNodeList nodes, string name)
		{
			XmlElement element = null;
			name = name.ToLower();
			foreach(XmlElement node in nodes)
			{
				string child = node.GetAttribute("name").ToLower();
				if(name.Equals(child) || 
					name.Equals(child + @"name") ||
					name.Equals(child + @"id") ||
					name.Equals(child + @"type") ||
					name.Equals(child + @"value")
					)
				{
					element = node;
					break;
				}
			}
			return element;
		}
		#endregion

		#region TraverseLinked()

		/// <summary>
		/// For each link-entity directly under the given element, adds the linked entity's
		/// attributes that match its attribute elements, with ColumnName set to
		/// [alias].[attribute]; without an alias, the link's from attribute is used. Alias a and
		/// attribute name give [a].[name]. Link-entity elements nested inside a link are not
		/// visited.
		/// </summary>
		void TraverseLinked(XmlElement parentLinkElement, ArrayList attributes)
		{
			foreach(XmlElement element in parentLinkElement.SelectNodes("link-entity"))
			{
				string entityName = element.GetAttribute("name");
				string alias = element.GetAttribute("alias");
				if (string.IsNullOrEmpty(alias))
					alias = element.GetAttribute("from");
				XmlNodeList aliasNodes = element.SelectNodes("attribute");
				IAttribute[] entityAttributes = GetEntity(entityName).GetAttributes();
				foreach (IAttribute a in entityAttributes)
				{
					if (FindAliasedElement(aliasNodes, a.Name) != null)
					{
						string columnName = string.Format("[{0}].[{1}]", alias, a.Name);
						Utils.SetProperty(a, ColumnNameProperty, columnName);
						attributes.Add(a);
					}
				}
			}
		}
		#endregion

		#region ExcludeUnchanged()

		/// <summary>
		/// Reads the current record by primary key and compares it with recordCopy, passing the
		/// entity's attributes so typed comparison can apply. When no record is found, returns an
		/// empty list and leaves recordCopy as it is.
		/// </summary>
		internal IList<IgnoreUnchangedMismatch> ExcludeUnchanged(string entityName, Guid guid, IDictionary recordCopy)
		{
			EntityCache cache = GetEntityCache(entityName);
			// Count 1 is enough because the filter is on the primary key.
			string fetch = string.Format(Consts.FetchEntity_6P, 1, String.Empty, String.Empty, entityName, Consts.FetchAllAttributes, string.Format(Consts.FetchCondition_2P, cache.PrimaryKey, guid));
			Hashtable[] records = GetHashCollection(fetch);
			if(records.Length == 0) return new List<IgnoreUnchangedMismatch>();
			return ExcludeUnchanged(entityName, guid, cache.PrimaryKey, records[0], recordCopy, GetEntity(entityName).GetAttributes());
		}

		internal static IList<IgnoreUnchangedMismatch> ExcludeUnchanged(string entityName, Guid guid, string primaryKey, IDictionary current, IDictionary recordCopy)
		{
			return ExcludeUnchanged(entityName, guid, primaryKey, current, recordCopy, null);
		}

		/// <summary>
		/// Removes from recordCopy every key whose value equals the one in current, skipping the
		/// primary key, and returns one IgnoreUnchangedMismatch for each differing key. Values from
		/// recordCopy are passed as the server side and those from current as the package side. A
		/// key absent from current compares against null, which becomes empty text.
		/// </summary>
		internal static IList<IgnoreUnchangedMismatch> ExcludeUnchanged(string entityName, Guid guid, string primaryKey, IDictionary current, IDictionary recordCopy, IAttribute[] attributes)
		{
			List<IgnoreUnchangedMismatch> logs = new List<IgnoreUnchangedMismatch>();

			// The keys are copied first because entries are removed from recordCopy inside the
			// loop, which would break an enumeration over its live Keys collection.
			ArrayList keys = new ArrayList(recordCopy.Keys);
			// If statecode differs, it stays in recordCopy and is written back with the value read
			// here after the loop.
			object oState = recordCopy[@"statecode"];

			// optimisation, convert to dictionary to avoid repeated case-insensitive string comparisons
			Dictionary<string, IAttribute> dictAttrs = null;
			// A null attributes array means no typed comparison, so every value is compared as an
			// invariant string. Nulls and unnamed entries are skipped, and the first attribute
			// with a given name wins, matched ignoring case.
			if(attributes != null)
			{
				dictAttrs = new Dictionary<string, IAttribute>(StringComparer.OrdinalIgnoreCase);
				foreach(IAttribute a in attributes)
				{
					if(a == null || a.Name == null) continue;
					if(!dictAttrs.ContainsKey(a.Name))
						dictAttrs.Add(a.Name, a);
				}
			}

			foreach(string key in keys)
			{
				// This comparison is case-sensitive, so only the exact spelling of the primary key
				// is skipped.
				if(key.Equals(primaryKey)) continue;

				object valueServer = recordCopy[key];
				object valuePackage = current[key];

				// get attribute metadata if available
				IAttribute attr = null;
				if(dictAttrs != null)
					dictAttrs.TryGetValue(key, out attr);

				// conversion optimisation
				string valueServerAsStr = ValueAsInvariantString(valueServer);
				string valuePackageAsStr = ValueAsInvariantString(valuePackage);

				if(ValueEquals(valueServer, valuePackage, attr))
					recordCopy.Remove(key);
				else
					logs.Add(new IgnoreUnchangedMismatch(entityName, guid, key, valueServerAsStr, valuePackageAsStr, valueServer, valuePackage));
			}

			// force inclusion of statecode
			if(recordCopy.Contains(@"statecode"))
				recordCopy[@"statecode"] = oState;

			return logs;
		}

		/// <summary>
		/// When the attribute's SSIS data type is currency, decimal, float, double or a 4- or
		/// 8-byte integer and both strings parse under the invariant culture, the numbers are
		/// compared; otherwise the invariant strings are. DT_DECIMAL values '1.50' and '1.5' are
		/// equal, but without metadata they differ.
		/// </summary>
		static bool ValueEquals(object valueServer, object valuePackage, IAttribute attr)
		{
			// conversion optimisation
			string valueServerAsStr = ValueAsInvariantString(valueServer);
			string valuePackageAsStr = ValueAsInvariantString(valuePackage);

			// optimize
			if(attr != null)
			{
				Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)attr.AttributeType;
				switch(dataType)
				{
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_CY:
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL:
						decimal deOld, deNew;
						if(decimal.TryParse(valueServerAsStr, NumberStyles.Float, CultureInfo.InvariantCulture, out deOld) &&
							decimal.TryParse(valuePackageAsStr, NumberStyles.Float, CultureInfo.InvariantCulture, out deNew))
						{
							return deOld == deNew;
						}
						break;
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4:
						float fOld, fNew;
						if(float.TryParse(valueServerAsStr, NumberStyles.Float, CultureInfo.InvariantCulture, out fOld) &&
							float.TryParse(valuePackageAsStr, NumberStyles.Float, CultureInfo.InvariantCulture, out fNew))
						{
							return fOld == fNew;
						}
						break;
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8:
						double lfOld, lfNew;
						if(double.TryParse(valueServerAsStr, NumberStyles.Float, CultureInfo.InvariantCulture, out lfOld) &&
							double.TryParse(valuePackageAsStr, NumberStyles.Float, CultureInfo.InvariantCulture, out lfNew))
						{
							return lfOld == lfNew;
						}
						break;
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4:
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8:
						long loOld, loNew;
						if(long.TryParse(valueServerAsStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out loOld) &&
							long.TryParse(valuePackageAsStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out loNew))
						{
							return loOld == loNew;
						}
						break;
				}
			}

			// compare plain strings
			return string.Equals(valueServerAsStr, valuePackageAsStr);
		}

		/// <summary>
		/// Normalizes a value for comparison: null becomes empty text, decimals go through
		/// Utils.ToStringInvariant, XML nodes give their inner text and dates their UTC XML form.
		/// Text containing '-' that parses as a Guid becomes its lowercase hyphenated form, so the
		/// braced uppercase and plain lowercase forms of one Guid match. True and FALSE in any
		/// casing become lowercase.
		/// </summary>
		static string ValueAsInvariantString(object obj)
		{
			string value = Convert.ToString(obj, CultureInfo.InvariantCulture);
			if(!string.IsNullOrEmpty(value))
			{
				// validate known types
				if(obj is decimal)
				{
					// optimisation, avoid using slower Convert.ToString() for decimals
					value = Utils.ToStringInvariant((decimal)obj);
				}
				else if(obj is XmlNode)
				{
					value = ((XmlNode)obj).InnerText;
				}
				else if(obj is DateTime)
				{
					value = XmlConvert.ToString((DateTime)obj, XmlDateTimeSerializationMode.Utc);
				}

				if(value.Contains(@"-"))
				{
					try
					{
						// A failed parse, such as a negative number or a date, keeps the text
						// unchanged.
						value = new Guid(value).ToString().ToLower();
					}
					catch
					{ }
				}
				else if(value.Equals(@"True", StringComparison.OrdinalIgnoreCase) ||
					value.Equals(@"False", StringComparison.OrdinalIgnoreCase))
				{
					value = value.ToLower();
				}
			}
			return value;
		}
		#endregion

		/// <summary>
		/// Resolves a lookup value to an id. Text that parses as a Guid is returned directly;
		/// otherwise one fetch matches it against the entity's primary field, and hits and misses
		/// alike are cached in PrimaryFieldToId, a miss as Guid.Empty. An entity without a primary
		/// field gives Guid.Empty. Null becomes empty text, which fails the Guid parse and is then
		/// looked up.
		/// </summary>
		internal Guid GetLookupId(string entityName, object lookupValueObj)
		{
			string lookupValue = Convert.ToString(lookupValueObj);

			// check if can convert to guid
			try
			{
				return new Guid(lookupValue);
			}
			catch
			{ }

			// attempt to convert via primary key
			EntityCache ec = GetEntityCache(entityName);

			// ignore if primary key is not a column
			if(string.IsNullOrEmpty(ec.PrimaryField)) return Guid.Empty;

			if(ec.PrimaryFieldToId.Contains(lookupValue))
				return (Guid)ec.PrimaryFieldToId[lookupValue];

			// SecurityElement.Escape turns XML special characters such as <, & and ' into entities
			// before the value goes into the quoted condition.
			string fetch = string.Format(Consts.FetchEntity_6P, 1, String.Empty, String.Empty, entityName, Consts.FetchAllAttributes, string.Format(Consts.FetchCondition_2P, ec.PrimaryField, System.Security.SecurityElement.Escape(lookupValue)));
			Hashtable[] records = GetHashCollection(fetch);
			if(records.Length == 0) // cached miss
			{
				ec.PrimaryFieldToId[lookupValue] = Guid.Empty;
				return Guid.Empty;
			}

			// cached hit
			Guid id = new Guid(((XmlNode)records[0][ec.PrimaryKey]).InnerText);
			// The id comes from the primary key element of the first matching record; if several
			// records share the primary field value, the first one returned wins.
			ec.PrimaryFieldToId[lookupValue] = id;
			return id;
		}

		#region Connect3()

		/// <summary>
		/// Only configures the two CRM 3 clients and sends no request, so a bad host or bad
		/// credentials show up on the first call. Both share user agent, timeout,
		/// pre-authentication, connection sharing, proxy and credentials, and their URLs are
		/// ServerHost plus the 2006 service paths. Any exception disposes and nulls both clients so
		/// IsConnected stays false.
		/// </summary>
		private void Connect3()
		{
			m_CrmServiceEx3 = new CrmServiceEx3();
			m_MetadataService3 = new WelreRio.Dynamics.Crm3.MetadataService.MetadataService();
			try
			{
				m_CrmServiceEx3.UserAgent = m_MetadataService3.UserAgent = @"SSIS+ CRM Connection";
				m_CrmServiceEx3.Timeout = m_MetadataService3.Timeout = ServerTimeout * 1000;
				m_CrmServiceEx3.PreAuthenticate = m_MetadataService3.PreAuthenticate = true;
				// With sharing on, both clients also get the connection group name CrmConnection.
				m_CrmServiceEx3.UnsafeAuthenticatedConnectionSharing = m_MetadataService3.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;
				if(ConnectionSharing)
					m_CrmServiceEx3.ConnectionGroupName = m_MetadataService3.ConnectionGroupName = @"CrmConnection";

				// proxy
				if(!string.IsNullOrEmpty(ProxyHost))
				{
					// Without ProxyUser the proxy uses the process's default credentials; the
					// bypass list is split on commas, with empty entries dropped.
					WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
					if(string.IsNullOrEmpty(ProxyUser))
						proxy.UseDefaultCredentials = true;
					else
						proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);

					if(!string.IsNullOrEmpty(ProxyBypassList))
						proxy.BypassList = ProxyBypassList.Split(new string[] { @"," }, StringSplitOptions.RemoveEmptyEntries);

					proxy.BypassProxyOnLocal = ProxyBypassLocal;
					m_CrmServiceEx3.Proxy = m_MetadataService3.Proxy = proxy;
				}

				// endpoints and credentials
				m_CrmServiceEx3.Url = GetUrl(string.Format(Consts.Service3_1P, ServerHost), @"https");
				m_MetadataService3.Url = GetUrl(string.Format(Consts.Metadata3_1P, ServerHost), @"https");
				// An empty ServerUser selects the process's default credentials; otherwise user
				// and password are sent without a domain.
				m_CrmServiceEx3.UseDefaultCredentials = m_MetadataService3.UseDefaultCredentials = string.IsNullOrEmpty(ServerUser);
				if(!m_CrmServiceEx3.UseDefaultCredentials)
					m_CrmServiceEx3.Credentials = m_MetadataService3.Credentials = new NetworkCredential(ServerUser, ServerPassword);
			}
			catch
			{
				m_CrmServiceEx3.Dispose();
				m_CrmServiceEx3 = null;
				m_MetadataService3.Dispose();
				m_MetadataService3 = null;
				throw;
			}
		}
		#endregion

		#region Connect4()

		/// <summary>
		/// Builds the three CRM 4 clients, in their gzip form when Compression is set, applies
		/// shared settings and the proxy, then runs the deployment-specific logon, which fills the
		/// organization list and the CRM service token. The metadata service gets its own token
		/// type, copying authentication type, organization and ticket. A failure disposes all three
		/// clients and rethrows.
		/// </summary>
		private void Connect4()
		{
			if(Compression)
			{
				m_CrmService4 = new GzipCrmService4();
				m_MetadataService4 = new GzipMetadataService4();
				m_DiscoveryService = new GzipDiscoveryService4();
			}
			else
			{
				m_CrmService4 = new CrmService4();
				m_MetadataService4 = new MetadataService4();
				m_DiscoveryService = new WelreRio.Dynamics.Crm.DiscoveryService.CrmDiscoveryService();
			}

			try
			{
				m_CrmService4.UserAgent = m_MetadataService4.UserAgent = m_DiscoveryService.UserAgent = @"SSIS+ CRM Connection";
				m_CrmService4.Timeout = m_MetadataService4.Timeout = m_DiscoveryService.Timeout = ServerTimeout * 1000;
				m_CrmService4.PreAuthenticate = m_MetadataService4.PreAuthenticate = m_DiscoveryService.PreAuthenticate = true;
				m_CrmService4.UnsafeAuthenticatedConnectionSharing = m_MetadataService4.UnsafeAuthenticatedConnectionSharing = m_DiscoveryService.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;
				if(ConnectionSharing)
					m_CrmService4.ConnectionGroupName = m_MetadataService4.ConnectionGroupName = m_DiscoveryService.ConnectionGroupName = @"CrmConnection";

				// proxy
				if(!string.IsNullOrEmpty(ProxyHost))
				{
					WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
					if(string.IsNullOrEmpty(ProxyUser))
						proxy.UseDefaultCredentials = true;
					else
						proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);

					if(!string.IsNullOrEmpty(ProxyBypassList))
						proxy.BypassList = ProxyBypassList.Split(new string[] { @"," }, StringSplitOptions.RemoveEmptyEntries);

					proxy.BypassProxyOnLocal = ProxyBypassLocal;
					m_CrmService4.Proxy = m_MetadataService4.Proxy = m_DiscoveryService.Proxy = proxy;
				}

				// Any deployment type other than Premise, Live or Hosted throws here after the
				// clients were created, and the catch below then releases them.
				switch(DeploymentType)
				{
					case CrmConnectionManager.DeploymentTypes.Premise:
						ConnectPremise();
						break;
					case CrmConnectionManager.DeploymentTypes.Live:
						ConnectLive();
						break;
					case CrmConnectionManager.DeploymentTypes.Hosted:
						ConnectHosted();
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, DeploymentType));
				}

				// CallerId must parse as a Guid; it is set on the CRM service token only and is
				// not copied to the metadata token.
				if(!string.IsNullOrEmpty(CallerId))
					m_CrmService4.CrmAuthenticationTokenValue.CallerId = new Guid(CallerId);

				// metadata service uses the same authentication as the crm service
				WelreRio.Dynamics.Crm.MetadataService.CrmAuthenticationToken token = new WelreRio.Dynamics.Crm.MetadataService.CrmAuthenticationToken();
				token.AuthenticationType = m_CrmService4.CrmAuthenticationTokenValue.AuthenticationType;
				token.OrganizationName = m_CrmService4.CrmAuthenticationTokenValue.OrganizationName;
				token.CrmTicket = m_CrmService4.CrmAuthenticationTokenValue.CrmTicket;
				m_MetadataService4.CrmAuthenticationTokenValue = token;
			}
			catch
			{
				m_CrmService4.Dispose();
				m_CrmService4 = null;
				m_MetadataService4.Dispose();
				m_MetadataService4 = null;
				m_DiscoveryService.Dispose();
				m_DiscoveryService = null;
				throw;
			}
		}
		#endregion

		#region ConnectPremise()

		/// <summary>
		/// Discovery on the AD path: Utils.GetDomainFromUser receives ServerUser by reference, and
		/// its result becomes the credential's domain. The token uses authentication type 0. The
		/// CRM and metadata URLs switch to the organization's only when OrganizationName is set;
		/// otherwise they keep their starting values.
		/// </summary>
		private void ConnectPremise()
		{
			m_DiscoveryService.Url = GetUrl(string.Format(Consts.DiscoverPremise_1P, ServerHost), @"https");
			m_CrmService4.UseDefaultCredentials = m_MetadataService4.UseDefaultCredentials = m_DiscoveryService.UseDefaultCredentials = string.IsNullOrEmpty(ServerUser);
			if(!m_CrmService4.UseDefaultCredentials)
			{
				string user = ServerUser;
				string domain = Utils.GetDomainFromUser(ref user);
				m_CrmService4.Credentials = m_MetadataService4.Credentials = m_DiscoveryService.Credentials = new NetworkCredential(user, ServerPassword, domain);
			}

			WelreRio.Dynamics.Crm.DiscoveryService.RetrieveOrganizationsRequest request = new WelreRio.Dynamics.Crm.DiscoveryService.RetrieveOrganizationsRequest();
			WelreRio.Dynamics.Crm.DiscoveryService.RetrieveOrganizationsResponse response = (WelreRio.Dynamics.Crm.DiscoveryService.RetrieveOrganizationsResponse)m_DiscoveryService.Execute(request);
			m_Organizations = response.OrganizationDetails;

			WelreRio.Dynamics.Crm.Service.CrmAuthenticationToken token = new WelreRio.Dynamics.Crm.Service.CrmAuthenticationToken();
			token.AuthenticationType = 0;
			m_CrmService4.CrmAuthenticationTokenValue = token;

			if(!string.IsNullOrEmpty(OrganizationName))
			{
				WelreRio.Dynamics.Crm.DiscoveryService.OrganizationDetail organization = FindOrganization();
				token.OrganizationName = organization.OrganizationName;
				m_CrmService4.Url = organization.CrmServiceUrl;
				m_MetadataService4.Url = organization.CrmMetadataServiceUrl;
			}
		}
		#endregion

		#region ConnectLive()

		/// <summary>
		/// Live logon: the default Live host is replaced with ServerHost in the clients' starting
		/// URLs, and the discovery policy goes to LiveId.LogonManager, whose passport ticket lists
		/// the organizations and, when OrganizationName is set, obtains a CRM ticket for it. The
		/// token uses authentication type 1, and the logon manager fills m_NavigateUrl and
		/// m_NavigateData.
		/// </summary>
		private void ConnectLive()
		{
			// Replace leaves a URL unchanged when it does not contain the default Live host text.
			m_CrmService4.Url = m_CrmService4.Url.Replace(Consts.DefaultLive, ServerHost);
			m_MetadataService4.Url = m_MetadataService4.Url.Replace(Consts.DefaultLive, ServerHost);
			m_DiscoveryService.Url = m_DiscoveryService.Url.Replace(Consts.DefaultLive, ServerHost);

			WelreRio.Dynamics.Crm.DiscoveryService.RetrievePolicyResponse policy = (WelreRio.Dynamics.Crm.DiscoveryService.RetrievePolicyResponse)m_DiscoveryService.Execute(new WelreRio.Dynamics.Crm.DiscoveryService.RetrievePolicyRequest());

			// obtain passport ticket
			string passportTicket = string.Empty;
			using(WelreRio.LiveId.LogonManager logon = new WelreRio.LiveId.LogonManager())
			{
				passportTicket = logon.Logon(ServerUser, ServerPassword, ServerHost, policy.Policy, @"MBI_SSL", ServerTimeout);
				logon.GetNavigationData(string.Empty, string.Empty, ref m_NavigateUrl, ref m_NavigateData);
			}

			WelreRio.Dynamics.Crm.DiscoveryService.RetrieveOrganizationsRequest request = new WelreRio.Dynamics.Crm.DiscoveryService.RetrieveOrganizationsRequest();
			request.PassportTicket = passportTicket;
			WelreRio.Dynamics.Crm.DiscoveryService.RetrieveOrganizationsResponse response = (WelreRio.Dynamics.Crm.DiscoveryService.RetrieveOrganizationsResponse)m_DiscoveryService.Execute(request);
			m_Organizations = response.OrganizationDetails;

			WelreRio.Dynamics.Crm.Service.CrmAuthenticationToken token = new WelreRio.Dynamics.Crm.Service.CrmAuthenticationToken();
			token.AuthenticationType = 1;
			m_CrmService4.CrmAuthenticationTokenValue = token;

			if(!string.IsNullOrEmpty(OrganizationName))
			{
				WelreRio.Dynamics.Crm.DiscoveryService.OrganizationDetail organization = FindOrganization();

				WelreRio.Dynamics.Crm.DiscoveryService.RetrieveCrmTicketRequest ticketRequest = new WelreRio.Dynamics.Crm.DiscoveryService.RetrieveCrmTicketRequest();
				ticketRequest.OrganizationName = organization.OrganizationName;
				ticketRequest.PassportTicket = passportTicket;
				WelreRio.Dynamics.Crm.DiscoveryService.RetrieveCrmTicketResponse ticketResponse = (WelreRio.Dynamics.Crm.DiscoveryService.RetrieveCrmTicketResponse)m_DiscoveryService.Execute(ticketRequest);

				// The organization name in the token comes from the ticket response, not from the
				// discovery entry.
				token.OrganizationName = ticketResponse.OrganizationDetail.OrganizationName;
				token.CrmTicket = ticketResponse.CrmTicket;
				m_CrmService4.Url = organization.CrmServiceUrl;
				m_MetadataService4.Url = organization.CrmMetadataServiceUrl;
			}
		}
		#endregion

		#region ConnectHosted()

		/// <summary>
		/// Hosted logon: user name and password travel inside the discovery requests rather than as
		/// HTTP credentials, and authentication type 2 is used. With OrganizationName set, a CRM
		/// ticket is obtained and the sign-in navigation data is built from the organization's
		/// service host and the credentials.
		/// </summary>
		private void ConnectHosted()
		{
			m_DiscoveryService.Url = GetUrl(string.Format(Consts.DiscoverHosted_1P, ServerHost), @"https");

			WelreRio.Dynamics.Crm.DiscoveryService.RetrieveOrganizationsRequest request = new WelreRio.Dynamics.Crm.DiscoveryService.RetrieveOrganizationsRequest();
			request.UserId = ServerUser;
			request.Password = ServerPassword;
			WelreRio.Dynamics.Crm.DiscoveryService.RetrieveOrganizationsResponse response = (WelreRio.Dynamics.Crm.DiscoveryService.RetrieveOrganizationsResponse)m_DiscoveryService.Execute(request);
			m_Organizations = response.OrganizationDetails;

			WelreRio.Dynamics.Crm.Service.CrmAuthenticationToken token = new WelreRio.Dynamics.Crm.Service.CrmAuthenticationToken();
			token.AuthenticationType = 2;
			m_CrmService4.CrmAuthenticationTokenValue = token;

			if(!string.IsNullOrEmpty(OrganizationName))
			{
				WelreRio.Dynamics.Crm.DiscoveryService.OrganizationDetail organization = FindOrganization();

				WelreRio.Dynamics.Crm.DiscoveryService.RetrieveCrmTicketRequest ticketRequest = new WelreRio.Dynamics.Crm.DiscoveryService.RetrieveCrmTicketRequest();
				ticketRequest.OrganizationName = organization.OrganizationName;
				ticketRequest.UserId = ServerUser;
				ticketRequest.Password = ServerPassword;
				WelreRio.Dynamics.Crm.DiscoveryService.RetrieveCrmTicketResponse ticketResponse = (WelreRio.Dynamics.Crm.DiscoveryService.RetrieveCrmTicketResponse)m_DiscoveryService.Execute(ticketRequest);

				token.OrganizationName = ticketResponse.OrganizationDetail.OrganizationName;
				token.CrmTicket = ticketResponse.CrmTicket;
				m_CrmService4.Url = organization.CrmServiceUrl;
				m_MetadataService4.Url = organization.CrmMetadataServiceUrl;

				// new Uri throws when CrmServiceUrl is not an absolute URI; Host drops the scheme,
				// port and path.
				m_NavigateUrl = string.Format(Consts.HostedNavigateUrl_1P, new Uri(organization.CrmServiceUrl).Host);
				m_NavigateData = string.Format(Consts.HostedNavigateData_2P, ServerUser, ServerPassword);
			}
		}
		#endregion

		#region HasPrivilege()

		/// <summary>
		/// Checks whether any privilege in the entity metadata has the requested type; the CRM 4
		/// overload reads the type through .Value.
		/// </summary>
		private bool HasPrivilege(WelreRio.Dynamics.Crm3.MetadataService.SecurityPrivilege[] privileges, WelreRio.Dynamics.Crm3.MetadataService.PrivilegeType privType)
		{
			return Array.Exists(privileges, p => p.PrivilegeType == privType);
		}

		private bool HasPrivilege(WelreRio.Dynamics.Crm.MetadataService.SecurityPrivilegeMetadata[] privileges, WelreRio.Dynamics.Crm.MetadataService.PrivilegeType privType)
		{
			return Array.Exists(privileges, p => p.PrivilegeType.Value == privType);
		}
		#endregion

		#region GetOrganizationsInt()

		/// <summary>
		/// Friendly names in discovery order; empty before a CRM 4 connect or after Close has
		/// cleared the list.
		/// </summary>
		private string[] GetOrganizationsInt()
		{
			ArrayList list = new ArrayList();
			if(m_Organizations != null)
			{
				foreach(WelreRio.Dynamics.Crm.DiscoveryService.OrganizationDetail organization in m_Organizations)
					list.Add(organization.FriendlyName);
			}
			return (string[])list.ToArray(typeof(string));
		}
		#endregion

		#region FindOrganization()

		/// <summary>
		/// Picks the first organization whose FriendlyName equals OrganizationName ignoring case,
		/// and throws InvalidOrganization when none does. m_Organizations must already be filled,
		/// so this runs only after discovery.
		/// </summary>
		private WelreRio.Dynamics.Crm.DiscoveryService.OrganizationDetail FindOrganization()
		{
			WelreRio.Dynamics.Crm.DiscoveryService.OrganizationDetail organization = Array.Find(m_Organizations, IsSelectedOrganization);
			if(organization == null) throw new Exception(Res.Connections.InvalidOrganization);
			return organization;
		}

		private bool IsSelectedOrganization(WelreRio.Dynamics.Crm.DiscoveryService.OrganizationDetail organization)
		{
			return organization.FriendlyName.Equals(OrganizationName, StringComparison.OrdinalIgnoreCase);
		}
		#endregion

		#endregion

		#region Nested type definitions

		/// <summary>
		/// Per-entity entry kept in m_EntityCache. The Code, Ids and PrimaryFieldToId tables are
		/// filled on demand by GetAttributeCodeTable, EntityHasRecord and GetLookupId and are
		/// dropped with the cache on Close.
		/// </summary>
		internal sealed class EntityCache
		{
			/// <summary>Cached metadata object per entity.</summary>
			public object Metadata;
			/// <summary>Cached entity logical name.</summary>
			public string Name;
			/// <summary>Cached entities primary keys.</summary>
			public string PrimaryKey;
			/// <summary>Cached entities primary field.</summary>
			public string PrimaryField;
			/// <summary>Cached translations from code id to value per attribute.</summary>
			public Hashtable Code = new Hashtable();
			/// <summary>Cached existence of ids per entity.</summary>
			public Hashtable Ids = new Hashtable();
			/// <summary>Cached existence of primary fields to ids per entity.</summary>
			public Hashtable PrimaryFieldToId = new Hashtable();
			/// <summary>Cached attributes per entity.</summary>
			public IAttribute[] Attributes;
		}

		/// <summary>
		/// Hides Execute and Fetch with new, so only calls made through a CrmService4 reference, as
		/// the fields here are, turn a SoapException into a plain Exception whose message is the
		/// fault detail XML and whose inner exception is the original.
		/// </summary>
		internal class CrmService4 : WelreRio.Dynamics.Crm.Service.CrmService
		{
			public CrmService4() {}

			public new WelreRio.Dynamics.Crm.Service.Response Execute(WelreRio.Dynamics.Crm.Service.Request request)
			{
				WelreRio.Dynamics.Crm.Service.Response response = null;
				try { response = base.Execute(request); }
				catch(System.Web.Services.Protocols.SoapException e) { HandleSoapException(e); }
				return response;
			}

			public new string Fetch(string fetchXml)
			{
				string xmlResult = string.Empty;
				try { xmlResult = base.Fetch(fetchXml); }
				catch(System.Web.Services.Protocols.SoapException e) { HandleSoapException(e); }
				return xmlResult;
			}

			/// <summary>
			/// Always throws, so the wrappers never return their null or empty starting value after
			/// a SOAP fault.
			/// </summary>
			void HandleSoapException(System.Web.Services.Protocols.SoapException e)
			{
				throw new Exception(e.Detail.InnerXml, e);
			}
		}

		/// <summary>
		/// Gzip variant that Connect4 picks when Compression is on: the client may decompress
		/// responses, and each outgoing web request is wrapped in GzipWebRequest.
		/// </summary>
		class GzipCrmService4 : CrmService4
		{
			public GzipCrmService4()
			{
				EnableDecompression = true;
			}

			protected override System.Net.WebRequest GetWebRequest(System.Uri uri)
			{
				return new GzipWebRequest(base.GetWebRequest(uri));
			}
		}

		/// <summary>
		/// Same SoapException wrapping as CrmService4, for metadata requests.
		/// </summary>
		internal class MetadataService4 : WelreRio.Dynamics.Crm.MetadataService.MetadataService
		{
			public MetadataService4() {}

			public new WelreRio.Dynamics.Crm.MetadataService.MetadataServiceResponse Execute(WelreRio.Dynamics.Crm.MetadataService.MetadataServiceRequest request)
			{
				WelreRio.Dynamics.Crm.MetadataService.MetadataServiceResponse response = null;
				try { response = base.Execute(request); }
				catch(System.Web.Services.Protocols.SoapException e) { HandleSoapException(e); }
				return response;
			}

			void HandleSoapException(System.Web.Services.Protocols.SoapException e)
			{
				throw new Exception(e.Detail.InnerXml, e);
			}
		}

		/// <summary>
		/// Gzip variant of the metadata client, set up the same way as GzipCrmService4.
		/// </summary>
		class GzipMetadataService4 : MetadataService4
		{
			public GzipMetadataService4()
			{
				EnableDecompression = true;
			}

			protected override System.Net.WebRequest GetWebRequest(System.Uri uri)
			{
				return new GzipWebRequest(base.GetWebRequest(uri));
			}
		}

		/// <summary>
		/// Gzip variant of the discovery client; it adds no SoapException wrapping.
		/// </summary>
		class GzipDiscoveryService4 : WelreRio.Dynamics.Crm.DiscoveryService.CrmDiscoveryService
		{
			public GzipDiscoveryService4()
			{
				EnableDecompression = true;
			}

			protected override System.Net.WebRequest GetWebRequest(System.Uri uri)
			{
				return new GzipWebRequest(base.GetWebRequest(uri));
			}
		}

		/// <summary>
		/// CRM 3 counterpart of CrmService4 with the same SoapException wrapping; it has no gzip
		/// variant.
		/// </summary>
		internal sealed class CrmServiceEx3 : WelreRio.Dynamics.Crm3.Service.CrmService
		{
			public CrmServiceEx3() {}

			public new WelreRio.Dynamics.Crm3.Service.Response Execute(WelreRio.Dynamics.Crm3.Service.Request request)
			{
				WelreRio.Dynamics.Crm3.Service.Response response = null;
				try { response = base.Execute(request); }
				catch(System.Web.Services.Protocols.SoapException e) { HandleSoapException(e); }
				return response;
			}

			public new string Fetch(string fetchXml)
			{
				string xmlResult = string.Empty;
				try { xmlResult = base.Fetch(fetchXml); }
				catch(System.Web.Services.Protocols.SoapException e) { HandleSoapException(e); }
				return xmlResult;
			}

			void HandleSoapException(System.Web.Services.Protocols.SoapException e)
			{
				throw new Exception(e.Detail.InnerXml, e);
			}
		}
		#endregion
	}
}
