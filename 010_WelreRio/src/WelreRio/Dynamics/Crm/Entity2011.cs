/*
 * Turns rows of attribute dictionaries into organization-service requests for one entity, sends
 * them in batches and records one Status per input row. Create, Update, Upsert and Delete each
 * build a Batch with per-row helpers and pass it to _ExecuteBatch, which writes record IDs or
 * faults back to the status array through the batch's request-to-row map. The nested Attribute
 * class converts each raw value into the typed form the service expects, based on attribute
 * metadata that GetAttributes fetches once and keeps in the connection's entity cache.
 * CustomUpdate supplies special requests that replace or add to the plain ones: create and delete
 * handlers per entity, and update handlers per attribute. Upsert first finds existing records (by
 * primary key, by alternate keys or through duplicate detection), rewrites each row into
 * dictionaries carrying the matched primary keys, then updates or creates them. Create and Upsert
 * end with a separate batch that applies statecode changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using WelreRio.SqlServer.SSIS;
using WelreRio.Dynamics.Crm;
using WelreRio.Dynamics.Crm2011.OrganizationService;

namespace WelreRio.Dynamics.Crm
{
	/// <summary>
	/// Holds the connection and the entity logical name that every request targets. Attribute
	/// metadata is read lazily through the connection and indexed by name in m_allNameToAttr on
	/// first use.
	/// </summary>
	internal class Entity2011 : IEntity
	{
		#region Internal Classes

		/// <summary>
		/// A reusable converter. _ConstructDynamicEntity creates one instance per entity and resets
		/// Name, type and Value before each read of CrmAttribute, so no row data carries over
		/// between attributes.
		/// </summary>
		protected class Attribute
		{
			private Connection m_connection;
			private string m_entity;
			public string Name = string.Empty;
			/// <summary>
			/// The metadata type code that selects the conversion branch in CrmAttribute.
			/// </summary>
			private AttributeTypeCode m_type;
			/// <summary>
			/// The target entity of lookup-type attributes; it becomes EntityReference.LogicalName
			/// and is also the entity that GetLookupId searches.
			/// </summary>
			private string m_reference = string.Empty;
			private object m_value;

			public Attribute(Connection connection, string entity)
			{
				m_connection = connection;
				m_entity = entity;
			}

			public void SetType(AttributeTypeCode type, string reference)
			{
				m_type = type;
				m_reference = reference;
			}

			public AttributeTypeCode GetAttributeType()
			{
				return m_type;
			}

			public string GetReference()
			{
				return m_reference;
			}

			/// <summary>
			/// The conversion runs again on every read and nothing is cached, so each read of a
			/// lookup or option-set attribute calls the connection. The result is always a (Name,
			/// value) pair, and the value may be null.
			/// </summary>
			public KeyValuePair<string, object> CrmAttribute
			{
				get
				{
					object val = m_value;
					// A value whose string form is empty becomes null. An empty text column
					// therefore yields a null attribute value and never reaches a numeric or Guid
					// conversion that would throw.
					if (val != null && string.IsNullOrEmpty(Convert.ToString(val)))
						val = null;

					if (val == null)
						return new KeyValuePair<string, object>(Name, val);

					// Type codes not listed below fall through the switch, and the raw value is
					// returned unchanged.
					switch (m_type)
					{
						case AttributeTypeCode.BigInt:
							val = Convert.ToInt64(val);
							break;
						case AttributeTypeCode.Boolean:
							val = Convert.ToBoolean(val);
							break;
						case AttributeTypeCode.Lookup:
						case AttributeTypeCode.Customer:
						case AttributeTypeCode.Owner:
							EntityReference er = new EntityReference();
							er.LogicalName = m_reference;
							// The connection turns the raw value, such as a name or a Guid string,
							// into a record id in the referenced entity. Guid.Empty means no
							// match, and the attribute then carries null rather than a reference
							// to an empty id.
							er.Id = m_connection.GetLookupId(m_reference, val);
							if (er.Id == Guid.Empty)
								er = null;
							val = er;
							break;
						case AttributeTypeCode.DateTime:
							val = Convert.ToDateTime(val);
							break;
						case AttributeTypeCode.Integer:
							val = Convert.ToInt32(val);
							break;
						case AttributeTypeCode.Money:
							val = new Money { Value = Convert.ToDecimal(val) };
							break;
						case AttributeTypeCode.PartyList:
							// The party list is parsed from m_value directly, not from the
							// converted val.
							val = _GetPartyList();
							break;
						case AttributeTypeCode.Picklist:
						case AttributeTypeCode.State:
						case AttributeTypeCode.Status:
							OptionSetValue osv = new OptionSetValue();
							// GetAttributeCode maps the raw value, either a label or a code, to
							// the option's integer code for this entity and attribute. A result of
							// -1 means no match and gives a null value.
							osv.Value = m_connection.GetAttributeCode(m_entity, Name, val);
							if (osv.Value == -1)
								osv = null;
							val = osv;
							break;
						case AttributeTypeCode.Uniqueidentifier:
							// Throws FormatException when the text is not a Guid.
							// _ConstructDynamicEntity wraps this in a FailedAttributeSet message
							// that names the attribute and the value.
							val = new Guid(Convert.ToString(val));
							break;
						case AttributeTypeCode.Memo:
						case AttributeTypeCode.String:
							// Binary input is Base64-encoded before it is stored as text. For
							// example, the bytes 1, 2, 3 become "AQID".
							if (val is byte[])
								val = Convert.ToBase64String((byte[])val);
							val = Convert.ToString(val);
							break;
						case AttributeTypeCode.Decimal:
							val = Convert.ToDecimal(val);
							break;
						case AttributeTypeCode.Double:
							val = Convert.ToDouble(val);
							break;
					}

					return new KeyValuePair<string, object>(Name, val);
				}
			}

			public object Value
			{
				get { return m_value; }
				set { m_value = value; }
			}

			/// <summary>
			/// Builds activityparty entities from a semicolon-separated string. An entry
			/// "LogicalName:Guid" becomes a partyid reference with a trimmed, lower-cased logical
			/// name. An entry with no colon is stored as addressused. For example, "Contact :
			/// {guid};text" gives two entities, one with a contact reference and one with
			/// addressused "text". A malformed Guid throws FormatException.
			/// </summary>
			private EntityCollection _GetPartyList()
			{
				EntityCollection ec = new EntityCollection();
				ec.EntityName = "activityparty";
				string val = Convert.ToString(m_value);

				// NOTE: Logical Name:Guid, if Logical Name gets defaulted than it is assumed an email address is being passed in
				string[] arrayStr = string.IsNullOrEmpty(val) ? new string[0] : val.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
				// CrmAttribute never passes an empty string here, but input such as ";;" splits
				// into zero entries under RemoveEmptyEntries and yields an empty, non-null entity
				// array.
				int arrayCount = arrayStr.Length;
				if (arrayCount == 0)
				{
					ec.Entities = new Entity[0];
					return ec;
				}

				ec.Entities = new Entity[arrayCount];
				for (int i = 0; i < arrayCount; i++)
				{
					// Splitting on ":" without removing empties means only parts 0 and 1 are used.
					// Any extra colon-separated parts are ignored.
					string[] parties = arrayStr[i].Split(new string[] { ":" }, StringSplitOptions.None);
					Entity e = new Entity();
					e.LogicalName = ec.EntityName;
					KeyValuePair<string, object> attrib;

					if (parties.Length == 1)
					{
						// email address, not guid
						attrib = new KeyValuePair<string, object>("addressused", parties[0]);
					}
					else
					{
						EntityReference er = new EntityReference();
						er.LogicalName = parties[0].Trim().ToLower();
						er.Id = new Guid(parties[1].Trim());
						attrib = new KeyValuePair<string, object>("partyid", er);
					}

					e.Attributes = new AttributeCollection();
					e.Attributes.Add(attrib);
					ec.Entities[i] = e;
				}

				return ec;
			}

		}

		/// <summary>
		/// A static registry keyed by lower-case names. It holds create and delete handlers per
		/// entity and update handlers per attribute, plus tables that widen which attributes count
		/// as createable or as primary keys beyond what the metadata says.
		/// </summary>
		public class CustomUpdate
		{
			/// <summary>
			/// Builds the request for one special attribute of the record with the given id. Every
			/// registered handler returns null when its attribute is absent or the case does not
			/// apply, so callers add the request only when it is non-null.
			/// </summary>
			public delegate OrganizationRequest GetUpdateRequest(Connection connection, string entity,
				System.Collections.IDictionary props, Guid id);
			/// <summary>
			/// idAttribute names the response result that holds the new record id. _ExecuteBatch
			/// reads that name through _GetResponseValue, and an empty name means no id is read.
			/// </summary>
			public delegate OrganizationRequest CreateRecord(Connection connection,
				System.Collections.IDictionary props, out string idAttribute);
			/// <summary>
			/// The out id is the record id that _DeleteItem reports in the row's status before the
			/// request is executed.
			/// </summary>
			public delegate OrganizationRequest DeleteRecord(Connection connection,
				System.Collections.IDictionary props, out Guid id);

			private static Hashtable g_createList;
			private static Hashtable g_updateList;
			private static Hashtable g_deleteList;
			private static Hashtable g_creatable;
			private static Hashtable g_primaryKey;

			static CustomUpdate()
			{
				g_createList = new Hashtable();
				g_createList["campaignactivityitem"] = new CreateRecord(_AddCampaignActivityItem);
				g_createList["campaignitem"] = new CreateRecord(_AddCampaignItem);
				g_createList["listmember"] = new CreateRecord(_AddMemberList);
				g_createList["stringmap"] = new CreateRecord(_AddOptionValue);

				g_updateList = new Hashtable();
				g_updateList["statecode"] = new GetUpdateRequest(_UpdateState);
				g_updateList["ownerid"] = new GetUpdateRequest(_UpdateOwner);
				// owneridtype maps to null. IsAttributeUpdateable therefore still accepts it
				// through Contains, while _UpdateItem skips it; _UpdateOwner reads it together
				// with ownerid.
				g_updateList["owneridtype"] = null;
				g_updateList["parentsystemuserid"] = new GetUpdateRequest(_UpdateParentSystemuser);
				g_updateList["businessunitid"] = new GetUpdateRequest(_UpdateBusinessunitId);
				g_updateList["parentbusinessunitid"] = new GetUpdateRequest(_UpdateParentBusinessunit);
				g_updateList["isdisabled"] = new GetUpdateRequest(_UpdateSystemUserIsDisabled);

				g_deleteList = new Hashtable();
				g_deleteList["campaignactivityitem"] = new DeleteRecord(_RemoveCampaignActivityItem);
				g_deleteList["campaignitem"] = new DeleteRecord(_RemoveCampaignItem);
				g_deleteList["listmember"] = new DeleteRecord(_RemoveMemberList);

				// Attributes accepted on create for entities whose metadata does not mark them
				// valid for create.
				g_creatable = new Hashtable();
				g_creatable["stringmap"] = new string[] { "attributename", 
					"attributevalue", "langid", 
					"objecttypecode", "value" };

				// Extra attributes counted as primary keys per entity, in addition to any
				// attribute of type Uniqueidentifier.
				g_primaryKey = new Hashtable();
				g_primaryKey["campaignactivityitem"] = new string[] { "campaignactivityid" };
				g_primaryKey["campaignitem"] = new string[] { "campaignid" };
				g_primaryKey["listmember"] = new string[] { "listid" };
			}

			public static CreateRecord GetCreateRecord(string entity)
			{
				CreateRecord cr = null;
				if (g_createList.Contains(entity))
					cr = (CreateRecord)g_createList[entity];
				return cr;
			}

			/// <summary>
			/// The Hashtable indexer returns null for a missing key, so both an unknown attribute
			/// and owneridtype yield null here.
			/// </summary>
			public static GetUpdateRequest GetUpdateDelegate(string attribute)
			{
				GetUpdateRequest req = (GetUpdateRequest)g_updateList[attribute];
				return req;
			}

			public static DeleteRecord GetDeleteRecord(string entity)
			{
				DeleteRecord dr = null;
				if (g_deleteList.Contains(entity))
					dr = (DeleteRecord)g_deleteList[entity];
				return dr;
			}

			/// <summary>
			/// The checks run in order and the first one that matches decides. A metadata create
			/// flag or the name statecode gives true; otherwise a primary key gives false;
			/// otherwise the entity's g_creatable list decides. For example, stringmap's "value"
			/// attribute has no create flag in metadata, is not a key, and is accepted because it
			/// is in the list.
			/// </summary>
			public static bool IsAttributeCreateable(AttributeMetadata attribute)
			{
				bool valid = false;

				if (attribute.IsValidForCreate.Value || string.Compare(attribute.LogicalName,
					"statecode", StringComparison.OrdinalIgnoreCase) == 0)
					valid = true;
				else if (IsAttributePrimaryKey(attribute))
					valid = false;
				else
				{
					// Lower-cased because the registry keys are lower-case. The attribute name
					// itself is compared case-insensitively.
					string entity = attribute.EntityLogicalName.ToLower();
					if (g_creatable.Contains(entity))
					{
						string[] list = (string[])g_creatable[entity];
						valid = Array.Exists<string>(list, delegate(string item) {
							return string.Compare(item, attribute.LogicalName, StringComparison.OrdinalIgnoreCase) == 0; });
					}
				}

				return valid;
			}

			/// <summary>
			/// Every attribute of an entity that has a create handler is rejected. Otherwise an
			/// attribute passes when metadata allows update, when it is a primary key, or when it
			/// has an entry in g_updateList. For example, statecode passes through the last check
			/// even when metadata disallows updating it.
			/// </summary>
			public static bool IsAttributeUpdateable(AttributeMetadata attribute)
			{
				bool valid = false;

				if (g_createList.Contains(attribute.EntityLogicalName.ToLower()))
					valid = false;
				else if (attribute.IsValidForUpdate.Value || IsAttributePrimaryKey(attribute))
					valid = true;
				else
					valid = g_updateList.Contains(attribute.LogicalName.ToLower());

				return valid;
			}

			public static bool IsAttributePrimaryKey(AttributeMetadata attribute)
			{
				bool valid = false;

				// Any Uniqueidentifier attribute counts as a key, including lookup-id fields typed
				// that way.
				if (attribute.AttributeType.Value == AttributeTypeCode.Uniqueidentifier)
					valid = true;
				else
				{
					string entity = attribute.EntityLogicalName.ToLower();
					if (g_primaryKey.Contains(entity))
					{
						string[] list = (string[])g_primaryKey[entity];
						valid = Array.Exists<string>(list, delegate(string item) {
							return string.Compare(item, attribute.LogicalName, StringComparison.OrdinalIgnoreCase) == 0; });
					}
				}

				return valid;
			}

			public static Hashtable GetUpdateList()
			{
				return g_updateList;
			}

			/// <summary>
			/// Returns null when statecode resolves to -1, so no state request is added. A missing
			/// statuscode becomes -1 and is passed on as the status. Opportunity, sales order,
			/// quote, and incident with state 1 first try their dedicated close or win requests.
			/// Whenever those return null, and for every other entity, a generic SetState request
			/// is built. For example, a salesorder with state 1 gets null from _UpdateSalesOrder
			/// and falls back to SetState with State 1.
			/// </summary>
			private static OrganizationRequest _UpdateState(Connection connection, string entity,
				IDictionary props, Guid id)
			{
				OrganizationRequest or = null;
				int state = connection.GetAttributeCode(entity, "statecode", props["statecode"]);
				if (state == -1)
					return or;

				object val = props["statuscode"];
				if (val == null)
					val = -1;
				if (entity.Equals("opportunity", StringComparison.OrdinalIgnoreCase))
					or = _UpdateOpportunity(id, state, Convert.ToInt32(val));
				else if (entity.Equals("salesorder", StringComparison.OrdinalIgnoreCase))
					or = _UpdateSalesOrder(id, state, Convert.ToInt32(val));
				else if (entity.Equals("incident", StringComparison.OrdinalIgnoreCase) && state == 1)
					or = _ResolveIncident(id, Convert.ToInt32(val));
				else if (entity.Equals("quote", StringComparison.OrdinalIgnoreCase))
					or = _UpdateQuote(id, state, Convert.ToInt32(val));

				// A non-null entity-specific request replaces SetState entirely.
				if (or != null)
					return or;

				or = new OrganizationRequest();
				or.RequestName = "SetState";
				EntityReference entRef = new EntityReference();
				entRef.LogicalName = entity;
				entRef.Id = id;
				or["EntityMoniker"] = entRef;

				OptionSetValue stateVal = new OptionSetValue();
				stateVal.Value = state;
				or["State"] = stateVal;

				OptionSetValue statusVal = new OptionSetValue();
				statusVal.Value = Convert.ToInt32(val);
				or["Status"] = statusVal;

				return or;
			}


			/// <summary>
			/// An absent key and a null value both throw, because the IDictionary indexer returns
			/// null for missing keys in the Hashtables used as rows.
			/// </summary>
			private static object _GetAttribute(IDictionary props, string name)
			{
				object val = props[name];
				if (val == null)
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));
				return val;
			}

			/// <summary>
			/// Builds an Assign request targeting this record. A missing owneridtype defaults to 8,
			/// which selects systemuser; any other number selects team. For example, owneridtype 9
			/// assigns to the team whose Guid is ownerid. ownerid must be Guid text.
			/// </summary>
			private static OrganizationRequest _UpdateOwner(Connection connection, string entity,
				IDictionary props, Guid id)
			{
				object val = props["ownerid"];
				if (val == null)
					return  null;

				object type = props["owneridtype"];
				if (type == null)
					type = 8;

				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "Assign";
				EntityReference er = new EntityReference();
				er.LogicalName = Convert.ToInt32(type) == 8 ?
					"systemuser" : "team";
				er.Id = new Guid(val.ToString());
				or["Assignee"] = er;
				EntityReference ent = new EntityReference();
				ent.LogicalName = entity;
				ent.Id = id;
				or["Target"] = ent;
				return or;
			}

			private static OrganizationRequest _UpdateParentSystemuser(Connection connection, string entity,
				IDictionary props, Guid id)
			{
				object val = props["parentsystemuserid"];
				if (val == null)
					return null;

				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "SetParentSystemUser";
				or["UserId"] = id;
				or["ParentId"] = new Guid(val.ToString());
				// KeepChildUsers is fixed at false for every request built here.
				or["KeepChildUsers"] = false;
				return or;
			}

			/// <summary>
			/// The switch compares the entity name case-sensitively. Entities other than
			/// systemuser, team and equipment get null, so no request is added for them.
			/// </summary>
			private static OrganizationRequest _UpdateBusinessunitId(Connection connection, string entity,
				IDictionary props, Guid id)
			{
				object val = props["businessunitid"];
				if (val == null)
					return null;

				OrganizationRequest or = new OrganizationRequest();
				switch (entity)
				{
					case "systemuser":
						or.RequestName = "SetBusinessSystemUser";
						or["UserId"] = id;
						or["BusinessId"] = new Guid(val.ToString());
						EntityReference erU = new EntityReference();
						erU.LogicalName = "systemuser";
						erU.Id = id;
						// The user is also passed as ReassignPrincipal, so the records the user
						// owns are reassigned to that same user.
						or["ReassignPrincipal"] = erU;
						break;
					case "team":
						or.RequestName = "SetParentTeam";
						or["TeamId"] = id;
						or["BusinessId"] = new Guid(val.ToString());
						break;
					case "equipment":
						or.RequestName = "SetBusinessEquipment";
						or["EquipmentId"] = id;
						or["BusinessUnitId"] = new Guid(val.ToString());
						break;
					default:
						or = null;
						break;
				}
				return or;
			}

			private static OrganizationRequest _UpdateParentBusinessunit(Connection connection, string entity,
				IDictionary props, Guid id)
			{
				object val = props["parentbusinessunitid"];
				if (val == null)
					return null;

				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "SetParentBusinessUnit";
				or["BusinessUnitId"] = id;
				or["ParentId"] = new Guid(val.ToString());
				return or;
			}

			/// <summary>
			/// Converts isdisabled to a SetState request. True becomes State 1 and false becomes
			/// State 0, and the status is always -1.
			/// </summary>
			private static OrganizationRequest _UpdateSystemUserIsDisabled(Connection connection, string entity,
				IDictionary props, Guid id)
			{
				object val = props["isdisabled"];
				if (val == null)
					return null;

				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "SetState";
				EntityReference entRef = new EntityReference();
				entRef.LogicalName = entity;
				entRef.Id = id;
				or["EntityMoniker"] = entRef;

				OptionSetValue stateVal = new OptionSetValue();
				stateVal.Value = Convert.ToInt32(Convert.ToBoolean(val));
				or["State"] = stateVal;

				OptionSetValue statusVal = new OptionSetValue();
				statusVal.Value = -1;
				or["Status"] = statusVal;
				return or;
			}

			/// <summary>
			/// State 0 returns null, so _UpdateState falls back to SetState. State 1 wins and state
			/// 2 loses the opportunity through an opportunityclose entity. Any other state throws.
			/// The parameters set before the switch are dropped along with the request when the
			/// state is 0.
			/// </summary>
			private static OrganizationRequest _UpdateOpportunity(Guid id, int state, int status)
			{
				OrganizationRequest or = new OrganizationRequest();

				EntityReference er = new EntityReference();
				er.LogicalName = "opportunity";
				er.Id = id;

				Entity oppor = new Entity();
				oppor.LogicalName = "opportunityclose";
				oppor.Attributes = new AttributeCollection();
				oppor.Attributes.Add(new KeyValuePair<string, object>("opportunityid", er));
				or["OpportunityClose"] = oppor;

				OptionSetValue status1 = new OptionSetValue();
				status1.Value = status;
				or["Status"] = status1;

				switch (state)
				{
					case 0:
						or = null;
						break;
					case 1:
						or.RequestName = "WinOpportunity";
						break;
					case 2:
						or.RequestName = "LoseOpportunity";
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, state));
				}

				return or;
			}

			/// <summary>
			/// Needs campaignactivityid, itemid and itemobjecttypecode; any of them missing throws
			/// PropertyNotFound. The object type code is turned into an entity name by the
			/// connection, and the new id is read from the CampaignActivityItemId result.
			/// </summary>
			private static OrganizationRequest _AddCampaignActivityItem(Connection connection,
				System.Collections.IDictionary props, out string idAttribute)
			{
				idAttribute = "CampaignActivityItemId";
				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "AddItemCampaignActivity";
				object val = null;

				val = _GetAttribute(props, "campaignactivityid");
				or["CampaignActivityId"] = new Guid(val.ToString());
				val = _GetAttribute(props, "itemid");
				or["ItemId"] = new Guid(val.ToString());
				val = _GetAttribute(props, "itemobjecttypecode");
				or["EntityName"] = connection.GetEntityName(val);
				return or;
			}

			/// <summary>
			/// campaignactivityitemid is both the id reported in the status and the ItemId sent to
			/// the service.
			/// </summary>
			private static OrganizationRequest _RemoveCampaignActivityItem(Connection connection,
				System.Collections.IDictionary props, out Guid id)
			{
				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "RemoveItemCampaignActivity";
				object val = null;

				val = _GetAttribute(props, "campaignactivityid");
				or["CampaignActivityId"] = new Guid(val.ToString());
				val = _GetAttribute(props, "campaignactivityitemid");
				id = new Guid(val.ToString());
				or["ItemId"] = id;

				return or;
			}

			/// <summary>
			/// Needs campaignid, entityid and entitytype. The id of the new link is read from the
			/// CampaignItemId result.
			/// </summary>
			private static OrganizationRequest _AddCampaignItem(Connection connection,
				System.Collections.IDictionary props, out string idAttribute)
			{
				idAttribute = "CampaignItemId";
				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "AddItemCampaign";
				object val = null;

				val = _GetAttribute(props, "campaignid");
				or["CampaignId"] = new Guid(val.ToString());
				val = _GetAttribute(props, "entityid");
				or["EntityId"] = new Guid(val.ToString());
				val = _GetAttribute(props, "entitytype");
				or["EntityName"] = connection.GetEntityName(val);
				return or;
			}

			/// <summary>
			/// The reported id, campaignitemid, is sent as the request's EntityId.
			/// </summary>
			private static OrganizationRequest _RemoveCampaignItem(Connection connection,
				System.Collections.IDictionary props, out Guid id)
			{
				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "RemoveItemCampaign";
				object val = null;

				val = _GetAttribute(props, "campaignid");
				or["CampaignId"] = new Guid(val.ToString());
				val = _GetAttribute(props, "campaignitemid");
				id = new Guid(val.ToString());
				or["EntityId"] = id;

				return or;
			}

			/// <summary>
			/// Adds an entity to a list and reads the resulting id from the response result named
			/// Id.
			/// </summary>
			private static OrganizationRequest _AddMemberList(Connection connection,
				System.Collections.IDictionary props, out string idAttribute)
			{
				idAttribute = "Id";
				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "AddMemberList";
				object val = null;

				val = _GetAttribute(props, "listid");
				or["ListId"] = new Guid(val.ToString());
				val = _GetAttribute(props, "entityid");
				or["EntityId"] = new Guid(val.ToString());
				return or;
			}

			/// <summary>
			/// Inserts an option value. When objecttypecode is present, the option goes into the
			/// attribute attributename of that entity; when it is absent, attributename is treated
			/// as the name of a global option set. The label carries one localized text in language
			/// langid. attributevalue is optional; when it is omitted no Value is sent. The empty
			/// idAttribute means no id is read back.
			/// </summary>
			private static OrganizationRequest _AddOptionValue(Connection connection,
				System.Collections.IDictionary props, out string idAttribute)
			{
				idAttribute = string.Empty;
				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "InsertOptionValue";
				object val = null;

				val = props["objecttypecode"];
				if (val != null)
				{
					or["EntityLogicalName"] = connection.GetEntityName(val);

					val = _GetAttribute(props, "attributename");
					or["AttributeLogicalName"] = Convert.ToString(val);
				}
				else
				{
					val = _GetAttribute(props, "attributename");
					or["OptionSetName"] = Convert.ToString(val);
				}

				val = _GetAttribute(props, "langid");
				int langId = Convert.ToInt32(val);

				val = _GetAttribute(props, "value");
				LocalizedLabel localName = new LocalizedLabel();
				localName.LanguageCode = langId;
				localName.Label = Convert.ToString(val);

				Label label = new Label();
				label.LocalizedLabels = new LocalizedLabelCollection();
				label.LocalizedLabels.Add(localName);
				or["Label"] = label;

				val = props["attributevalue"];
				if (val != null)
					or["Value"] = Convert.ToInt32(val);

				return or;
			}

			/// <summary>
			/// listmemberid is reported as the id and is sent as EntityId, alongside the ListId.
			/// </summary>
			private static OrganizationRequest _RemoveMemberList(Connection connection,
				System.Collections.IDictionary props, out Guid id)
			{
				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "RemoveMemberList";
				object val = null;

				val = _GetAttribute(props, "listid");
				or["ListId"] = new Guid(val.ToString());
				val = _GetAttribute(props, "listmemberid");
				id = new Guid(val.ToString());
				or["EntityId"] = id;

				return or;
			}

			/// <summary>
			/// States 0 and 1 return null, so _UpdateState sends SetState instead. State 2 cancels
			/// and state 3 fulfils through an orderclose entity carrying the status. State 4
			/// converts the order to an invoice and asks for the invoiceid and totalamount columns.
			/// </summary>
			private static OrganizationRequest _UpdateSalesOrder(Guid id, int state, int status)
			{
				OrganizationRequest or = new OrganizationRequest();

				EntityReference er = new EntityReference();
				er.LogicalName = "salesorder";
				er.Id = id;

				Entity salesOrderClose = new Entity();
				salesOrderClose.LogicalName = "orderclose";
				salesOrderClose.Attributes = new AttributeCollection();
				salesOrderClose.Attributes.Add(new KeyValuePair<string, object>("salesorderid", er));

				switch (state)
				{
					case 0:
					case 1:
						or = null;
						break;
					case 2:
						or.RequestName = "CancelSalesOrder";
						or["OrderClose"] = salesOrderClose;
						OptionSetValue osv = new OptionSetValue();
						osv.Value = status;
						or["Status"] = osv;
						break;
					case 3:
						or.RequestName = "FulfillSalesOrder";
						or["OrderClose"] = salesOrderClose;
						OptionSetValue osf = new OptionSetValue();
						osf.Value = status;
						or["Status"] = osf;
						break;
					case 4:
						or.RequestName = "ConvertSalesOrderToInvoice";
						or["SalesOrderId"] = id;
						ColumnSet cs = new ColumnSet();
						cs.Columns = new string[] { "invoiceid", "totalamount" };
						or["ColumnSet"] = cs;
						break;

				}
				return or;
			}

			/// <summary>
			/// Called only when the incident's state is 1. It closes the incident with an
			/// incidentresolution that points at it.
			/// </summary>
			private static OrganizationRequest _ResolveIncident(Guid id, int status)
			{
				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "CloseIncident";

				OptionSetValue osv = new OptionSetValue();
				osv.Value = status;
				or["Status"] = osv;

				EntityReference er = new EntityReference();
				er.LogicalName = "incident";
				er.Id = id;

				Entity ie = new Entity();
				ie.LogicalName = "incidentresolution";
				ie.Attributes = new AttributeCollection();
				ie.Attributes.Add(new KeyValuePair<string, object>("incidentid", er));
				or["IncidentResolution"] = ie;

				return or;
			}

			/// <summary>
			/// State 0 with status -1, meaning statuscode was absent, revises the quote and returns
			/// all columns. State 0 with any other status, and state 1, return null, so SetState is
			/// used. State 2 wins and state 3 closes the quote through a quoteclose entity. Any
			/// other state throws.
			/// </summary>
			private static OrganizationRequest _UpdateQuote(Guid id, int state, int status)
			{
				OrganizationRequest or = new OrganizationRequest();

				EntityReference er = new EntityReference();
				er.LogicalName = "quote";
				er.Id = id;

				Entity quote = new Entity();
				quote.LogicalName = "quoteclose";
				quote.Attributes = new AttributeCollection();
				quote.Attributes.Add(new KeyValuePair<string, object>("quoteid", er));

				OptionSetValue status1 = new OptionSetValue();
				status1.Value = status;

				switch (state)
				{
					case 0:
						if (status == -1)
						{
							or.RequestName = "ReviseQuote";
							or["QuoteId"] = id;
							or["ColumnSet"] = new ColumnSet { AllColumns = true };
						}
						else
							or = null;
						break;
					case 1:
						or = null;
						break;
					case 2:
						or.RequestName = "WinQuote";
						or["QuoteClose"] = quote;
						or["Status"] = status1;
						break;
					case 3:
						or.RequestName = "CloseQuote";
						or["QuoteClose"] = quote;
						or["Status"] = status1;
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, state));
				}

				return or;
			}

		}

		/// <summary>
		/// Collects requests in send order and records which input row each one came from. A
		/// response's RequestIndex then maps back to its row. One row can add several requests, for
		/// example an Update plus an Assign.
		/// </summary>
		private class Batch
		{
			/// <summary>
			/// Shared by the whole batch. Each _CreateItem call overwrites it, so the value from
			/// the last row is the one used for every response.
			/// </summary>
			public string IdAttribute;
			private OrganizationRequestCollection m_requests;
			private Hashtable m_requestToItem;

			public Batch()
			{
				m_requestToItem = new Hashtable();
				m_requests = new OrganizationRequestCollection();
			}

			public void AddRequest(int item, OrganizationRequest req)
			{
				m_requests.Add(req);
				// The key is the request's position in the collection, which matches the
				// RequestIndex that responses report for requests sent in this order.
				m_requestToItem[m_requests.Count - 1] = item;
			}

			public OrganizationRequestCollection GetRequests()
			{
				return m_requests;
			}

			public int GetRequestItem(int request)
			{
				return (int)m_requestToItem[request];
			}
		}
		#endregion

		protected Connection m_connection;
		protected string m_name;
		protected ArrayList m_attributes = new ArrayList();
		protected Hashtable m_nameToAttr = new Hashtable();
		/// <summary>
		/// Update sets this to false and Upsert sets it to true. While it is true, _UpdateItem
		/// leaves the statecode handler to the final _UpdateState pass.
		/// </summary>
		private bool m_stateAfterUpdate;

		public Entity2011(Connection connection, string name)
		{
			m_connection = connection;
			m_name = name;
		}

		/// <summary>
		/// On the first call, the attributes from GetAttributes are indexed by name and the index
		/// is kept for the life of this instance. Lookups are case-sensitive, and an unknown name
		/// throws PropertyNotFound.
		/// </summary>
		public IAttribute GetAttribute(string name)
		{
			if (m_allNameToAttr == null)
			{
				IAttribute[] attrs = GetAttributes();
				m_allNameToAttr = new Hashtable();
				foreach (IAttribute attr in attrs)
					m_allNameToAttr[attr.Name] = attr;
			}

			if (!m_allNameToAttr.Contains(name))
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, 
					name));
			return (IAttribute)m_allNameToAttr[name];
		}
		private Hashtable m_allNameToAttr;

		public string Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// Requires a live connection. Metadata is fetched once with RetrieveEntity and stored on
		/// the entity cache object the connection returns, so later calls, including those from
		/// other instances that get the same cache object, skip the service call. The caller
		/// receives the array produced by Utils.CloneArray, not the cached array itself.
		/// </summary>
		public IAttribute[] GetAttributes()
		{
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			Connection.EntityCache ec = m_connection.GetEntityCache(Name);
			if (ec.Attributes == null)
			{
				ArrayList attrs = new ArrayList();
				OrganizationServiceClient proxy = (OrganizationServiceClient)m_connection.GetService(0);

				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "RetrieveEntity";
				// new Guid() is Guid.Empty. The entity is identified by LogicalName instead of by
				// metadata id.
				or["MetadataId"] = new Guid();
				or["RetrieveAsIfPublished"] = false;
				or["LogicalName"] = Name;
				or["EntityFilters"] = EntityFilters.Attributes;
				
				OrganizationResponse res = proxy.Execute(or);
				EntityMetadata em = (EntityMetadata)res["EntityMetadata"];
				
				foreach (AttributeMetadata am in em.Attributes)
					attrs.Add(new Attribute2011Legacy(am));

				ec.Attributes = (IAttribute[])attrs.ToArray(typeof(IAttribute));
			}

			return Utils.CloneArray(ec.Attributes);
		}

		/// <summary>
		/// A row is a Hashtable keyed by attribute logical name. The two accessors below only cast
		/// to IDictionary and read or write keys.
		/// </summary>
		public object NewEntity()
		{
			return new Hashtable();
		}

		public void SetAttributeValue(object entity, string name, object value)
		{
			IDictionary props = (IDictionary)entity;
			props[name] = value;
		}

		public object GetAttributeValue(object entity, string name)
		{
			IDictionary props = (IDictionary)entity;
			return props[name];
		}

		/// <summary>
		/// Rows that fail conversion get Code 1 and send no request. After the create batch runs,
		/// statecode changes go out as a separate batch, for rows that still have Code 0.
		/// </summary>
		public IStatus[] Create(object[] list, UpdateOptions options)
		{
			if (list == null)
				throw new ArgumentNullException("list");
			// An empty list returns before the connection is checked.
			if (list.Length == 0)
				return new Status[0];
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			Status[] statusList = new Status[list.Length];
			Batch batch = _CreateBatch(list, options, statusList);
			_ExecuteBatch(batch, statusList);

			_UpdateState(list, statusList);
			return statusList;
		}

		/// <summary>
		/// Rows without a primary-key value are created rather than updated, because _UpdateBatch
		/// routes them to _CreateItem.
		/// </summary>
		public IStatus[] Update(object[] list, UpdateOptions options)
		{
			if (list == null)
				throw new ArgumentNullException("list");
			if (list.Length == 0)
				return new Status[0];
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			m_stateAfterUpdate = false;
			Status[] statusList = new Status[list.Length];
			Batch batch = _UpdateBatch(list, options, statusList);
			_ExecuteBatch(batch, statusList);			
			return statusList;
		}

		/// <summary>
		/// Pre-existing statuses are replaced: every matching mode writes a fresh Status for each
		/// row before the final state pass.
		/// </summary>
		public IStatus[] Upsert(object[] list, UpdateOptions options)
		{
			if (list == null)
				throw new ArgumentNullException("list");
			if (list.Length == 0)
				return new Status[0];
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// Outside AlternateKeys mode the keys are cleared, so _UpdateItem does not strip any
			// attributes from the rows.
			if (options.UpsertMatch == UpsertMatch.AlternateKeys)
			{
				if (options.UpsertAlternateKeys == null || options.UpsertAlternateKeys.Length == 0)
					throw new ArgumentOutOfRangeException("options.UpsertAlternateKeys");
			}
			else
				options.UpsertAlternateKeys = null;

			// State is applied once for all rows after the switch, so the update step leaves it out.
			m_stateAfterUpdate = true;
			Status[] statusList = new Status[list.Length];
			switch (options.UpsertMatch)
			{
				// The primary key is used as a temporary lookup key to reuse _GetWithKeys, then
				// cleared so that _UpdateItem keeps it in props. A row without a key value gets no
				// lookup and is created. A row whose key matches nothing gets Code 1, which
				// _UpdateBatch treats as a reason to create it.
				case UpsertMatch.PrimaryKey:
					{
						Connection.EntityCache ec = m_connection.GetEntityCache(Name);
						options.UpsertAlternateKeys = new string[] { ec.PrimaryKey };
						Batch batch1 = _GetWithKeys(list, options, statusList);
						options.UpsertAlternateKeys = null;
						_TransferBatchToList(batch1, list, options, statusList, string.Empty);
						Batch batch2 = _UpdateBatch(list, options, statusList);
						_ExecuteBatch(batch2, statusList);
					}
					break;
				case UpsertMatch.AlternateKeys:
					// Lookup-then-update is used when unchanged values must be filtered out or the
					// server version is below Server71. Otherwise each row becomes one native
					// Upsert request.
					if(options.IgnoreUnchanged || m_connection.ServerVersion < Connection.Consts.Server71)
					{
						Batch batch1 = _GetWithKeys(list, options, statusList);
						_TransferBatchToList(batch1, list, options, statusList, string.Empty);
						Batch batch2 = _UpdateBatch(list, options, statusList);
						_ExecuteBatch(batch2, statusList);
					} else {
						Batch batch1 = _Upsert2015(list, options, statusList);
						_ExecuteBatch(batch1, statusList);
					}
					break;
				// Every row is first sent as a Create with duplicate detection on; rows created
				// successfully already have an ID and are skipped by _UpdateBatch. Rows whose
				// error mentions a duplicate are matched with RetrieveDuplicates and then updated.
				// A flagged row with no match throws the message below and ends the whole call.
				// Rows that failed for another reason reach _UpdateBatch with a nonzero code and
				// are sent as Create again.
				case UpsertMatch.DuplicateDetectionRules:
					options.DetectDuplicate = true;
					Batch batch3 = _CreateBatch(list, options, statusList);
					_ExecuteBatch(batch3, statusList);
					Batch batch4 = _GetDuplicates(list, options, statusList);
					_TransferBatchToList(batch4, list, options, statusList, 
						"Unable to find duplicate entity. Please check your input.");
					options.DetectDuplicate = false;
					Batch batch5 = _UpdateBatch(list, options, statusList);
					_ExecuteBatch(batch5, statusList);
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P,
						options.UpsertMatch));
			}

			// Runs for every row still at Code 0, whatever matching mode was used.
			_UpdateState(list, statusList);
			return statusList;
		}

		/// <summary>
		/// Each row's ID is set before execution. A failed delete keeps that ID, and _ExecuteBatch
		/// gives it a nonzero code.
		/// </summary>
		public IStatus[] Delete(object[] list)
		{
			if (list == null)
				throw new ArgumentNullException("list");
			if (list.Length == 0)
				return new Status[0];
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			Status[] statusList = new Status[list.Length];
			Batch batch = _DeleteBatch(list, statusList);
			_ExecuteBatch(batch, statusList);
			return statusList;
		}

		/// <summary>
		/// A row that is not a dictionary throws and ends the whole call. Conversion and handler
		/// errors only mark that row's status.
		/// </summary>
		private Batch _CreateBatch(object[] list, UpdateOptions options, Status[] statusList)
		{
			Batch batch = new Batch();

			int rows = list.Length;
			for (int i = 0; i < rows; i++)
			{
				IDictionary props = list[i] as IDictionary;
				if (props == null)
					throw new ArgumentOutOfRangeException("list");

				Status status = new Status();
				try
				{
					_CreateItem(batch, i, props, options);
				}
				catch (Exception ex)
				{
					status.Code = 1;
					status.Message = ex.Message;
				}

				statusList[i] = status;
			}

			return batch;
		}

		/// <summary>
		/// Uses the entity's create handler when there is one; otherwise builds a plain Create with
		/// batch.IdAttribute "id". A row whose attributes all drop out, for example one holding
		/// only statecode and statuscode, sends no request and keeps Code 0 without an ID.
		/// </summary>
		private void _CreateItem(Batch batch, int item, IDictionary props, UpdateOptions options)
		{
			OrganizationRequest or = null;
			CustomUpdate.CreateRecord cr = CustomUpdate.GetCreateRecord(Name);
			if (cr != null)
				or = cr(m_connection, props, out batch.IdAttribute);
			else
			{
				batch.IdAttribute = "id";
				Entity entity = _ConstructDynamicEntity(props, options.IgnoreMissingId);
				if (entity.Attributes.Count > 0)
				{
					or = new OrganizationRequest();
					or.RequestName = "Create";
					or["Target"] = entity;
					if(options.DetectDuplicate)
						or["SuppressDuplicateDetection"] = false;
				}
			}

			if (or != null)
				batch.AddRequest(item, or);
		}

		/// <summary>
		/// Skips rows that already have an ID, such as rows created in the duplicate-detection
		/// step, and rows set to null by _TransferBatchToList. A row is either a dictionary or,
		/// after a lookup, an IList of dictionaries with one per matched record. Reuses the
		/// existing Status so that lookup failures can steer the row to create.
		/// </summary>
		private Batch _UpdateBatch(object[] list, UpdateOptions options, Status[] statusList)
		{
			Batch batch = new Batch();

			Connection.EntityCache ec = m_connection.GetEntityCache(Name);

			int rows = list.Length;
			for (int i = 0; i < rows; i++)
			{
				Status status = statusList[i];
				if (status == null)
				{
					status = new Status();
					statusList[i] = status;
				}

				if (string.IsNullOrEmpty(status.ID) && list[i] != null)
				{
					IList propsList = list[i] as IList;
					if(propsList == null)
					{
						propsList = new ArrayList();
						propsList.Add(list[i]);
					}

					foreach (object listItem in propsList)
					{
						IDictionary props = listItem as IDictionary;
						if (props == null)
							throw new ArgumentOutOfRangeException("list");

						try
						{
							object primaryKey = props[ec.PrimaryKey];
							// For example: an empty key value leads to create; a key value on a
							// row whose lookup found nothing (Code 1) also leads to create; a key
							// value on a row with Code 0 leads to update.
							if (string.IsNullOrEmpty(Convert.ToString(primaryKey)) || status.Code != 0)
								_CreateItem(batch, i, props, options);
							else
								status.ID = _UpdateItem(batch, i, props, options).ToString();
							// Success clears any failure code left by the lookup step, so the row
							// takes part in the later state pass.
							status.Code = 0;
						}
						catch (Exception ex)
						{
							status.Code = 1;
							status.Message = ex.Message;
						}
					}

					// A row expanded into several records has no single id, so Guid.Empty text is
					// stored. Because that text is not empty, _ExecuteBatch does not overwrite it.
					if (propsList.Count > 1)
						status.ID = Guid.Empty.ToString();
				}
			}

			return batch;
		}

		private Guid _UpdateItem(Batch batch, int item, IDictionary props, UpdateOptions options)
		{
			Connection.EntityCache ec = m_connection.GetEntityCache(Name);
			object primaryKey = props[ec.PrimaryKey];
			if (primaryKey == null)
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, 
					ec.PrimaryKey));
			// Non-Guid text throws FormatException, which _UpdateBatch records on the row.
			Guid id = new Guid(primaryKey.ToString());

			// The alternate key values are removed from the caller's dictionary so they are not
			// sent as changed values. This also changes what the later state pass sees in the row.
			if (options.UpsertAlternateKeys != null)
			{
				foreach (string key in options.UpsertAlternateKeys)
					props.Remove(key);
			}

			// The connection may drop entries from props that match the stored record before the
			// entity is built.
			if (options.IgnoreUnchanged)
				m_connection.ExcludeUnchanged(Name, id, props);

			Entity entity = _ConstructDynamicEntity(props, options.IgnoreMissingId);
			// The primary key is itself one of the attributes, so a count above 1 means at least
			// one other value remains to update.
			if (entity.Attributes.Count > 1)
			{
				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "Update";
				or["Target"] = entity;
				if (options.DetectDuplicate)
					or["SuppressDuplicateDetection"] = false;
				batch.AddRequest(item, or);
			}

			// Every special-update handler runs for every row, apart from the state handler during
			// an upsert; each returns null when its
			// attribute is absent, and "owneridtype" is mapped to null so it is only read by the
			// owner handler.
			foreach (DictionaryEntry de in CustomUpdate.GetUpdateList())
			{
				CustomUpdate.GetUpdateRequest req = (CustomUpdate.GetUpdateRequest)de.Value;
				if (req == null || (m_stateAfterUpdate && (string)de.Key == "statecode"))
					continue;

				OrganizationRequest or = req(m_connection, Name, props, id);
				if (or != null)
					batch.AddRequest(item, or);
			}

			// The id is returned even when no Update request was added, and _UpdateBatch reports
			// it as the row's ID.
			return id;
		}

		private Batch _DeleteBatch(object[] list, Status[] statusList)
		{
			Batch batch = new Batch();

			int rows = list.Length;
			for (int i = 0; i < rows; i++)
			{
				IDictionary props = list[i] as IDictionary;
				if (props == null)
					throw new ArgumentOutOfRangeException("list");

				Status status = new Status();
				try
				{
					status.ID = _DeleteItem(batch, i, props).ToString();
				}
				catch (Exception ex)
				{
					status.Code = 1;
					status.Message = ex.Message;
				}

				statusList[i] = status;
			}

			return batch;
		}

		/// <summary>
		/// Uses the entity's delete handler when there is one; otherwise deletes by the primary
		/// key, which must be present and must be Guid text.
		/// </summary>
		private Guid _DeleteItem(Batch batch, int item, IDictionary props)
		{
			OrganizationRequest or = null;
			Guid id = Guid.Empty;

			CustomUpdate.DeleteRecord dr = CustomUpdate.GetDeleteRecord(Name);
			if (dr != null)
				or = dr(m_connection, props, out id);
			else
			{
				Connection.EntityCache ec = m_connection.GetEntityCache(Name);
				object val = props[ec.PrimaryKey];
				if (val == null)
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P,
						ec.PrimaryKey));

				id = new Guid(val.ToString());
				or = new OrganizationRequest();
				or.RequestName = "Delete";
				EntityReference entity = new EntityReference();
				entity.LogicalName = Name;
				entity.Id = id;
				or["Target"] = entity;
			}

			batch.AddRequest(item, or);
			return id;
		}

		/// <summary>
		/// Sends the statecode handler's request for each successful row. The id comes from the
		/// row's primary key, or else from status.ID, which holds the id of a newly created record.
		/// For example, a row created without a key gets its new id from the "id" result and then a
		/// SetState for it. Rows with no id are skipped. This batch has no IdAttribute, so it only
		/// adds failures.
		/// </summary>
		private void _UpdateState(object[] list, Status[] statusList)
		{
			Batch batch = new Batch();

			Connection.EntityCache ec = m_connection.GetEntityCache(Name);

			int rows = list.Length;
			for (int i = 0; i < rows; i++)
			{
				Status status = statusList[i];
				if (status.Code == 0 && list[i] != null)
				{
					IList propsList = list[i] as IList;
					if (propsList == null)
					{
						propsList = new ArrayList();
						propsList.Add(list[i]);
					}

					foreach (object listItem in propsList)
					{
						IDictionary props = listItem as IDictionary;
						if (props == null)
							throw new ArgumentOutOfRangeException("list");

						object val = props[ec.PrimaryKey];
						if (val == null)
							val = status.ID;

						if (!string.IsNullOrEmpty(Convert.ToString(val)))
						{
							// The handler is called directly, so it runs even though Upsert kept
							// it out of _UpdateItem. It returns null when statecode is absent or
							// cannot be resolved.
							CustomUpdate.GetUpdateRequest req = CustomUpdate.GetUpdateDelegate(
								"statecode");
							OrganizationRequest or = req(m_connection, Name, props, new Guid(Convert.ToString(val)));
							if(or != null)
								batch.AddRequest(i, or);
						}
					}
				}
			}

			_ExecuteBatch(batch, statusList);
		}

		/// <summary>
		/// Runs a lookup batch and replaces each looked-up row with an ArrayList of copies of that
		/// row, each with one matched primary key, ready for _UpdateBatch. Rows that had no lookup
		/// stay as dictionaries.
		/// </summary>
		private void _TransferBatchToList(Batch batch, object[] list, UpdateOptions options, Status[] statusList,
			string errorIfEmpty)
		{
			Connection.EntityCache ec = m_connection.GetEntityCache(Name);
			OrganizationResponseCollection responses = _ExecuteBatch(batch, statusList);
			int count = responses.Count;
			for (int i = 0; i < count; i++)
			{
				// Each lookup response holds its matched records as the first result value; the
				// response index maps back to the input row through the batch, not directly.
				// A lookup that faulted keeps the failure set by _ExecuteBatch and the row is dropped.
				if (responses[i].Response == null)
				{
					list[batch.GetRequestItem(i)] = null;
					continue;
				}
				EntityCollection ecl = (EntityCollection)responses[i].Response.Results[0].Value;
				int item = batch.GetRequestItem(i);
				IDictionary props = list[item] as IDictionary;

				Status status = statusList[item];					
				// With more than one match, UpdateNone drops the row silently and Fail drops it
				// with Code 1. Any other setting goes on to copy the matches.
				if (ecl.Entities.Length > 1)
				{
					switch (options.MultipleMatch)
					{
						case UpsertMulti.UpdateNone:
							list[item] = null;
							continue;
						case UpsertMulti.Fail:
							list[item] = null;
							status.Code = 1;
							status.Message = Res.Connections.MultipleMatchFound;
							continue;						
					}
				}

				if (ecl.Entities.Length > 0)
				{
					ArrayList propsList = new ArrayList();
					foreach (Entity entity in ecl.Entities)
					{
						Guid pk = (Guid)Connection2011.FindAttribute(entity.Attributes, ec.PrimaryKey);
						// Each match gets its own copy so that setting its primary key, and the
						// later removal of keys in _UpdateItem, does not affect the other copies.
						Hashtable props1 = new Hashtable(props);
						props1[ec.PrimaryKey] = pk;
						propsList.Add(props1);

						// UpdateOne keeps only the first record returned.
						if (options.MultipleMatch == UpsertMulti.UpdateOne)
							break;
					}
					list[item] = propsList;
				}
				else
				{
					// The exception is not caught here or in Upsert, so it ends the whole call.
					// Without a message, Code 1 sends the row to create in _UpdateBatch.
					if (!string.IsNullOrEmpty(errorIfEmpty))
						throw new Exception(errorIfEmpty);
					status.Code = 1;
				}
			}
		}

		/// <summary>
		/// Returns true when the attribute should be left out: a reference to a record that
		/// EntityHasRecord reports as missing, or a party list whose every entry is a missing
		/// reference. Party entries without a reference, such as addressused, are always kept. For
		/// example, parties [existing contact, missing account, address] shrink to two entries in
		/// place.
		/// </summary>
		private bool _RemoveMissingId(KeyValuePair<string, object> attr)
		{
			EntityCollection ec = attr.Value as EntityCollection;
			EntityReference er = attr.Value as EntityReference;
			if (ec != null)
			{
				ArrayList aec = new ArrayList();
				foreach (Entity e in ec.Entities)
				{
					// _GetPartyList adds exactly one attribute per party, so index 0 is the
					// partyid or addressused value.
					er = e.Attributes[0].Value as EntityReference;
					if (er != null)
					{
						bool hasEntityRecord = m_connection.EntityHasRecord(er.LogicalName, er.Id);
						if (!hasEntityRecord)
							continue;
					}
					aec.Add(e);
				}
				if (aec.Count == 0)
					return true;
				ec.Entities = (Entity[])aec.ToArray(typeof(Entity));
			}
			else if (er != null)
			{
				bool hasEntityRecord = m_connection.EntityHasRecord(er.LogicalName, er.Id);
				if (!hasEntityRecord)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Runs after CrmAttribute has already looked up the id against the metadata reference
		/// entity, so only the logical name sent with the reference changes.
		/// </summary>
		private void _SetReference(KeyValuePair<string, object> attr, IDictionary props)
		{
			EntityReference er = attr.Value as EntityReference;
			if (er != null)
				er.LogicalName = _GetEntityRefName(props, attr.Key, er.LogicalName);
		}

		/// <summary>
		/// Tries a type column taken from the same row, in this order: attribute+"type",
		/// "typecode", "objecttypecode", then "idtype". Each name is first normalized by
		/// GetCorrectAttributeName. For "customerid" the first candidate is "customeridtype". The
		/// first non-null value is turned into an entity name; if none is found, defaultType is
		/// kept.
		/// </summary>
		private string _GetEntityRefName(IDictionary props, string attribute, string defaultType)
		{
			string key, correctKey;
			object val;

			key = attribute + "type";
			correctKey = Connection.GetCorrectAttributeName(key);
			val = props[correctKey];
			if (val == null)
			{
				key = attribute + "typecode";
				correctKey = Connection.GetCorrectAttributeName(key);
				val = props[correctKey];
			}
			if (val == null)
			{
				key = attribute + "objecttypecode";
				correctKey = Connection.GetCorrectAttributeName(key);
				val = props[correctKey];
			}
			if (val == null)
			{
				key = attribute + "idtype";
				correctKey = Connection.GetCorrectAttributeName(key);
				val = props[correctKey];
			}
			if (val == null)
				return defaultType;

			return m_connection.GetEntityName(val);
		}

		/// <summary>
		/// Only rows whose create failed with a message containing "duplicate" (case-sensitive) get
		/// a RetrieveDuplicates request, which returns the first page of up to 2000 matches. Their
		/// status is reset to success so that the matches can then be updated.
		/// </summary>
		private Batch _GetDuplicates(object[] list, UpdateOptions options, Status[] statusList)
		{
			Batch batch = new Batch();

			Connection.EntityCache ec = m_connection.GetEntityCache(Name);

			int rows = list.Length;
			for (int i = 0; i < rows; i++)
			{
				IDictionary props = list[i] as IDictionary;
				if (props == null)
					throw new ArgumentOutOfRangeException("list");

				Status status = statusList[i];
				if (status.Code != 0 && status.Message.Contains("duplicate"))
				{
					status.Code = 0;
					status.Message = string.Empty;
					// The key is removed so that the matched record's primary key, added by
					// _TransferBatchToList, is the one used later.
					props.Remove(ec.PrimaryKey);

					OrganizationRequest or = new OrganizationRequest();
					or.RequestName = "RetrieveDuplicates";
					or["MatchingEntityName"] = Name;
					or["BusinessEntity"] = _ConstructDynamicEntity(props, false);
					PagingInfo pi = new PagingInfo();
					pi.Count = 2000;
					pi.PageNumber = 1;
					or["PagingInfo"] = pi;
					batch.AddRequest(i, or);
				}
			}

			return batch;
		}

		/// <summary>
		/// Builds the target entity from every key in props. An unknown attribute name throws
		/// PropertyNotFound. State and Status attributes are skipped because SetState and the close
		/// requests carry them. Conversion failures are rethrown with the attribute name and the
		/// raw value. With ignoreMissingId, references to records that do not exist are dropped.
		/// </summary>
		private Entity _ConstructDynamicEntity(IDictionary props, bool ignoreMissingId)
		{
			Entity entity = new Entity();
			entity.LogicalName = Name;
			ArrayList attrs = new ArrayList();

			// One converter is reused for every entry; see the Attribute class.
			Attribute attr = new Attribute(m_connection, Name);
			foreach (DictionaryEntry de in props)
			{
				string attrName = (string)de.Key;
				IAttribute attribute = GetAttribute(attrName);
				AttributeTypeCode attrType = (AttributeTypeCode)attribute.CrmType;
				if (attrType == AttributeTypeCode.State ||
					attrType == AttributeTypeCode.Status)
					continue;

				attr.Name = attrName;
				attr.SetType(attrType, attribute.Reference);
				attr.Value = de.Value;
				KeyValuePair<string, object> kvp;
				try
				{
					kvp = attr.CrmAttribute;
				}
				catch (Exception ex)
				{
					throw new Exception(string.Format(Res.Connections.FailedAttributeSet_3P, attr.Name, de.Value, ex.Message));
				}
				// A sibling type column can retarget a Customer, Owner or Lookup reference.
				_SetReference(kvp, props);
				if (ignoreMissingId && _RemoveMissingId(kvp))
					continue;
				attrs.Add(kvp);
			}

			entity.Attributes = new AttributeCollection();
			entity.Attributes.AddRange(
				(KeyValuePair<string, object>[])attrs.ToArray(typeof(KeyValuePair<string, object>)));

			return entity;
		}

		/// <summary>
		/// An empty batch returns an empty collection without calling the service. With more than
		/// one row, all requests go in one ExecuteMultiple that continues on error and returns
		/// responses. With a single row, requests run one by one, and the rest stop being sent once
		/// the row has failed. Every response then updates its row's status. An id result that is
		/// missing from a response throws and ends the call.
		/// </summary>
		private OrganizationResponseCollection _ExecuteBatch(Batch batch, Status[] statusList)
		{
			OrganizationResponseCollection orcList = new OrganizationResponseCollection();
			OrganizationRequestCollection reqList = batch.GetRequests();
			if (reqList.Count == 0)
				return orcList;

			OrganizationServiceClient proxy = (OrganizationServiceClient)m_connection.GetService(0);
			// This tests the number of rows, not requests. A single row with several requests
			// therefore takes the sequential path.
			if (statusList.Length > 1)
			{
				ExecuteMultipleSettings ems = new ExecuteMultipleSettings();
				ems.ContinueOnError = true;
				ems.ReturnResponses = true;

				OrganizationRequest req = new OrganizationRequest();
				req.RequestName = "ExecuteMultiple";
				req["Settings"] = ems;
				req["Requests"] = reqList;

				OrganizationResponse res = proxy.Execute(req);

				orcList = (OrganizationResponseCollection)res["Responses"];
			}
			else
			{
				int countReq = reqList.Count;
				for (int i = 0; i < countReq; i++)
				{
					Status status = statusList[batch.GetRequestItem(i)];
					if (status.Code == 0)
					{
						ExecuteMultipleResponseItem res = new ExecuteMultipleResponseItem();
						res.RequestIndex = i;
						try
						{
							res.Response = proxy.Execute(reqList[i]);
						}
						catch (Exception ex)
						{
							status.Code = 1;
							res.Fault = new OrganizationServiceFault();
							res.Fault.ErrorCode = 1;
							res.Fault.Message = ex.Message;
							res.Fault.TraceText = ex.StackTrace;
							// The inner exception's message and trace replace the outer ones when
							// present, since they usually carry the service's fault detail.
							if (ex.InnerException != null)
							{
								res.Fault.Message = ex.InnerException.Message;
								res.Fault.TraceText = ex.InnerException.StackTrace;
							}
						}
						orcList.Add(res);
					}
				}
			}

			foreach (ExecuteMultipleResponseItem res in orcList)
			{
				Status status = statusList[batch.GetRequestItem(res.RequestIndex)];
				if (res.Response != null)
				{
					// The ID is read only when the row has none yet. Rows that already hold an
					// update id, or Guid.Empty for multi-record rows, keep their value.
					if (string.IsNullOrEmpty(status.ID) && !string.IsNullOrEmpty(batch.IdAttribute)
						&& res.Response.Results.Count > 0)
					{
						object id = _GetResponseValue(res.Response, batch.IdAttribute);
						if (id == null)
							throw new Exception(string.Format("{0} attribute not found in OrganizationResponse.", batch.IdAttribute));
						status.ID = Convert.ToString(id);
					}
				}
				else
				{
					// Code 1 is the fallback for an item that has neither a response nor a fault;
					// a present fault overrides it with the fault's own code.
					status.Code = 1;
					if (res.Fault != null)
					{
						status.Code = res.Fault.ErrorCode;
						status.Message = string.Format("Error: {0}{1}Trace: {2}", res.Fault.Message, Environment.NewLine, res.Fault.TraceText);
						if (res.Fault.InnerFault != null)
							status.Message += string.Format("{0}Inner Fault: {1}", Environment.NewLine, res.Fault.InnerFault.Message);
					}
				}
			}

			return orcList;
		}

		/// <summary>
		/// Builds one FetchXML RetrieveMultiple per row that returns only the primary key column.
		/// It ANDs an eq condition for each key, with values escaped by SecurityElement.Escape. For
		/// example, keys code=A1 and name=X&amp;Y give two conditions, the second with value
		/// X&amp;amp;Y. A missing value for a non-primary key throws and ends the call. A row with
		/// no conditions gets no request.
		/// </summary>
		private Batch _GetWithKeys(object[] list, UpdateOptions options, Status[] statusList)
		{
			Batch batch = new Batch();

			Connection.EntityCache ec = m_connection.GetEntityCache(Name);

			int rows = list.Length;
			for (int i = 0; i < rows; i++)
			{
				IDictionary props = list[i] as IDictionary;
				if (props == null)
					throw new ArgumentOutOfRangeException("list");

				// Statuses start fresh here. _TransferBatchToList and _UpdateBatch then record the
				// lookup and update results on these objects.
				statusList[i] = new Status();

				OrganizationRequest or = new OrganizationRequest();
				or.RequestName = "RetrieveMultiple";

				string filter = string.Empty;
				foreach (string key in options.UpsertAlternateKeys)
				{
					object val = props[key];
					if (val == null)
					{
						// A missing primary key value is allowed. That row's lookup is skipped and
						// it is later created.
						if (key == ec.PrimaryKey)
							continue;
						throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, key));
					}
					filter += string.Format("<condition attribute='{0}' operator='eq' value='{1}' />",
						key, SecurityElement.Escape(Convert.ToString(val)));
				}

				if (!string.IsNullOrEmpty(filter))
				{
					FetchExpression fq = new FetchExpression();
					// No count is set, so all matching records are returned; the multiple-match
					// handling depends on how many records are returned.
					fq.Query = string.Format(@"
				<fetch mapping='logical' page='{1}' paging-cookie='{2}'>
					<entity name='{3}'>{4}<filter type='and'>{5}</filter></entity>
				</fetch>", 1, 1, string.Empty, Name, string.Format("<attribute name='{0}'/>",
								ec.PrimaryKey), filter);
					or["Query"] = fq;
					batch.AddRequest(i, or);
				}
			}

			return batch;
		}

		/// <summary>
		/// Moves each alternate key value from props into KeyAttributes, which removes it from the
		/// caller's row, and sends one Upsert per row. A missing key value throws and ends the
		/// call. A row with no other attributes left sends nothing.
		/// </summary>
		private Batch _Upsert2015(object[] list, UpdateOptions options, Status[] statusList)
		{
			Batch batch = new Batch();
			// A dotted path: _GetResponseValue reads the Target result and then its Id property,
			// so both created and updated rows get their record id.
			batch.IdAttribute = "Target.Id";

			int rows = list.Length;
			for (int i = 0; i < rows; i++)
			{
				IDictionary props = list[i] as IDictionary;
				if (props == null)
					throw new ArgumentOutOfRangeException("list");
				
				KeyAttributeCollection keys = new KeyAttributeCollection();
				foreach (string key in options.UpsertAlternateKeys)
				{
					object val = props[key];
					if (val == null)
						throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, key));
					keys.Add(new KeyValuePair<string, object>(key, val));
					props.Remove(key);
				}

				Status status = new Status();
				try
				{
					Entity entity = _ConstructDynamicEntity(props, options.IgnoreMissingId);
					if (entity.Attributes.Count > 0)
					{
						entity.KeyAttributes = keys;
						OrganizationRequest or = new OrganizationRequest();
						or.RequestName = "Upsert";
						or["Target"] = entity;
						batch.AddRequest(i, or);
					}
				}
				catch (Exception ex)
				{
					status.Code = 1;
					status.Message = ex.Message;
				}

				statusList[i] = status;
			}

			return batch;
		}

		/// <summary>
		/// Splits a dotted path. The first segment names a response result, and Utils.GetProperty
		/// reads each later segment from the value before it. A null at any step returns null. For
		/// example, "Target.Id" reads res["Target"] and then its Id, while "id" reads only
		/// res["id"].
		/// </summary>
		private object _GetResponseValue(OrganizationResponse res, string attribute)
		{
			object val = null;

			string[] props = attribute.Split(new string[] { "." }, StringSplitOptions.None);
			val = res[props[0]];
			if (val == null)
				return val;
			for (int i = 1; i < props.Length; i++)
			{
				val = Utils.GetProperty(val, props[i]);
				if (val == null)
					break;
			}

			return val;
		}

	}
}
