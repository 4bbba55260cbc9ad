/*
 * Wraps the CRM 2011 discovery and organization web service clients for a shared Connection
 * object, configuring both from its host, credentials, proxy, timeout and compression settings.
 * Connect must run first. It builds the discovery client and then the organization client. When no
 * organization URL is set, it uses discovery to list organizations and take the service endpoint
 * of the named one. WhoAmI and RetrieveVersion then check the link and store the server version
 * back on the Connection. Fetch, CacheEntityList, GetService and SetCallerId use the clients
 * stored by Connect, GetOrganizations reads the organization list it stored, and Close disposes
 * both clients.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Security;
using System.Xml;
using System.Net;
using WelreRio.SqlServer.SSIS;
using WelreRio.Dynamics.Crm2011.OrganizationService;

namespace WelreRio.Dynamics.Crm
{
	internal sealed class Connection2011
	{
		public static class Consts
		{
			public const string DiscoverXRM_1P =
				"{0}/XRMServices/2011/Discovery.svc";
		}

		/// <summary>
		/// Shared settings object; Connect reads its server, proxy and organization settings and
		/// writes ServerVersion back into it.
		/// </summary>
		private Connection conn;
		private Dynamics.Crm2011.DiscoveryService.DiscoveryServiceClient serviceDisco;
		private Dynamics.Crm2011.OrganizationService.OrganizationServiceClient serviceCrm;
		/// <summary>
		/// Filled only when Connect ran discovery, that is, when no organization URL was
		/// configured; GetOrganizations and GetOrganizationDetail read it.
		/// </summary>
		private Dynamics.Crm2011.DiscoveryService.OrganizationDetail[] organizations;

		public Connection2011(Connection conn)
		{
			this.conn = conn;
		}

		public void Connect()
		{
			// Stays null when no proxy host is set, so both clients get a null Proxy and the
			// service point lookup below gets a null proxy.
			WebProxy proxy = null;

			if (!string.IsNullOrEmpty(conn.ProxyHost))
			{
				proxy = new WebProxy(conn.ProxyHost, conn.ProxyPort);

				// Without a proxy user name the proxy authenticates with the process's default
				// credentials.
				if (string.IsNullOrEmpty(conn.ProxyUser))
					proxy.UseDefaultCredentials = true;
				else
					proxy.Credentials = new NetworkCredential(conn.ProxyUser,
						conn.ProxyPassword);

				// The bypass list is split on ";" and empty pieces are dropped, e.g. "a;;b;" gives
				// the two entries "a" and "b".
				if (!string.IsNullOrEmpty(conn.ProxyBypassList))
					proxy.BypassList = conn.ProxyBypassList.Split(new string[] { ";" },
						StringSplitOptions.RemoveEmptyEntries);

				proxy.BypassProxyOnLocal = conn.ProxyBypassLocal;
			}

			this.serviceDisco = new Dynamics.Crm2011.DiscoveryService.DiscoveryServiceClient();
			this.serviceDisco.DeviceFolder = SqlServer.SSIS.Utils.GetInstallFolder();
			this.serviceDisco.Url = Connection.GetUrl(
				string.Format(Consts.DiscoverXRM_1P, conn.ServerHost), "QueryEntities");
			this.serviceDisco.Username = conn.ServerUser;
			this.serviceDisco.Password = conn.ServerPassword;
			// ServerTimeout is in seconds and the client wants milliseconds, e.g. 120 becomes
			// 120000.
			this.serviceDisco.Timeout = conn.ServerTimeout * 1000;
			this.serviceDisco.UnsafeAuthenticatedConnectionSharing =
				conn.ConnectionSharing;
			this.serviceDisco.Proxy = proxy;
			this.serviceDisco.Compression = conn.Compression;

			// Covers the organization client setup and every remote call; on failure both clients
			// are disposed and cleared before the exception is rethrown.
			try
			{
				this.serviceCrm = new Dynamics.Crm2011.OrganizationService.
					OrganizationServiceClient();
				this.serviceCrm.DeviceFolder = SqlServer.SSIS.Utils.GetInstallFolder();
				this.serviceCrm.Url = conn.OrganizationUrl;
				// The organization client copies its credentials, timeout, sharing flag and proxy
				// from the discovery client, so both talk to the server the same way.
				this.serviceCrm.Username = serviceDisco.Username;
				this.serviceCrm.Password = serviceDisco.Password;
				this.serviceCrm.Timeout = serviceDisco.Timeout;
				this.serviceCrm.UnsafeAuthenticatedConnectionSharing =
					serviceDisco.UnsafeAuthenticatedConnectionSharing;
				this.serviceCrm.Proxy = serviceDisco.Proxy;
				this.serviceCrm.Compression = conn.Compression;
				this.serviceCrm.CallerId = conn.CallerId;
				// Default version for a directly configured URL; replaced by the organization's
				// own version when discovery picks an organization.
				this.serviceCrm.ServiceVersion = new Version("5.0");
				this.serviceCrm.UserAgent = "UserAgent";

				// Discovery runs only when no organization URL was configured.
				if (string.IsNullOrEmpty(this.serviceCrm.Url))
				{
					Dynamics.Crm2011.DiscoveryService.RetrieveOrganizationsRequest requestToRetrieveOrganizations =
						new Dynamics.Crm2011.DiscoveryService.RetrieveOrganizationsRequest();
					Dynamics.Crm2011.DiscoveryService.RetrieveOrganizationsResponse responseToRetrieveOrganizations =
						(Dynamics.Crm2011.DiscoveryService.RetrieveOrganizationsResponse)
						this.serviceDisco.Execute(requestToRetrieveOrganizations);
					this.organizations = responseToRetrieveOrganizations.Details.
						ToArray();

					// Without an organization name the list is still stored, but Url stays empty,
					// so the checks below are skipped and ServerVersion is left unset.
					if (!string.IsNullOrEmpty(conn.OrganizationName))
					{
						// Throws when no organization matches the configured name.
						Dynamics.Crm2011.DiscoveryService.OrganizationDetail org =
							GetOrganizationDetail();
						this.serviceCrm.ServiceVersion =
							new Version(org.OrganizationVersion);

						// The first OrganizationService endpoint wins; if there is none, Url stays
						// empty and the checks below are skipped.
						foreach (KeyValuePair<
							Dynamics.Crm2011.DiscoveryService.EndpointType, string> pair in
							org.Endpoints)
						{
							if (pair.Key ==
								Dynamics.Crm2011.DiscoveryService.EndpointType.
								OrganizationService)
							{
								this.serviceCrm.Url = pair.Value;
								break;
							}
						}
					}
				}

				if (!string.IsNullOrEmpty(this.serviceCrm.Url))
				{
					// disable the servicepoint Expect100Continue property to speed things up 
					ServicePointManager.FindServicePoint(serviceCrm.Url, proxy).
						Expect100Continue = false;

					// WhoAmI is the first real call on the organization service. It checks the
					// credentials and URL. RetrieveVersion then supplies the server version
					// returned in the "Version" field.
					OrganizationRequest whoAmIRequest = new OrganizationRequest();
					whoAmIRequest.RequestName = "WhoAmI";
					OrganizationResponse whoAmIResponse =
						(OrganizationResponse)serviceCrm.Execute(whoAmIRequest);
					OrganizationRequest versionRequest = new OrganizationRequest();
					versionRequest.RequestName = "RetrieveVersion";
					OrganizationResponse versionResponse =
						(OrganizationResponse)serviceCrm.Execute(versionRequest);
					// The "Version" value is a dotted string such as "5.0", parsed into a Version.
					conn.ServerVersion = new Version((string)
						versionResponse["Version"]);
				}
			}
			catch
			{
				this.serviceDisco.Dispose();
				this.serviceDisco = null;
				this.serviceCrm.Dispose();
				this.serviceCrm = null;
				throw;
			}
		}

		/// <summary>
		/// Null checks let Close run more than once or before Connect; the organization client is
		/// disposed before the discovery client.
		/// </summary>
		public void Close()
		{
			if (this.serviceCrm != null)
			{
				this.serviceCrm.Dispose();
				this.serviceCrm = null;
			}
			if (this.serviceDisco != null)
			{
				this.serviceDisco.Dispose();
				this.serviceDisco = null;
			}
		}

		/// <summary>
		/// Code 0 returns the organization client and 2 the discovery client; any other code,
		/// including 1, throws. The result is null before Connect or after Close.
		/// </summary>
		public object GetService(int serviceType)
		{
			object service = null;

			switch (serviceType)
			{
				case 0:

					service = serviceCrm;
					break;

				case 2:

					service = serviceDisco;
					break;

				default:

					throw new Exception(string.Format(
						Res.Common.UnhandledType_1P, serviceType));
			}

			return (service);
		}

		/// <summary>
		/// Each organization becomes "FriendlyName (UniqueName)", e.g. "Sales (sales01)", the same
		/// form GetOrganizationDetail accepts as a name.
		/// </summary>
		public string[] GetOrganizations()
		{
			ArrayList orgs = new ArrayList();

			foreach (Dynamics.Crm2011.DiscoveryService.OrganizationDetail org in
				organizations)
			{
				orgs.Add(GetOrganizationMoniker(org));
			}

			return ((string[])orgs.ToArray(typeof(string)));
		}

		/// <summary>
		/// With PrivilegeType.None every cached entity name is returned. Otherwise an entity is
		/// dropped only when it is not importable, lacks the privilege and is not reported missing.
		/// The order follows Hashtable enumeration, so it is unspecified.
		/// </summary>
		public ArrayList GetEntityList(int privilege)
		{
			ArrayList entities = new ArrayList();

			Hashtable entityCache = conn.GetEntityCache();
			Dynamics.Crm2011.OrganizationService.PrivilegeType privType = (
				Dynamics.Crm2011.OrganizationService.PrivilegeType)privilege;

			foreach (Connection.EntityCache entity in entityCache.Values)
			{
				Dynamics.Crm2011.OrganizationService.EntityMetadata metadata =
					(Dynamics.Crm2011.OrganizationService.EntityMetadata)
					entity.Metadata;

				if (privType != PrivilegeType.None)
				{
					if (!metadata.IsImportable.Value &&
						!HasPrivilege(metadata.Privileges, privType) &&
						!conn.IsMissingEntity(entity.Name))
						continue;
				}

				entities.Add(entity.Name);
			}

			return (entities);
		}

		/// <summary>
		/// Runs the FetchXML through RetrieveMultiple and serializes one page into a result element
		/// with more-records and paging-cookie attributes and one entity element per record. Each
		/// attribute is written in a form chosen by the type of its value.
		/// </summary>
		public string Fetch(string fetchXml)
		{
			OrganizationRequest query = new OrganizationRequest();
			query.RequestName = "RetrieveMultiple";
			Dynamics.Crm2011.OrganizationService.FetchExpression fe =
				new Dynamics.Crm2011.OrganizationService.FetchExpression();
			fe.Query = fetchXml;
			query["Query"] = fe;
			OrganizationResponse result = serviceCrm.Execute(query);
			Dynamics.Crm2011.OrganizationService.EntityCollection ec =
				(Dynamics.Crm2011.OrganizationService.EntityCollection)result["EntityCollection"];

			StringBuilder xml = new StringBuilder();

			xml.Append(string.Format(
				"<result more-records=\"{0}\" paging-cookie=\"{1}\">",
				ec.MoreRecords ? "true" : "false",
				SecurityElement.Escape(ec.PagingCookie)));

			for (int i = 0, count = ec.Entities.Length; i < count; i++)
			{
				Dynamics.Crm2011.OrganizationService.Entity entity = ec.Entities[i];
				xml.Append("<entity>");

				foreach (KeyValuePair<string, object> attr in entity.Attributes)
				{
					string logicalName = entity.LogicalName;
					string attribName = attr.Key;
					object value = attr.Value;

					// Aliased values from linked entities are unwrapped so the inner value's type
					// picks the format; the element still uses the alias key as its name.
					Dynamics.Crm2011.OrganizationService.AliasedValue aval =
						value as Dynamics.Crm2011.OrganizationService.AliasedValue;
					if (aval != null)
					{
						string aliasedEntityName = aval.EntityLogicalName;
						string aliasedAttribName = aval.AttributeLogicalName;
						value = aval.Value;
					}

					// RoundtripKind keeps the DateTime kind, so a UTC value ends with "Z".
					if (value is DateTime)
					{
						xml.Append(string.Format(
							"<attribute name=\"{0}\">" +
							"<datetime>{1}</datetime></attribute>",
							attr.Key,
							XmlConvert.ToString((DateTime)value,
							XmlDateTimeSerializationMode.RoundtripKind)));
						continue;
					}
					if (value is Guid)
					{
						xml.Append(string.Format(
							"<attribute name=\"{0}\">" +
							"<guid>{1}</guid></attribute>",
							attr.Key, value));
						continue;
					}
					// The reference's logical name is replaced by the code conn.GetEntityCode
					// returns for it; the display name is escaped.
					if (value is Dynamics.Crm2011.OrganizationService.EntityReference)
					{
						Dynamics.Crm2011.OrganizationService.EntityReference er =
							(Dynamics.Crm2011.OrganizationService.EntityReference)value;
						xml.Append(string.Format(
							"<attribute name=\"{0}\">" +
							"<entityreference>" +
							"<name>{1}</name>" +
							"<logicalname>{2}</logicalname>" +
							"<id>{3}</id>" +
							"</entityreference></attribute>",
							new object[] { attr.Key, SecurityElement.Escape(er.Name),
						conn.GetEntityCode(er.LogicalName), er.Id }));
						continue;
					}
					// The label is looked up in FormattedValues by attribute key and left empty
					// when absent; the numeric option value goes in the value element.
					if (value is Dynamics.Crm2011.OrganizationService.OptionSetValue)
					{
						int index = entity.FormattedValues.FindIndex(
							delegate(KeyValuePair<string, string> pair)
							{
								return (pair.Key == attr.Key);
							});

						xml.Append(string.Format(
							"<attribute name=\"{0}\">" +
							"<optionsetvalue name=\"{1}\">" +
							"<value>{2}</value>" +
							"</optionsetvalue></attribute>",
							attr.Key, SecurityElement.Escape(index != -1 ?
							entity.FormattedValues[index].Value : string.Empty),
							((Dynamics.Crm2011.OrganizationService.OptionSetValue)
							value).Value));
						continue;
					}
					if (value is Dynamics.Crm2011.OrganizationService.Money)
					{
						xml.Append(string.Format(
							"<attribute name=\"{0}\">" +
							"<datetime>{1}</datetime></attribute>",
							attr.Key, SqlServer.SSIS.Utils.ToStringInvariant(
							((Dynamics.Crm2011.OrganizationService.Money)value).Value)));
						continue;
					}
					// Each member of the collection becomes "logicalname:id" from its systemuserid
					// reference, or its fullname when there is none; members are joined with ";".
					if (value is Dynamics.Crm2011.OrganizationService.EntityCollection)
					{
						Dynamics.Crm2011.OrganizationService.EntityCollection ecoll =
							(Dynamics.Crm2011.OrganizationService.EntityCollection)
							value;
						string s = string.Empty;
						foreach (Dynamics.Crm2011.OrganizationService.Entity e in
							ecoll.Entities)
						{
							string v = string.Empty;
							Dynamics.Crm2011.OrganizationService.EntityReference r =
								(Dynamics.Crm2011.OrganizationService.EntityReference)
								Connection2011.FindAttribute(e.Attributes, "systemuserid");
							if (r != null)
							{
								v = string.Join(":",
									new string[] { r.LogicalName, r.Id.ToString() });
							}
							else
							{
								v = (string)Connection2011.FindAttribute(e.Attributes,
									"fullname");
							}
							// The separator is added only once s already has text, so the result
							// has no leading ";".
							if (!string.IsNullOrEmpty(s))
							{
								s += ";";
							}
							s += v;
						}

						xml.Append(string.Format(
							"<attribute name=\"{0}\">" +
							"<datetime>{1}</datetime></attribute>",
							attr.Key, SecurityElement.Escape(s)));
						continue;
					}
					// Binary values are written as Base64 text.
					if (value is byte[])
					{
						xml.Append(string.Format(
							"<attribute name=\"{0}\">" +
							"<datetime>{1}</datetime></attribute>",
							attr.Key, Convert.ToBase64String((byte[])value)));
						continue;
					}
					if (value is
						Dynamics.Crm2011.OrganizationService.BooleanManagedProperty)
					{
						Dynamics.Crm2011.OrganizationService.
							BooleanManagedProperty prop =
							(Dynamics.Crm2011.OrganizationService.
							BooleanManagedProperty)value;
						xml.Append(string.Format(
							"<attribute name=\"{0}\">" +
							"<datetime>{1}</datetime></attribute>",
							attr.Key,
							prop.Value
							));
						continue;
					}
					if (value is
						Dynamics.Crm2011.OrganizationService.
						AttributeRequiredLevelManagedProperty)
					{
						Dynamics.Crm2011.OrganizationService.
							AttributeRequiredLevelManagedProperty prop =
							(Dynamics.Crm2011.OrganizationService.
							AttributeRequiredLevelManagedProperty)value;
						xml.Append(string.Format(
							"<attribute name=\"{0}\">" +
							"<datetime>{1}</datetime></attribute>",
							attr.Key,
							prop.Value));
						continue;
					}
					if (value is String)
					{
						xml.Append(string.Format(
							"<attribute name=\"{0}\">" +
							"<datetime>{1}</datetime></attribute>",
							attr.Key, SecurityElement.Escape((string)value)));
						continue;
					}
					// Selected option values are joined with ";", e.g. 1 and 3 give "1;3",
					// alongside the combined label from FormattedValues.
					if (value is
						Dynamics.Crm2011.OrganizationService.OptionSetValueCollection)
					{
						Dynamics.Crm2011.OrganizationService.OptionSetValueCollection
							oc = (
							Dynamics.Crm2011.OrganizationService.OptionSetValueCollection)
							value;
						string s = string.Empty;
						foreach (Dynamics.Crm2011.OrganizationService.OptionSetValue o in
							oc)
						{
							if (!string.IsNullOrEmpty(s))
							{
								s += ";";
							}
							s += o.Value;
						}

						int index = entity.FormattedValues.FindIndex(
							delegate(KeyValuePair<string, string> pair)
							{
								return (pair.Key == attr.Key);
							});
						xml.Append(string.Format(
							"<attribute name=\"{0}\">" +
							"<optionsetvalue name=\"{1}\">" +
							"<value>{2}</value>" +
							"</optionsetvalue></attribute>",
							attr.Key, SecurityElement.Escape(index != -1 ?
							entity.FormattedValues[index].Value : string.Empty),
							SecurityElement.Escape(s)));
						continue;
					}
					// String.Format writes the flag as "True" or "False", next to its label from
					// FormattedValues.
					if (value is bool)
					{
						int index = entity.FormattedValues.FindIndex(
							delegate(KeyValuePair<string, string> pair)
							{
								return (pair.Key == attr.Key);
							});

						xml.Append(string.Format(
							"<attribute name=\"{0}\">" +
							"<optionsetvalue name=\"{1}\">" +
							"<value>{2}</value>" +
							"</optionsetvalue></attribute>",
							attr.Key, SecurityElement.Escape(index != -1 ?
							entity.FormattedValues[index].Value : string.Empty),
							value));
						continue;
					}
					// Any other type uses the invariant culture, so a decimal such as 2.5 is
					// written as "2.5" whatever the local culture.
					xml.Append(string.Format(
					CultureInfo.InvariantCulture,
					"<attribute name=\"{0}\">" +
					"<datetime>{1}</datetime></attribute>",
					attr.Key,
					value));
				}

				xml.Append("</entity>");
			}

			xml.Append("</result>");

			return (xml.ToString());
		}

		/// <summary>
		/// Requests metadata for every entity, with entity and privilege details and no unpublished
		/// changes. It builds a table keyed by logical name, holding the metadata and the primary
		/// id and name attributes. A repeated logical name overwrites the earlier entry.
		/// </summary>
		public Hashtable CacheEntityList()
		{
			Hashtable entityCache = new Hashtable();

			OrganizationRequest requestEntities = new OrganizationRequest();
			requestEntities.RequestName = "RetrieveAllEntities";
			requestEntities["RetrieveAsIfPublished"] = false;
			requestEntities["EntityFilters"] =
				EntityFilters.Entity | EntityFilters.Privileges;
			EntityMetadata[] entitiesMetadata =
				(EntityMetadata[])serviceCrm.Execute(requestEntities)["EntityMetadata"];

			foreach (EntityMetadata metadata in entitiesMetadata)
			{
				Connection.EntityCache entity = new Connection.EntityCache();
				entity.Metadata = metadata;
				entity.Name = metadata.LogicalName;
				entity.PrimaryKey = metadata.PrimaryIdAttribute;
				entity.PrimaryField = metadata.PrimaryNameAttribute;
				entityCache[entity.Name] = entity;
			}

			return (entityCache);
		}

		/// <summary>
		/// Stores each cached entity's logical name under its numeric object type code.
		/// </summary>
		public DualHashtable GetEntityTypeCode()
		{
			DualHashtable map = new DualHashtable();
			Hashtable entityCache = conn.GetEntityCache();

			foreach (Connection.EntityCache entity in entityCache.Values)
			{
				EntityMetadata metadata = (EntityMetadata)entity.Metadata;
				map[metadata.ObjectTypeCode.Value] = entity.Name;
			}

			return (map);
		}

		/// <summary>
		/// Does nothing before Connect or after Close; otherwise later requests run on behalf of
		/// the given caller.
		/// </summary>
		public void SetCallerId(string callerId)
		{
			if (serviceCrm != null)
			{
				this.serviceCrm.CallerId = callerId;
			}
		}

		#region private methods

		/// <summary>
		/// Matches the configured name against the friendly name or the moniker, ignoring case, so
		/// "sales" matches "Sales" or "Sales (sales01)". The first match wins, and no match throws
		/// InvalidOrganization.
		/// </summary>
		private Dynamics.Crm2011.DiscoveryService.OrganizationDetail GetOrganizationDetail()
		{
			Dynamics.Crm2011.DiscoveryService.OrganizationDetail organization =
				(Dynamics.Crm2011.DiscoveryService.OrganizationDetail)
				Array.Find(this.organizations,
				delegate(Dynamics.Crm2011.DiscoveryService.OrganizationDetail detail)
				{
					return (detail.FriendlyName.
					Equals(conn.OrganizationName,
					StringComparison.OrdinalIgnoreCase) ||
						GetOrganizationMoniker(detail).Equals(conn.OrganizationName,
					StringComparison.OrdinalIgnoreCase)
					);
				});

			if (organization == null)
			{
				throw (new Exception(Res.Connections.InvalidOrganization));
			}
			return (organization);
		}

		/// <summary>
		/// True when any privilege in the metadata has the requested type.
		/// </summary>
		private bool HasPrivilege(
			Dynamics.Crm2011.OrganizationService.SecurityPrivilegeMetadata[] privileges,
			Dynamics.Crm2011.OrganizationService.PrivilegeType privType)
		{
			return (Array.Exists(privileges,
				delegate(Dynamics.Crm2011.OrganizationService.
				SecurityPrivilegeMetadata priv)
				{
					return (priv.PrivilegeType == privType);
				})
				);
		}

		/// <summary>
		/// Returns the value of the first pair whose key equals name, ignoring case.
		/// </summary>
		internal static object FindAttribute(
			Dynamics.Crm2011.OrganizationService.AttributeCollection attribCol,
			string name)
		{
			return (attribCol.Find(
				delegate(KeyValuePair<string, object> pair)
				{
					return (pair.Key.Equals(name,
						StringComparison.OrdinalIgnoreCase));
				}).Value);
		}

		private static string GetOrganizationMoniker(
			Dynamics.Crm2011.DiscoveryService.OrganizationDetail organization)
		{
			return (string.Format("{0} ({1})",
				organization.FriendlyName,
				organization.UniqueName));
		}

		#endregion
	}
}
