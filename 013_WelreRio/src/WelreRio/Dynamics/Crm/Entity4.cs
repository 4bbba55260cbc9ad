/*
 * Turns rows, each a dictionary of attribute names and values, into Dynamics CRM SDK requests for
 * one named entity, and runs create, update, upsert and delete over batches that return one status
 * per row. Each row is built into a DynamicEntity by GetDynamicEntity, which looks up attribute
 * metadata (cached per entity on the Connection) and uses the nested Property class to turn each
 * raw value into a typed SDK property. The nested CustomUpdate class holds static tables keyed by
 * entity or attribute name. Entities listed there get their own create or delete calls instead of
 * the generic requests. Its update delegates issue follow-up requests (state changes, assignment,
 * parent or business-unit moves) after a generic create (the ownerid delegate only) or after each
 * update (every delegate).
 */
using System;
using System.Collections;

using WelreRio.SqlServer.SSIS;
using WelreRio.Dynamics.Crm.Service;
using AttributeMetadata = WelreRio.Dynamics.Crm.MetadataService.AttributeMetadata;
using AttributeType = WelreRio.Dynamics.Crm.MetadataService.AttributeType;
using CrmSdkProperty = WelreRio.Dynamics.Crm.Service.Property;
#pragma warning disable 612

namespace WelreRio.Dynamics.Crm
{
	/// <summary>
	/// Implements IEntity over a Connection; the entity logical name given to the constructor keys
	/// every metadata lookup and request.
	/// </summary>
	internal class Entity4 : IEntity
	{
		/// <summary>
		/// Static rule tables and request builders for entities and attributes that the generic
		/// Create/Update/Delete path cannot handle on its own.
		/// </summary>
		public sealed class CustomUpdate
		{
			/// <summary>
			/// Builds and executes a whole create for a special entity from the row and returns the
			/// id to report.
			/// </summary>
			public delegate System.Guid CreateRecord(Connection c, IDictionary pairs);
			/// <summary>
			/// Builds an extra request from the row for an already written record with the given
			/// id, or returns null when the row does not carry that delegate's trigger key.
			/// </summary>
			public delegate Request GetUpdateRequest(Connection conn, string entity, IDictionary pairs, System.Guid id);
			/// <summary>
			/// Executes a special delete from the row and returns the id to report.
			/// </summary>
			public delegate System.Guid DeleteRecord(Connection c, IDictionary pairs);

			/// <summary>
			/// Entity logical name to CreateRecord; a hit here makes Create skip the generic
			/// CreateRequest entirely.
			/// </summary>
			private static Hashtable m_toCreate = new Hashtable();
			/// <summary>
			/// Attribute or lookup key to GetUpdateRequest; Update enumerates every entry, so each
			/// delegate must check its own key in the row and return null when absent.
			/// </summary>
			private static Hashtable m_toUpdate = new Hashtable();
			/// <summary>
			/// Entity logical name to DeleteRecord, replacing the generic DeleteRequest for those
			/// entities.
			/// </summary>
			private static Hashtable m_toDelete = new Hashtable();
			/// <summary>
			/// Entity name to extra attribute names that count as creatable even when metadata says
			/// they are not valid for create.
			/// </summary>
			private static Hashtable m_primarys = new Hashtable();
			/// <summary>
			/// Entity name to attribute names treated as primary keys even though their metadata
			/// type is not PrimaryKey.
			/// </summary>
			private static Hashtable m_read_onlys = new Hashtable();

            /// <summary>
            /// Fills the tables once per AppDomain; keys are lower case, and callers lower-case
            /// entity and attribute names before lookups.
            /// </summary>
            static CustomUpdate()
			{
				m_toCreate["campaignactivity"] = new CreateRecord(AddItemCampaignActivityRequest);
				m_toCreate["campaign"] = new CreateRecord(AddItemCampaignRequest);
				m_toCreate["list"] = new CreateRecord(AddMemberListRequest);
				m_toCreate["campaignresponse"] = new CreateRecord(InsertOptionValueRequest);

                m_toUpdate["ownerid"] = new GetUpdateRequest(SetOwnerRequest);
				m_toUpdate["businessunit"] = new GetUpdateRequest(AssignOwnerRequest);
				// Stored with a null delegate so the key is present for IsAttributeUpdateable,
				// while Update skips it when enumerating; AssignOwnerRequest reads its value from
				// the row as the principal kind.
				m_toUpdate["businessunit-null"] = null;
                m_toUpdate["equipment"] = new GetUpdateRequest(SetOwnerSystemUserRequest);
				m_toUpdate["systemuser"] = new GetUpdateRequest(SetBusinessUnitRequest);
				m_toUpdate["team"] = new GetUpdateRequest(SetOwnerUserBusinessUnitRequest);
				m_toUpdate["transactioncurrency"] = new GetUpdateRequest(SetOwnerTransactionCurrencyRequest);

				m_toDelete["campaignactivity"] = new DeleteRecord(RemoveItemCampaignActivityRequest);
				m_toDelete["campaign"] = new DeleteRecord(RemoveItemCampaignRequest);
				m_toDelete["list"] = new DeleteRecord(RemoveMemberListRequest);

                // These five names are exactly the keys InsertOptionValueRequest reads with
                // GetObject, so each must be creatable for a row to supply them.
                m_primarys["campaignresponse"] =
                    new string[] { "attributename", "optionsequence", "optionvalue", "objecttypecode", "optionlabel" };

                m_read_onlys["campaignactivity"] = new string[] { "campaignactivityid" };
                m_read_onlys["campaign"] = new string[] { "campaignid" };
                m_read_onlys["list"] = new string[] { "listid" };
			}

			/// <summary>
			/// Returns null when the entity has no custom create, which tells Create to use the
			/// generic dynamic-entity path; the lookup is case-sensitive.
			/// </summary>
			public static CreateRecord GetCreateRecord(string crmType) 
			{
				CreateRecord rv = null;
				if (m_toCreate.Contains(crmType))
					rv = (CreateRecord)m_toCreate[crmType];

				return rv;
			}

			/// <summary>
			/// Uses the Hashtable indexer, so a missing key and the null "businessunit-null" entry
			/// both yield null.
			/// </summary>
			public static GetUpdateRequest GetUpdateDelegate(string lookupType) 
			{ 
				return (GetUpdateRequest)m_toUpdate[lookupType];
			}

			/// <summary>
			/// Returns null when the entity has no custom delete, sending Delete down the generic
			/// primary-key path.
			/// </summary>
			public static DeleteRecord GetDeleteRecord(string crmType) 
			{
				DeleteRecord rv = null;
				if (m_toDelete.Contains(crmType))
					rv = (DeleteRecord)m_toDelete[crmType];

				return rv;
			}

			/// <summary>
			/// Checks in order: valid for create or named ownerid gives true; a primary key
			/// (including the read-only extras) gives false; otherwise only names listed in
			/// m_primarys for the entity pass. Example: campaignresponse.optionlabel not valid for
			/// create is found in the list and returns true.
			/// </summary>
			public static bool IsAttributeCreateable(AttributeMetadata attribute) 
			{
				bool rv = false;
				// ValidForCreate is dereferenced with .Value, so metadata must carry this flag for
				// every attribute passed in.
				if (attribute.ValidForCreate.Value || attribute.LogicalName.Equals("ownerid", StringComparison.OrdinalIgnoreCase)) 
				{
					rv = true;
				} 
				else if (IsAttributePrimaryKey(attribute)) 
				{
					rv = false;
				} 
				else 
				{
					// Lower-cased because the m_primarys keys are lower case, while the attribute
					// name match below ignores case.
					string key = attribute.EntityLogicalName.ToLower();
					if (m_primarys.Contains(key))
						rv = Array.Exists((string[]) m_primarys[key], delegate(string match) 
						{
							return match.Equals(attribute.LogicalName, StringComparison.OrdinalIgnoreCase);
						});
				}
				return rv;
			}

			/// <summary>
			/// Attributes of any entity with a custom create (campaignactivity, campaign, list,
			/// campaignresponse) are never updateable; otherwise valid for update or a primary key
			/// passes, and remaining attributes pass only if their lower-cased name is an
			/// m_toUpdate key such as ownerid or team.
			/// </summary>
			public static bool IsAttributeUpdateable(AttributeMetadata attribute) 
			{
				bool rv = false;
				// Tested first so that even a primary key of these entities reports false.
				if (m_toCreate.Contains(attribute.EntityLogicalName.ToLower()))
					rv = false;
				else if (attribute.ValidForUpdate.Value || IsAttributePrimaryKey(attribute))
					rv = true;
				else
					rv = m_toUpdate.Contains(attribute.LogicalName.ToLower());
				return rv;
			}

			/// <summary>
			/// True for metadata type PrimaryKey, or when the entity has a read-only list
			/// containing the attribute, e.g. campaign.campaignid.
			/// </summary>
			public static bool IsAttributePrimaryKey(AttributeMetadata attribute) 
			{
				bool rv = false;
				if (attribute.AttributeType.Value == AttributeType.PrimaryKey)
				{
					rv = true;
				}
				else
				{
					var key = attribute.EntityLogicalName.ToLower();
					// Only campaignactivity, campaign and list have entries, so other entities
					// fall back to the metadata type alone.
					if (m_read_onlys.Contains(key))
						rv = Array.Exists((string[])m_read_onlys[key], delegate (string match) {
							return match.Equals(attribute.LogicalName, StringComparison.OrdinalIgnoreCase);
						});
				}

				return rv;
			}

