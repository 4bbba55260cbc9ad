/*
 * Wraps a shared Connection's settings to reach a Dynamics CRM 2011 server through a discovery
 * client and an organization client. Connect must run first: it builds the optional proxy, fetches
 * the organization list, and, when an organization name is set, creates the organization client
 * and records the server version. Fetch, CacheEntityList and SetCallerId use that organization
 * client, and GetOrganizations reads the cached list. Metadata lookups go through the Connection's
 * entity cache, which CacheEntityList's table can fill. Close disposes both clients.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Security;
using System.Xml;
using WelreRio.Dynamics.Crm2011.DiscoveryService;
using WelreRio.Dynamics.Crm2011.OrganizationService;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Dynamics.Crm
{
	internal class Connection2011
	{
		public class Consts
		{
			public const string DiscoverXRM_1P = "{0}/XRMServices/2011/Discovery.svc";
		}

		/// <summary>
		/// Shared settings object; Connect also writes ServerVersion back into it.
		/// </summary>
		Connection m_connection;
		DiscoveryServiceClient m_disco;
		OrganizationServiceClient m_service;
		/// <summary>
		/// Filled by Connect before any organization is chosen, and read by GetOrganizations and
		/// _GetOrganization.
		/// </summary>
		OrganizationDetail[] m_organizations;

		public Connection2011(Connection connection)
		{
			m_connection = connection;
		}

		public void Connect()
		{
			WebProxy proxy = null;
			if (!string.IsNullOrEmpty(m_connection.ProxyHost))
			{
				// A proxy is built only when a host is set; otherwise null is handed to both
				// clients.
				proxy = new WebProxy(m_connection.ProxyHost, m_connection.ProxyPort);
				if (string.IsNullOrEmpty(m_connection.ProxyUser))
					proxy.UseDefaultCredentials = true;
				else
					proxy.Credentials = new NetworkCredential(m_connection.ProxyUser, m_connection.ProxyPassword);
				if (!string.IsNullOrEmpty(m_connection.ProxyBypassList))
					proxy.BypassList = m_connection.ProxyBypassList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
				proxy.BypassProxyOnLocal = m_connection.ProxyBypassLocal;
			}

			m_disco = new DiscoveryServiceClient();
			m_disco.DeviceFolder = Utils.GetInstallFolder();
			// The discovery path is appended to the server host, so host "srv" becomes
			// "srv/XRMServices/2011/Discovery.svc" before GetUrl receives it with "https".
			m_disco.Url = Connection.GetUrl(string.Format(Consts.DiscoverXRM_1P, m_connection.ServerHost), "https");
			m_disco.Username = m_connection.ServerUser;
			m_disco.Password = m_connection.ServerPassword;
			// The configured timeout is multiplied by 1000, so a setting of 30 becomes 30000.
			m_disco.Timeout = m_connection.ServerTimeout * 1000;
			m_disco.UnsafeAuthenticatedConnectionSharing = m_connection.ConnectionSharing;
			m_disco.Proxy = proxy;
			m_disco.Compression = m_connection.Compression;
			try
			{
				RetrieveOrganizationsRequest orgsRequest = new RetrieveOrganizationsRequest();
				RetrieveOrganizationsResponse response = (RetrieveOrganizationsResponse)m_disco.Execute(orgsRequest);
				m_organizations = response.Details.ToArray();

				// Without an organization name only discovery happens, m_service stays null, and
				// the methods that call it cannot be used.
				if (!string.IsNullOrEmpty(m_connection.OrganizationName))
				{
					OrganizationDetail org = _GetOrganization();

					string orgUri = string.Empty;
					// Takes the first endpoint of type OrganizationService; if there is none,
					// orgUri stays empty.
					foreach (KeyValuePair<EndpointType, string> pair in org.Endpoints)
					{
						if (pair.Key != EndpointType.OrganizationService)
							continue;

						orgUri = pair.Value;
						break;
					}

					ServicePoint servicePoint = ServicePointManager.FindServicePoint(orgUri, proxy);
					// Stops requests to this endpoint from sending an Expect: 100-continue header
					// and waiting for the server's interim reply.
					servicePoint.Expect100Continue = false;

					m_service = new OrganizationServiceClient();
					m_service.DeviceFolder = Utils.GetInstallFolder();
					m_service.Url = orgUri;
					// The organization client reuses the discovery client's credentials, timeout,
					// sharing flag and proxy, so both calls use the same settings.
					m_service.Username = m_disco.Username;
					m_service.Password = m_disco.Password;
					m_service.Timeout = m_disco.Timeout;
					m_service.UnsafeAuthenticatedConnectionSharing = m_disco.UnsafeAuthenticatedConnectionSharing;
					m_service.Proxy = m_disco.Proxy;
					m_service.Compression = m_connection.Compression;
					m_service.CallerId = m_connection.CallerId;
					// The organization's version string is parsed here; a string that is not a
					// version throws, which reaches the cleanup below.
					m_service.ServiceVersion = new Version(org.OrganizationVersion);
					m_service.UserAgent = Res.Common.LibraryTitle;

					OrganizationRequest versionRequest = new OrganizationRequest();
					versionRequest.RequestName = "RetrieveVersion";
					OrganizationResponse versionResponse = m_service.Execute(versionRequest);
					// Asks the server itself for its version and stores it on the shared
					// Connection.
					m_connection.ServerVersion = new Version((string)versionResponse["Version"]);
				}
			}
			catch
			{
				// m_disco is always assigned before the try, so it is disposed unconditionally;
				// the organization client exists only if the failure came after it was created.
				m_disco.Dispose();
				m_disco = null;
				if (m_service != null)
				{
					m_service.Dispose();
					m_service = null;
				}
				throw;
			}
		}

		public void Close()
		{
			if (m_service != null)
			{
				m_service.Dispose();
				m_service = null;
			}
			if (m_disco != null)
			{
				m_disco.Dispose();
				m_disco = null;
			}
		}

		/// <summary>
		/// Code 0 returns the organization client and 2 the discovery client; any other code,
		/// including 1, throws.
		/// </summary>
		public object GetService(int service)
		{
			object obj = null;
			switch (service)
			{
				case 0:
					obj = m_service;
					break;
				case 2:
					obj = m_disco;
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, service));
			}
			return obj;
		}

		/// <summary>
		/// Each entry uses the "Friendly (Unique)" form from _GetOrganizationName.
		/// </summary>
		public string[] GetOrganizations()
		{
			ArrayList list = new ArrayList();
			foreach (WelreRio.Dynamics.Crm2011.DiscoveryService.OrganizationDetail detail in m_organizations)
				list.Add(_GetOrganizationName(detail));
			return (string[])list.ToArray(typeof(string));
		}

		/// <summary>
		/// With PrivilegeType.None every cached entity is listed. Otherwise an entity is left out
		/// only when it is not importable, lacks the requested privilege, and is not reported
		/// missing by the connection.
		/// </summary>
		public ArrayList GetEntityList(int privilege)
		{
			ArrayList list = new ArrayList();
			Hashtable entities = m_connection.GetEntityCache();
			PrivilegeType priv = (PrivilegeType)privilege;
			foreach (Connection.EntityCache item in entities.Values)
			{
				EntityMetadata metadata = (EntityMetadata)item.Metadata;
				if ((priv != PrivilegeType.None) && !metadata.IsImportable.Value && !_HasPrivilege(metadata.Privileges, priv) && !m_connection.IsMissingEntity(item.Name))
					continue;
				list.Add(item.Name);
			}
			return list;
		}

		/// <summary>
		/// Runs the FetchXML through RetrieveMultiple and rewrites the returned records as a
		/// resultset XML string, one result element per record and one child element per attribute.
		/// </summary>
		public string Fetch(string fetchXML)
		{
			OrganizationRequest request = new OrganizationRequest();
			request.RequestName = "RetrieveMultiple";
			FetchExpression expr = new FetchExpression();
			expr.Query = fetchXML;
			request["Query"] = expr;
			OrganizationResponse response = m_service.Execute(request);
			EntityCollection entities = (EntityCollection)response["EntityCollection"];

			System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
			// morerecords is "1" or "0"; the paging cookie is XML-escaped because it is placed in
			// an attribute value.
			strBuilder.Append(string.Format("<resultset morerecords=\"{0}\" paging-cookie=\"{1}\">", entities.MoreRecords ? "1" : "0"
				, SecurityElement.Escape(entities.PagingCookie)));
			int entCount = entities.Entities.Length;
			for (int i = 0; i < entCount; i++)
			{
				Entity ent = entities.Entities[i];
				strBuilder.Append("<result>");
				foreach (KeyValuePair<string, object> attr in ent.Attributes)
				{
					string entName = ent.LogicalName;
					string attrName = attr.Key;
					object attrValue = attr.Value;
					// Aliased values from linked entities are unwrapped first, so the type checks
					// below see the inner value and the metadata lookups use the real entity and
					// attribute names. The element name stays attr.Key.
					AliasedValue aliasedValue = attrValue as AliasedValue;
					if (aliasedValue != null)
					{
						entName = aliasedValue.EntityLogicalName;
						attrName = aliasedValue.AttributeLogicalName;
						attrValue = aliasedValue.Value;
					}
					if (attrValue is DateTime)
					{
						Entity2011 entity = (Entity2011)m_connection.GetEntity(entName);
						IAttribute attribute = entity.GetAttribute(attrName);
						DateTime date = (DateTime)attrValue;
						// Date-only attributes become local dates such as "2020-01-31"; other
						// dates keep their DateTimeKind in the XML round-trip format.
						string val = attribute.AttributeType == (int)Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE
							? date.ToLocalTime().ToString("yyyy-MM-dd")
							: XmlConvert.ToString((DateTime)date, XmlDateTimeSerializationMode.RoundtripKind);
						strBuilder.Append(string.Format("<{0}>{1}</{0}>", attr.Key, val));
						continue;
					}
					if (attrValue is Guid)
					{
						// The doubled braces in the format wrap the GUID text in literal braces.
						strBuilder.Append(string.Format("<{0}>{{{1}}}</{0}>", attr.Key, attrValue));
						continue;
					}
					if (attrValue is EntityReference)
					{
						EntityReference entRef = (EntityReference)attrValue;
						// Both type and idtype carry the entity code looked up from the
						// reference's logical name.
						strBuilder.Append(string.Format("<{0} name=\"{1}\" type=\"{2}\" idtype=\"{2}\">{{{3}}}</{0}>", attr.Key
							, SecurityElement.Escape(entRef.Name), m_connection.GetEntityCode(entRef.LogicalName), entRef.Id));
						continue;
					}
					if (attrValue is OptionSetValue)
					{
						OptionSetValue optVal = (OptionSetValue)attrValue;
						// The option's label, looked up by its numeric value, goes in the name
						// attribute, and the number becomes the element text.
						string optName = m_connection.GetAttributeCodeName(entName, attrName, optVal.Value);
						strBuilder.Append(string.Format("<{0} name=\"{1}\">{2}</{0}>", attr.Key, SecurityElement.Escape(optName), optVal.Value));
						continue;
					}
					if (attrValue is Money)
					{
						Money money = (Money)attrValue;
						strBuilder.Append(string.Format("<{0}>{1}</{0}>", attr.Key, Utils.ToStringInvariant(money.Value)));
						continue;
					}
					if (attrValue is EntityCollection)
					{
						EntityCollection coll = (EntityCollection)attrValue;
						string val = string.Empty;
						// Each party becomes "logicalname:id" from partyid, or the addressused
						// text when there is no partyid, joined by ";". Two parties therefore read
						// "contact:<id1>;account:<id2>".
						foreach (Entity item in coll.Entities)
						{
							string elem = string.Empty;
							EntityReference entRef = (EntityReference)FindAttribute(item.Attributes, "partyid");
							if (entRef != null)
								elem = string.Join(":", new string[] { entRef.LogicalName, entRef.Id.ToString() });
							else
								elem = (string)FindAttribute(item.Attributes, "addressused");
							if (!string.IsNullOrEmpty(val))
								val += ";";
							val += elem;
						}
						strBuilder.Append(string.Format("<{0}>{1}</{0}>", attr.Key, SecurityElement.Escape(val)));
						continue;
					}
					if (attrValue is byte[])
					{
						string encoded = Convert.ToBase64String((byte[])attrValue);
						strBuilder.Append(string.Format("<{0}>{1}</{0}>", attr.Key, encoded));
						continue;
					}
					if (attrValue is BooleanManagedProperty)
					{
						BooleanManagedProperty boolVal = (BooleanManagedProperty)attrValue;
						strBuilder.Append(string.Format("<{0}>{1}</{0}>", attr.Key, boolVal.Value));
						continue;
					}
					if (attrValue is AttributeRequiredLevelManagedProperty)
					{
						AttributeRequiredLevelManagedProperty reqVal = (AttributeRequiredLevelManagedProperty)attrValue;
						strBuilder.Append(string.Format("<{0}>{1}</{0}>", attr.Key, reqVal.Value));
						continue;
					}
					if (attrValue is string)
					{
						strBuilder.Append(string.Format("<{0}>{1}</{0}>", attr.Key, SecurityElement.Escape((string)attrValue)));
						continue;
					}
					// Any other value is formatted with the invariant culture, so a decimal 1.5 is
					// written "1.5" whatever the thread culture.
					strBuilder.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", attr.Key, attrValue));
				}
				strBuilder.Append("</result>");
			}
			strBuilder.Append("</resultset>");
			return strBuilder.ToString();
		}

		/// <summary>
		/// Requests metadata and privileges for every entity and keys the resulting cache entries
		/// by logical name; a repeated name overwrites the earlier entry.
		/// </summary>
		public Hashtable CacheEntityList()
		{
			Hashtable entities = new Hashtable();
			OrganizationRequest request = new OrganizationRequest();
			request.RequestName = "RetrieveAllEntities";
			request["RetrieveAsIfPublished"] = false;
			request["EntityFilters"] = EntityFilters.Privileges | EntityFilters.Entity;
			OrganizationResponse response = m_service.Execute(request);
			EntityMetadata[] metadata = (EntityMetadata[])response["EntityMetadata"];
			foreach (EntityMetadata item in metadata)
			{
				Connection.EntityCache cache = new Connection.EntityCache();
				cache.Metadata = item;
				cache.Name = item.LogicalName;
				cache.PrimaryKey = item.PrimaryIdAttribute;
				cache.PrimaryField = item.PrimaryNameAttribute;
				entities[cache.Name] = cache;
			}
			return entities;
		}

		/// <summary>
		/// Stores each cached entity's object type code together with its logical name.
		/// </summary>
		public DualHashtable GetEntityTypeCode()
		{
			DualHashtable codes = new DualHashtable();
			Hashtable entities = m_connection.GetEntityCache();
			foreach (Connection.EntityCache item in entities.Values)
			{
				EntityMetadata metadata = (EntityMetadata)item.Metadata;
				codes[metadata.ObjectTypeCode.Value] = item.Name;
			}
			return codes;
		}

		/// <summary>
		/// Does nothing before a successful Connect, when there is no organization client.
		/// </summary>
		public void SetCallerId(string id)
		{
			if (m_service != null)
				m_service.CallerId = id;
		}

		private OrganizationDetail _GetOrganization()
		{
			// Compares case-insensitively against both the friendly name and the "Friendly
			// (Unique)" form, and returns the first organization that matches.
			object obj = Array.Find(m_organizations, delegate(OrganizationDetail org)
			{
				return org.FriendlyName.Equals(m_connection.OrganizationName, StringComparison.OrdinalIgnoreCase)
					|| _GetOrganizationName(org).Equals(m_connection.OrganizationName, StringComparison.OrdinalIgnoreCase);
			});
			if (obj == null)
				throw new Exception(Res.Connections.InvalidOrganization);

			return (OrganizationDetail)obj;
		}

		private bool _HasPrivilege(SecurityPrivilegeMetadata[] privs, PrivilegeType privType)
		{
			// True when any privilege in the array has the requested type.
			return Array.Exists(privs, delegate(SecurityPrivilegeMetadata item)
			{
				return item.PrivilegeType == privType;
			});
		}

		/// <summary>
		/// Matches keys case-insensitively and returns the matched pair's value; Fetch checks the
		/// result for null before using it as a party reference.
		/// </summary>
		internal static object FindAttribute(AttributeCollection attributes, string name)
		{
			KeyValuePair<string, object> pair = attributes.Find(delegate(KeyValuePair<string, object> item)
			{
				return item.Key.Equals(name, StringComparison.OrdinalIgnoreCase);
			});
			return pair.Value;
		}

		private static string _GetOrganizationName(OrganizationDetail org)
		{
			// Produces text such as "Sales (sales01)" from friendly name "Sales" and unique name
			// "sales01".
			return string.Format("{0} ({1})", org.FriendlyName, org.UniqueName);
		}
	}
}
