/*
 * Connects to a Dynamics CRM server in one of three ways, chosen by DeploymentType: Crm2011 work
 * goes to a Connection2011 object, Crm3 uses two SOAP proxies, and the Premise, Live and Hosted
 * types use three SOAP proxies set up through a discovery service. Settings come from properties
 * or a connection string. Connect builds the proxies, and Close drops them along with the entity,
 * type-code and organization caches. Entity metadata is loaded lazily into EntityCache objects.
 * These back option-label lookups, type-code translation, record-existence checks and lookups by
 * primary field. Non-2011 fetch results also gain activity-party columns loaded through paged
 * fetch queries.
 */
using System;
using System.Net;
using System.Xml;
using System.Threading;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

using WelreRio.SqlServer.SSIS;
using WelreRio.Dynamics.Crm2011.OrganizationService;
using WelreRio.Dynamics.Crm.MetadataService;
using WelreRio.Dynamics.Crm3.MetadataService;
using WelreRio.Dynamics.Crm.DiscoveryService;

namespace WelreRio.Dynamics.Crm
{
	/// <summary>
	/// Lazy cache builds and code lookups run under lock(this). A nested lock on the same thread is
	/// allowed, for example when _GetEntityTypeCode calls GetEntityCache, because Monitor locks are
	/// reentrant.
	/// </summary>
	internal class Connection : IDisposable, IConnection
	{
		/// <summary>
		/// Holds fetch XML fragments, logical entity and attribute names, default values and
		/// endpoint templates. The _NP suffix gives how many format placeholders a template
		/// expects, so FetchEntity_6P takes six and FetchCondition_2P takes two.
		/// </summary>
		public class Consts
		{
			/// <summary>
			/// This value is in seconds. _Connect3 and _Connect4 multiply it by 1000 for the proxy
			/// Timeout, so 100 becomes 100000 ms. _Construct treats this exact value as "not
			/// supplied".
			/// </summary>
			public const int DefaultServerTimeout = 100;
			/// <summary>
			/// _Construct treats a port equal to this as not supplied and keeps the current
			/// ProxyPort.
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
			public const string PartyDelimiter = ";";
			public const string ElementDelimiter = ":";
			
			/// <summary>
			/// The placeholders are {0} page size, {1} page number, {2} paging cookie, {3} entity
			/// name, {4} attribute selection and {5} filter conditions. Callers fill {0} and
			/// {3}-{5}, and pass the literal strings "{0}" and "{1}" for page and cookie. That
			/// leaves a two-placeholder template, which _LoadData fills once per page.
			/// </summary>
			public const string FetchEntity_6P = "\r\n\t\t\t\t<fetch mapping='logical' count='{0}' page='{1}' paging-cookie='{2}'>\r\n\t\t\t\t\t<entity name='{3}'>{4}<filter type='and'>{5}</filter></entity>\r\n\t\t\t\t</fetch>";
			public const string FetchCondition_2P = "<condition attribute='{0}' operator='eq' value='{1}' />";
			public const string FetchAttribute_1P = "<attribute name='{0}'/>";
			public const string FetchAllAttributes = "<all-attributes/>";
			
			/// <summary>
			/// This is the page size for activity-party and record-existence queries.
			/// ExcludeUnchanged and GetLookupId ask for a single row instead.
			/// </summary>
			public const int DefaultBatchSize = 2000;
			
			/// <summary>
			/// For Crm3 and the Premise, Live and Hosted types, GetEntityList returns a cached
			/// entity named here whatever its privileges. Names are compared ignoring case.
			/// </summary>
			public static string[] MissingEntityList = new string[] {
				"activitymimeattachment",
				"campaignactivityitem",
				"campaignitem",
				"listmember",
				"stringmap",
			    "duplicaterulecondition",
			};
			
			public static Version Server71 = new Version("7.1");
			
			public const string ListMember = "listmember";
			public const string ListId = "listid";
			public const string EntityId = "entityid";
			public const string OwnerId = "ownerid";

			public const int SystemUserType = 8;

			public const string ParentSystemuserId = "parentsystemuserid";
			public const string Opportunity = "opportunity";
			public const string BusinessUnitId = "businessunitid";
			public const string ParentBusinessunitId = "parentbusinessunitid";

			/// <summary>
			/// This is the default for LiveUrl, and _Construct treats this value as not supplied.
			/// </summary>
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

			public const string Service3_1P = "{0}/mscrmservices/2006/CrmService.asmx";
			public const string Metadata3_1P = "{0}/mscrmservices/2006/MetadataService.asmx";

			public const string DiscoverPremise_1P = "{0}/mscrmservices/2007/AD/CrmDiscoveryService.asmx";
			public const string DiscoverHosted_1P = "{0}/mscrmservices/2007/SPLA/CrmDiscoveryService.asmx";
			public const string HostedNavigateUrl_1P = "https://{0}/signin.aspx";
			public const string HostedNavigateData_2P = "txtUserName={0}&txtPassword={1}";
		}

		/// <summary>
		/// Holds the metadata and lookup caches for one entity. These objects live in the table
		/// returned by GetEntityCache and are dropped by Close. Metadata holds the version-specific
		/// EntityMetadata object, which readers cast back to the Crm3 or Crm4 type according to
		/// DeploymentType.
		/// </summary>
		internal class EntityCache
		{
			public object Metadata;
			public string Name;
			public string PrimaryKey;
			public string PrimaryField;
			public IAttribute[] Attributes;

			/// <summary>
			/// Maps an attribute name to a DualHashtable of option label and option value.
			/// _GetEntityAttributeCode fills it on first use of each attribute.
			/// </summary>
			public Hashtable Code = new Hashtable(); 
			/// <summary>
			/// Maps a record Guid to a marker object if EntityHasRecord found the record, or to
			/// null if it did not. Contains is true in both cases, so misses are remembered too.
			/// </summary>
			public Hashtable Ids = new Hashtable(); 

			/// <summary>
			/// Maps primary-field text to a record Guid, or to Guid.Empty when no record matched.
			/// GetLookupId reads and fills it.
			/// </summary>
			public Hashtable PrimaryFieldToId = new Hashtable();
		}

		/// <summary>
		/// This runs once before the type is first used. Static field initializers, including
		/// g_activityPartyType declared further down, run before this body, so the table already
		/// exists here. Keys are lower case because _GetActivityPartyType lowercases its argument.
		/// Singular and plural spellings map to the same code.
		/// </summary>
		static Connection()
		{
			Utils.EnableStrongTls();

			g_activityPartyType["sender"] = 1; 
			g_activityPartyType["from"] = 1;
			g_activityPartyType["to"] = 2; 
			g_activityPartyType["cc"] = 3;
			g_activityPartyType["bcc"] = 4; 
			g_activityPartyType["requiredattendees"] = 5; 
			g_activityPartyType["optionalattendees"] = 6; 
			g_activityPartyType["organizer"] = 7; 
			g_activityPartyType["regarding"] = 8; 
			g_activityPartyType["owner"] = 9; 
			g_activityPartyType["resource"] = 10; 
			g_activityPartyType["resources"] = 10; 
			g_activityPartyType["customer"] = 11; 
			g_activityPartyType["customers"] = 11; 
			g_activityPartyType["partner"] = 12; 
			g_activityPartyType["partners"] = 12; 
		}

		public Connection()
		{
		}

		/// <summary>
		/// Dispose goes through Close, so while RetainSameConnection is true (the default)
		/// disposing leaves the proxies and caches in place.
		/// </summary>
		public void Dispose()
		{
			if (IsConnected())
				Close();
		}