			/// <summary>
			/// Returns the live table, not a copy; Update enumerates it directly, and Hashtable
			/// enumeration order is not insertion order, so delegates may run in any order.
			/// </summary>
			public static Hashtable GetUpdateList() 
			{
				return m_toUpdate;				
			}
	
			/// <summary>
			/// Triggered by "ownerid" in the row: the connection maps that value to a numeric state
			/// for the entity, and -1 means no request. Opportunity, sales order and incident get
			/// their typed state requests; any other entity gets a generic
			/// SetStateDynamicEntityRequest.
			/// </summary>
			private static Request SetOwnerRequest(Connection conn, string entity, IDictionary pairs, Guid id) 
			{
				// lookup any microsoft code
				int state = conn.GetAttributeCode(entity, "ownerid", pairs["ownerid"]);
				// -1 from GetAttributeCode is the no-state signal, so Create and Update skip the
				// follow-up call.
				if (state == -1)
					return null;

				// A missing statuscode is sent as -1 and converted with Convert.ToInt32, so a
				// non-numeric statuscode value throws here.
				object code = pairs["statuscode"];
				if (code == null)
					code = -1;

				// Entity names compare ignoring case, so "Opportunity" also takes the typed route;
				// the integer state is cast straight to the entity's state enum.
				if (entity.Equals("opportunity", StringComparison.OrdinalIgnoreCase))
					return SetStateOpportunity(id, (OpportunityState) state, System.Convert.ToInt32(code));
				else if (entity.Equals("salesorder", StringComparison.OrdinalIgnoreCase))
					return SetStateSalesOrder(id, (SalesOrderState) state, System.Convert.ToInt32(code));
				else if (entity.Equals("incident", StringComparison.OrdinalIgnoreCase))
					return SetStateIncident(id, (IncidentState) state, System.Convert.ToInt32(code));

				// The generic request wants the state by name, so the numeric state is mapped back
				// through GetAttributeCodeName.
				SetStateDynamicEntityRequest rim = new SetStateDynamicEntityRequest();
				rim.Entity = new Moniker();
				rim.Entity.Name = entity;
				rim.Entity.Id = id;
				rim.State = conn.GetAttributeCodeName(entity, "ownerid", state);
				rim.Status = System.Convert.ToInt32(code);

				return rim;
			}

			/// <summary>
			/// Triggered by "businessunit" in the row, whose value must be a Guid string naming the
			/// new owner; builds an AssignRequest for the record.
			/// </summary>
			private static Request AssignOwnerRequest(Connection conn, string entity, IDictionary pairs, Guid id)
			{
				object owner = pairs["businessunit"];
				if (owner == null)
					return null;

				// The principal kind comes from the "businessunit-null" value: 8 or a missing
				// value selects a user, anything else a team.
				object ownerType = pairs["businessunit-null"];
				if (ownerType == null)
					ownerType = 8;

				SecurityPrincipal principal = new SecurityPrincipal();
				// Convert.ToInt32 throws when the kind value is not numeric, which fails the whole
				// row.
				principal.Type = System.Convert.ToInt32(ownerType) == 8 ? SecurityPrincipalType.User : SecurityPrincipalType.Team;
				principal.PrincipalId = new System.Guid(owner.ToString());

				TargetOwnedDynamic target = new TargetOwnedDynamic();
				target.EntityName = entity;
				target.EntityId = id;

				AssignRequest req = new AssignRequest();
				req.Assignee = principal;
				req.Target = target;

				return req;
			}

			/// <summary>
			/// Triggered by "team" in the row; the current record's id is sent as BusinessUnitId,
			/// so this only makes sense when writing business units, and the value must parse as a
			/// Guid.
			/// </summary>
			private static Request SetOwnerUserBusinessUnitRequest(Connection conn, string entity, IDictionary pairs, Guid id) 
			{
				object owner = pairs["team"];
				if (owner == null)
					return null;

				SetParentBusinessUnitRequest req = new SetParentBusinessUnitRequest();
				req.BusinessUnitId = id;
				req.ParentId = new System.Guid(owner.ToString());

				return req;
			}

            /// <summary>
            /// Triggered by "equipment" in the row; sets the parent of the system user whose id is
            /// the current record, with the value parsed as the parent Guid.
            /// </summary>
            private static Request SetOwnerSystemUserRequest(Connection conn, string entity, IDictionary pairs, Guid id) 
			{
				object owner = pairs["equipment"];
				if (owner == null)
					return null;

				SetParentSystemUserRequest req = new SetParentSystemUserRequest();
				req.UserId = id;
				req.ParentId = new System.Guid(owner.ToString());

				return req;
			}

			/// <summary>
			/// Triggered by "systemuser" in the row; the value is the target business unit Guid,
			/// and the entity name chooses user, team or equipment request.
			/// </summary>
			private static Request SetBusinessUnitRequest(Connection conn, string entity, IDictionary pairs, Guid id) 
			{
				object owner = pairs["systemuser"];
				if (owner == null)
					return null;

				Request request = null;
				// A C# string switch is case-sensitive, so only exact lower-case names match; any
				// other entity yields null and no request is sent.
				switch (entity)
				{
					case "systemuser":
						SetBusinessSystemUserRequest userReq = new SetBusinessSystemUserRequest();
						userReq.UserId = id;
						userReq.BusinessId = new System.Guid(owner.ToString());
						// The user is named as its own reassign principal, so records owned by the
						// user stay with that user after the move.
						userReq.ReassignPrincipal = new SecurityPrincipal();
						userReq.ReassignPrincipal.PrincipalId = id;
						userReq.ReassignPrincipal.Type = SecurityPrincipalType.User;
						request = userReq;
						break;

					case "team":
						SetParentTeamRequest teamReq = new SetParentTeamRequest();
						teamReq.TeamId = id;
						teamReq.BusinessId = new System.Guid(owner.ToString());
						request = teamReq;
						break;

					case "equipment":
						SetBusinessEquipmentRequest equipmentReq = new SetBusinessEquipmentRequest();
						equipmentReq.EquipmentId = id;
						equipmentReq.BusinessUnitId = new System.Guid(owner.ToString());
						request = equipmentReq;
						break;

					default:
						request = null;
						break;
				}

				return request;
			}

			/// <summary>
			/// Triggered by "transactioncurrency" in the row; its value is converted to a boolean
			/// and mapped to a state name through GetAttributeCodeName, with status -1.
			/// </summary>
			private static Request SetOwnerTransactionCurrencyRequest(Connection conn, string entity, IDictionary pairs, Guid id) 
			{
				object owner = pairs["transactioncurrency"];
				if (owner == null)
					return null;

				SetStateDynamicEntityRequest rim = new SetStateDynamicEntityRequest();
				rim.Entity = new Moniker();
				rim.Entity.Name = entity;
				rim.Entity.Id = id;
				// Convert.ToBoolean accepts true/false text or numbers; other strings throw and
				// fail the row.
				rim.State = conn.GetAttributeCodeName(entity, "transactioncurrency", System.Convert.ToBoolean(owner));
				rim.Status = -1;

				return rim;
			}

			/// <summary>
			/// Won and Lost close the opportunity through an opportunityclose activity that
			/// references the record; Open uses a plain state change; any other state throws.
			/// </summary>
			private static Request SetStateOpportunity(System.Guid id, OpportunityState state, int status)
			{
				Request request = null;
				// The close activity is only used by the Won and Lost branches.
				opportunityclose close = new opportunityclose();
				close.opportunityid = new Lookup();
                close.opportunityid.type = EntityName.opportunity.ToString();
				close.opportunityid.Value = id;

				// Select State
				switch (state) 
				{ 
					case OpportunityState.Won:
                        request = new WinOpportunityRequest();
						((WinOpportunityRequest) request).OpportunityClose = close;
						((WinOpportunityRequest) request).Status = status;
						break;

                    case OpportunityState.Lost:
                        request = new LoseOpportunityRequest();
                        ((LoseOpportunityRequest)request).OpportunityClose = close;
                        ((LoseOpportunityRequest)request).Status = status;
						break;

                    case OpportunityState.Open:
						request = new SetStateOpportunityRequest();
						((SetStateOpportunityRequest) request).EntityId = id;
						((SetStateOpportunityRequest) request).OpportunityState = state;
						((SetStateOpportunityRequest) request).OpportunityStatus = status;
						break;
                    
                    // Reached when the connection returns a state number outside the opportunity
                    // enum, so the caller's row fails with this message.
                    default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, state));
				}
				return request;
			}

