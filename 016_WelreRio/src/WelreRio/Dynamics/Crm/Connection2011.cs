/*
 * Turns the settings of an owning Connection into two CRM service clients: a discovery client and
 * an organization client. Connect must run first. It builds an optional web proxy and configures
 * the discovery client, then copies those settings into the organization client. When no
 * organization URL is given, it asks discovery for the organizations and takes the service
 * endpoint of the named one. It then sends a RetrieveVersion request and records the server
 * version. The remaining methods use the clients and the organizations array that Connect fills:
 * Fetch flattens fetch results into an XML string, metadata reads go through
 * connection.GetEntityCache(), and Close disposes both clients.
 */
using System;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Security;
using System.Globalization;

using WelreRio.Dynamics.Crm2011;
using WelreRio.SqlServer.SSIS;
using DiscoveryService = WelreRio.Dynamics.Crm2011.DiscoveryService;
using OrganizationService = WelreRio.Dynamics.Crm2011.OrganizationService;

#pragma warning disable

namespace WelreRio.Dynamics.Crm
{
	#region Connection

	/// <summary>
	/// Summary description for CrmConnection.
	/// </summary>
	internal sealed class Connection2011
	{
		#region Constructors

		/// <summary>
		/// Keeps the owning Connection; every later call reads its host, credentials, proxy,
		/// timeout and organization settings.
		/// </summary>
		public Connection2011(Connection connection)
		{
			this.connection = connection;
		}

		#endregion

		#region IConnection Members

		public void Connect()
		{
			WebProxy webProxy = null;
			// A proxy is built only when ProxyHost is set. With no ProxyUser it uses default
			// credentials. The bypass list is split on semicolons with empty entries dropped, so
			// "a;;b" gives two entries.
			if (!String.IsNullOrEmpty(connection.ProxyHost))
			{
				webProxy = new WebProxy(connection.ProxyHost, connection.ProxyPort);
				if (String.IsNullOrEmpty(connection.ProxyUser))
					webProxy.UseDefaultCredentials = true;
				else
					webProxy.Credentials = new NetworkCredential
						(connection.ProxyUser, connection.ProxyPassword);

				if (!String.IsNullOrEmpty(connection.ProxyBypassList))
					webProxy.BypassList = connection.ProxyBypassList.Split(
						new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

				webProxy.BypassProxyOnLocal = connection.ProxyBypassLocal;
			}

			discoveryService = new DiscoveryService.DiscoveryServiceClient();
			discoveryService.DeviceFolder = SqlServer.SSIS.Utils.GetInstallFolder();
			discoveryService.Url = Connection.GetUrl(
				string.Format(Consts.DiscoverXRM_1P, connection.ServerHost), "discovery");
			discoveryService.Username = connection.ServerUser;
			discoveryService.Password = connection.ServerPassword;
			// ServerTimeout is multiplied by 1000, so a setting of 120 becomes 120000.
			discoveryService.Timeout = connection.ServerTimeout * 1000;
			discoveryService.UnsafeAuthenticatedConnectionSharing = connection.ConnectionSharing;
			discoveryService.Proxy = webProxy;
			discoveryService.Compression = connection.Compression;

			try
			{
				crmService = new OrganizationService.OrganizationServiceClient();
				crmService.DeviceFolder = SqlServer.SSIS.Utils.GetInstallFolder();
				crmService.Url = connection.OrganizationUrl;
				crmService.Username = discoveryService.Username;
				crmService.Password = discoveryService.Password;
				crmService.Timeout = discoveryService.Timeout;
				crmService.UnsafeAuthenticatedConnectionSharing = discoveryService.UnsafeAuthenticatedConnectionSharing;
				crmService.Proxy = discoveryService.Proxy;
				crmService.Compression = connection.Compression;
				crmService.CallerId = connection.CallerId;
				crmService.ServiceVersion = new Version("6.0.0.0");
				crmService.UserAgent = "ModernCrmConnectionManager";

				// Do we need discovery mode and use discovery service to retieve the CRM service url for organization specified.
				if (String.IsNullOrEmpty(crmService.Url))
				{
					// Discovery runs only when no OrganizationUrl was given, and it fills the
					// organizations field read by GetOrganizations and GetOrganizationByName. If
					// OrganizationName is empty, the URL stays empty, and the test request below
					// is skipped.
					DiscoveryService.RetrieveOrganizationsRequest request = 
						new DiscoveryService.RetrieveOrganizationsRequest();
					DiscoveryService.RetrieveOrganizationsResponse response = 
						(DiscoveryService.RetrieveOrganizationsResponse)discoveryService.Execute(request);
					organizations = response.Details.ToArray();

					if (!String.IsNullOrEmpty(connection.OrganizationName))
					{
						DiscoveryService.OrganizationDetail details = GetOrganizationByName();
						// Takes the service version reported for the chosen organization, then the
						// first OrganizationService endpoint. If there is no such endpoint, Url
						// stays empty and no test request is sent.
						crmService.ServiceVersion = new Version(details.OrganizationVersion);
						// Retrieve the URL for the organization.
						foreach (var item in details.Endpoints)
						{
							if (item.Key == DiscoveryService.EndpointType.OrganizationService)
							{
								crmService.Url = item.Value;
								break;
							}
						}
					}
				}

				// With a URL known, Expect100Continue is turned off for that service point. A
				// RetrieveVersion call then checks the connection, and its "Version" string is
				// parsed into connection.ServerVersion. A string that cannot be parsed throws into
				// the catch below.
				if (!String.IsNullOrEmpty(crmService.Url))
				{
					// Disable Expect100-Continue.
					ServicePointManager.FindServicePoint(crmService.Url, webProxy).Expect100Continue = false;

					// Execute a test request.
					OrganizationService.OrganizationRequest request = new OrganizationService.OrganizationRequest();
					request.RequestName = "RetrieveVersion";
					var response = crmService.Execute(request);
					connection.ServerVersion = new Version((string)response["Version"]);
				}
			}
			catch
			{
				// On failure, both clients are disposed and their fields cleared before the
				// original exception is rethrown, so a failed Connect leaves no clients stored.
				discoveryService.Dispose();
				discoveryService = null;
				crmService.Dispose();
				crmService = null;
				throw;
			}
		}

		public void Close()
		{
			// Disposes the organization client first, then the discovery client. The null checks
			// make a second Close, or a Close before Connect, do nothing.
			if (crmService != null)
			{
				crmService.Dispose();
				crmService = null;
			}

			if (discoveryService != null)
			{
				discoveryService.Dispose();
				discoveryService = null;
			}
		}


		/// <summary>
		/// Retrieves a CRM webservice.
		/// </summary>
		/// <param name="index">The type of CRM service to be retrieved: 2=Discovery service, 0=Organization service
		/// </param>
		public object GetService(int index)
		{
			object service = null;
			// Index 0 gives the organization client and 2 gives the discovery client; any other
			// index throws. The result is null before Connect or after Close.
			switch (index)
			{
				case 0:
					service = crmService;
					break;
				case 2:
					service = discoveryService;
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, index));
			}
			return service;
		}