		/// <summary>
		/// Only _ConnectLive and _ConnectHosted assign these fields. On any other path the caller
		/// gets the initial empty strings.
		/// </summary>
		public void GetNavigationData(out string url, out string postData)
		{
			if (!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			url = m_navigateUrl;
			postData = m_navigateData;
		}

		/// <summary>
		/// Connect does nothing if a connection object already exists. The whole setup runs under
		/// lock(this), so two threads cannot build proxies at the same time.
		/// </summary>
		public void Connect()
		{
			lock (this)
			{
				if (IsConnected())
					return;

				string message = string.Empty;
				if (!_Validate(ref message))
					throw new Exception(message);

				switch (DeploymentType)
				{
					case CrmConnectionManager.DeploymentTypes.Crm2011:
						this.m_connection2011 = new Connection2011(this);
						// On failure m_connection2011 is reset, so IsConnected stays false and a
						// later Connect starts over. _Connect3 and _Connect4 clean up their
						// proxies the same way.
						try 
						{
							m_connection2011.Connect();
						}
						catch
						{
							m_connection2011 = null;
							throw;
						}
						break;
					case CrmConnectionManager.DeploymentTypes.Crm3:
						_Connect3();
						break;
					default:
						_Connect4();
						break;
				}
			}
		}

		/// <summary>
		/// Close returns at once while RetainSameConnection is true. Otherwise it drops all three
		/// caches and disposes the proxy set that exists. The else-if chain runs at most one
		/// branch, matching the single set Connect built.
		/// </summary>
		public void Close()
		{
			if (RetainSameConnection)
				return;

			lock (this)
			{
				this.m_organizations = null;
				this.m_entityCache = null;
				this.m_entityTypeCode = null;

				if (this.m_connection2011 != null)
				{
					this.m_connection2011.Close();
					this.m_connection2011 = null;
				}
				else if (this.m_service4 != null)
				{
					this.m_service4.Dispose();
					this.m_service4 = null;
					this.m_metadata4.Dispose();
					this.m_metadata4 = null;
					this.m_disco4.Dispose();
					this.m_disco4 = null;
				}
				else if (this.m_service3 != null)
				{
					this.m_service3.Dispose();
					this.m_service3 = null;
					this.m_metadata3.Dispose();
					this.m_metadata3 = null;
				}
			}
		}

		/// <summary>
		/// The connection counts as open when any one of the three handles is set, and Connect sets
		/// only one of them.
		/// </summary>
		public bool IsConnected()
		{
			return m_connection2011 != null || m_service4 != null || m_service3 != null;
		}

		/// <summary>
		/// The service argument is compared with CrmConnectionManager.ServiceTypes constants. Crm3
		/// has no discovery proxy, so asking for one throws. Crm2011 passes the request to
		/// Connection2011.
		/// </summary>
		public object GetService(int service)
		{
			object result = null;

			if (!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			switch (DeploymentType)
			{
				case CrmConnectionManager.DeploymentTypes.Crm2011:
					result = m_connection2011.GetService(service);
					break;
				case CrmConnectionManager.DeploymentTypes.Crm3:
					switch (service)
					{
						case CrmConnectionManager.ServiceTypes.CrmService:
							result = m_service3;
							break;
						case CrmConnectionManager.ServiceTypes.MetadataService:
							result = m_metadata3;
							break;
						default:
							throw new Exception("Unhandled service type.");
					}
					break;
				default:
					switch (service)
					{
						case CrmConnectionManager.ServiceTypes.CrmService:
							result = m_service4;
							break;
						case CrmConnectionManager.ServiceTypes.MetadataService:
							result = m_metadata4;
							break;
						case CrmConnectionManager.ServiceTypes.DiscoveryService:
							result = m_disco4;
							break;
						default:
							throw new Exception("Unhandled service type.");
					}
					break;
			}

			return result;
		}

		/// <summary>
		/// GetOrganizations does not check IsConnected. For Premise, Live and Hosted it reads
		/// m_organizations, which the discovery step fills. Crm3 has no discovery service and
		/// throws NotSupportedException.
		/// </summary>
		public string[] GetOrganizations()
		{
			string[] result = null;

			switch (DeploymentType)
			{
				case CrmConnectionManager.DeploymentTypes.Crm2011:
					result = m_connection2011.GetOrganizations();
					break;
				case CrmConnectionManager.DeploymentTypes.Crm3:
					throw new NotSupportedException();
				default:
					result = _GetOrganizations4();
					break;
			}

			return result;
		}

		/// <summary>
		/// The privilege argument is cast to the deployment's own PrivilegeType enum. An entity is
		/// listed in four cases: no privilege is asked for (None), it holds a privilege of that
		/// type, it is in MissingEntityList, or, for Premise, Live and Hosted, its IsImportable
		/// flag is set.
		/// </summary>
		public string[] GetEntityList(int privilege)
		{
			ArrayList result = new ArrayList();

			if (!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// The entity cache is loaded before branching, even for Crm2011, whose list comes from
			// Connection2011.
			Hashtable caches = GetEntityCache();

			switch (DeploymentType)
			{
				case CrmConnectionManager.DeploymentTypes.Crm2011:
					result = m_connection2011.GetEntityList(privilege);
					break;
				case CrmConnectionManager.DeploymentTypes.Crm3:
					WelreRio.Dynamics.Crm3.MetadataService.PrivilegeType privType = 
						(WelreRio.Dynamics.Crm3.MetadataService.PrivilegeType)privilege;
					foreach (EntityCache cache in caches.Values)
					{
						WelreRio.Dynamics.Crm3.MetadataService.EntityMetadata metadata = 
							(WelreRio.Dynamics.Crm3.MetadataService.EntityMetadata)cache.Metadata;

						if (privType == WelreRio.Dynamics.Crm3.MetadataService.PrivilegeType.None
							|| _HasPrivilege3(metadata.Privileges, privType)
							|| IsMissingEntity(cache.Name))
							result.Add(cache.Name);
					}
					break;
				default:
					WelreRio.Dynamics.Crm.MetadataService.PrivilegeType metaPrivType = 
						(WelreRio.Dynamics.Crm.MetadataService.PrivilegeType)privilege;
					foreach (EntityCache cache in caches.Values)
					{
						WelreRio.Dynamics.Crm.MetadataService.EntityMetadata metadata =
							(WelreRio.Dynamics.Crm.MetadataService.EntityMetadata)cache.Metadata;

						if (metaPrivType == WelreRio.Dynamics.Crm.MetadataService.PrivilegeType.None
							|| metadata.IsImportable.Value
							|| _HasPrivilege4(metadata.Privileges, metaPrivType)
							|| IsMissingEntity(cache.Name))
							result.Add(cache.Name);
					}
					break;
			}

			return (string[])result.ToArray(typeof(string));
		}

		/// <summary>
		/// For the non-2011 types the raw result goes through IncludePartyList. That method parses
		/// the request again, so fetchXML must be well-formed and contain a fetch/entity element.
		/// </summary>
		public string Fetch(string fetchXML)
		{
			string returnValue = string.Empty;

			if (!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			switch (DeploymentType)
			{
				case CrmConnectionManager.DeploymentTypes.Crm2011:
					returnValue = m_connection2011.Fetch(fetchXML);
					break;
				case CrmConnectionManager.DeploymentTypes.Crm3:
					returnValue = m_service3.Fetch(fetchXML);
					returnValue = IncludePartyList(fetchXML, returnValue, 11);
					break;
				default:
					returnValue = m_service4.Fetch(fetchXML);
					returnValue = IncludePartyList(fetchXML, returnValue, 11);
					break;
			}

			return returnValue;
		}

		/// <summary>
		/// Reads the main entity name from fetch/entity. With no attribute elements every entity
		/// attribute is returned. Otherwise an attribute is kept only if _GetSelectedAttribute
		/// finds a matching selection, and an alias on that selection is written to the attribute's
		/// FetchName. Link-entity attributes are appended after the main ones.
		/// </summary>
		public IAttribute[] GetAttributes(string fetchXML)
		{
			ArrayList attributes = new ArrayList();

			if (!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			XmlDocument fetch = new XmlDocument();
			fetch.LoadXml(fetchXML);

			XmlElement eEntity = (XmlElement)fetch.SelectSingleNode("fetch/entity");
			string name = eEntity.GetAttribute("name");

			IEntity entity = GetEntity(name);
			IAttribute[] allAttrs = entity.GetAttributes();
			XmlNodeList selectedAttrs = eEntity.SelectNodes("attribute");

			if (selectedAttrs.Count == 0)
			{
				attributes.AddRange(allAttrs);
			}
			else
			{
				// The loop walks the entity's attributes rather than the selections. The result
				// therefore follows metadata order, and one selection such as ownerid can yield
				// several attributes, such as ownerid, owneridname and owneridtype.
				foreach (IAttribute attr in allAttrs)
				{
					XmlElement eAttr = _GetSelectedAttribute(selectedAttrs, attr.Name);

					if (eAttr != null)
					{
						string alias = eAttr.GetAttribute("alias");
						if (!string.IsNullOrEmpty(alias))
							Utils.SetProperty(attr, "FetchName", alias);

						attributes.Add(attr);
					}
				}
			}

			_GetLinkEntityAttributes(eEntity, attributes);

			return (IAttribute[])attributes.ToArray(typeof(IAttribute));
		}

		/// <summary>
		/// Each call builds a new legacy entity wrapper for the current DeploymentType. Nothing
		/// here caches it.
		/// </summary>
		public IEntity GetEntity(string name)
		{
			IEntity entity = null;

			switch (DeploymentType)
			{
				case CrmConnectionManager.DeploymentTypes.Crm2011:
					entity = new Entity2011Legacy(this, name);
					break;
				case CrmConnectionManager.DeploymentTypes.Crm3:
					entity = new Entity3Legacy(this, name);
					break;
				default:
					entity = new Entity4Legacy(this, name);
					break;
			}

			return entity;
		}
		
		/// <summary>
		/// This is the integer view of DeploymentType for IConnection, and the setter casts the
		/// value straight to the enum.
		/// </summary>
		int IConnection.DeploymentType
		{
			get
			{
				return (int)m_depType;
			}
			set
			{
				m_depType = (CrmConnectionManager.DeploymentTypes)value;
			}
		}

		public string ServerHost
		{
			get
			{
				return m_serverHost;
			}
			set
			{
				m_serverHost = value;
			}
		}

		public string ServerUser
		{
			get
			{
				return m_serverUser;
			}
			set
			{
				m_serverUser = value;
			}
		}

		public string ServerPassword
		{
			get
			{
				return m_serverPwd;
			}
			set
			{
				m_serverPwd = value;
			}
		}

		public string OrganizationName
		{
			get
			{
				return m_orgName;
			}
			set
			{
				m_orgName = value;
			}
		}

		public int ServerTimeout
		{
			get
			{
				return m_serverTimeout;
			}
			set
			{
				m_serverTimeout = value;
			}
		}

		/// <summary>
		/// Close returns early while the flag is true. Setting the flag to false therefore closes
		/// an open connection at once, while setting it to true leaves the connection open.
		/// </summary>
		public bool RetainSameConnection
		{
			get
			{
				return m_retainSameConnection;
			}
			set
			{
				m_retainSameConnection = value;
				Close();
			}
		}

		public bool Compression
		{
			get
			{
				return m_compression;
			}
			set
			{
				m_compression = value;
			}
		}

		public bool ConnectionSharing
		{
			get
			{
				return m_connectionSharing;
			}
			set
			{
				m_connectionSharing = value;
			}
		}
		
		public string LiveUrl
		{
			get
			{
				return m_liveUrl;
			}
			set
			{
				m_liveUrl = value;
			}
		}
		
		/// <summary>
		/// A changed value is pushed to an open connection. Connection2011 gets it through
		/// SetCallerId. The service proxy's token gets a Guid, or Guid.Empty for an empty id, and
		/// text that is not a Guid makes new Guid throw. Crm3 proxies are not touched.
		/// </summary>
		public string CallerId
		{
			get
			{
				return m_callerId;
			}
			set
			{
				if (m_callerId != value)
				{
					m_callerId = value;

					if (m_connection2011 != null)
						m_connection2011.SetCallerId(m_callerId);
					else if (m_service4 != null)
						m_service4.CrmAuthenticationTokenValue.CallerId = 
							string.IsNullOrEmpty(m_callerId) ? Guid.Empty : new Guid(m_callerId);
				}
			}
		}

		public string ProxyHost
		{
			get
			{
				return m_proxyHost;
			}
			set
			{
				m_proxyHost = value;
			}
		}

		public int ProxyPort
		{
			get
			{
				return m_proxyPort;
			}
			set
			{
				m_proxyPort = value;
			}
		}

		public string ProxyUser
		{
			get
			{
				return m_proxyUser;
			}
			set
			{
				m_proxyUser = value;
			}
		}

		public string ProxyPassword
		{
			get
			{
				return m_proxyPwd;
			}
			set
			{
				m_proxyPwd = value;
			}
		}

		public string ProxyBypassList
		{
			get
			{
				return m_proxyBypassList;
			}
			set
			{
				m_proxyBypassList = value;
			}
		}
		
		public bool ProxyBypassLocal
		{
			get
			{
				return m_proxyBypassLocal;
			}
			set
			{
				m_proxyBypassLocal = value;
			}
		}
		
		/// <summary>
		/// The returned text lists deployment, server, option, caller and proxy settings but not
		/// the two passwords or the bypass settings. The longer text with those is kept in
		/// m_connectionString. LiveUrl appears in neither.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				string csb = string.Format("DeploymentType={0};ServerHost={1};ServerUser={2};OrganizationName={3};ServerTimeout={4};",
					DeploymentType, ServerHost, ServerUser, OrganizationName, ServerTimeout);
				csb += string.Format("RetainSameConnection={0};Compression={1};ConnectionSharing={2};CallerId={3};", 
					RetainSameConnection, Compression, ConnectionSharing, CallerId);
				csb += string.Format("ProxyHost={0};ProxyPort={1};ProxyUser={2};",
					ProxyHost, ProxyPort, ProxyUser);
				m_connectionString = csb + string.Format("ServerPassword={0};ProxyPassword={1};ProxyBypassList={2};ProxyBypassLocal={3};", 
					ServerPassword, ProxyPassword, ProxyBypassList, ProxyBypassLocal);
				return csb;
			}
			// Stores the text, turning null into empty, and runs _Construct. A non-empty string
			// makes every property be read from it. An empty one sends the placeholder arguments
			// below down the other branch of _Construct.
			set
			{
				m_connectionString = value;

				if (m_connectionString == null)
					m_connectionString = string.Empty;

				_Construct(CrmConnectionManager.DeploymentTypes.Premise, string.Empty, string.Empty, string.Empty, string.Empty, 100, true, false, false,
					Consts.DefaultLive, string.Empty, string.Empty, 0, string.Empty, string.Empty, string.Empty, false);
			}
		}
		
		public CrmConnectionManager.DeploymentTypes DeploymentType
		{
			get
			{
				return m_depType;
			}
			set
			{
				m_depType = value;
			}
		}

		/// <summary>
		/// Fills the settings in one of two ways. With m_connectionString non-empty, each property
		/// goes through Utils.GetParameter with its current value as third argument and is
		/// converted; a bad number or boolean makes Convert throw. Without it, each argument
		/// replaces the current value unless it equals its "not supplied" marker. The markers are
		/// empty string, DefaultServerTimeout, DefaultProxyPort or DefaultLive, false for most
		/// flags and true for RetainSameConnection.
		/// </summary>
		private void _Construct(
			CrmConnectionManager.DeploymentTypes depType, 
			string serverHost, string serverUser, string serverPwd, string orgName, int serverTimeout,
			bool retainSameConnection, bool compression, bool connectionSharing, string liveUrl, string callerId,
			string proxyHost, int proxyPort, string proxyUser, string proxyPwd, string proxyBypassList, bool proxyBypassLocal)
		{
			if (!string.IsNullOrEmpty(m_connectionString))
			{
				// Values are assigned through the property setters, so RetainSameConnection's
				// setter may call Close and CallerId's setter updates an open connection.
				DeploymentType = (CrmConnectionManager.DeploymentTypes)Enum.Parse(typeof(CrmConnectionManager.DeploymentTypes),
					Utils.GetParameter(m_connectionString, "DeploymentType", DeploymentType));
				ServerHost = Utils.GetParameter(m_connectionString, "ServerHost", ServerHost);
				ServerUser = Utils.GetParameter(m_connectionString, "ServerUser", ServerUser);
				ServerPassword = Utils.GetParameter(m_connectionString, "ServerPassword", ServerPassword);
				OrganizationName = Utils.GetParameter(m_connectionString, "OrganizationName", OrganizationName);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
				Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "Compression", Compression));
				ConnectionSharing = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ConnectionSharing", ConnectionSharing));
				LiveUrl = Utils.GetParameter(m_connectionString, "LiveUrl", LiveUrl);
				CallerId = Utils.GetParameter(m_connectionString, "CallerId", CallerId);
				ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
				ProxyBypassList = Utils.GetParameter(m_connectionString, "ProxyBypassList", ProxyBypassList);
				ProxyBypassLocal = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ProxyBypassLocal", ProxyBypassLocal));
			}
			else
			{
				// A depType whose integer value is 0 keeps the current DeploymentType.
				DeploymentType = (int)depType == 0 ? DeploymentType : depType;
				ServerHost = string.IsNullOrEmpty(serverHost) ? ServerHost : serverHost;
				ServerUser = string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
				ServerPassword = string.IsNullOrEmpty(serverPwd) ? ServerPassword : serverPwd;
				OrganizationName = string.IsNullOrEmpty(orgName) ? OrganizationName : orgName;
				// For example, serverTimeout 100 equals DefaultServerTimeout and keeps the current
				// ServerTimeout, while 300 replaces it.
				ServerTimeout = serverTimeout == Consts.DefaultServerTimeout ? ServerTimeout : serverTimeout;
				// The marker is reversed here: true keeps the current value, and false sets
				// RetainSameConnection to false, which closes any open connection through the
				// setter.
				RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
				Compression = !compression ? Compression : compression;
				ConnectionSharing = !connectionSharing ? ConnectionSharing : connectionSharing;
				LiveUrl = liveUrl.Equals(Consts.DefaultLive, StringComparison.OrdinalIgnoreCase) ? LiveUrl : liveUrl;
				CallerId = string.IsNullOrEmpty(callerId) ? CallerId : callerId;
				ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
				ProxyPort = proxyPort == Consts.DefaultProxyPort ? ProxyPort : proxyPort;
				ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
				ProxyPassword = string.IsNullOrEmpty(proxyPwd) ? ProxyPassword : proxyPwd;
				ProxyBypassList = string.IsNullOrEmpty(proxyBypassList) ? ProxyBypassList : proxyBypassList;
				ProxyBypassLocal = !proxyBypassLocal ? ProxyBypassLocal : proxyBypassLocal;
			}
		}