            /// <summary>
            /// Adds an item to a campaign activity from campaignactivityid, itemid and entitytype,
            /// and returns the new item id from the response.
            /// </summary>
            private static System.Guid AddItemCampaignActivityRequest(Connection c, IDictionary pairs)
            {
                AddItemCampaignActivityRequest request = new AddItemCampaignActivityRequest();
                object obj = null;

                obj = GetObject(pairs, "campaignactivityid");
                request.CampaignActivityId = new Guid(obj.ToString());
                obj = GetObject(pairs, "itemid");
                request.ItemId = new Guid(obj.ToString());
                obj = GetObject(pairs, "entitytype");
                // The type value is resolved to an entity name by the connection, lower-cased and
                // parsed into EntityName; Enum.Parse throws when no enum member matches.
                request.EntityName = (EntityName)Enum.Parse(typeof(EntityName), c.GetEntityName(obj).ToLower());

                // Executes immediately, so the create runs here rather than through Create's
                // generic request.
                AddItemCampaignActivityResponse response = (AddItemCampaignActivityResponse)((Connection.CrmService4)c.GetService(Connection.CRM_SERVICE)).Execute(request);

                return response.CampaignActivityItemId;
            }

            /// <summary>
            /// Removes an item from a campaign activity; the row's campaignactivityitemid is both
            /// the item to remove and the id reported back.
            /// </summary>
            private static System.Guid RemoveItemCampaignActivityRequest(Connection c, IDictionary pairs)
            {
                RemoveItemCampaignActivityRequest request = new RemoveItemCampaignActivityRequest();
                object obj = null;

                obj = GetObject(pairs, "campaignactivityid");
                request.CampaignActivityId = new Guid(obj.ToString());
                obj = GetObject(pairs, "campaignactivityitemid");
                // The id comes from the row rather than a response, so the status shows what was
                // requested for removal.
                Guid response = new Guid(obj.ToString());
                request.ItemId = response;

                ((Connection.CrmService4)c.GetService(Connection.CRM_SERVICE)).Execute(request);

                return response;
            }

            /// <summary>
            /// Adds an entity to a campaign from campaignid, entityid and entitytype, returning the
            /// campaign item id from the response.
            /// </summary>
            private static System.Guid AddItemCampaignRequest(Connection c, IDictionary pairs)
            {
                AddItemCampaignRequest request = new AddItemCampaignRequest();
                object obj = null;

                obj = GetObject(pairs, "campaignid");
                request.CampaignId = new Guid(obj.ToString());
                obj = GetObject(pairs, "entityid");
                request.EntityId = new Guid(obj.ToString());
                obj = GetObject(pairs, "entitytype");
                request.EntityName = (EntityName)Enum.Parse(typeof(EntityName), c.GetEntityName(obj).ToLower());

                AddItemCampaignResponse response = (AddItemCampaignResponse)((Connection.CrmService4)c.GetService(Connection.CRM_SERVICE)).Execute(request);

                return response.CampaignItemId;
            }

            /// <summary>
            /// Removes an entity from a campaign using campaignid and campaignitemid, reporting the
            /// item id from the row.
            /// </summary>
            private static System.Guid RemoveItemCampaignRequest(Connection c, IDictionary pairs)
            {
                RemoveItemCampaignRequest request = new RemoveItemCampaignRequest();
                object obj = null;

                obj = GetObject(pairs, "campaignid");
                request.CampaignId = new Guid(obj.ToString());
                obj = GetObject(pairs, "campaignitemid");
                Guid response = new Guid(obj.ToString());
                request.EntityId = response;

                ((Connection.CrmService4)c.GetService(Connection.CRM_SERVICE)).Execute(request);

                return response;
            }

            /// <summary>
            /// Adds a member to a marketing list from listid and entityid, returning the membership
            /// id from the response.
            /// </summary>
            private static System.Guid AddMemberListRequest(Connection c, IDictionary pairs)
            {
                AddMemberListRequest request = new AddMemberListRequest();
                object obj = null;

                obj = GetObject(pairs, "listid");
                request.ListId = new Guid(obj.ToString());
                obj = GetObject(pairs, "entityid");
                request.EntityId = new Guid(obj.ToString());

                AddMemberListResponse response = (AddMemberListResponse)((Connection.CrmService4)c.GetService(Connection.CRM_SERVICE)).Execute(request);

                return response.Id;
            }

            /// <summary>
            /// Removes a member from a list; memberid is sent as the entity id and also reported
            /// back.
            /// </summary>
            private static System.Guid RemoveMemberListRequest(Connection c, IDictionary pairs)
            {
                RemoveMemberListRequest request = new RemoveMemberListRequest();
                object obj = null;

                obj = GetObject(pairs, "listid");
                request.ListId = new Guid(obj.ToString());
                obj = GetObject(pairs, "memberid");
                Guid response = new Guid(obj.ToString());
                request.EntityId = response;

                ((Connection.CrmService4)c.GetService(Connection.CRM_SERVICE)).Execute(request);

                return response;
            }

            /// <summary>
            /// Sends an option insert to the metadata service from the five campaignresponse keys;
            /// GetObject throws if any is missing, and numeric keys go through Convert.ToInt32.
            /// </summary>
            private static System.Guid InsertOptionValueRequest(Connection c, IDictionary pairs)
			{
                MetadataService.InsertOptionValueRequest request = new MetadataService.InsertOptionValueRequest();

                object obj = null;

                obj = GetObject(pairs, "objecttypecode");
                request.EntityLogicalName = obj.ToString();
                obj = GetObject(pairs, "attributename");
                request.AttributeLogicalName = obj.ToString();
                obj = GetObject(pairs, "optionvalue");
                MetadataService.CrmNumber value = new MetadataService.CrmNumber();
                value.Value = System.Convert.ToInt32(obj);
                obj = GetObject(pairs, "optionlabel");
                MetadataService.LocLabel loclabel = new MetadataService.LocLabel();
                loclabel.LanguageCode = value;
                loclabel.Label = obj.ToString();
                MetadataService.CrmLabel crmlabel = new MetadataService.CrmLabel();
                crmlabel.LocLabels = new MetadataService.LocLabel[] { loclabel };
                request.Label = crmlabel;
                obj = GetObject(pairs, "optionsequence");
                MetadataService.CrmNumber seq = new MetadataService.CrmNumber();
                seq.Value = System.Convert.ToInt32(obj);
                request.Value = seq;


                ((Connection.MetadataService4)c.GetService(Connection.METADATA_SERVICE)).Execute(request);

                // The metadata call gives no record id, so the row's status carries an empty Guid.
                return System.Guid.Empty;
            }

            /// <summary>
            /// Submitted and Active use a state change; Canceled and Fulfilled close the order
            /// through an orderclose activity; Invoiced converts the order to an invoice. Any other
            /// state returns null, so no follow-up request is sent.
            /// </summary>
            private static Request SetStateSalesOrder(System.Guid id, SalesOrderState state, int status)
            {
                Request request = null;
                orderclose close = new orderclose();
                close.salesorderid = new Lookup();
                close.salesorderid.type = EntityName.salesorder.ToString();
                close.salesorderid.Value = id;

                // Select State
                switch (state)
                {
                    case SalesOrderState.Submitted: // Submit
                    case SalesOrderState.Active: // Activate
                        request = new SetStateSalesOrderRequest();
                        ((SetStateSalesOrderRequest)request).EntityId = id;
                        ((SetStateSalesOrderRequest)request).SalesOrderState = state;
                        ((SetStateSalesOrderRequest)request).SalesOrderStatus = status;
                        break;

                    case SalesOrderState.Canceled:
                        request = new CancelSalesOrderRequest();
                        ((CancelSalesOrderRequest)request).OrderClose = close;
                        ((CancelSalesOrderRequest)request).Status = status;
                        break;

                    case SalesOrderState.Fulfilled:
                        request = new FulfillSalesOrderRequest();
                        ((FulfillSalesOrderRequest)request).OrderClose = close;
                        ((FulfillSalesOrderRequest)request).Status = status;
                        break;

                    // The status value is not used here; the conversion asks for invoiceid and
                    // invoicenumber back.
                    case SalesOrderState.Invoiced:
                        ConvertSalesOrderToInvoiceRequest req = new ConvertSalesOrderToInvoiceRequest();
                        req.SalesOrderId = id;
                        req.ColumnSet = new ColumnSet();
                        req.ColumnSet.Attributes = new string[] { "invoiceid", "invoicenumber" };
                        request = req;
                        break;
                }
                return request;
            }
            /// <summary>
            /// Resolved closes the incident with an incidentresolution pointing at the record;
            /// every other state is a plain state change.
            /// </summary>
            private static Request SetStateIncident(System.Guid id, IncidentState state, int status)
            {
                Request request = null;

                // Only the resolved state needs a resolution activity; the resolution's Lookup
                // sets the id but no type.
                if (state == IncidentState.Resolved)
                {
                    // Resolve
                    CloseIncidentRequest req2 = new CloseIncidentRequest();
                    req2.Status = status;
                    incidentresolution resolution = new incidentresolution();
                    resolution.incidentid = new Lookup();
                    resolution.incidentid.Value = id;
                    req2.IncidentResolution = resolution;
                    request = req2;
                }
                else
                {
                    request = new SetStateIncidentRequest();
                    ((SetStateIncidentRequest)request).EntityId = id;
                    ((SetStateIncidentRequest)request).IncidentState = state;
                    ((SetStateIncidentRequest)request).IncidentStatus = status;
                }
                return request;
            }