		/// <summary>
		/// Returns all organization proper name and unique key.
		/// </summary>
		public string[] GetOrganizations()
		{
			// Formats each discovered organization as "FriendlyName [UniqueName]", for example
			// "Sales [sales01]". It relies on organizations having been filled by the discovery
			// branch of Connect.
			ArrayList names = new ArrayList();
			Array.ForEach(organizations, delegate(DiscoveryService.OrganizationDetail org) { names.Add(FormatOrganizationDescription(org)); });
			return (string[])names.ToArray(typeof(string));
		}

		/// <summary>
		/// Returns all table / entity names in the current CRM webservice organization.
		/// </summary>
		/// <returns>List of table names</returns>
		public ArrayList GetEntityList(int privType)
		{
			ArrayList names = new ArrayList();

			Hashtable cache = connection.GetEntityCache();
			// The integer is cast to PrivilegeType. None lists every cached entity.
			OrganizationService.PrivilegeType pt = (OrganizationService.PrivilegeType)privType;
			foreach(Connection.EntityCache entity in cache.Values)
			{
				OrganizationService.EntityMetadata emd = (OrganizationService.EntityMetadata)entity.Metadata;
				if(pt != OrganizationService.PrivilegeType.None)
				{
					// Otherwise an entity is skipped only when all three tests fail: it is not
					// importable, it lacks the privilege, and it is not flagged by
					// IsMissingEntity. An importable entity is therefore listed even without the
					// privilege.
					if(!emd.IsImportable.Value && 
						!HasPrivilege(emd.Privileges, pt) && 
						!connection.IsMissingEntity(entity.Name))
						continue;
				}
				names.Add(entity.Name);
			}
			return names;
		}