		private bool _Validate(ref string message)
		{
			bool result = false;

			result = true;

			return result;
		}
		
		/// <summary>
		/// Maps a column name joined with an XML attribute name, as built in _LoadData, to an
		/// attribute logical name. For example, owneridyomi becomes owneridyominame and
		/// regardingobjectidtype becomes regardingobjecttypecode. Names matching none of the checks
		/// come back unchanged.
		/// </summary>
		internal static string GetCorrectAttributeName(string name)
		{
			string nTemp = name;

			if (nTemp.EndsWith("yomi"))
				nTemp += "name";
			else if (nTemp.Equals("regardingobjectidtype"))
				nTemp = "regardingobjecttypecode";
			else if (nTemp.Equals("objectidtype"))
				nTemp = "objecttypecode";
			else if (nTemp.Equals("parentidtype"))
				nTemp = "parentidtypecode";

			return nTemp;
		}

		/// <summary>
		/// Turns an option label or a number into the integer value for entity.attribute. Numeric
		/// text is parsed and returned without checking the option list. Other text is looked up by
		/// label in the cached option table. An unknown label or null input gives -1.
		/// </summary>
		internal int GetAttributeCode(string entity, string attribute, object obj)
		{
			int result = -1;

			if (obj == null)
				return result;

			obj = obj.ToString();

			if (!int.TryParse((string)obj, out result))
			{
				lock (this)
				{
					object ret = _GetEntityAttributeCode(entity, attribute)[obj]; 
					result = ret != null ? (int)ret : -1;
				}
			}

			return result;
		}

		/// <summary>
		/// Works the other way from GetAttributeCode: numeric text is turned into its label through
		/// ValueToKey. Non-numeric text is returned unchanged, and null input gives null.
		/// </summary>
		internal string GetAttributeCodeName(string entity, string attribute, object obj)
		{
			string result = null; 

			if (obj == null)
				return result;

			result = obj.ToString();

			int code = -1;

			if (int.TryParse(result, out code))
				lock (this)
					result = (string)_GetEntityAttributeCode(entity, attribute).ValueToKey[code];

			return result;
		}