            /// <summary>
            /// Reads a required key, throwing a PropertyNotFound message naming it when the value
            /// is null or absent, so each custom builder fails fast on an incomplete row.
            /// </summary>
            private static object GetObject(IDictionary pairs, string key)
            {
                object obj = pairs[key];
                if (obj == null)
                    throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, key));

                return obj;
            }
		}

		/// <summary>
		/// Turns one raw value into a typed SDK property: callers set Name, call SetType, then
		/// assign Value, and read the result from CrmProperty. GetDynamicEntity reuses one instance
		/// for all attributes of a row.
		/// </summary>
		protected sealed class Property
		{
			public String Name = string.Empty;

			/// <summary>
			/// Used to resolve lookup, customer and owner values into record ids.
			/// </summary>
			private Connection m_connection;
			/// <summary>
			/// Replaced on every SetType, so properties already handed out through CrmProperty are
			/// not changed by later reuse.
			/// </summary>
			private CrmSdkProperty m_property;
			/// <summary>
			/// Starts as Internal, which SetType does not accept, so the setter does nothing until
			/// SetType runs.
			/// </summary>
			private AttributeType m_attribType = AttributeType.Internal;
			/// <summary>
			/// The target entity type for lookup-like attributes, passed to GetLookupId and set as
			/// the initial type.
			/// </summary>
			private string m_reference = string.Empty;
			/// <summary>
			/// The last raw value assigned; the setter compares against it to skip repeated
			/// assignments.
			/// </summary>
			private object m_value;

			/// <summary>
			/// Holds the connection only; no SDK property exists until SetType runs.
			/// </summary>
			public Property(Connection c)
			{
				m_connection = c;
			}

			/// <summary>
			/// Creates a fresh SDK property for the type, marked null where the type has a null
			/// flag, and resets the stored value. Name must be set first because it is copied into
			/// the property and decides the objecttypecode picklist case.
			/// </summary>
			public void SetType(AttributeType type, string reference)
			{
				m_attribType = type;
				m_reference = reference;
				// Clearing the value means assigning null next leaves the property in the null
				// state built here, because the setter sees no change.
				m_value = null;

				switch (m_attribType) 
				{
				case AttributeType.Boolean:
					CrmBooleanProperty booleanProp = new CrmBooleanProperty();
					booleanProp.Value = new CrmBoolean();
					booleanProp.Value.IsNull = true;
					booleanProp.Value.IsNullSpecified = true;
					m_property = booleanProp;
					break;

				case AttributeType.Customer:
					CustomerProperty customerProp = new CustomerProperty();
					customerProp.Value = new Customer();
					customerProp.Value.type = reference;
					customerProp.Value.IsNull = true;
					customerProp.Value.IsNullSpecified = true;
					m_property = customerProp;
					break;

				case AttributeType.DateTime:
					CrmDateTimeProperty dateProp = new CrmDateTimeProperty();
					dateProp.Value = new CrmDateTime();
					dateProp.Value.IsNull = true;
					dateProp.Value.IsNullSpecified = true;
					m_property = dateProp;
					break;

				case AttributeType.Decimal:
					CrmDecimalProperty decimalProp = new CrmDecimalProperty();
					decimalProp.Value = new CrmDecimal();
					decimalProp.Value.IsNull = true;
					decimalProp.Value.IsNullSpecified = true;
					m_property = decimalProp;
					break;

				case AttributeType.Float:
					CrmFloatProperty floatProp = new CrmFloatProperty();
					floatProp.Value = new CrmFloat();
					floatProp.Value.IsNull = true;
					floatProp.Value.IsNullSpecified = true;
					m_property = floatProp;
					break;

				case AttributeType.Integer:
					CrmNumberProperty numberProp = new CrmNumberProperty();
					numberProp.Value = new CrmNumber();
					numberProp.Value.IsNull = true;
					numberProp.Value.IsNullSpecified = true;
					m_property = numberProp;
					break;

				case AttributeType.Lookup:
					LookupProperty lookupProp = new LookupProperty();
					lookupProp.Value = new Lookup();
					lookupProp.Value.type = reference;
					lookupProp.Value.IsNull = true;
					lookupProp.Value.IsNullSpecified = true;
					m_property = lookupProp;
					break;

				case AttributeType.Money:
					CrmMoneyProperty moneyProp = new CrmMoneyProperty();
					moneyProp.Value = new CrmMoney();
					moneyProp.Value.IsNull = true;
					moneyProp.Value.IsNullSpecified = true;
					m_property = moneyProp;
					break;

				case AttributeType.Owner:
					OwnerProperty ownerProp = new OwnerProperty();
					ownerProp.Value = new Owner();
					ownerProp.Value.type = reference;
					ownerProp.Value.IsNull = true;
					ownerProp.Value.IsNullSpecified = true;
					m_property = ownerProp;
					break;

				case AttributeType.Picklist:
					// An objecttypecode picklist holds an entity name rather than a number, so it
					// becomes an EntityNameReferenceProperty that ConvertGuidLookup later maps.
					if (Name.Equals("objecttypecode", StringComparison.OrdinalIgnoreCase)) 
					{
						EntityNameReferenceProperty entityProp = new EntityNameReferenceProperty();
						entityProp.Value = new EntityNameReference();
						entityProp.Value.IsNull = true;
						entityProp.Value.IsNullSpecified = true;
						m_property = entityProp;
					}
					else
					{
						PicklistProperty pickProp = new PicklistProperty();
						pickProp.Value = new Picklist();
						pickProp.Value.IsNull = true;
						pickProp.Value.IsNullSpecified = true;
						m_property = pickProp;
					}
					break;

				// Keys have no null flag; an unset key holds the Key's default value.
				case AttributeType.PrimaryKey:
					KeyProperty keyProperty = new KeyProperty();
					keyProperty.Value = new Key();
					m_property = keyProperty;
					break;

				// State and string properties start as empty strings rather than null flags.
				case AttributeType.State:
					StateProperty statuscodeProp = new StateProperty();
					statuscodeProp.Value = string.Empty;
					m_property = statuscodeProp;
					break;

				case AttributeType.Status:
					StatusProperty statusProp = new StatusProperty();
					statusProp.Value = new Service.Status();
					statusProp.Value.IsNull = true;
					statusProp.Value.IsNullSpecified = true;
					m_property = statusProp;
					break;

				// String and Memo share one property type; null becomes an empty string in the
				// setter.
				case AttributeType.String:
				case AttributeType.Memo:
					StringProperty stringProp = new StringProperty();
					stringProp.Value = string.Empty;
					m_property = stringProp;
					break;

				case AttributeType.UniqueIdentifier:
					UniqueIdentifierProperty uniqueidProp = new UniqueIdentifierProperty();
					uniqueidProp.Value = new UniqueIdentifier();
					uniqueidProp.Value.IsNull = true;
					uniqueidProp.Value.IsNullSpecified = true;
					m_property = uniqueidProp;
					break;

				// Starts with an empty array so a row with no party value still yields a valid
				// property.
				case AttributeType.PartyList:
					DynamicEntityArrayProperty dynamicProperty = new DynamicEntityArrayProperty();
					dynamicProperty.Value = new DynamicEntity[0];
					m_property = dynamicProperty;
					break;

				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, m_attribType));
				}

				// Unhandled types have thrown above, so m_property is always set when this runs.
				m_property.Name = Name;
			}

			public AttributeType GetAttributeType()
			 {
				return m_attribType;
			}

			public string GetReference()
			{
				return m_reference;
			}

			public CrmSdkProperty CrmProperty
			{
				get {return m_property;}
			}

			/// <summary>
			/// Stores the raw value and writes its converted form into the SDK property built by
			/// SetType; the casts assume SetType has run for the same type.
			/// </summary>
			public object Value
			{
				get
				{
					return m_value;
				}

				set
				{
					// This compares references, so assigning the same boxed object again changes
					// nothing. SetType clears the stored value.
					if (m_value != value)
					{
                        // Each branch below either marks the property null with a zero value or
                        // clears the null flags and stores a converted value; conversion failures
                        // throw and GetDynamicEntity wraps them with the attribute name.
                        m_value = value;
						switch (m_attribType)
						{
						case AttributeType.Boolean:
							CrmBooleanProperty booleanProp = (CrmBooleanProperty)m_property;
							if (value == null)
							{
								booleanProp.Value.IsNull = true;
								booleanProp.Value.IsNullSpecified = true;
								booleanProp.Value.Value = false;
							}
							else
							{
								booleanProp.Value.IsNull = false;
								booleanProp.Value.IsNullSpecified = false;
								booleanProp.Value.Value = System.Convert.ToBoolean(value);
							}
							break;

						// Customer, lookup and owner values are resolved through the connection;
						// when the result is Guid.Empty, including for null input, the property is
						// flagged null instead of sending an empty reference.
						case AttributeType.Customer:
							CustomerProperty customerProp = (CustomerProperty)m_property;
							customerProp.Value.IsNull = false;
							customerProp.Value.IsNullSpecified = false;
							customerProp.Value.Value = Guid.Empty;
							if (value != null)
								customerProp.Value.Value = m_connection.GetLookupId(m_reference, value);
							if (customerProp.Value.Value == Guid.Empty) 
							{
								customerProp.Value.IsNull = true;
								customerProp.Value.IsNullSpecified = true;
							}
							break;

						case AttributeType.DateTime:
							CrmDateTimeProperty dateProp = (CrmDateTimeProperty)m_property;
							if (value == null)
							{
								dateProp.Value.IsNull = true;
								dateProp.Value.IsNullSpecified = true;
								dateProp.Value.Value = null;
							}
							else
							{
								dateProp.Value.IsNull = false;
								dateProp.Value.IsNullSpecified = false;
								// Dates go out as text in the shared Res.Common.DateTimeFormat
								// pattern.
								dateProp.Value.Value = System.Convert.ToDateTime(value).ToString(Res.Common.DateTimeFormat);
							}
							break;

						case AttributeType.Decimal:
							CrmDecimalProperty decimalProp = (CrmDecimalProperty)m_property;
							if (value == null)
							{
								decimalProp.Value.IsNull = true;
								decimalProp.Value.IsNullSpecified = true;
								decimalProp.Value.Value = decimal.Zero;
							}
							else
							{
								decimalProp.Value.IsNull = false;
								decimalProp.Value.IsNullSpecified = false;
								decimalProp.Value.Value = System.Convert.ToDecimal(value);
							}
							break;

						case AttributeType.Float:
							CrmFloatProperty floatProp = (CrmFloatProperty)m_property;
							if (value == null)
							{
								floatProp.Value.IsNull = true;
								floatProp.Value.IsNullSpecified = true;
								floatProp.Value.Value = 0;
							}
							else
							{
								floatProp.Value.IsNull = false;
								floatProp.Value.IsNullSpecified = false;
								floatProp.Value.Value = System.Convert.ToDouble(value);
							}
							break;

						case AttributeType.Integer:
							CrmNumberProperty numberProp = (CrmNumberProperty)m_property;
							if (value == null)
							{
								numberProp.Value.IsNull = true;
								numberProp.Value.IsNullSpecified = true;
								numberProp.Value.Value = 0;
							}
							else
							{
								numberProp.Value.IsNull = false;
								numberProp.Value.IsNullSpecified = false;
								numberProp.Value.Value = System.Convert.ToInt32(value);
							}
							break;

						case AttributeType.Lookup:
							LookupProperty lookupProp = (LookupProperty)m_property;
							lookupProp.Value.IsNull = false;
							lookupProp.Value.IsNullSpecified = false;
							lookupProp.Value.Value = Guid.Empty;
							if (value != null)
								lookupProp.Value.Value = m_connection.GetLookupId(m_reference, value);
							if (lookupProp.Value.Value == Guid.Empty) 
							{
								lookupProp.Value.IsNull = true;
								lookupProp.Value.IsNullSpecified = true;
							}
							break;

						case AttributeType.Money:
							CrmMoneyProperty moneyProp = (CrmMoneyProperty)m_property;
							if (value == null)
							{
								moneyProp.Value.IsNull = true;
								moneyProp.Value.IsNullSpecified = true;
								moneyProp.Value.Value = decimal.Zero;
							}
							else
							{
								moneyProp.Value.IsNull = false;
								moneyProp.Value.IsNullSpecified = false;
								moneyProp.Value.Value = System.Convert.ToDecimal(value);
							}
							break;

						case AttributeType.Owner:
							OwnerProperty ownerProp = (OwnerProperty)m_property;
							ownerProp.Value.IsNull = false;
							ownerProp.Value.IsNullSpecified = false;
							ownerProp.Value.Value = Guid.Empty;
							if (value != null)
								ownerProp.Value.Value = m_connection.GetLookupId(m_reference, value);
							if (ownerProp.Value.Value == Guid.Empty) 
							{
								ownerProp.Value.IsNull = true;
								ownerProp.Value.IsNullSpecified = true;
							}
							break;

						// Mirrors the SetType choice, so the cast matches the property type
						// created there.
						case AttributeType.Picklist:
							if (Name.Equals("objecttypecode", StringComparison.OrdinalIgnoreCase)) 
							{
								EntityNameReferenceProperty entityProp = (EntityNameReferenceProperty)m_property;
								if (value == null)
								{
									entityProp.Value.IsNull = true;
									entityProp.Value.IsNullSpecified = true;
									entityProp.Value.Value = null;
								}
								else
								{
									entityProp.Value.IsNull = false;
									entityProp.Value.IsNullSpecified = false;
									entityProp.Value.Value = System.Convert.ToString(value);
								}
							}
							else
							{
								PicklistProperty pickProp = (PicklistProperty)m_property;
								if (value == null)
								{
									pickProp.Value.IsNull = true;
									pickProp.Value.IsNullSpecified = true;
									pickProp.Value.Value = 0;
								}
								else 
								{
									pickProp.Value.IsNull = false;
									pickProp.Value.IsNullSpecified = false;
									// Numeric text becomes the option value with the name cleared,
									// e.g. "3" gives Value 3; other text stays in name with Value
									// left at the Picklist default.
									pickProp.Value.name = System.Convert.ToString(value);
									int setTo = 0;
									// TryParse uses the current culture's integer rules, so text
									// like "+3" also counts as a number.
									if (int.TryParse(pickProp.Value.name, out setTo)) 
									{
										pickProp.Value.name = string.Empty;
										pickProp.Value.Value = setTo;
									}
								}
							}
							break;

						// Keys have no null flag: null becomes Guid.Empty, and other values must
						// be Guid text or the Guid constructor throws.
						case AttributeType.PrimaryKey:
							KeyProperty keyProperty = (KeyProperty)m_property;
							keyProperty.Value.Value = value == null ? Guid.Empty : new System.Guid(System.Convert.ToString(value));
							break;

						case AttributeType.State:
							StateProperty statuscodeProp = (StateProperty)m_property;
							// m_value is replaced by an empty string so later reads return the
							// stored text.
							if (m_value == null)
								m_value = string.Empty;
							statuscodeProp.Value = System.Convert.ToString(m_value);
							break;

						case AttributeType.Status:
							StatusProperty statusProp = (StatusProperty)m_property;
							if (value == null)
							{
								statusProp.Value.IsNull = true;
								statusProp.Value.IsNullSpecified = true;
								statusProp.Value.Value = 0;
							}
							else
							{
								statusProp.Value.IsNull = false;
								statusProp.Value.IsNullSpecified = false;
								statusProp.Value.Value = System.Convert.ToInt32(value);
							}
							break;

						case AttributeType.String:
						case AttributeType.Memo:
							StringProperty stringProp = (StringProperty)m_property;
							if (m_value == null)
								m_value = string.Empty;
							stringProp.Value = System.Convert.ToString(m_value);
							break;

						case AttributeType.UniqueIdentifier:
							UniqueIdentifierProperty uniqueidProp = (UniqueIdentifierProperty)m_property;
							if (value == null)
							{
								uniqueidProp.Value.IsNull = true;
								uniqueidProp.Value.IsNullSpecified = true;
								uniqueidProp.Value.Value = Guid.Empty;
							}
							else
							{
								uniqueidProp.Value.IsNull = false;
								uniqueidProp.Value.IsNullSpecified = false;
								uniqueidProp.Value.Value = new System.Guid(System.Convert.ToString(value));								
							}
							break;

						// The party list is rebuilt from m_value, which already holds the new
						// value at this point.
						case AttributeType.PartyList:
							((DynamicEntityArrayProperty)m_property).Value = GetEntityArray();
							break;

						default:
							break;
						}
					}
				}
			}

			/// <summary>
			/// Parses text such as "contact::{guid};abc": entries split on semicolons with empties
			/// dropped, and each entry splits on "::". One part gives a list-entity with a
			/// listmemberguid string, two parts give a leadid lookup of that type and Guid; this
			/// example yields one lookup of type contact and one string.
			/// </summary>
			private DynamicEntity[] GetEntityArray()
			{
				DynamicEntity[] entities = null;

				string text = System.Convert.ToString(m_value);
				// Null or empty text yields an empty array, so a blank value clears the party
				// list.
				string[] array = (string.IsNullOrEmpty(text)) ? new string[0] : text.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
				int size = array.Length;
				if (size == 0)
					return new DynamicEntity[0];

				entities = new DynamicEntity[size];
				for (int i = 0; i < size; i++)
				{
					// Split keeps empty parts, so "::x" has two parts and the empty type text
					// becomes an empty lookup type.
					string[] pair = array[i].Split(new string[] { "::" }, StringSplitOptions.None);

					DynamicEntity entity = new DynamicEntity();
					entity.Name = EntityName.list.ToString();

					CrmSdkProperty prop = null;
					// More than two parts still take the lookup branch and ignore everything after
					// the second.
					if (pair.Length == 1)
					{
						StringProperty stringProperty = new StringProperty();
						stringProperty.Name = "listmemberguid";
						stringProperty.Value = pair[0];
						prop = stringProperty;
					}
					else
					{
						// The type is trimmed and lower-cased and the Guid text trimmed; bad Guid
						// text throws and fails the row.
						LookupProperty lookupProperty = new LookupProperty();
						lookupProperty.Name = "leadid";
						lookupProperty.Value = new Lookup();
						lookupProperty.Value.type = pair[0].Trim().ToLower();
						lookupProperty.Value.Value = new System.Guid(pair[1].Trim());
						prop = lookupProperty;
					}

					entity.Properties = new CrmSdkProperty[] { prop };
					entities[i] = entity;
				}

				return entities;
			}
		}

		protected Connection m_connection;
		protected string m_name;
		/// <summary>
		/// Name to IAttribute map built lazily by GetAttribute and kept for this instance's
		/// lifetime.
		/// </summary>
		private Hashtable m_attributeDict;
		protected ArrayList m_props = new ArrayList();
		protected Hashtable m_nameToProp = new Hashtable();

		/// <summary>
		/// Stores the connection and entity name only; metadata is fetched on first use.
		/// </summary>
		public Entity4(Connection c, string name)
		{
			m_connection = c;
			m_name = name;
		}

		public string Name
		{
			get {return m_name;}
		}

		/// <summary>
		/// Requires a live connection; on the first call for an entity it fetches attribute
		/// metadata from the metadata service and stores it in the connection's entity cache, so
		/// later calls and other instances skip the round trip.
		/// </summary>
		public IAttribute[] GetAttributes()
		{
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// The cache belongs to the connection, so it is shared by every Entity4 created on
			// that connection for the same name.
			Connection.EntityCache cache = m_connection.GetEntityCache(Name);
			if (cache.Attributes == null)
			{
				ArrayList list = new ArrayList();

				// build request
				MetadataService.MetadataService s = (MetadataService.MetadataService) m_connection.GetService(Connection.METADATA_SERVICE);
				MetadataService.RetrieveEntityRequest req = new MetadataService.RetrieveEntityRequest();
				req.EntityItems = MetadataService.EntityItems.IncludeAttributes;
				req.LogicalName = Name;

				// execute
				MetadataService.RetrieveEntityResponse entities = (MetadataService.RetrieveEntityResponse) s.Execute(req);
				foreach (AttributeMetadata attrib in entities.EntityMetadata.Attributes) 
				{
					list.Add(new Attribute4Legacy(attrib));
				}

				// Stored only after all attributes are wrapped, so a failed metadata call leaves
				// the cache empty for a retry.
				cache.Attributes = (IAttribute[]) list.ToArray(typeof(IAttribute));
			}

			// A cloned array is returned so callers cannot replace entries in the cached one.
			return WelreRio.SqlServer.SSIS.Utils.CloneArray<IAttribute>(cache.Attributes);
		}

		/// <summary>
		/// A row is a plain Hashtable of attribute names to raw values, which every batch method
		/// expects as IDictionary.
		/// </summary>
		public object NewEntity()
		{
			return new Hashtable();
		}

		/// <summary>
		/// Casts to IDictionary, so passing anything other than a row from NewEntity throws
		/// InvalidCastException.
		/// </summary>
		public void SetAttributeValue(object entity, string name, object val)
		{
			((IDictionary) entity)[name] = val;
		}

		public object GetAttributeValue(object entity, string name)
		{
			return ((IDictionary) entity)[name];
		}

      	/// <summary>
      	/// Creates each row in turn; a per-row failure becomes a Status with Code 1 and the error
      	/// message, while a null array, lost connection or non-dictionary row throws and stops the
      	/// whole batch.
      	/// </summary>
      	public IStatus[] Create(object[] values, UpdateOptions options)
		{
			ArrayList list = new ArrayList();
			if (values == null)
				throw new ArgumentNullException(Res.Common.MissingArray);
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// For each entity value to create
			for (int i = 0, count = values.Length; i < count; i++) 
			{
				IDictionary pairs = values[i] as IDictionary;
				// Thrown out of the loop, so statuses gathered for earlier rows are lost along
				// with this batch.
				if (pairs == null)
					throw new ArgumentOutOfRangeException(Res.Common.NonUsableObject);

				// One Status per input row in the same order, so results line up with the inputs
				// by index.
				Status IStatus = new Status();
				try 
				{
					// The id text is the new record id, or an empty Guid when the row produced no
					// properties.
					IStatus.ID = Create(pairs, options).ToString();					
				} 
				catch (Exception e) 
				{
					IStatus.Code = 1;
					IStatus.Message = e.Message;
				}
				list.Add(IStatus);
			}
			return (IStatus[]) list.ToArray(typeof(IStatus));
		}

		/// <summary>
		/// Updates each row by its primary key value; the Status is passed in so ignore-unchanged
		/// mismatches can be recorded, and errors are captured per row as in Create.
		/// </summary>
		public IStatus[] Update(object[] values, UpdateOptions options)
		{
			ArrayList list = new ArrayList();
			if (values == null)
				throw new ArgumentNullException(Res.Common.MissingArray);
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			for (int i = 0, count = values.Length; i < count; i++) 
			{
				IDictionary pairs = values[i] as IDictionary;
				if (pairs == null)
					throw new ArgumentOutOfRangeException(Res.Common.NonUsableObject);

                Status IStatus = new Status();
				try 
				{
					// Per-row failures, including a missing primary key, are caught here so the
					// rest of the batch continues.
					IStatus.ID = Update(pairs, options, IStatus).ToString();					
				} 
				catch (Exception e) 
				{
					IStatus.Code = 1;
					IStatus.Message = e.Message;
				}
				list.Add(IStatus);
			}
			return (IStatus[]) list.ToArray(typeof(IStatus));
		}

		/// <summary>
		/// Decides per row between create and update by one of three matching rules, then reports
		/// one Status per row like the other batches. The options object is changed while running,
		/// so its UpsertAlternateKeys and DetectDuplicate may differ after the call.
		/// </summary>
		public IStatus[] Upsert(object[] values, UpdateOptions options)
		{
			ArrayList list = new ArrayList();
			if (values == null)
				throw new ArgumentNullException(Res.Common.MissingArray);
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// Alternate-key matching needs at least one key name; in the other modes the list is
			// cleared so Update does not strip any attributes from the row.
			if (options.UpsertMatch == UpsertMatch.AlternateKeys)
			{
				if (options.UpsertAlternateKeys == null || options.UpsertAlternateKeys.Length == 0)
					throw new ArgumentOutOfRangeException(Res.Connections.NoAlternateKeysFound);
			}
			else
			{
				// Cleared so a caller's stale key list cannot leak into primary-key or
				// duplicate-rule matching.
				options.UpsertAlternateKeys = null;
			}

			// Read once for the primary key name used by the PrimaryKey branch.
			Connection.EntityCache c = m_connection.GetEntityCache(Name);
			for (int i = 0, count = values.Length; i < count; i++) 
			{
				IDictionary pairs = values[i] as IDictionary;
				if (pairs == null)
					throw new ArgumentOutOfRangeException(Res.Common.NonUsableObject);

                Status IStatus = new Status();
				try 
				{
					switch (options.UpsertMatch)
					{
						case UpsertMatch.PrimaryKey:
							// Check to see if primary key has value
							if (pairs[c.PrimaryKey] == null)
							{
								IStatus.ID = Create(pairs, options).ToString();
							}
							else
							{
								// This could be an insert with a guid specified, don't want to use it as a guid, but as a reference, check to see if found
								options.UpsertAlternateKeys = new string[] { c.PrimaryKey };
								// The key list is set only for this query and cleared again before
								// Create or Update, so neither strips the primary key from the
								// row.
								DynamicEntity[] entities = GetUpsertEntities(pairs, options);
								options.UpsertAlternateKeys = null;
								// No match means the Guid is created as a new record, with the
								// supplied value sent as its key.
								if (entities.Length == 0)
									IStatus.ID = Create(pairs, options).ToString();
								else
									// Get the id for the found
									IStatus.ID = Update(pairs, options, IStatus).ToString(); 
							}
							break;

						case UpsertMatch.AlternateKeys:
							DynamicEntity[] found = GetUpsertEntities(pairs, options);
							if (found.Length == 0)
								IStatus.ID = Create(pairs, options).ToString();
							else
								IStatus.ID = Update(pairs, options, found, IStatus).ToString();
							break;

						// Tries a create with duplicate detection on; if the service rejects it as
						// a duplicate, the matching records are fetched and updated instead.
						case UpsertMatch.DuplicateDetectionRules:
							try 
							{
								// Single:   get any duplicates from create satisfied by entity rules
								options.DetectDuplicate = true;
								IStatus.ID = Create(pairs, options).ToString();
							} 
							catch (Exception duplicate)
							{
								// Only errors whose message holds one of these two fixed phrases
								// count as duplicates; any other error is rethrown and recorded by
								// the outer catch.
								if (duplicate.Message.Contains("Potential duplicate detected.") || duplicate.Message.Contains("существует"))
								{
									DynamicEntity[] entities = GetUpsertDuplicates(pairs);
									options.DetectDuplicate = false;
									IStatus.ID = Update(pairs, options, entities, IStatus).ToString();
								}
								else
								{
									throw;
								}
							}
							break;

						default:
							// Should not get here really
							throw new Exception(string.Format(Res.Common.UnhandledType_1P, options.UpsertMatch));
					}
				} 
				catch (Exception e) 
				{
					IStatus.Code = 1;
					IStatus.Message = e.Message;
				}
				list.Add(IStatus);
			}
			return (IStatus[]) list.ToArray(typeof(IStatus));
		}


		/// <summary>
		/// Deletes each row, capturing per-row failures as Code 1 statuses; the id reported is the
		/// deleted record or, for special entities, the removed item.
		/// </summary>
		public IStatus[] Delete(object[] values)
		{
			ArrayList list = new ArrayList();
			if (values == null)
				throw new ArgumentNullException(Res.Common.MissingArray);
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			for (int i = 0, count = values.Length; i < count; i++) 
			{
				IDictionary pairs = values[i] as IDictionary;
				if (pairs == null)
					throw new ArgumentOutOfRangeException(Res.Common.NonUsableObject);

                Status IStatus = new Status();
				try 
				{
					IStatus.ID = Delete(pairs).ToString();					
				} 
				catch (Exception e) 
				{
					IStatus.Code = 1;
					IStatus.Message = e.Message;
				}
				list.Add(IStatus);
			}
			return (IStatus[]) list.ToArray(typeof(IStatus));
		}

		/// <summary>
		/// Returns true when the property should be dropped because the record it references does
		/// not exist. For party lists, entries whose lookup target is missing are removed in place
		/// and the property is dropped only when none remain; string entries are always kept.
		/// </summary>
		private bool RemoveMissingLookups(CrmSdkProperty sp)
		{
            var customerProp = (sp as DynamicEntityArrayProperty);
            var lookupProp = (sp as LookupProperty);
            if (customerProp != null)
            {
                var verified = new ArrayList();
                foreach (DynamicEntity de in customerProp.Value)
                {
                    // Only the first property of each party entry is checked, which matches the
                    // single property GetEntityArray builds.
                    lookupProp = (de.Properties[0] as LookupProperty);
                    if (lookupProp == null || m_connection.EntityHasRecord(lookupProp.Value.type, lookupProp.Value.Value) )
                        verified.Add(de);
                }
                // An empty list after filtering means the whole party property is dropped rather
                // than sent empty.
                if (verified.Count == 0)
                    return true;
                customerProp.Value = (DynamicEntity[]) verified.ToArray(typeof(DynamicEntity));
            }
            else if (lookupProp != null)
			{
                // Plain lookups are checked with their current type and id; only LookupProperty is
                // checked, so customer and owner references always pass.
                if (!m_connection.EntityHasRecord(lookupProp.Value.type, lookupProp.Value.Value))
                    return true;
			}
            return false;
		}

		/// <summary>
		/// Fixes the referenced entity type of customer, lookup and owner properties from companion
		/// row values, and maps an objecttypecode value to an entity name; other property types
		/// pass through unchanged.
		/// </summary>
		private void ConvertGuidLookup(CrmSdkProperty sp, IDictionary pairs)
		{
			CustomerProperty customerProp = sp as CustomerProperty;
			LookupProperty lookupProp = sp as LookupProperty;
			OwnerProperty ownerProp = sp as OwnerProperty;
			EntityNameReferenceProperty entityProp = sp as EntityNameReferenceProperty;
			if (customerProp != null)
			{
				customerProp.Value.type = GetLookupReferenceType(pairs, customerProp.Name, customerProp.Value.type);
			}
			else if (lookupProp != null)
			{
				lookupProp.Value.type = GetLookupReferenceType(pairs, lookupProp.Name, lookupProp.Value.type);
			}
			else if (ownerProp != null)
			{
				ownerProp.Value.type = GetLookupReferenceType(pairs, ownerProp.Name, ownerProp.Value.type);
			}
			else if (entityProp != null)
			{
				// The picklist text set by Property is replaced by the entity name the connection
				// resolves from it.
				entityProp.Value.Value = m_connection.GetEntityName(entityProp.Value.Value);
			}
		}

		/// <summary>
		/// Looks for a companion value named after the attribute plus "type", then "entity", then
		/// "objecttypecode", each passed through Connection.GetCorrectAttributeName. Example: for
		/// customerid it tries customeridtype first; when none is present the type from metadata is
		/// kept.
		/// </summary>
		private string GetLookupReferenceType(IDictionary pairs, string name, string defaultType)
		{
			// Hashtable indexers return null for a missing key, so an absent companion falls
			// through to the next name.
			object reference = pairs[Connection.GetCorrectAttributeName(name + "type")];
			if (reference == null) {
				reference = pairs[Connection.GetCorrectAttributeName(name + "entity")];
			}
			if (reference == null) {
				// Should be there, all entity refs should have objecttype attribute associated
				reference = pairs[Connection.GetCorrectAttributeName(name + "objecttypecode")];
			}
			// No type found, keep the default
			if (reference == null)
				return defaultType;

			// The companion value may be a name or a code; the connection turns it into the entity
			// name.
			return m_connection.GetEntityName(reference);
		}

		/// <summary>
		/// Uses the entity's custom create when one exists; otherwise sends a CreateRequest for the
		/// built entity, then runs the ownerid delegate on the new id to apply a state change in a
		/// second call.
		/// </summary>
		private Guid Create(IDictionary pairs, UpdateOptions options)
		{
			Guid id = Guid.Empty;
			// Matched on the exact Name, so a special entity must be named in lower case to be
			// routed here.
			Entity4.CustomUpdate.CreateRecord cr = Entity4.CustomUpdate.GetCreateRecord(Name);
			if (cr != null) 
			{
				id = cr(m_connection, pairs);
			} 
			else 
			{
				// Create dynamic entity.
				DynamicEntity entity = GetDynamicEntity(pairs, options.IgnoreMissingId);
                // A row whose attributes were all skipped or dropped creates nothing and reports
                // an empty Guid.
                if (entity.Properties.Length == 0)
                    return Guid.Empty;

                TargetCreateDynamic tc = new TargetCreateDynamic();
                tc.Entity = entity;
				CreateRequest request = new CreateRequest();
				request.Target = tc;
				// With duplicate detection on, the request asks the service not to create
				// duplicates, so a match raises the error Upsert looks for.
				if (options.DetectDuplicate)
				{
					request.OptionalParameters = new OptionalParameter[] {
						 new CreateDuplicatesOptionalParameter { Value = false },
						 new PersistInSyncOptionalParameter { Value = true }
					};
				}

				// Execute
				Connection.CrmService4 cs = (Connection.CrmService4) m_connection.GetService(Connection.CRM_SERVICE);
				// The state change must follow the create because it needs the new record id.
				id = ((CreateResponse) cs.Execute(request)).id;

				// Handle the additional state change
				Request deleg = CustomUpdate.GetUpdateDelegate("ownerid").Invoke(m_connection, Name, pairs, id);
				if (deleg != null) 
				{
					// Execute
					cs.Execute(deleg);
				}
			}
			return id;
		}

        /// <summary>
        /// Updates the record whose id is the row's primary key value, then asks every update
        /// delegate for a follow-up request on that id. Alternate key attributes are removed from
        /// the row first, so they are never written back.
        /// </summary>
        private Guid Update(IDictionary pairs, UpdateOptions options, Status task)
        {
            // Get the entity cache
            Connection.EntityCache cache = m_connection.GetEntityCache(Name);
            // The key value must be Guid text; a missing key throws with its name and a bad value
            // throws from the Guid constructor.
            object id = pairs[cache.PrimaryKey];
            if (id == null)
                throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, cache.PrimaryKey));

            Guid guid = new System.Guid(id.ToString());

            // Mismatches found by the connection are stored on the row's Status.
            if (options.IgnoreUnchanged)
            {
                task.AddIgnoreUnchangedMismatches(m_connection.ExcludeUnchanged(Name, guid, pairs));
            }

            // This removal changes the dictionary passed in; the upsert paths pass a copy or a
            // null list.
            if (options.UpsertAlternateKeys != null)
            {
                foreach (string key in options.UpsertAlternateKeys)
                {
                    pairs.Remove(key);
                }
            }
            // Create dynamic entity.
            DynamicEntity entity = GetDynamicEntity(pairs, options.IgnoreMissingId);
            // The UpdateRequest is only sent when more than one property was built, since a single
            // one is normally the primary key alone; the follow-up delegates below still run
            // either way.
            Connection.CrmService4 cs = (Connection.CrmService4)m_connection.GetService(Connection.CRM_SERVICE);

            // Update the entity
            if (entity.Properties.Length > 1)
            {
                TargetUpdateDynamic tu = new TargetUpdateDynamic();
                tu.Entity = entity;
                UpdateRequest request = new UpdateRequest();
                request.Target = tu;
                if (options.DetectDuplicate)
                {
                    request.OptionalParameters = new OptionalParameter[] {
                        new CreateDuplicatesOptionalParameter { Value = false },
                        new PersistInSyncOptionalParameter { Value = true }
                    };
                }
                // Execute
                cs.Execute(request);
            }

            // Handle additional calls not in properties
            foreach (DictionaryEntry match in CustomUpdate.GetUpdateList())
            {
                // The businessunit-null entry holds null and is skipped; each other delegate
                // returns null when its key is absent from the row.
                CustomUpdate.GetUpdateRequest deleg = (CustomUpdate.GetUpdateRequest)match.Value;
                if (deleg != null)
                {
                    // Execute
                    Request request = deleg.Invoke(m_connection, Name, pairs, guid);
                    if (request != null)
                    {
                        // Execute
                        cs.Execute(request);
                    }
                }
            }

            return guid;
        }

		/// <summary>
		/// Uses the entity's custom delete when one exists; otherwise deletes by the row's primary
		/// key Guid through a DeleteRequest.
		/// </summary>
		private Guid Delete(IDictionary pairs)
		{
			Guid id = Guid.Empty;
			// Matched on the exact Name, like the custom create lookup.
			CustomUpdate.DeleteRecord dr = CustomUpdate.GetDeleteRecord(Name);
			if (dr != null) 
			{
				id = dr(m_connection, pairs);
			} 
			else 
			{
				// Get the entity cache
				Connection.EntityCache c = m_connection.GetEntityCache(Name);
				// A missing key throws with its name; the value must be Guid text.
				object value = pairs[c.PrimaryKey];
				if (value == null)
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, c.PrimaryKey));
				id = new Guid(value.ToString());

				// Delete the entity
				Connection.CrmService4 cs = (Connection.CrmService4) m_connection.GetService(Connection.CRM_SERVICE);

				TargetDeleteDynamic td = new TargetDeleteDynamic();
				td.EntityName = Name;
				td.EntityId = id;
				DeleteRequest request = new DeleteRequest();
				request.Target = td;

				// Execute
				cs.Execute(request);
			}
			return id;
		}

		/// <summary>
		/// Updates the records an upsert search found, each in a copy of the row with the found
		/// primary key. With more than one match, UpdateNone returns an empty Guid and Fail throws;
		/// UpdateFirst stops after the first record, and other modes update all of them and return
		/// the last id.
		/// </summary>
		private Guid Update(IDictionary pairs, UpdateOptions options, DynamicEntity[] dynamics, Status task)
        {
            Guid id = Guid.Empty;
            Connection.EntityCache cache = m_connection.GetEntityCache(Name);
			// A single match skips the multiple-match rules and is updated directly.
			if (dynamics.Length > 1) 
			{
				switch (options.MultipleMatch) 
				{
                    case UpsertMulti.UpdateNone:
                        return Guid.Empty;
                    case UpsertMulti.Fail:
                        throw new Exception(Res.Connections.MultipleMatchFound);
				}
			}
			// An empty match array skips the loop and returns Guid.Empty.
			foreach(DynamicEntity dynamic in dynamics) 
			{
                KeyProperty keyProperty = (KeyProperty)Array.Find<CrmSdkProperty>(dynamic.Properties, delegate (CrmSdkProperty prop) { return prop.Name.Equals(cache.PrimaryKey); });
                // Copying keeps each update's key change and key stripping out of the caller's row
                // and out of the next iteration.
                Hashtable updatedPairs = new Hashtable(pairs);
                updatedPairs[cache.PrimaryKey] = keyProperty.Value.Value;
                
                // Each found record gets the same attribute values; only the primary key differs.
                id = Update(updatedPairs, options, task);

				// Updated
				if (options.MultipleMatch == UpsertMulti.UpdateFirst) 
					break;
			}

			return id;
		}

        /// <summary>
        /// Asks the service for records that its duplicate rules match against this row, returning
        /// them as dynamic entities for the update step.
        /// </summary>
        private DynamicEntity[] GetUpsertDuplicates(IDictionary pairs)
        {
            Connection.EntityCache c = m_connection.GetEntityCache(Name);
            // The key is removed from the caller's row, so the later update takes the key only
            // from each found record.
            pairs.Remove(c.PrimaryKey);

            RetrieveDuplicatesRequest request = new RetrieveDuplicatesRequest();
            request.MatchingEntityName = Name;
            request.BusinessEntity   = GetDynamicEntity(pairs, false);
            // Only the first page of 2000 is requested, so at most 2000 duplicates are updated.
            request.PagingInfo = new PagingInfo { Count = 2000, PageNumber = 1 };
            request.ReturnDynamicEntities = true;

            Connection.CrmService4 cs = (Connection.CrmService4)m_connection.GetService(Connection.CRM_SERVICE);
            RetrieveDuplicatesResponse duplicates = (RetrieveDuplicatesResponse)cs.Execute(request);

            // Copied through an ArrayList to turn the returned business entities into a typed
            // DynamicEntity array.
            return (DynamicEntity[])(new ArrayList(duplicates.DuplicateCollection.BusinessEntities)).ToArray(typeof(DynamicEntity));
        }

		/// <summary>
		/// Queries this entity for records whose alternate key attributes all equal the row's
		/// values, returning only their primary keys; a key with no value in the row throws before
		/// any query is sent.
		/// </summary>
		private DynamicEntity[] GetUpsertEntities(IDictionary pairs, UpdateOptions options)
		{
			Connection.EntityCache c = m_connection.GetEntityCache(Name);

			// Get the entity
			ColumnSet colset = new ColumnSet();
			colset.Attributes = new string[] { c.PrimaryKey };

			// Callers guarantee a non-empty list: Upsert rejects an empty one, and the primary-key
			// path sets exactly one name.
			int keyCount = options.UpsertAlternateKeys.Length;
			FilterExpression fe = new FilterExpression();
			fe.FilterOperator = LogicalOperator.And;
			fe.Conditions = new ConditionExpression[keyCount];
			for (int i = 0; i < keyCount; i++) 
			{
				string name = options.UpsertAlternateKeys[i];
				object value = pairs[name];
				if (value == null)
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));

				ConditionExpression condition = new ConditionExpression();
				condition.Operator = ConditionOperator.Equal;
				condition.AttributeName = options.UpsertAlternateKeys[i];
				// Values are compared as text produced by ToString, so a Guid or number is sent in
				// its default string form.
				condition.Values = new string[] { value.ToString() };
				fe.Conditions[i] = condition;
			}

			QueryExpression qe = new QueryExpression();
			qe.EntityName = Name;
			qe.ColumnSet = colset;
			qe.Criteria = fe;

			RetrieveMultipleRequest request = new RetrieveMultipleRequest();
			request.Query = qe;
			request.ReturnDynamicEntities = true;

			// Execute
			Connection.CrmService4 cs = (Connection.CrmService4) m_connection.GetService(Connection.CRM_SERVICE);
			RetrieveMultipleResponse entities = (RetrieveMultipleResponse) cs.Execute(request);

			// An empty array means no match, which Upsert treats as a create.
			return (DynamicEntity[]) (new ArrayList(entities.BusinessEntityCollection.BusinessEntities)).ToArray(typeof(DynamicEntity));
		}



		/// <summary>
		/// Resolves a row attribute name to its metadata, building the name map on first use; an
		/// unknown name throws, failing the row.
		/// </summary>
		private IAttribute GetAttribute(string name)
		{
			// Built once per instance from GetAttributes, so metadata changed on the server after
			// that is not seen.
			if (m_attributeDict == null)
			{
				IAttribute[] attrs = GetAttributes();
				m_attributeDict = new Hashtable();
				foreach (IAttribute attr in attrs)
					m_attributeDict[attr.Name] = attr;
			}

			// Names must match the metadata exactly, since Hashtable keys here are compared
			// case-sensitively.
			if (!m_attributeDict.Contains(name))
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));

			return (IAttribute) m_attributeDict[name];
		}

		/// <summary>
		/// Converts every row attribute except State and Status types into a typed SDK property.
		/// When fixIgnores is set, lookups and party entries pointing at missing records are
		/// dropped. One Property object is reused across attributes, which works because SetType
		/// builds a new SDK property each time.
		/// </summary>
		private DynamicEntity GetDynamicEntity(IDictionary pairs, bool fixIgnores)
		{
			DynamicEntity rv = new DynamicEntity();
			rv.Name = Name;
			ArrayList values = new ArrayList();

			// Shared for the whole row; values.Add keeps each SDK property object, not the
			// Property wrapper.
			Property prop = new Property(m_connection);
			foreach (DictionaryEntry pair in pairs)
			{
				IAttribute info = GetAttribute((string) pair.Key);
				// State and status are not sent in the entity; SetOwnerRequest handles them
				// through follow-up requests.
				if ((AttributeType) info.CrmType == AttributeType.State || (AttributeType) info.CrmType == AttributeType.Status)
					continue;

				// Name is set before SetType because SetType copies it into the SDK property and
				// tests it for objecttypecode.
				prop.Name = (string) pair.Key;
				prop.SetType((AttributeType) info.CrmType, info.Reference);

                // Wraps conversion errors with the attribute name and raw value so the row's
                // status shows which attribute failed.
                try
                {
                    prop.Value = pair.Value;
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format(Res.Connections.FailedAttributeSet_3P, prop.Name, pair.Value, e.Message));
                }

                // Type fixes read other row values such as the companion type attributes, so the
                // whole row is passed in.
                CrmSdkProperty value = prop.CrmProperty;
				ConvertGuidLookup(value, pairs);
				// Without fixIgnores every property is kept; with it, RemoveMissingLookups decides
				// and may trim party lists in place.
				if (!fixIgnores || !RemoveMissingLookups(value))
					values.Add(value);
			}
			rv.Properties = (CrmSdkProperty[]) values.ToArray(typeof(CrmSdkProperty));
			return rv;
		}
	}
}