		/// <summary>
		/// Executes a valid CRM fetch.
		/// </summary>
		public string Fetch(string fetch)
		{
			OrganizationService.OrganizationRequest request = new OrganizationService.OrganizationRequest();
			// Wraps the fetch XML in a FetchExpression for a RetrieveMultiple request and reads
			// the "EntityCollection" result.
			request.RequestName = "RetrieveMultiple";
			OrganizationService.FetchExpression expression = new OrganizationService.FetchExpression();
			expression.Query = fetch;
			request["Query"] = expression;
			OrganizationService.OrganizationResponse response = crmService.Execute(request);
			OrganizationService.EntityCollection collection = (OrganizationService.EntityCollection)response["EntityCollection"];

			StringBuilder xml = new StringBuilder();
			// The root carries MoreRecords as lowercase true/false and the escaped paging cookie,
			// so a caller can ask for the next page.
			xml.Append(
				String.Format("<CrmResult MoreRecords=\"{0}\" PagingCookie=\"{1}\">", 
					collection.MoreRecords ? "true" : "false",
					SecurityElement.Escape(collection.PagingCookie)));

			int entitiesLen = collection.Entities.Length;
			for (int i = 0; i < entitiesLen; i++)
			{
				OrganizationService.Entity entity = collection.Entities[i];
					// Each entity becomes an Item element with one child per attribute, named by
					// the attribute key. The first matching type branch below decides the format.
					xml.Append("<Item>");
					foreach(KeyValuePair<string, object> attr in entity.Attributes)
					{
						string fieldName = attr.Key;
						object fieldValue = attr.Value;

						// for aliased values use the data within
						OrganizationService.AliasedValue aliasedValue = fieldValue as OrganizationService.AliasedValue;
						// Aliased values are unwrapped, so the inner value goes through the same
						// type checks.
						if(aliasedValue != null)
						{
							fieldValue = aliasedValue.Value;
						}

						// process special types individually
                        if (fieldValue is DateTime)
                        {
                            // RoundtripKind keeps the DateTime kind, so a UTC value is written
                            // with a trailing "Z".
                            xml.Append(
                                String.Format("<{0}>{1}</{0}>", fieldName,
                                    XmlConvert.ToString((DateTime)fieldValue, XmlDateTimeSerializationMode.RoundtripKind)));
                        }
						else if(fieldValue is Guid)
						{
							xml.Append(String.Format("<{0}>{1}</{0}>", fieldName, fieldValue));
						}
						else if(fieldValue is OrganizationService.EntityReference)
						{
							OrganizationService.EntityReference entityReference = 
								(OrganizationService.EntityReference)fieldValue;
							// A reference writes its escaped display name as Name, its logical
							// name mapped through connection.GetEntityCode as Type, and its id as
							// the text.
							xml.Append(
								String.Format("<{0} Name=\"{1}\" Type=\"{2}\">{3}</{0}>", 
									fieldName, 
									SecurityElement.Escape(entityReference.Name), 
									connection.GetEntityCode(entityReference.LogicalName), 
									entityReference.Id));
						}
						else if(fieldValue is OrganizationService.OptionSetValue)
						{
							// The label is the FormattedValues entry with the same key; if there
							// is none, OptionixLabel is empty. The numeric option value is the
							// text.
							int index = entity.FormattedValues.FindIndex(
								delegate(KeyValuePair<string, string> pair) { return pair.Key == attr.Key; });
							xml.Append(
								String.Format("<{0} OptionixLabel=\"{1}\">{2}</{0}>",
									fieldName, 
									SecurityElement.Escape(index != -1 ? 
										((KeyValuePair<string, string>)entity.FormattedValues[index]).Value : string.Empty), 
									((OrganizationService.OptionSetValue)fieldValue).Value));
						}
						else if(fieldValue is OrganizationService.Money)
						{
							xml.Append(String.Format("<{0}>{1}</{0}>", fieldName, Utils.ToStringInvariant(((OrganizationService.Money)fieldValue).Value)));
						}
						else if(fieldValue is OrganizationService.EntityCollection)
						{
							// Entity collections are flattened into one string with semicolons
							// between entries. An entry is "logicalname:id" when it has a partyid
							// reference and its name attribute otherwise, so two contacts give
							// "contact:<id1>;contact:<id2>".
							OrganizationService.EntityCollection entityList = (OrganizationService.EntityCollection)fieldValue;

							string buffer = String.Empty;
							foreach(OrganizationService.Entity entities in entityList.Entities)
							{
								string item = String.Empty;
								OrganizationService.EntityReference partylist = (OrganizationService.EntityReference)
									FindAttribute(entities.Attributes, "partyid");
								if(partylist != null)
									item = string.Join(":", new string[] {
                                            partylist.LogicalName,
                                            partylist.Id.ToString() });
								else
									item = (string)FindAttribute(entities.Attributes, "name");

								// The separator goes in only once buffer is non-empty, so it never
								// starts the string.
								if(!string.IsNullOrEmpty(buffer))
									buffer += ";";

								buffer += item;
							}

							xml.Append(String.Format("<{0}>{1}</{0}>", fieldName, SecurityElement.Escape(buffer)));
						}
						else if(fieldValue is byte[])
						{
							// Binary values are written as Base64 text.
							xml.Append(String.Format("<{0}>{1}</{0}>", fieldName, Convert.ToBase64String((byte[])fieldValue)));
						}
						else if(fieldValue is OrganizationService.BooleanManagedProperty)
						{
							OrganizationService.BooleanManagedProperty managedProp = (OrganizationService.BooleanManagedProperty)fieldValue;
							xml.Append(String.Format("<{0}>{1}</{0}>", fieldName, managedProp.Value));
						}
						else if(fieldValue is OrganizationService.AttributeRequiredLevelManagedProperty)
						{
							OrganizationService.AttributeRequiredLevelManagedProperty requiredProp = (OrganizationService.AttributeRequiredLevelManagedProperty)fieldValue;
							xml.Append(String.Format("<{0}>{1}</{0}>", fieldName, requiredProp.Value));
						}
						else if(fieldValue is string)
						{
							xml.Append(String.Format("<{0}>{1}</{0}>", fieldName, SecurityElement.Escape((string)fieldValue)));
						}
						else if(fieldValue is OrganizationService.OptionSetValueCollection)
						{
							OrganizationService.OptionSetValueCollection setValues = (OrganizationService.OptionSetValueCollection)fieldValue;

							// Multi-select values are joined with semicolons, so options 1 and 3
							// give "1;3". The label is looked up the same way as for a single
							// option.
							string str = string.Empty;
							foreach(OrganizationService.OptionSetValue item in setValues)
							{
								if(!string.IsNullOrEmpty(str))
									str += ";";

								str += item.Value;
							}

							int index = entity.FormattedValues.FindIndex(
								delegate(KeyValuePair<string, string> pair) { return pair.Key == attr.Key; });
							xml.Append(
								String.Format("<{0} OptionixLabel=\"{1}\">{2}</{0}>",
								fieldName, 
								SecurityElement.Escape(index != -1 ? 
								((KeyValuePair<string, string>)entity.FormattedValues[index]).Value : string.Empty), 
								SecurityElement.Escape(str)));
						}
						else if(fieldValue is bool)
						{
							// A bool is written as its ToString text ("True" or "False"), with its
							// formatted label as OptionixLabel.
							int index = entity.FormattedValues.FindIndex(
								delegate(KeyValuePair<string, string> pair) { return pair.Key == attr.Key; });
							xml.Append(
								String.Format("<{0} OptionixLabel=\"{1}\">{2}</{0}>",
								fieldName, 
								SecurityElement.Escape(index != -1 ?
								((KeyValuePair<string, string>)entity.FormattedValues[index]).Value : string.Empty), fieldValue));
						}
						else
						{
							// Any other type is formatted with the invariant culture, so a decimal
							// such as 1.5 keeps its dot in any locale.
							xml.Append(
								String.Format(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", fieldName, fieldValue));
						}
					}
					xml.Append("</Item>");
			}
			xml.Append("</CrmResult>");

			return xml.ToString();
		}

		#endregion

		#region Public properties

		public Hashtable CacheEntityList()
		{
			Hashtable ht = new Hashtable();
			
			OrganizationService.OrganizationRequest request = new OrganizationService.OrganizationRequest();
			// Asks for entity and attribute metadata for all entities, with RetrieveAsIfPublished
			// false. Results are keyed by logical name, so a repeated name overwrites the earlier
			// entry.
			request.RequestName = "RetrieveAllEntities";
			request["RetrieveAsIfPublished"] = false;
			request["EntityFilters"] = OrganizationService.EntityFilters.Entity | OrganizationService.EntityFilters.Attributes;

			OrganizationService.EntityMetadata[] entities = 
				(OrganizationService.EntityMetadata[])crmService.Execute(request)["EntityMetadata"];

			foreach(OrganizationService.EntityMetadata entity in entities)
			{
				Connection.EntityCache ec = new Connection.EntityCache();
				ec.Metadata		= entity;
				ec.Name			= entity.LogicalName;
				ec.PrimaryKey	= entity.PrimaryIdAttribute;
				ec.PrimaryField	= entity.PrimaryNameAttribute;

				// Add to the cache.
				ht[ec.Name] = ec;
			}
			return ht;
		}

		public DualHashtable GetEntityTypeCode()
		{
			DualHashtable ht = new DualHashtable();
			// Maps each cached entity's ObjectTypeCode to its logical name.
			foreach (Connection.EntityCache entityCache in connection.GetEntityCache().Values)
			{
				OrganizationService.EntityMetadata entity = (OrganizationService.EntityMetadata)entityCache.Metadata;
				ht[entity.ObjectTypeCode.Value] = entityCache.Name;
			}
			return ht;
		}

		public void SetCallerId(string id)
		{
			// Takes effect only while a client exists. Before Connect the id is dropped; Connect
			// reads connection.CallerId instead.
			if (crmService != null)
				crmService.CallerId = id;
		}

		#endregion

		#region Private Methods

		private DiscoveryService.OrganizationDetail GetOrganizationByName()
		{
			// Matches either the friendly name or the "FriendlyName [UniqueName]" form, ignoring
			// case, and the first match wins. No match throws InvalidOrganization.
			DiscoveryService.OrganizationDetail organization = Array.Find<DiscoveryService.OrganizationDetail>(organizations, delegate(DiscoveryService.OrganizationDetail org)
			{
				return org.FriendlyName.Equals(connection.OrganizationName, StringComparison.OrdinalIgnoreCase) ||
					FormatOrganizationDescription(org).Equals(connection.OrganizationName, StringComparison.OrdinalIgnoreCase);
			});
			if (organization == null)
				throw new Exception(Res.Connections.InvalidOrganization);

			return (DiscoveryService.OrganizationDetail)organization;
		}

		private bool HasPrivilege(OrganizationService.SecurityPrivilegeMetadata[] list, OrganizationService.PrivilegeType priv)
		{
			OrganizationService.PrivilegeType privType = priv;
			// True when any privilege entry in the list has the requested type.
			return Array.Exists<OrganizationService.SecurityPrivilegeMetadata>(list, 
				delegate(OrganizationService.SecurityPrivilegeMetadata m)
				{
					return m.PrivilegeType == privType;
				});
		}

		/// <summary>
		/// Extracts an attribute value from within the list of WrapperAttributes.
		/// </summary>
		internal static object FindAttribute(OrganizationService.AttributeCollection attributes, string name)
		{
			// Matches the attribute key ignoring case and returns the Value of the pair found.
			return ((KeyValuePair<string, object>)attributes.Find(
				delegate(KeyValuePair<string, object> pair)
				{
					return pair.Key.Equals(name, StringComparison.OrdinalIgnoreCase);
				})).Value;
		}

		private static string FormatOrganizationDescription(DiscoveryService.OrganizationDetail org)
		{
			return string.Format("{0} [{1}]", org.FriendlyName, org.UniqueName);			
		}

		#endregion

		#region Private fields

		private Connection connection;
		private DiscoveryService.DiscoveryServiceClient discoveryService;
		private OrganizationService.OrganizationServiceClient crmService;
		/// <summary>
		/// Filled only by the discovery branch of Connect.
		/// </summary>
		private DiscoveryService.OrganizationDetail[] organizations;

		#endregion

		public static class Consts
		{
			/// <summary>
			/// One placeholder, filled with the server host.
			/// </summary>
			public const string DiscoverXRM_1P = "{0}/XRMServices/2011/Discovery.svc";
		}
	}

	#endregion
}