		/// <summary>
		/// Returns fetchResult untouched unless a requested attribute has CrmType equal to
		/// partyListType. Otherwise, for each result row it loads all activityparty records of the
		/// row's activityid. For each party-list attribute it keeps the parties whose
		/// participationtypemask equals that attribute's party code. It then writes them into a new
		/// child element named after the attribute.
		/// </summary>
		internal string IncludePartyList(
			string fetchRequest, 
			string fetchResult, 
			int partyListType)
		{
			IAttribute[] attributes = GetAttributes(fetchRequest);

			bool exist = Array.Exists(attributes, delegate(IAttribute item) { return item.CrmType == partyListType; });
			
			if (!exist)
				return fetchResult;

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(fetchResult);

			XmlNodeList nodes = doc.DocumentElement.ChildNodes;
			int nodesCount = nodes.Count;

			for (int i = 0; i < nodesCount; i++)
			{
				XmlNodeList cols = nodes[i].ChildNodes;

				// A row without an activityid column yields an empty string here, and new Guid
				// below then throws.
				string activityId = _FindColumn(cols, Consts.ActivityId);
				
				// The result is a template with page and cookie still open, such as count='2000'
				// page='{0}' paging-cookie='{1}' on activityparty filtered by activityid.
				// _LoadData fills the two open slots for each page.
				string fetchParty = string.Format(
					Consts.FetchEntity_6P,
					Consts.DefaultBatchSize, "{0}", "{1}",
					Consts.ActivityParty,
					Consts.FetchAllAttributes,
					string.Format(
						Consts.FetchCondition_2P,
						Consts.ActivityId,
						new Guid(activityId)));
				
				Hashtable[] records = _LoadData(fetchParty);

				foreach (IAttribute attribute in attributes)
				{
					if (attribute.CrmType != partyListType)
						continue;
					
					int activityPartyType = _GetActivityPartyType(attribute.Name);

					// Parses the participationtypemask element that _LoadData stored and compares
					// it with the code for this attribute name.
					Hashtable[] activityParties = Array.FindAll<Hashtable>(records,
						delegate (Hashtable item)
						{
							XmlNode node = (XmlNode)item[Consts.PartyTypeMask];
							return Convert.ToInt32(node.InnerText) == activityPartyType;
						});
					
					string value = string.Empty; 
					foreach (Hashtable ht in activityParties)
					{
						string item = string.Empty;

						XmlElement e = (XmlElement)ht[Consts.PartyId];
						if (e != null)
						{
							// GetEntityName turns a numeric type value into an entity name and
							// passes other text through. Each party therefore reads as
							// entityname:id, and parties are joined with ';'.
							string eName = GetEntityName(e.GetAttribute(Consts.Type));
							string eId = e.InnerText;
							item = string.Join(Consts.ElementDelimiter, new string[] {eName, eId});
						}
						else 
						{
							// A party with no partyid column falls back to the addressused text. A
							// party with neither column is skipped.
							e = (XmlElement)ht[Consts.AddressUsed];
							if (e != null)
								item = e.InnerText;
						}
						
						if (!string.IsNullOrEmpty(item))
						{
							if (!string.IsNullOrEmpty(value))
								value += Consts.PartyDelimiter;
							value += item;
						}
					}

					// An attribute with no matching parties gets no element at all, so readers see
					// a missing column rather than an empty one.
					if (!string.IsNullOrEmpty(value))
					{
						XmlElement aEl = doc.CreateElement(attribute.Name);
						aEl.InnerText = value;
						nodes[i].AppendChild(aEl);
					}
				}
			}
			
			return doc.InnerXml;
		}
		
		/// <summary>
		/// Searches a row's column elements by exact, case-sensitive name. It returns the first
		/// match's text, or an empty string if none matches.
		/// </summary>
		private string _FindColumn(XmlNodeList colsList, string element)
		{
			string result = string.Empty;

			foreach (XmlElement elem in colsList)
				if (elem.Name == element)
				{
					result = elem.InnerText;
					break;
				}

			return result;
		}
		
		/// <summary>
		/// Runs a two-placeholder fetch template page by page and flattens every row into a
		/// Hashtable. Each column is stored under its element name as the XmlElement itself. Each
		/// XML attribute on a column is stored as a string under GetCorrectAttributeName(column +
		/// attribute), so partyid with type gives partyidtype. Pages go through the public Fetch,
		/// so non-2011 pages also pass through IncludePartyList.
		/// </summary>
		private Hashtable[] _LoadData(string queryTemplate_2P)
		{
			ArrayList records = new ArrayList();

			int page = 1;

			XmlDocument doc = new XmlDocument();
			// The first request uses page 1 and an empty paging cookie.
			doc.LoadXml(Fetch(string.Format(queryTemplate_2P, page, string.Empty)));

			while (true)
			{
				XmlNodeList nodes = doc.DocumentElement.ChildNodes;
				int nodesCount = nodes.Count;

				for (int i = 0; i < nodesCount; i++)
				{
					XmlNodeList cols = nodes[i].ChildNodes;

					Hashtable record = new Hashtable();

					foreach (XmlElement col in cols)
					{
						record[col.Name] = col; 

						foreach (XmlAttribute attr in col.Attributes)
						{
							string name = Connection.GetCorrectAttributeName(col.Name + attr.Name);
							record[name] = attr.Value;
						}
					}
					
					records.Add(record);
				}

				// Paging stops unless the root element carries morerecords='1'.
				if (doc.DocumentElement.GetAttribute("morerecords") != "1")
					break;

				// for moreRecords if exists 
				page++; 
				// Reading InnerXml rather than Value keeps markup characters in the cookie
				// escaped, so the cookie can go back inside the quoted paging-cookie attribute of
				// the template.
				string page_cookie = doc.DocumentElement.Attributes["paging-cookie"].InnerXml;
				doc.LoadXml(Fetch(string.Format(queryTemplate_2P, page, page_cookie)));
			}

			return (Hashtable[])records.ToArray(typeof(Hashtable));
		}

		/// <summary>
		/// Lowercases the name before the lookup, so To and to resolve alike. A name missing from
		/// the static table throws.
		/// </summary>
		private static int _GetActivityPartyType(string attrName)
		{
			object code = g_activityPartyType[attrName.ToLower()];
			if (code == null)
				throw new Exception(string.Format("Not found party type for '{0}'", attrName));

			return (int)code;
		}

		private static Hashtable g_activityPartyType = new Hashtable(); 
		
		/// <summary>
		/// Returns null for an entity name that is not in the cache.
		/// </summary>
		internal EntityCache GetEntityCache(string entity)
		{
			return (EntityCache)GetEntityCache()[entity];
		}

		/// <summary>
		/// Wraps the lazy build in lock(this), so concurrent first callers share one metadata load.
		/// </summary>
		internal Hashtable GetEntityCache()
		{
			Hashtable result;
			lock (this)
				result = _GetEntityCache();
			return result;
		}

		/// <summary>
		/// Builds the entity table once per connection, and Close sets it back to null. The cached
		/// table is returned before the connection check, so only the first load needs an open
		/// connection. Crm3 and the other non-2011 types fetch only entity-level data and
		/// privileges here. Option lists are fetched per attribute later by
		/// _GetEntityAttributeCode.
		/// </summary>
		private Hashtable _GetEntityCache()
		{
			if (this.m_entityCache != null)
				return m_entityCache; 

			Hashtable cacheHT = Utils.CreateCaseInsensitiveHashtable(true);

			if (!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			switch (DeploymentType)
			{
				case CrmConnectionManager.DeploymentTypes.Crm2011:
					cacheHT = this.m_connection2011.CacheEntityList();
					break;
				case CrmConnectionManager.DeploymentTypes.Crm3:
					WelreRio.Dynamics.Crm3.MetadataService.Metadata metas = m_metadata3.RetrieveMetadata(
						WelreRio.Dynamics.Crm3.MetadataService.MetadataFlags.EntityFilters 
						| WelreRio.Dynamics.Crm3.MetadataService.MetadataFlags.Privileges);
					foreach (WelreRio.Dynamics.Crm3.MetadataService.EntityMetadata metadata in metas.Entities)
					{
						EntityCache cache = new EntityCache();
						cache.Metadata = metadata; 
						cache.Name = metadata.Name;
						cache.PrimaryKey = metadata.PrimaryKey;
						cache.PrimaryField = metadata.PrimaryField;

						// A later entity with the same name overwrites an earlier one in the
						// table.
						cacheHT[cache.Name] = cache;
					}
					break;
				default:
					WelreRio.Dynamics.Crm.MetadataService.RetrieveAllEntitiesRequest request = 
						new WelreRio.Dynamics.Crm.MetadataService.RetrieveAllEntitiesRequest();
					request.MetadataItems = 
						  WelreRio.Dynamics.Crm.MetadataService.MetadataItems.EntityFilters 
						| WelreRio.Dynamics.Crm.MetadataService.MetadataItems.Privileges;
					WelreRio.Dynamics.Crm.MetadataService.RetrieveAllEntitiesResponse response = 
						(WelreRio.Dynamics.Crm.MetadataService.RetrieveAllEntitiesResponse)m_metadata4.Execute(request);
					foreach (WelreRio.Dynamics.Crm.MetadataService.CrmMetadata crmmetadata in response.CrmMetadata)
					{
						WelreRio.Dynamics.Crm.MetadataService.EntityMetadata metadata = 
							(WelreRio.Dynamics.Crm.MetadataService.EntityMetadata)crmmetadata;

						EntityCache cache = new EntityCache();
						cache.Metadata = metadata; 
						cache.Name = metadata.LogicalName;
						cache.PrimaryKey = metadata.PrimaryKey;
						cache.PrimaryField = metadata.PrimaryField;

						cacheHT[cache.Name] = cache;
					}
					break;
			}

			m_entityCache = cacheHT;

			return m_entityCache;
		}

		/// <summary>
		/// Builds once a two-way map between entity type code and logical name from the cached
		/// metadata. Callers hold lock(this), and the lock GetEntityCache takes again is allowed
		/// because Monitor locks are reentrant.
		/// </summary>
		private DualHashtable _GetEntityTypeCode()
		{
			if (this.m_entityTypeCode != null)
				return m_entityTypeCode;
			
			DualHashtable result = new DualHashtable(); 

			Hashtable caches = GetEntityCache();

			switch (DeploymentType)
			{
				case CrmConnectionManager.DeploymentTypes.Crm2011:
					result = this.m_connection2011.GetEntityTypeCode();
					break;
				case CrmConnectionManager.DeploymentTypes.Crm3:
					foreach (EntityCache cache in caches.Values)
					{
						WelreRio.Dynamics.Crm3.MetadataService.EntityMetadata entityMetadata = 
							(WelreRio.Dynamics.Crm3.MetadataService.EntityMetadata)cache.Metadata;
						result[entityMetadata.ObjectTypeCode] = cache.Name;
					}
					break;
				default:
					foreach (EntityCache cache in caches.Values)
					{
						WelreRio.Dynamics.Crm.MetadataService.EntityMetadata entityMetadata =
							(WelreRio.Dynamics.Crm.MetadataService.EntityMetadata)cache.Metadata;
						result[entityMetadata.ObjectTypeCode.Value] = cache.Name;
					}
					break;
			}

			m_entityTypeCode = result;

			return m_entityTypeCode;
		}

		/// <summary>
		/// Numeric input is treated as a type code and translated to a logical name. Other text,
		/// such as a name, comes back unchanged, and null input gives null.
		/// </summary>
		internal string GetEntityName(object obj)
		{
			string result = null; 

			if (obj == null)
				return result;

			result = obj.ToString();

			int code = -1;

			if (int.TryParse(result, out code))
				lock (this)
					result = (string)_GetEntityTypeCode()[code];

			return result;
		}

		/// <summary>
		/// Works the other way from GetEntityName: numeric text is returned as the code, and a name
		/// is translated through ValueToKey. Null input gives -1.
		/// </summary>
		internal int GetEntityCode(object obj)
		{
			int result = -1;

			if (obj == null)
				return result;

			obj = obj.ToString();

			if (!int.TryParse((string)obj, out result))
				lock (this)
					result = (int)_GetEntityTypeCode().ValueToKey[(string)obj];

			return result;
		}

		/// <summary>
		/// Builds the label-to-value table of one option attribute and caches it on the entity's
		/// EntityCache. Crm2011 reads the option set from the attribute's CrmAttribute. Crm3
		/// accepts state and picklist attributes and uses each option's Description. The other
		/// types also accept boolean attributes, whose true and false options form a two-entry
		/// list. Any other attribute type throws.
		/// </summary>
		private DualHashtable _GetEntityAttributeCode(string entity, string attribute)
		{
			// The entity must already be in the entity cache; otherwise cache is null and the next
			// line fails.
			EntityCache cache = GetEntityCache(entity);
			DualHashtable result = (DualHashtable)cache.Code[attribute];

			if (result == null)
			{
				result = new DualHashtable();

				switch (DeploymentType)
				{
					case CrmConnectionManager.DeploymentTypes.Crm2011:
						IAttribute[] attributes = GetEntity(entity).GetAttributes();
						IAttribute fAttribute = Array.Find(attributes, delegate(IAttribute item)
							{
								return item.Name.Equals(attribute, StringComparison.OrdinalIgnoreCase);
							});

						if (fAttribute == null)
							throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, attribute));

						EnumAttributeMetadata eMetadata = (EnumAttributeMetadata)fAttribute.CrmAttribute;
						foreach (OptionMetadata oMetadata in eMetadata.OptionSet.Options)
						{
							// For example, labels in languages 1031 and 1033 pick the 1033 label,
							// while labels only in 1031 fall back to index 0.
							int index = oMetadata.Label.LocalizedLabels.FindIndex(
								delegate(LocalizedLabel item) { return item.LanguageCode == 1033; });
							
							if (index == -1)
								index = 0;
							
							result[oMetadata.Label.LocalizedLabels[index].Label] = oMetadata.Value.Value;
						}
						break;
					case CrmConnectionManager.DeploymentTypes.Crm3:
						WelreRio.Dynamics.Crm3.MetadataService.AttributeMetadata aMetadata = 
							m_metadata3.RetrieveAttributeMetadata(entity, attribute);

						WelreRio.Dynamics.Crm3.MetadataService.Option[] options = null;

						if (aMetadata is WelreRio.Dynamics.Crm3.MetadataService.StateAttributeMetadata)
						{
							options = ((WelreRio.Dynamics.Crm3.MetadataService.StateAttributeMetadata)aMetadata).Options;
						}
						else if (aMetadata is WelreRio.Dynamics.Crm3.MetadataService.PicklistAttributeMetadata)
						{
							options = ((WelreRio.Dynamics.Crm3.MetadataService.PicklistAttributeMetadata)aMetadata).Options;
						}
						else
							throw new Exception(string.Format(Res.Common.UnhandledType_1P,
								aMetadata.GetType().Name));

						foreach(WelreRio.Dynamics.Crm3.MetadataService.Option option in options)
						{
							result[option.Description] = option.OptionValue;
						}
						break;
					default:
						WelreRio.Dynamics.Crm.MetadataService.RetrieveAttributeRequest request = 
							new WelreRio.Dynamics.Crm.MetadataService.RetrieveAttributeRequest();
						request.EntityLogicalName = entity;
						request.LogicalName = attribute;
						WelreRio.Dynamics.Crm.MetadataService.RetrieveAttributeResponse response = 
							(WelreRio.Dynamics.Crm.MetadataService.RetrieveAttributeResponse)m_metadata4.Execute(request);

						WelreRio.Dynamics.Crm.MetadataService.Option[] fOptions = null;

						if (response.AttributeMetadata is WelreRio.Dynamics.Crm.MetadataService.StateAttributeMetadata)
						{
							fOptions = ((WelreRio.Dynamics.Crm.MetadataService.StateAttributeMetadata)response.AttributeMetadata).Options;
						}
						else if (response.AttributeMetadata is WelreRio.Dynamics.Crm.MetadataService.PicklistAttributeMetadata)
						{
							fOptions = ((WelreRio.Dynamics.Crm.MetadataService.PicklistAttributeMetadata)response.AttributeMetadata).Options;
						}
						else if (response.AttributeMetadata is WelreRio.Dynamics.Crm.MetadataService.BooleanAttributeMetadata)
						{
							WelreRio.Dynamics.Crm.MetadataService.BooleanAttributeMetadata fmetadata = 
								(WelreRio.Dynamics.Crm.MetadataService.BooleanAttributeMetadata)response.AttributeMetadata;
							fOptions = new WelreRio.Dynamics.Crm.MetadataService.Option[] {fmetadata.TrueOption, fmetadata.FalseOption}; 
						}
						else
							throw new Exception(string.Format(Res.Common.UnhandledType_1P,
								response.AttributeMetadata.GetType().Name));

						foreach(WelreRio.Dynamics.Crm.MetadataService.Option option in fOptions)
						{
							int idx = Array.FindIndex(option.Label.LocLabels,
								delegate(WelreRio.Dynamics.Crm.MetadataService.LocLabel item)
								{
									return item.LanguageCode.Value == 1033;
								});

							if (idx == -1)
								idx = 0;

							result[option.Label.LocLabels[idx].Label] = option.Value.Value;
						}
						break;
				}

				cache.Code[attribute] = result;
			}

			return result;
		}

		/// <summary>
		/// Asks the server at most once per Guid for each connection. The first call fetches by
		/// primary key and stores a marker or null, and later calls read the stored entry. A record
		/// created on the server after a miss is reported absent until Close clears the cache.
		/// </summary>
		internal bool EntityHasRecord(string entity, Guid id)
		{
			EntityCache cache = GetEntityCache(entity);

			if (!cache.Ids.Contains(id))
			{
				string fetchTemplate = string.Format(
					Consts.FetchEntity_6P,
					Consts.DefaultBatchSize, "{0}", "{1}",
					entity,
					Consts.FetchAllAttributes,
					string.Format(
						Consts.FetchCondition_2P,
						cache.PrimaryKey,
						id));

				Hashtable[] records = _LoadData(fetchTemplate);

				cache.Ids[id] = (records.Length > 0 ? new object() : null);
			}

			return cache.Ids[id] != null;
		}

		/// <summary>
		/// Tests, ignoring case, whether the name is in Consts.MissingEntityList.
		/// </summary>
		internal bool IsMissingEntity(string entity)
		{
			return Array.Exists(Consts.MissingEntityList, delegate (string item)
				{ return item.Equals(entity, StringComparison.OrdinalIgnoreCase); });
		}

		internal static string GetUrl(string host, string prefix)
		{
			string url =  host;
			if (!url.StartsWith("http"))
				url = prefix + "://" + url;
			return url;
		}

		/// <summary>
		/// Compares a metadata attribute name, ignoring case, with each selected name and with that
		/// name plus name, yominame, dsc or type. So selecting ownerid also matches owneridname,
		/// owneridyominame, owneriddsc and owneridtype. Returns the first matching element, or
		/// null.
		/// </summary>
		private XmlElement _GetSelectedAttribute(XmlNodeList selectedList, string attrName)
		{
			XmlElement selectedAttr = null;

			attrName = attrName.ToLower();

			foreach (XmlElement attr in selectedList)
			{
				string name = attr.GetAttribute("name").ToLower();
				
				if (attrName.Equals(name)
					||attrName.Equals(name + "name")
					|| attrName.Equals(name + "yominame")
					|| attrName.Equals(name + "dsc")
					|| attrName.Equals(name + "type")
					)
				{
					selectedAttr = attr;
					break;
				}
			}

			return selectedAttr;
		}

		/// <summary>
		/// The XPath //link-entity searches the whole document, not just entityElement's children,
		/// so nested link-entities are included. Matching attributes get FetchName alias.attribute,
		/// where alias falls back to the link's to value; for example acc with name gives acc.name.
		/// A link-entity without attribute children adds nothing.
		/// </summary>
		private void _GetLinkEntityAttributes(XmlElement entityElement, ArrayList result)
		{
			XmlNodeList linkEntities = entityElement.SelectNodes("//link-entity");
			
			foreach (XmlElement linkEntityElem in linkEntities)
			{
				string linkName = linkEntityElem.GetAttribute("name");
				string alias = linkEntityElem.GetAttribute("alias");
				
				if (string.IsNullOrEmpty(alias))
					alias = linkEntityElem.GetAttribute("to");

				XmlNodeList selectedAttrs = linkEntityElem.SelectNodes("attribute");

				IEntity entity = GetEntity(linkName);
				IAttribute[] allAttrs = entity.GetAttributes();

				foreach (IAttribute attr in allAttrs)
				{
					XmlElement eAttr = _GetSelectedAttribute(selectedAttrs, attr.Name);

					if (eAttr != null)
					{
						string finalAlias = string.Format("{0}.{1}", alias, attr.Name);
						Utils.SetProperty(attr, "FetchName", finalAlias);

						result.Add(attr);
					}
				}
			}
		}
		
		/// <summary>
		/// Removes from props every value equal to the record's current value, so only changes
		/// remain. It loads the record by primary key, compares string forms from _GetStringValue
		/// and always keeps the primary key. If no record is found, props is left as it is.
		/// statecode is saved first and restored when statuscode survives. For example, {statecode:
		/// 0, statuscode: 2} against stored 0 and 1 keeps both keys.
		/// </summary>
		internal void ExcludeUnchanged(string entity, Guid id, IDictionary props)
		{
			EntityCache cache = GetEntityCache(entity);

			string fetchTemplate = string.Format(
				Consts.FetchEntity_6P,
				1, "{0}", "{1}",
				entity,
				Consts.FetchAllAttributes,
				string.Format(
					Consts.FetchCondition_2P,
					cache.PrimaryKey,
					id));

			Hashtable[] records = _LoadData(fetchTemplate);

			if (records.Length == 0)
				return;

			Hashtable data = records[0];

			// The keys are copied so entries can be removed while looping.
			ArrayList keys = new ArrayList(props.Keys);

			object stateCode = props[Consts.StateCode];

			foreach (string key in keys)
			{
				if (key.Equals(cache.PrimaryKey))
					continue;

				object val = _GetStringValue(props[key]);

				object oldVal = _GetStringValue(data[key]);

				if (object.Equals(val, oldVal))
					props.Remove(key);
			}

			if (props.Contains(Consts.StatusCode))
				props[Consts.StateCode] = stateCode;
		}

		/// <summary>
		/// Normalises a value for comparison. Null or empty input returns early. Decimals go
		/// through Utils.ToStringInvariant and XML nodes give their InnerText. Text containing '-'
		/// that parses as a Guid becomes its lower-case hyphenated form; '-5' fails to parse and
		/// stays '-5'.
		/// </summary>
		private string _GetStringValue(object input)
		{
			string result = Convert.ToString(input, CultureInfo.InvariantCulture);

			if (string.IsNullOrEmpty(result))
				return result;

			if (input is decimal)
				result = Utils.ToStringInvariant((decimal)input);

			if (input is XmlNode)
				result = ((XmlNode)input).InnerText;
			
			if (result.Contains("-"))
			{
				try
				{
					result = (new Guid(result)).ToString().ToLower();
				}
				catch {}
			}
			
			return result;
		}

		/// <summary>
		/// Resolves a lookup value to a record id. Guid text is returned as is. Other text is
		/// matched, XML-escaped, against the entity's primary field, and the first record's primary
		/// key is returned. Results, including Guid.Empty for no match, are cached in
		/// PrimaryFieldToId. An entity without a primary field gives Guid.Empty. Null input becomes
		/// empty text and is looked up like any other text.
		/// </summary>
		internal Guid GetLookupId(string entity, object input) 
		{
			string fieldValue = Convert.ToString(input);

			//	Value is not a valid GUID as such try various criteria
			try 
			{
				return new Guid(fieldValue);
			}
			catch {}

			EntityCache cache = GetEntityCache(entity);

			if (string.IsNullOrEmpty(cache.PrimaryField))
				return Guid.Empty;
			
			if (cache.PrimaryFieldToId.Contains(fieldValue))
				return (Guid)cache.PrimaryFieldToId[fieldValue];

			string fetchPrimaryField = string.Format(
				Consts.FetchEntity_6P,
				1, "{0}", "{1}",
				entity,
				Consts.FetchAllAttributes,
				string.Format(
					Consts.FetchCondition_2P,
					cache.PrimaryField,
					System.Security.SecurityElement.Escape(fieldValue)));

			Hashtable[] records = _LoadData(fetchPrimaryField);

			if (records.Length == 0)
			{
				cache.PrimaryFieldToId[fieldValue] = Guid.Empty; 
				return Guid.Empty;
			}

			// The primary key column is stored as an XmlElement, and _GetStringValue takes its
			// InnerText.
			Guid result = new Guid(_GetStringValue(records[0][cache.PrimaryKey]));

			cache.PrimaryFieldToId[fieldValue] = result;
			return result;
		}

		internal Version ServerVersion
		{
			get
			{
				return m_serverVersion;
			}
			set
			{
				m_serverVersion = value;
			}
		}

		/// <summary>
		/// Configures the two Crm3 proxies the same way: user agent, timeout in milliseconds,
		/// pre-authentication, connection sharing, optional web proxy, endpoint URLs and
		/// credentials. No request is sent here, so a bad host or password shows up only on the
		/// first call. On any exception both proxies are disposed and nulled, so IsConnected stays
		/// false.
		/// </summary>
		private void _Connect3()
		{
			this.m_service3 = new CrmServiceEx3();
			this.m_metadata3 = new Dynamics.Crm3.MetadataService.MetadataService();

			try
			{
				m_service3.UserAgent = m_metadata3.UserAgent = Res.Common.LibraryTitle;
				m_service3.Timeout = m_metadata3.Timeout = ServerTimeout * 1000;
				m_service3.PreAuthenticate = m_metadata3.PreAuthenticate = true;
				m_service3.UnsafeAuthenticatedConnectionSharing = 
					m_metadata3.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;

				// The proxies are put in the "default" connection group only when
				// ConnectionSharing is on.
				if (ConnectionSharing)
					m_service3.ConnectionGroupName = m_metadata3.ConnectionGroupName = "default";

				if (!string.IsNullOrEmpty(ProxyHost))
				{
					// Without ProxyUser the web proxy uses default credentials. The bypass list is
					// split on commas with empty entries dropped, so a,,b gives two entries.
					WebProxy proxyServer = new WebProxy(ProxyHost, ProxyPort);
					if (string.IsNullOrEmpty(ProxyUser))
						proxyServer.UseDefaultCredentials = true;
					else
						proxyServer.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
					if (!string.IsNullOrEmpty(ProxyBypassList))
						proxyServer.BypassList = ProxyBypassList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
					proxyServer.BypassProxyOnLocal = ProxyBypassLocal;

					m_service3.Proxy = m_metadata3.Proxy = proxyServer;
				}

				m_service3.Url = GetUrl(string.Format(Consts.Service3_1P, ServerHost), 
					"http");
				m_metadata3.Url = GetUrl(string.Format(Consts.Metadata3_1P, ServerHost), 
					"http");

				// An empty ServerUser selects default credentials. Otherwise the user and password
				// are sent with no domain, unlike in _ConnectPremise.
				m_service3.UseDefaultCredentials = 
					m_metadata3.UseDefaultCredentials = 
					string.IsNullOrEmpty(ServerUser);

				if (!m_service3.UseDefaultCredentials)
					m_service3.Credentials = m_metadata3.Credentials = 
						new NetworkCredential(ServerUser, ServerPassword);
			}
			catch
			{
				m_service3.Dispose();
				m_service3 = null;
				m_metadata3.Dispose();
				m_metadata3 = null;
				throw;
			}
		}

		/// <summary>
		/// Execute and Fetch are hidden with new rather than overridden, so the wrapping applies
		/// only through a CrmServiceEx3 reference such as m_service3. A SOAP fault is rethrown as
		/// an Exception whose message is the fault's Detail XML, with the fault as inner exception.
		/// </summary>
		internal class CrmServiceEx3 : WelreRio.Dynamics.Crm3.Service.CrmService
		{
			public CrmServiceEx3()
			{ }

			public new WelreRio.Dynamics.Crm3.Service.Response Execute(
				WelreRio.Dynamics.Crm3.Service.Request Request)
			{
				WelreRio.Dynamics.Crm3.Service.Response results = null;
				try
				{
					results = base.Execute(Request);
				}
				catch (System.Web.Services.Protocols.SoapException se)
				{
					_ThrowException(se);
				}
				return results;
			}

			public new string Fetch(string fetchXml) 
			{
				string results = string.Empty;
				try
				{
					results = base.Fetch(fetchXml);
				}
				catch (System.Web.Services.Protocols.SoapException se)
				{
					_ThrowException(se);
				}
				return results;
			}
				
			private void _ThrowException(System.Web.Services.Protocols.SoapException exception)
			{
				throw new Exception(exception.Detail.InnerXml, exception);
			}
		}
		
		private bool _HasPrivilege3(
			WelreRio.Dynamics.Crm3.MetadataService.SecurityPrivilege[] privs, 
			WelreRio.Dynamics.Crm3.MetadataService.PrivilegeType privType)
		{
			return Array.Exists(privs, delegate (WelreRio.Dynamics.Crm3.MetadataService.SecurityPrivilege item)
				{ return item.PrivilegeType == privType; });
		}

		/// <summary>
		/// Creates the service, metadata and discovery proxies, using the gzip variants when
		/// Compression is set, and applies the shared settings. It then authenticates by deployment
		/// type: Premise, Live and Hosted each fill m_organizations and a service token, and any
		/// other type throws. Any failure disposes and nulls all three proxies.
		/// </summary>
		private void _Connect4()
		{
			if (Compression)
			{
				this.m_service4 = new GzipCrmService4();
				this.m_metadata4 = new GzipMetadataService4();
				this.m_disco4 = new GzipDiscoveryService4();
			}
			else
			{
				this.m_service4 = new CrmService4();
				this.m_metadata4 = new MetadataService4();
				this.m_disco4 = new CrmDiscoveryService();
			}

			try
			{
				m_service4.UserAgent = m_metadata4.UserAgent = m_disco4.UserAgent = Res.Common.LibraryTitle;
				m_service4.Timeout = m_metadata4.Timeout = m_disco4.Timeout = ServerTimeout * 1000;
				m_service4.PreAuthenticate = m_metadata4.PreAuthenticate = m_disco4.PreAuthenticate = true;
				m_service4.UnsafeAuthenticatedConnectionSharing =
					m_metadata4.UnsafeAuthenticatedConnectionSharing =
					m_disco4.UnsafeAuthenticatedConnectionSharing = ConnectionSharing;

				if (ConnectionSharing)
					m_service4.ConnectionGroupName = m_metadata4.ConnectionGroupName = m_disco4.ConnectionGroupName = "default";

				if (!string.IsNullOrEmpty(ProxyHost))
				{
					WebProxy proxyServer = new WebProxy(ProxyHost, ProxyPort);
					if (string.IsNullOrEmpty(ProxyUser))
						proxyServer.UseDefaultCredentials = true;
					else
						proxyServer.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
					if (!string.IsNullOrEmpty(ProxyBypassList))
						proxyServer.BypassList = ProxyBypassList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
					proxyServer.BypassProxyOnLocal = ProxyBypassLocal;
					
					m_service4.Proxy = m_metadata4.Proxy = m_disco4.Proxy = proxyServer;
				}
					
				switch (DeploymentType)
				{
					case CrmConnectionManager.DeploymentTypes.Premise:
						_ConnectPremise();
						break;
					case CrmConnectionManager.DeploymentTypes.Live:
						_ConnectLive(); 
						break;
					case CrmConnectionManager.DeploymentTypes.Hosted:
						_ConnectHosted();
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, 
							DeploymentType));
				}

				// Only the service token carries the caller id. The metadata token built below
				// does not get it.
				if (!string.IsNullOrEmpty(CallerId))
					m_service4.CrmAuthenticationTokenValue.CallerId = new Guid(CallerId);

				// The metadata proxy has its own generated token class, so the authentication
				// type, organization and ticket are copied from the service token one by one.
				WelreRio.Dynamics.Crm.MetadataService.CrmAuthenticationToken mcAuthToken = 
					new WelreRio.Dynamics.Crm.MetadataService.CrmAuthenticationToken();
				
				mcAuthToken.AuthenticationType = m_service4.CrmAuthenticationTokenValue.AuthenticationType;
				mcAuthToken.OrganizationName = m_service4.CrmAuthenticationTokenValue.OrganizationName;
				mcAuthToken.CrmTicket = m_service4.CrmAuthenticationTokenValue.CrmTicket;

				m_metadata4.CrmAuthenticationTokenValue = mcAuthToken;
			}
			catch
			{
				m_service4.Dispose();
				m_service4 = null;
				m_metadata4.Dispose();
				m_metadata4 = null;
				m_disco4.Dispose();
				m_disco4 = null;
				throw;
			}
		}

		/// <summary>
		/// Uses Windows credentials: default ones when ServerUser is empty, otherwise a
		/// NetworkCredential with the domain returned by Utils.GetDomainFromUser, which may also
		/// change the user name. Discovery lists the organizations. With OrganizationName set, that
		/// organization's service and metadata URLs are used. With it empty only m_organizations is
		/// filled, and GetOrganizations reads from it.
		/// </summary>
		private void _ConnectPremise()
		{
			m_disco4.Url = GetUrl(string.Format(Consts.DiscoverPremise_1P, ServerHost), "http");

			m_service4.UseDefaultCredentials = 
				m_metadata4.UseDefaultCredentials =
				m_disco4.UseDefaultCredentials = 
				string.IsNullOrEmpty(ServerUser);

			if (!m_service4.UseDefaultCredentials)
			{
				string u = ServerUser;
				string domain = Utils.GetDomainFromUser(ref u);

				m_service4.Credentials = m_metadata4.Credentials = m_disco4.Credentials =
					new NetworkCredential(u, ServerPassword, domain);
			}

			RetrieveOrganizationsRequest orgRequest = new RetrieveOrganizationsRequest();

			RetrieveOrganizationsResponse orgResponse = (RetrieveOrganizationsResponse)m_disco4.Execute(orgRequest);

			m_organizations = orgResponse.OrganizationDetails;

			Service.CrmAuthenticationToken authCrmToken = new Service.CrmAuthenticationToken();

			// The token type is 0 here, 1 in _ConnectLive and 2 in _ConnectHosted.
			authCrmToken.AuthenticationType = 0;

			m_service4.CrmAuthenticationTokenValue = authCrmToken;

			if (!string.IsNullOrEmpty(OrganizationName))
			{
				OrganizationDetail orgDetail = _GetOrganization4();
			
				authCrmToken.OrganizationName = orgDetail.OrganizationName;

				m_service4.Url = orgDetail.CrmServiceUrl;
				m_metadata4.Url = orgDetail.CrmMetadataServiceUrl;
			}
		}

		/// <summary>
		/// Points the three proxies at ServerHost by replacing crm.dynamics.com in their current
		/// URLs. It gets the logon policy from discovery, signs in through LogonManager for a
		/// passport ticket and navigation data, and lists organizations with that ticket. With
		/// OrganizationName set, it also requests a CRM ticket for that organization, puts it on
		/// the service token, and switches to the organization's URLs.
		/// </summary>
		private void _ConnectLive()
		{
			m_service4.Url = m_service4.Url.Replace("crm.dynamics.com", ServerHost);
			m_metadata4.Url = m_metadata4.Url.Replace("crm.dynamics.com", ServerHost);
			m_disco4.Url = m_disco4.Url.Replace("crm.dynamics.com", ServerHost);

			RetrievePolicyResponse orgResponse = (RetrievePolicyResponse)m_disco4.Execute(new RetrievePolicyRequest());

			string passportTicket = string.Empty;
			using (WelreRio.LiveId.LogonManager logonManager = new WelreRio.LiveId.LogonManager())
			{
				passportTicket = logonManager.Logon(
					ServerUser, ServerPassword, ServerHost,
					orgResponse.Policy, "Production", ServerTimeout);

				logonManager.GetNavigationData(string.Empty, string.Empty,
					ref m_navigateUrl, ref m_navigateData);
			}

			RetrieveOrganizationsRequest orgRequest = new RetrieveOrganizationsRequest();
			orgRequest.PassportTicket = passportTicket;

			RetrieveOrganizationsResponse orgResponse2 = (RetrieveOrganizationsResponse)m_disco4.Execute(orgRequest);

			m_organizations = orgResponse2.OrganizationDetails;

			Service.CrmAuthenticationToken authCrmToken = new Service.CrmAuthenticationToken();

			authCrmToken.AuthenticationType = 1;

			m_service4.CrmAuthenticationTokenValue = authCrmToken;

			if (!string.IsNullOrEmpty(OrganizationName))
			{
				OrganizationDetail orgDetail = _GetOrganization4();

				RetrieveCrmTicketRequest orgTicketRequest = new RetrieveCrmTicketRequest();
				orgTicketRequest.OrganizationName = orgDetail.OrganizationName;
				orgTicketRequest.PassportTicket = passportTicket;

				RetrieveCrmTicketResponse orgTicketResponse = (RetrieveCrmTicketResponse)m_disco4.Execute(orgTicketRequest);

				authCrmToken.OrganizationName = orgTicketResponse.OrganizationDetail.OrganizationName;
				authCrmToken.CrmTicket = orgTicketResponse.CrmTicket;

				m_service4.Url = orgDetail.CrmServiceUrl;
				m_metadata4.Url = orgDetail.CrmMetadataServiceUrl;
			}
		}

		/// <summary>
		/// Sends ServerUser and ServerPassword inside the discovery requests rather than as HTTP
		/// credentials. Once an organization is chosen, the service token gets its CRM ticket and
		/// the URLs switch to the organization's. The navigation URL becomes the sign-in page on
		/// the service URL's host, with the user name and password as form data.
		/// </summary>
		private void _ConnectHosted()
		{
			m_disco4.Url = GetUrl(string.Format(Consts.DiscoverHosted_1P, ServerHost), "http");

			RetrieveOrganizationsRequest orgRequest = new RetrieveOrganizationsRequest();
			orgRequest.UserId = ServerUser;
			orgRequest.Password = ServerPassword;

			RetrieveOrganizationsResponse orgResponse = (RetrieveOrganizationsResponse)m_disco4.Execute(orgRequest);

			m_organizations = orgResponse.OrganizationDetails;

			Service.CrmAuthenticationToken authCrmToken = new Service.CrmAuthenticationToken();

			authCrmToken.AuthenticationType = 2;

			m_service4.CrmAuthenticationTokenValue = authCrmToken;

			if (!string.IsNullOrEmpty(OrganizationName))
			{
				OrganizationDetail orgDetail = _GetOrganization4();

				RetrieveCrmTicketRequest orgTicketRequest = new RetrieveCrmTicketRequest();
				orgTicketRequest.OrganizationName = orgDetail.OrganizationName;
				orgTicketRequest.UserId = ServerUser;
				orgTicketRequest.Password = ServerPassword;

				RetrieveCrmTicketResponse orgTicketResponse = (RetrieveCrmTicketResponse)m_disco4.Execute(orgTicketRequest);

				authCrmToken.OrganizationName = orgTicketResponse.OrganizationDetail.OrganizationName;
				authCrmToken.CrmTicket = orgTicketResponse.CrmTicket;

				m_service4.Url = orgDetail.CrmServiceUrl;
				m_metadata4.Url = orgDetail.CrmMetadataServiceUrl;

				m_navigateUrl = string.Format("https://{0}/signin.aspx", new Uri(orgDetail.CrmServiceUrl).Host);
				m_navigateData = string.Format(Consts.HostedNavigateData_2P, ServerUser, ServerPassword);
			}
		}

		/// <summary>
		/// Turns on response decompression and wraps each outgoing WebRequest in GzipWebRequest.
		/// _Connect4 uses it for discovery when Compression is set.
		/// </summary>
		class GzipDiscoveryService4 : CrmDiscoveryService
		{
			public GzipDiscoveryService4()
			{
				EnableDecompression = true;
			}

			protected override WebRequest GetWebRequest(Uri uri)
			{
				return new WelreRio.SqlServer.SSIS.GzipWebRequest(base.GetWebRequest(uri));
			}
		}

		/// <summary>
		/// Wraps SOAP faults the same way as CrmServiceEx3. Because Execute is hidden with new, the
		/// wrapping applies through m_metadata4, which is typed MetadataService4.
		/// </summary>
		internal class MetadataService4 : WelreRio.Dynamics.Crm.MetadataService.MetadataService
		{
			public MetadataService4()
			{ }

			public new WelreRio.Dynamics.Crm.MetadataService.MetadataServiceResponse Execute(
				WelreRio.Dynamics.Crm.MetadataService.MetadataServiceRequest Request)
			{
				WelreRio.Dynamics.Crm.MetadataService.MetadataServiceResponse results = null;
				try
				{
					results = base.Execute(Request);
				}
				catch (System.Web.Services.Protocols.SoapException se)
				{
					_ThrowException(se);
				}
				return results;
			}

			private void _ThrowException(System.Web.Services.Protocols.SoapException exception)
			{
				throw new Exception(exception.Detail.InnerXml, exception);
			}
		}

		/// <summary>
		/// Gzip variant of the metadata proxy. It keeps the fault wrapping of MetadataService4.
		/// </summary>
		class GzipMetadataService4 : MetadataService4
		{
			public GzipMetadataService4()
			{
				EnableDecompression = true;
			}

			protected override WebRequest GetWebRequest(Uri uri)
			{
				return new WelreRio.SqlServer.SSIS.GzipWebRequest(base.GetWebRequest(uri));
			}
		}

		/// <summary>
		/// The Premise, Live and Hosted counterpart of CrmServiceEx3, wrapping SOAP faults from
		/// Execute and Fetch when called through m_service4.
		/// </summary>
		internal class CrmService4 : WelreRio.Dynamics.Crm.Service.CrmService
		{
			public CrmService4()
			{ }

			public new WelreRio.Dynamics.Crm.Service.Response Execute(
				WelreRio.Dynamics.Crm.Service.Request Request)
			{
				WelreRio.Dynamics.Crm.Service.Response results = null;
				try
				{
					results = base.Execute(Request);
				}
				catch (System.Web.Services.Protocols.SoapException se)
				{
					_ThrowException(se);
				}
				return results;
			}

			public new string Fetch(string fetchXml) 
			{
				string results = string.Empty;
				try
				{
					results = base.Fetch(fetchXml);
				}
				catch (System.Web.Services.Protocols.SoapException se)
				{
					_ThrowException(se);
				}
				return results;
			}

			private void _ThrowException(System.Web.Services.Protocols.SoapException exception)
			{
				throw new Exception(exception.Detail.InnerXml, exception);
			}
		}

		/// <summary>
		/// Gzip variant of the service proxy. It keeps the fault wrapping of CrmService4.
		/// </summary>
		class GzipCrmService4 : CrmService4
		{
			public GzipCrmService4()
			{
				this.EnableDecompression = true;
			}

			protected override WebRequest GetWebRequest(Uri uri)
			{
				return new WelreRio.SqlServer.SSIS.GzipWebRequest(base.GetWebRequest(uri));
			}
		}

		/// <summary>
		/// Returns true if any privilege entry has the requested type. PrivilegeType is nullable
		/// here, hence the .Value.
		/// </summary>
		private bool _HasPrivilege4(
			WelreRio.Dynamics.Crm.MetadataService.SecurityPrivilegeMetadata[] privs, 
			WelreRio.Dynamics.Crm.MetadataService.PrivilegeType privType)
		{
			return Array.Exists(privs, delegate (WelreRio.Dynamics.Crm.MetadataService.SecurityPrivilegeMetadata item)
				{ return item.PrivilegeType.Value == privType; });
		}
		
		/// <summary>
		/// Returns the friendly names in discovery order, or an empty array when no organizations
		/// were loaded.
		/// </summary>
		private string[] _GetOrganizations4()
		{
			ArrayList temp = new ArrayList();

			if (m_organizations != null)
			{
				foreach (OrganizationDetail od in m_organizations)
					temp.Add(od.FriendlyName);
			}

			return (string[])temp.ToArray(typeof(string));
		}

		/// <summary>
		/// Finds OrganizationName among the discovered organizations by friendly name, ignoring
		/// case. It throws InvalidOrganization when none matches.
		/// </summary>
		private OrganizationDetail _GetOrganization4()
		{
			object details = Array.Find(m_organizations,
				delegate (OrganizationDetail item)
				{
					return item.FriendlyName.Equals(OrganizationName, StringComparison.OrdinalIgnoreCase);
				});

			if (details == null)
				throw new Exception(Res.Connections.InvalidOrganization);

			return (OrganizationDetail)details;
		}
		
		private bool m_compression;
		private bool m_connectionSharing;
		private int m_proxyPort;
		private bool m_proxyBypassLocal;
		/// <summary>
		/// This is set only for Crm2011, and its presence alone makes IsConnected true.
		/// </summary>
		private Connection2011 m_connection2011;
		/// <summary>
		/// Maps entity name to EntityCache. It stays null until the first GetEntityCache call and
		/// is reset to null by Close.
		/// </summary>
		private Hashtable m_entityCache;
		/// <summary>
		/// Maps type code to logical name and back. It stays null until first use and is reset to
		/// null by Close.
		/// </summary>
		private DualHashtable m_entityTypeCode;
		private Version m_serverVersion;
		
		/// <summary>
		/// Holds the full settings text. A non-empty value makes _Construct read every property
		/// from it.
		/// </summary>
		internal string m_connectionString = string.Empty;
		/// <summary>
		/// Most methods read this on every call rather than once at Connect, so it must match the
		/// connection that was built.
		/// </summary>
		private CrmConnectionManager.DeploymentTypes m_depType = CrmConnectionManager.DeploymentTypes.Crm2011;
		private string m_serverHost = string.Empty;
		private string m_serverUser = string.Empty;
		private string m_serverPwd = string.Empty;
		private string m_orgName = string.Empty;
		/// <summary>
		/// Timeout in seconds, matching Consts.DefaultServerTimeout.
		/// </summary>
		private int m_serverTimeout = 100;
		/// <summary>
		/// This is true by default, which makes Close and Dispose leave the connection open.
		/// </summary>
		private bool m_retainSameConnection = true;

		private string m_liveUrl = Consts.DefaultLive;
		private string m_callerId = string.Empty;
		private string m_proxyHost = string.Empty;
		private string m_proxyUser = string.Empty;
		private string m_proxyPwd = string.Empty;
		private string m_proxyBypassList = string.Empty;

		private string m_navigateUrl = string.Empty;
		private string m_navigateData = string.Empty;

		private Dynamics.Crm3.MetadataService.MetadataService m_metadata3;
		private CrmServiceEx3 m_service3;
		private MetadataService4 m_metadata4;
		private CrmService4 m_service4;
		private CrmDiscoveryService m_disco4;
		/// <summary>
		/// Discovery fills this in the Premise, Live and Hosted paths. Crm3 and Crm2011 leave it
		/// null.
		/// </summary>
		private OrganizationDetail[] m_organizations;
	}
}
