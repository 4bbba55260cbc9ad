/*
 * Maps plain dictionaries of attribute values onto create, update and delete requests for one
 * named CRM entity, sent through the connection's SDK service. Each batch method first checks that
 * the connection is open. It then handles every record on its own, turning any exception into a
 * failed Status so one bad record does not stop the rest. ConstructCrmEntity uses the entity's
 * metadata to pick a converter type for each column, and a reused Property object turns each raw
 * value into a typed service property. CustomUpdate holds static tables that send some entities to
 * their own add or remove requests. Its tables also build follow-up requests for state, owner,
 * business unit and similar columns after the main write.
 */
namespace WelreRio.Dynamics.Crm {
    /// <summary>
    /// An instance is bound to one entity name and one connection. The name-to-attribute table it
    /// builds on first use is kept for the life of the instance, so create it again to pick up
    /// changed metadata.
    /// </summary>
    internal class Entity3 : IEntity {
        /// <summary>
        /// Used for connection checks, the shared per-entity metadata cache, service lookups, and
        /// the record and name lookups that the converters and filters make.
        /// </summary>
        protected Connection m_connection;

        /// <summary>
        /// The entity's logical name. It is used as the metadata cache key, as the DynamicEntity
        /// name and as the key for the CustomUpdate tables.
        /// </summary>
        protected string m_name;

        protected System.Collections.ArrayList m_props = new System.Collections.ArrayList();

        protected System.Collections.Hashtable m_nameToProp = new System.Collections.Hashtable();

        /// <summary>
        /// Built lazily by GetAttribute from GetAttributes and then reused. Keys are attribute
        /// names compared case-sensitively, as a default Hashtable does.
        /// </summary>
        private System.Collections.Hashtable _attributeHash;

        public Entity3(Connection crmConn, string name)
        {
            this.m_connection = crmConn;
            this.m_name = name;
        }

        public string Name
        {
            get
            {
                return this.m_name;
            }
        }

        /// <summary>
        /// Throws if the connection is closed. Otherwise it returns the entity's attribute
        /// metadata, fetching it from the metadata service only when the connection's cache for
        /// this entity has none yet.
        /// </summary>
        public IAttribute[] GetAttributes()
        {
            if (!this.m_connection.IsConnected())
            {
                throw new System.Exception(Res.Connections.ErrNotConnected);
            }
            // The cache object belongs to the connection, so every Entity3 for the same entity
            // name on that connection shares one attribute array.
            Connection.EntityCache cache = this.m_connection.GetEntityCache(Name);
            if (cache.Attributes == null)
            {
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                // Asks the metadata service for this entity with attributes included and wraps
                // each attribute metadata item in an Attribute3Legacy.
                foreach (WelreRio.Dynamics.Crm3.MetadataService.AttributeMetadata attr in ((WelreRio.Dynamics.Crm3.MetadataService.MetadataService)this.m_connection.GetService(Connection.ServiceType.METADATA)).RetrieveEntityMetadata(Name, WelreRio.Dynamics.Crm3.MetadataService.EntityFlags.IncludeAttributes).Attributes)
                {
                    list.Add(new Attribute3Legacy(Name, attr));
                }
                cache.Attributes = ((IAttribute[])(list.ToArray(typeof(IAttribute))));
            }
            // Callers get the array returned by CloneArray rather than the cached array itself.
            return WelreRio.SqlServer.SSIS.Utils.CloneArray(cache.Attributes);
        }

        /// <summary>
        /// A new record is an empty Hashtable. The batch methods accept any IDictionary keyed by
        /// attribute name.
        /// </summary>
        public object NewEntity()
        {
            return new System.Collections.Hashtable();
        }

        /// <summary>
        /// Adds the key or overwrites it. Storing null keeps the key, and ConstructCrmEntity then
        /// sends that attribute as an explicit null or empty value.
        /// </summary>
        public void SetAttributeValue(object entity, string attrName, object val)
        {
            ((System.Collections.IDictionary)(entity))[attrName] = val;
        }

        /// <summary>
        /// The IDictionary indexer gives null for a missing key, so an absent attribute and one
        /// stored as null look the same here.
        /// </summary>
        public object GetAttributeValue(object entity, string attrName)
        {
            return ((System.Collections.IDictionary)(entity))[attrName];
        }

        /// <summary>
        /// Returns one status per input record, in input order. A successful record gets the new
        /// GUID as text in ID. A failed one gets Code 1 and the exception message.
        /// </summary>
        public IStatus[] Create(object[] recs, UpdateOptions opt)
        {
            System.Collections.ArrayList statuses = new System.Collections.ArrayList();
            if (recs == null)
            {
                throw new System.ArgumentNullException("recs");
            }
            if (!this.m_connection.IsConnected())
            {
                throw new System.Exception(Res.Connections.ErrNotConnected);
            }
            // A null or non-dictionary element throws out of the whole call, so statuses gathered
            // for earlier records are not returned even though their create requests were already
            // sent.
            int recsLen = recs.Length;
            for (int i = 0; i < recsLen; i++)
            {
                System.Collections.IDictionary entity = recs[i] as System.Collections.IDictionary;
                if (entity == null)
                {
                    throw new System.ArgumentOutOfRangeException("entity");
                }
                Status newStatus = new Status();
                // Because ID is set only after InternalCreate returns, a failure in the statecode
                // follow-up request reports Code 1 with no ID even though the create request
                // itself already ran.
                try
                {
                    newStatus.ID = this.InternalCreate(entity, opt).ToString();
                }
                catch (System.Exception ex)
                {
                    newStatus.Code = 1;
                    newStatus.Message = ex.Message;
                }
                statuses.Add(newStatus);
            }
            return ((IStatus[])(statuses.ToArray(typeof(IStatus))));
        }

        /// <summary>
        /// Works like Create, but the status object is passed into InternalUpdate so it can record
        /// what the IgnoreUnchanged check returns before the write. ID is the key that was read
        /// from the record.
        /// </summary>
        public IStatus[] Update(object[] recs, UpdateOptions opt)
        {
            System.Collections.ArrayList statuses = new System.Collections.ArrayList();
            if (recs == null)
            {
                throw new System.ArgumentNullException("recs");
            }
            if (!this.m_connection.IsConnected())
            {
                throw new System.Exception(Res.Connections.ErrNotConnected);
            }
            int recsLen = recs.Length;
            for (int i = 0; i < recsLen; i++)
            {
                System.Collections.IDictionary entity = recs[i] as System.Collections.IDictionary;
                if (entity == null)
                {
                    throw new System.ArgumentOutOfRangeException("entity");
                }
                Status newStatus = new Status();
                try
                {
                    newStatus.ID = this.InternalUpdate(entity, opt, newStatus).ToString();
                }
                catch (System.Exception ex)
                {
                    newStatus.Code = 1;
                    newStatus.Message = ex.Message;
                }
                statuses.Add(newStatus);
            }
            return ((IStatus[])(statuses.ToArray(typeof(IStatus))));
        }

        /// <summary>
        /// Throws NotSupportedException for every call, whatever the input.
        /// </summary>
        public IStatus[] Upsert(object[] recs, UpdateOptions opt)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Works like Create. ID holds the GUID that InternalDelete reports, which is the record
        /// key for the generic path and the member or item id for the custom delete handlers.
        /// </summary>
        public IStatus[] Delete(object[] recs)
        {
            System.Collections.ArrayList statuses = new System.Collections.ArrayList();
            if (recs == null)
            {
                throw new System.ArgumentNullException("recs");
            }
            if (!this.m_connection.IsConnected())
            {
                throw new System.Exception(Res.Connections.ErrNotConnected);
            }
            int recsLen = recs.Length;
            for (int i = 0; i < recsLen; i++)
            {
                System.Collections.IDictionary entity = recs[i] as System.Collections.IDictionary;
                if (entity == null)
                {
                    throw new System.ArgumentOutOfRangeException("entity");
                }
                Status newStatus = new Status();
                try
                {
                    newStatus.ID = this.InternalDelete(entity).ToString();
                }
                catch (System.Exception ex)
                {
                    newStatus.Code = 1;
                    newStatus.Message = ex.Message;
                }
                statuses.Add(newStatus);
            }
            return ((IStatus[])(statuses.ToArray(typeof(IStatus))));
        }

        /// <summary>
        /// Entities listed in CustomUpdate's create table bypass the generic path entirely, and
        /// their handler's returned GUID becomes the result. Otherwise a DynamicEntity is built and
        /// sent as a CreateRequest.
        /// </summary>
        private System.Guid InternalCreate(System.Collections.IDictionary entity, UpdateOptions opt)
        {
            System.Guid newId = System.Guid.Empty;
            CustomUpdate.CreateRecord customCreate = CustomUpdate.GetCreateRecord(Name);
            if (customCreate != null)
            {
                newId = customCreate(this.m_connection, entity);
            }
            else
            {
                // IgnoreMissingId makes ConstructCrmEntity drop lookup and party-list values whose
                // referenced records EntityHasRecord does not confirm.
                WelreRio.Dynamics.Crm3.Service.DynamicEntity crmEntity = this.ConstructCrmEntity(entity, opt.IgnoreMissingId);
                // If every column was skipped, no request is sent and Guid.Empty is returned. For
                // example, a record holding only statecode gives zero properties, since State
                // columns are never converted. The statecode follow-up is then skipped as well.
                if (crmEntity.Properties.Length > 0)
                {
                    WelreRio.Dynamics.Crm3.Service.TargetCreateDynamic createTarget = new WelreRio.Dynamics.Crm3.Service.TargetCreateDynamic();
                    createTarget.Entity = crmEntity;
                    WelreRio.Dynamics.Crm3.Service.CreateRequest createEntity = new WelreRio.Dynamics.Crm3.Service.CreateRequest();
                    createEntity.Target = createTarget;
                    Connection.CrmServiceEx3 crmService = this.m_connection.GetService(Connection.ServiceType.SDK) as Connection.CrmServiceEx3;
                    newId = ((WelreRio.Dynamics.Crm3.Service.CreateResponse)crmService.Execute(createEntity)).id;
                    // Only the statecode builder runs after a create. Owner, business unit and the
                    // other update builders are applied only by InternalUpdate. The state request
                    // needs the new record's id, so it must follow the create.
                    CustomUpdate.GetUpdateRequest update = CustomUpdate.GetUpdateDelegate("statecode");
                    if (update != null)
                    {
                        WelreRio.Dynamics.Crm3.Service.Request request = update(this.m_connection, Name, entity, newId);
                        if (request != null)
                        {
                            crmService.Execute(request);
                        }
                    }
                }
            }
            return newId;
        }

        /// <summary>
        /// Needs the primary key value in the record, and throws PropertyNotFound when it is
        /// missing or null. It sends an UpdateRequest when there is more than the key to write,
        /// then runs every follow-up builder from CustomUpdate.
        /// </summary>
        private System.Guid InternalUpdate(System.Collections.IDictionary entity, UpdateOptions opt, Status status)
        {
            Connection.EntityCache entitycache = this.m_connection.GetEntityCache(Name);
            // The key column name comes from the connection's entity cache, and the dictionary is
            // indexed with it exactly as stored there.
            object updateId = entity[entitycache.PrimaryKey];
            if (updateId == null)
            {
                throw new System.Exception(string.Format(Res.Connections.PropertyNotFound_1P, entitycache.PrimaryKey));
            }
            // The key is read by parsing its text form, so a Guid object or a GUID string both
            // work. Text that is not a GUID throws FormatException, which Update records on the
            // status.
            System.Guid valueId = new System.Guid(updateId.ToString());
            // This runs before ConstructCrmEntity, so any change that ExcludeUnchanged makes to
            // the dictionary is seen when the request is built. The value it returns is stored on
            // this record's status.
            if (opt.IgnoreUnchanged)
            {
                status.AddIgnoreUnchangedMismatches(this.m_connection.ExcludeUnchanged(Name, valueId, entity));
            }
            WelreRio.Dynamics.Crm3.Service.DynamicEntity crmEntity = this.ConstructCrmEntity(entity, opt.IgnoreMissingId);
            Connection.CrmServiceEx3 crmService = ((Connection.CrmServiceEx3)(this.m_connection.GetService(Connection.ServiceType.SDK)));
            // The key value is in the dictionary, so it normally becomes one of the properties. A
            // count of at least two means some other attribute also has a value to write. With
            // only the key, the UpdateRequest is skipped but the follow-up builders still run.
            if (crmEntity.Properties.Length > 1)
            {
                WelreRio.Dynamics.Crm3.Service.TargetUpdateDynamic updateTarget = new WelreRio.Dynamics.Crm3.Service.TargetUpdateDynamic();
                updateTarget.Entity = crmEntity;
                WelreRio.Dynamics.Crm3.Service.UpdateRequest updateEntity = new WelreRio.Dynamics.Crm3.Service.UpdateRequest();
                updateEntity.Target = updateTarget;
                crmService.Execute(updateEntity);
            }
            // Each builder reads its own column and returns null when that column is absent, so
            // only columns present in the record send extra requests. Hashtable enumeration order
            // is unspecified, so the order of state, owner and business-unit requests is not
            // fixed.
            System.Collections.IDictionaryEnumerator customUpdates = CustomUpdate.GetUpdateList().GetEnumerator();
            while (customUpdates.MoveNext())
            {
                CustomUpdate.GetUpdateRequest update = ((CustomUpdate.GetUpdateRequest)(customUpdates.Value));
                if (update != null)
                {
                    WelreRio.Dynamics.Crm3.Service.Request request = update(this.m_connection, Name, entity, valueId);
                    if (request != null)
                    {
                        crmService.Execute(request);
                    }
                }
            }
            return valueId;
        }

        /// <summary>
        /// The custom handlers take their ids from the record's relationship columns. The generic
        /// path needs the primary key and sends a DeleteRequest naming this entity and that id.
        /// </summary>
        private System.Guid InternalDelete(System.Collections.IDictionary entity)
        {
            System.Guid deleteId = System.Guid.Empty;
            CustomUpdate.DeleteRecord customDelete = CustomUpdate.GetDeleteRecord(Name);
            if (customDelete != null)
            {
                deleteId = customDelete(this.m_connection, entity);
            }
            else
            {
                Connection.EntityCache entitycache = this.m_connection.GetEntityCache(Name);
                object updateId = entity[entitycache.PrimaryKey];
                if (updateId == null)
                {
                    throw new System.Exception(string.Format(Res.Connections.PropertyNotFound_1P, entitycache.PrimaryKey));
                }
                deleteId = new System.Guid(updateId.ToString());
                Connection.CrmServiceEx3 crmService = ((Connection.CrmServiceEx3)(this.m_connection.GetService(Connection.ServiceType.SDK)));
                WelreRio.Dynamics.Crm3.Service.TargetDeleteDynamic deleteTarget = new WelreRio.Dynamics.Crm3.Service.TargetDeleteDynamic();
                deleteTarget.EntityName = Name;
                deleteTarget.EntityId = deleteId;
                WelreRio.Dynamics.Crm3.Service.DeleteRequest deleteEntity = new WelreRio.Dynamics.Crm3.Service.DeleteRequest();
                deleteEntity.Target = deleteTarget;
                crmService.Execute(deleteEntity);
            }
            return deleteId;
        }

        /// <summary>
        /// Decides whether a converted property should be dropped when IgnoreMissingId is set.
        /// Lookups point at a record, and party lists are trimmed to entries whose records exist.
        /// Returns true when nothing usable is left.
        /// </summary>
        private bool IsEmptyProperty(WelreRio.Dynamics.Crm3.Service.Property property)
        {
            WelreRio.Dynamics.Crm3.Service.DynamicEntityArrayProperty arrayProperty = (property as WelreRio.Dynamics.Crm3.Service.DynamicEntityArrayProperty);
            WelreRio.Dynamics.Crm3.Service.LookupProperty lookupProperty = (property as WelreRio.Dynamics.Crm3.Service.LookupProperty);
            // For a party list, address-only entries from GetPartyList are always kept, and lookup
            // entries are kept only if EntityHasRecord confirms their type and id. The property's
            // array is replaced with the survivors, so this call changes the property as well as
            // testing it.
            if (arrayProperty != null)
            {
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                foreach (WelreRio.Dynamics.Crm3.Service.DynamicEntity entity in arrayProperty.Value)
                {
                    lookupProperty = (entity.Properties[0] as WelreRio.Dynamics.Crm3.Service.LookupProperty);
                    if (!(lookupProperty != null) || this.m_connection.EntityHasRecord(lookupProperty.Value.type, lookupProperty.Value.Value))
                    {
                        list.Add(entity);
                    }
                }
                // Example: a list with two lookups, neither found, leaves zero entries and the
                // whole property is skipped. With one found, the property is kept holding just
                // that entry.
                if (list.Count == 0)
                {
                    return true;
                }
                arrayProperty.Value = ((WelreRio.Dynamics.Crm3.Service.DynamicEntity[])(list.ToArray(typeof(WelreRio.Dynamics.Crm3.Service.DynamicEntity))));
            }
            else if (lookupProperty != null)
            {
                // A single lookup is dropped when no record matches its type and id. Customer and
                // Owner properties are not checked and are always kept.
                if (!this.m_connection.EntityHasRecord(lookupProperty.Value.type, lookupProperty.Value.Value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adjusts the target entity type of a reference property using companion columns in the
        /// same record. An object-type-code property instead has its value converted with
        /// GetEntityName.
        /// </summary>
        private void SetPropertyEntityName(WelreRio.Dynamics.Crm3.Service.Property property, System.Collections.IDictionary attributes)
        {
            WelreRio.Dynamics.Crm3.Service.CustomerProperty customerProperty = (property as WelreRio.Dynamics.Crm3.Service.CustomerProperty);
            WelreRio.Dynamics.Crm3.Service.LookupProperty lookupProperty = (property as WelreRio.Dynamics.Crm3.Service.LookupProperty);
            WelreRio.Dynamics.Crm3.Service.OwnerProperty ownerProperty = (property as WelreRio.Dynamics.Crm3.Service.OwnerProperty);
            WelreRio.Dynamics.Crm3.Service.EntityNameReferenceProperty referenceProperty = (property as WelreRio.Dynamics.Crm3.Service.EntityNameReferenceProperty);
            if (customerProperty != null)
            {
                customerProperty.Value.type = GetReferenceType(attributes, customerProperty.Name, customerProperty.Value.type);
            }
            else if (lookupProperty != null)
            {
                lookupProperty.Value.type = GetReferenceType(attributes, lookupProperty.Name, lookupProperty.Value.type);
            }
            else if (ownerProperty != null)
            {
                ownerProperty.Value.type = GetReferenceType(attributes, ownerProperty.Name, ownerProperty.Value.type);
            }
            else if (referenceProperty != null)
            {
                referenceProperty.Value.Value = this.m_connection.GetEntityName(referenceProperty.Value.Value);
            }
        }

        /// <summary>
        /// Looks for the companion columns in a fixed order, with each name passed through
        /// GetCorrectAttributeName. For property "customerid" it tries the names built from
        /// "customeridtype", then "customeridentitytype", then "customeridobjecttypecode". The
        /// first non-null value is turned into an entity name. If none is found, the metadata's
        /// reference type passed in is kept.
        /// </summary>
        private string GetReferenceType(System.Collections.IDictionary attributes, string name, string type)
        {
            string typeName = Connection.GetCorrectAttributeName(name + "type");
            object objectType = attributes[typeName];
            if (objectType == null)
            {
                typeName = Connection.GetCorrectAttributeName(name + "entitytype");
                objectType = attributes[typeName];
            }
            if (objectType == null)
            {
                typeName = Connection.GetCorrectAttributeName(name + "objecttypecode");
                objectType = attributes[typeName];
            }
            if (objectType == null)
            {
                return type;
            }
            return this.m_connection.GetEntityName(objectType);
        }

        /// <summary>
        /// Resolves a dictionary key to its attribute metadata. An unknown name throws
        /// PropertyNotFound, so any extra column in a record makes that record fail in
        /// ConstructCrmEntity.
        /// </summary>
        private IAttribute GetAttribute(string name)
        {
            // The first call pays for GetAttributes, which may call the metadata service. Later
            // calls on this instance only read the hashtable.
            if (this._attributeHash == null)
            {
                IAttribute[] metaAttributes = GetAttributes();
                this._attributeHash = new System.Collections.Hashtable();
                foreach (IAttribute attribute in metaAttributes)
                {
                    this._attributeHash[attribute.Name] = attribute;
                }
            }
            if (!this._attributeHash.Contains(name))
            {
                throw new System.Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));
            }
            return ((IAttribute)(this._attributeHash[name]));
        }

        /// <summary>
        /// Walks every dictionary entry and converts it according to its metadata type into a
        /// service property, skipping State and Status columns. The result holds the surviving
        /// properties in dictionary enumeration order.
        /// </summary>
        private WelreRio.Dynamics.Crm3.Service.DynamicEntity ConstructCrmEntity(System.Collections.IDictionary entity, bool ignoreMissingId)
        {
            WelreRio.Dynamics.Crm3.Service.DynamicEntity newCrmEntity = new WelreRio.Dynamics.Crm3.Service.DynamicEntity();
            newCrmEntity.Name = Name;
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            // One converter is reused for all columns. This works because SetType makes a fresh
            // service property on each call, so properties already added to the list are not
            // overwritten by later columns.
            Entity3.Property property = new Entity3.Property(m_connection);
            foreach (System.Collections.DictionaryEntry col in entity)
            {
                string propertyName = (string)(col.Key);
                IAttribute targetAttribute = GetAttribute(propertyName);
                WelreRio.Dynamics.Crm3.MetadataService.AttributeType targetType = ((WelreRio.Dynamics.Crm3.MetadataService.AttributeType)(targetAttribute.CrmType));
                // State and Status columns are never written directly. State changes reach the
                // service only through the statecode builder, which also reads statuscode from the
                // same dictionary.
                if (targetType != WelreRio.Dynamics.Crm3.MetadataService.AttributeType.State && targetType != WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Status)
                {
                    // Name must be set before SetType, because SetType copies it onto the new
                    // property and checks it for the objecttypecode case. SetType must come before
                    // Value, because the Value setter casts the property according to the type and
                    // relies on SetType having cleared the previous value.
                    property.Name = propertyName;
                    property.SetType(targetType, targetAttribute.Reference);
                    try
                    {
                        // Conversion errors, such as a bad GUID or number, are wrapped with the
                        // column name and raw value, and that message reaches the record's status.
                        property.Value = col.Value;
                    }
                    catch (System.Exception ex)
                    {
                        throw new System.Exception(string.Format(Res.Connections.FailedAttributeSet_3P, property.Name, col.Value, ex.Message));
                    }
                    WelreRio.Dynamics.Crm3.Service.Property crmProperty = property.CrmProperty;
                    // The reference type is corrected before IsEmptyProperty, so the existence
                    // check looks up the record under the entity named in the companion column
                    // rather than the metadata default.
                    this.SetPropertyEntityName(crmProperty, entity);
                    if (ignoreMissingId && this.IsEmptyProperty(crmProperty))
                    {
                        continue;
                    }
                    list.Add(crmProperty);
                }
            }
            newCrmEntity.Properties = ((WelreRio.Dynamics.Crm3.Service.Property[])(list.ToArray(typeof(WelreRio.Dynamics.Crm3.Service.Property))));
            return newCrmEntity;
        }

        /// <summary>
        /// Static routing tables and request builders for entities and columns that the generic
        /// DynamicEntity create, update and delete cannot handle. They are filled once by the
        /// static constructor and only read afterwards.
        /// </summary>
        public sealed class CustomUpdate
        {
            /// <summary>
            /// A create handler sends its own request and returns the GUID reported as the new
            /// record's id.
            /// </summary>
            public delegate System.Guid CreateRecord(Connection conn, System.Collections.IDictionary attributes);

            /// <summary>
            /// A delete handler sends its own remove request and returns the id reported in the
            /// status.
            /// </summary>
            public delegate System.Guid DeleteRecord(Connection conn, System.Collections.IDictionary attributes);

            /// <summary>
            /// An update builder returns a request to run for the given record id, or null when its
            /// column is absent or needs nothing.
            /// </summary>
            public delegate WelreRio.Dynamics.Crm3.Service.Request GetUpdateRequest(Connection conn, string entityName, System.Collections.IDictionary attributes, System.Guid entityId);

            /// <summary>
            /// Maps entity name to its create handler. InternalCreate and IsAttributeUpdateable
            /// look up entity names here as given, with no case change.
            /// </summary>
            private static System.Collections.Hashtable _createHash;

            /// <summary>
            /// Maps column name to its follow-up request builder. A key may map to null, so
            /// Contains and a non-null lookup are different questions.
            /// </summary>
            private static System.Collections.Hashtable _updateHash;

            private static System.Collections.Hashtable _deleteHash;

            /// <summary>
            /// Maps an entity name in lower case to columns that IsAttributeCreateable accepts in
            /// addition to statecode.
            /// </summary>
            private static System.Collections.Hashtable _createableKeys;

            /// <summary>
            /// Maps an entity name in lower case to the relationship columns that
            /// IsAttributePrimaryKey treats as the record's key.
            /// </summary>
            private static System.Collections.Hashtable _createKeys;

            static CustomUpdate()
            {
                _createHash = new System.Collections.Hashtable();
                _createHash["campaignactivityitem"] = new CreateRecord(CreateCampaignActivityItem);
                _createHash["campaignitem"] = new CreateRecord(CreateCampaignItem);
                _createHash["listmember"] = new CreateRecord(CreateListMember);
                _updateHash = new System.Collections.Hashtable();
                _updateHash["statecode"] = new GetUpdateRequest(ConstructStateUpdate);
                _updateHash["ownerid"] = new GetUpdateRequest(ConstructOwnerUpdate);
                // ownertype is a key so IsAttributeUpdateable accepts it, but it has no builder of
                // its own. ConstructOwnerUpdate reads it, and the update loop skips null builders.
                _updateHash["ownertype"] = null;
                _updateHash["parentsystemuserid"] = new GetUpdateRequest(ConstructSystemUserUpdate);
                _updateHash["_bu_value"] = new GetUpdateRequest(ConstructBusinessUpdate);
                _updateHash["_parentbu_value"] = new GetUpdateRequest(ConstructBusinessParentUpdate);
                _updateHash["enabledelivery"] = new GetUpdateRequest(ConstructDeliveryUpdate);
                _deleteHash = new System.Collections.Hashtable();
                _deleteHash["campaignactivityitem"] = new DeleteRecord(DeleteCampaignActivityItem);
                _deleteHash["campaignitem"] = new DeleteRecord(DeleteCampaignItem);
                _deleteHash["listmember"] = new DeleteRecord(DeleteListMember);
                _createableKeys = new System.Collections.Hashtable();
                _createKeys = new System.Collections.Hashtable();
                _createKeys["campaignactivityitem"] = new string[] {
                        "_campaignactivityid_value"};
                _createKeys["campaignitem"] = new string[] {
                        "_campaignid_value"};
                _createKeys["listmember"] = new string[] {
                        "_listid_value"};
            }

            public CustomUpdate()
            {
            }

            /// <summary>
            /// Returns null when the entity has no custom create handler, which selects the generic
            /// create path.
            /// </summary>
            public static CreateRecord GetCreateRecord(string entityName)
            {
                CreateRecord record = null;
                if (_createHash.Contains(entityName))
                {
                    record = ((CreateRecord)(_createHash[entityName]));
                }
                return record;
            }

            /// <summary>
            /// The Hashtable indexer gives null both for unknown columns and for ones mapped to
            /// null, such as ownertype. Callers must check for null.
            /// </summary>
            public static GetUpdateRequest GetUpdateDelegate(string attribute)
            {
                return ((GetUpdateRequest)(_updateHash[attribute]));
            }

            /// <summary>
            /// Returns null when the entity has no custom delete handler, which selects the generic
            /// delete path.
            /// </summary>
            public static DeleteRecord GetDeleteRecord(string entityName)
            {
                DeleteRecord record = null;
                if (_deleteHash.Contains(entityName))
                {
                    record = ((DeleteRecord)(_deleteHash[entityName]));
                }
                return record;
            }

            /// <summary>
            /// statecode counts as createable for every entity, in any case. Other columns count
            /// only if listed for the lower-cased entity name, compared case-insensitively.
            /// </summary>
            public static bool IsAttributeCreateable(string entityName, string attrName)
            {
                string toCheck = attrName;
                bool isCreateable = false;
                entityName = entityName.ToLower();
                if (toCheck.Equals("statecode", System.StringComparison.OrdinalIgnoreCase))
                {
                    isCreateable = true;
                }
                else if (_createableKeys.Contains(entityName))
                {
                    isCreateable = System.Array.Exists(((string[])(_createableKeys[entityName])), delegate (string s)
                    {
                        return s.Equals(toCheck, System.StringComparison.OrdinalIgnoreCase);
                    });
                }
                return isCreateable;
            }

            /// <summary>
            /// Entities with a custom create handler report every column as not updateable. For
            /// other entities, a column counts if its lower-cased name is a key in the update
            /// table, so "OwnerId" matches "ownerid".
            /// </summary>
            public static bool IsAttributeUpdateable(string entityName, string attributeName)
            {
                if (_createHash.Contains(entityName))
                {
                    return false;
                }
                return _updateHash.Contains(attributeName.ToLower());
            }

            /// <summary>
            /// True only when the lower-cased entity has a listed key column and attrName matches
            /// one of those columns, ignoring case. For example, ("ListMember", "_ListId_Value") is
            /// true.
            /// </summary>
            public static bool IsAttributePrimaryKey(string entityName, string attrName)
            {
                string toCheck = attrName;
                bool isPrimaryKey = false;
                entityName = entityName.ToLower();
                if (_createKeys.Contains(entityName))
                {
                    isPrimaryKey = System.Array.Exists(((string[])(_createKeys[entityName])), delegate (string s)
                    {
                        return s.Equals(toCheck, System.StringComparison.OrdinalIgnoreCase);
                    });
                }
                return isPrimaryKey;
            }

            /// <summary>
            /// Returns the live table, not a copy. InternalUpdate enumerates it to run every
            /// builder against each record.
            /// </summary>
            public static System.Collections.Hashtable GetUpdateList()
            {
                return _updateHash;
            }

            /// <summary>
            /// Builds the request that moves a record to the state given by its statecode column,
            /// and to statuscode when one is present.
            /// </summary>
            private static WelreRio.Dynamics.Crm3.Service.Request ConstructStateUpdate(Connection conn, string entityName, System.Collections.IDictionary attributes, System.Guid id)
            {
                int state = 0;
                state = conn.GetAttributeCode(entityName, "statecode", attributes["statecode"]);
                // When GetAttributeCode returns -1 for the supplied statecode, no state request is
                // built and the record's state is left alone.
                if (state == -1)
                {
                    return null;
                }
                // A missing statuscode is sent as -1 to every request below.
                object statusObject = attributes["statuscode"];
                if (statusObject == null)
                {
                    statusObject = -1;
                }
                // Opportunity, salesorder and incident have state-specific close and set-state
                // requests. Their numeric state is cast straight to that entity's state enum.
                if (entityName.Equals("opportunity", System.StringComparison.OrdinalIgnoreCase))
                {
                    return ConstructOpportunityUpdate(id, ((WelreRio.Dynamics.Crm3.Service.OpportunityState)(state)), System.Convert.ToInt32(statusObject));
                }
                else if (entityName.Equals("salesorder", System.StringComparison.OrdinalIgnoreCase))
                {
                    return ConstructSaleUpdate(id, ((WelreRio.Dynamics.Crm3.Service.SalesOrderState)(state)), System.Convert.ToInt32(statusObject));
                }
                else if (entityName.Equals("incident", System.StringComparison.OrdinalIgnoreCase))
                {
                    return ConstructIncidentUpdate(id, ((WelreRio.Dynamics.Crm3.Service.IncidentState)(state)), System.Convert.ToInt32(statusObject));
                }
                // Other entities use the generic set-state request. It takes the state as the name
                // GetAttributeCodeName gives for the numeric code, not as a number.
                WelreRio.Dynamics.Crm3.Service.SetStateDynamicEntityRequest request = new WelreRio.Dynamics.Crm3.Service.SetStateDynamicEntityRequest();
                request.Entity = new WelreRio.Dynamics.Crm3.Service.Moniker();
                request.Entity.Name = entityName;
                request.Entity.Id = id;
                request.State = conn.GetAttributeCodeName(entityName, "statecode", ((object)(state)));
                request.Status = System.Convert.ToInt32(statusObject);
                return request;
            }

            /// <summary>
            /// Builds an assign request when ownerid is present. It is used only by updates, so an
            /// owner supplied on create is not assigned by this path.
            /// </summary>
            private static WelreRio.Dynamics.Crm3.Service.Request ConstructOwnerUpdate(Connection conn, string entityName, System.Collections.IDictionary attributes, System.Guid id)
            {
                object owner = attributes["ownerid"];
                if (owner == null)
                {
                    return null;
                }
                object type = attributes["ownertype"];
                if (type == null)
                {
                    // A missing ownertype is treated as 8. The value 8 picks a User assignee and
                    // any other value picks Team, so ownertype 9 assigns to a team.
                    type = 8;
                }
                WelreRio.Dynamics.Crm3.Service.SecurityPrincipal assignee = new WelreRio.Dynamics.Crm3.Service.SecurityPrincipal();
                assignee.Type = ((System.Convert.ToInt32(type) == 8) ? (WelreRio.Dynamics.Crm3.Service.SecurityPrincipalType.User) : (WelreRio.Dynamics.Crm3.Service.SecurityPrincipalType.Team));
                assignee.PrincipalId = new System.Guid(owner.ToString());
                WelreRio.Dynamics.Crm3.Service.TargetOwnedDynamic target = new WelreRio.Dynamics.Crm3.Service.TargetOwnedDynamic();
                target.EntityName = entityName;
                target.EntityId = id;
                WelreRio.Dynamics.Crm3.Service.AssignRequest request = new WelreRio.Dynamics.Crm3.Service.AssignRequest();
                request.Assignee = assignee;
                request.Target = target;
                return request;
            }

            /// <summary>
            /// Moves a team, system user or equipment record to the business unit in _bu_value.
            /// Entity names are compared exactly and case-sensitively, and any other entity gets no
            /// request.
            /// </summary>
            private static WelreRio.Dynamics.Crm3.Service.Request ConstructBusinessUpdate(Connection conn, string entityName, System.Collections.IDictionary attributes, System.Guid id)
            {
                object value = attributes["_bu_value"];
                if (value == null)
                {
                    return null;
                }
                WelreRio.Dynamics.Crm3.Service.Request request = null;
                if (entityName == "team")
                {
                    WelreRio.Dynamics.Crm3.Service.SetParentTeamRequest teamRequest = new WelreRio.Dynamics.Crm3.Service.SetParentTeamRequest();
                    teamRequest.TeamId = id;
                    teamRequest.BusinessId = new System.Guid(value.ToString());
                    request = teamRequest;
                }
                else if (entityName == "systemuser")
                {
                    // The reassign principal is the user being moved, given as a User principal.
                    WelreRio.Dynamics.Crm3.Service.SetBusinessSystemUserRequest req1 = new WelreRio.Dynamics.Crm3.Service.SetBusinessSystemUserRequest();
                    req1.UserId = id;
                    req1.BusinessId = new System.Guid(value.ToString());
                    req1.ReassignPrincipal = new WelreRio.Dynamics.Crm3.Service.SecurityPrincipal();
                    req1.ReassignPrincipal.PrincipalId = id;
                    req1.ReassignPrincipal.Type = WelreRio.Dynamics.Crm3.Service.SecurityPrincipalType.User;
                    request = req1;
                }
                else if (entityName == "equipment")
                {
                    WelreRio.Dynamics.Crm3.Service.SetBusinessEquipmentRequest equipmentRequest = new WelreRio.Dynamics.Crm3.Service.SetBusinessEquipmentRequest();
                    equipmentRequest.EquipmentId = id;
                    equipmentRequest.BusinessUnitId = new System.Guid(value.ToString());
                    request = equipmentRequest;
                }
                else
                {
                    request = null;
                }
                return request;
            }

            /// <summary>
            /// Sets the user's parent to the GUID in parentsystemuserid. The entity name is not
            /// checked, so this request is built for any entity whose record carries that column.
            /// </summary>
            private static WelreRio.Dynamics.Crm3.Service.Request ConstructSystemUserUpdate(Connection conn, string entityName, System.Collections.IDictionary attributes, System.Guid id)
            {
                object value = attributes["parentsystemuserid"];
                if (value == null)
                {
                    return null;
                }
                WelreRio.Dynamics.Crm3.Service.SetParentSystemUserRequest request = new WelreRio.Dynamics.Crm3.Service.SetParentSystemUserRequest();
                request.UserId = id;
                request.ParentId = new System.Guid(value.ToString());
                return request;
            }

            /// <summary>
            /// The record id is used as the business unit being reparented, and _parentbu_value
            /// supplies the new parent GUID.
            /// </summary>
            private static WelreRio.Dynamics.Crm3.Service.Request ConstructBusinessParentUpdate(Connection conn, string entityName, System.Collections.IDictionary attributes, System.Guid id)
            {
                object value = attributes["_parentbu_value"];
                if (value == null)
                {
                    return null;
                }
                WelreRio.Dynamics.Crm3.Service.SetParentBusinessUnitRequest request = new WelreRio.Dynamics.Crm3.Service.SetParentBusinessUnitRequest();
                request.BusinessUnitId = id;
                request.ParentId = new System.Guid(value.ToString());
                return request;
            }

            /// <summary>
            /// Turns the enabledelivery column into a generic set-state request on the record.
            /// </summary>
            private static WelreRio.Dynamics.Crm3.Service.Request ConstructDeliveryUpdate(Connection conn, string entityName, System.Collections.IDictionary attributes, System.Guid id)
            {
                object value = attributes["enabledelivery"];
                if (value == null)
                {
                    return null;
                }
                WelreRio.Dynamics.Crm3.Service.SetStateDynamicEntityRequest request = new WelreRio.Dynamics.Crm3.Service.SetStateDynamicEntityRequest();
                request.Entity = new WelreRio.Dynamics.Crm3.Service.Moniker();
                request.Entity.Name = entityName;
                request.Entity.Id = id;
                // Any value that Convert.ToBoolean accepts is sent as state "1" for true or "0"
                // for false, always with status -1.
                request.State = ((System.Convert.ToBoolean(value)) ? ((byte)(1)).ToString() : ((byte)(0)).ToString());
                request.Status = -1;
                return request;
            }

            /// <summary>
            /// Won and Lost close the opportunity through an opportunityclose activity that points
            /// back at the record. Open reopens it with a set-state request.
            /// </summary>
            private static WelreRio.Dynamics.Crm3.Service.Request ConstructOpportunityUpdate(System.Guid recordId, WelreRio.Dynamics.Crm3.Service.OpportunityState type, int status)
            {
                WelreRio.Dynamics.Crm3.Service.Request request = null;
                WelreRio.Dynamics.Crm3.Service.opportunityclose close = new WelreRio.Dynamics.Crm3.Service.opportunityclose();
                close.opportunityid = new WelreRio.Dynamics.Crm3.Service.Lookup();
                close.opportunityid.type = WelreRio.Dynamics.Crm3.Service.EntityName.opportunity.ToString();
                close.opportunityid.Value = recordId;
                switch (type)
                {
                    case WelreRio.Dynamics.Crm3.Service.OpportunityState.Won:
                        WelreRio.Dynamics.Crm3.Service.WinOpportunityRequest winRequest = new WelreRio.Dynamics.Crm3.Service.WinOpportunityRequest();
                        winRequest.OpportunityClose = close;
                        winRequest.Status = status;
                        request = winRequest;
                        break;
                    case WelreRio.Dynamics.Crm3.Service.OpportunityState.Lost:
                        WelreRio.Dynamics.Crm3.Service.LoseOpportunityRequest loseRequest = new WelreRio.Dynamics.Crm3.Service.LoseOpportunityRequest();
                        loseRequest.OpportunityClose = close;
                        loseRequest.Status = status;
                        request = loseRequest;
                        break;
                    case WelreRio.Dynamics.Crm3.Service.OpportunityState.Open:
                        WelreRio.Dynamics.Crm3.Service.SetStateOpportunityRequest stateRequest = new WelreRio.Dynamics.Crm3.Service.SetStateOpportunityRequest();
                        stateRequest.EntityId = recordId;
                        stateRequest.OpportunityState = WelreRio.Dynamics.Crm3.Service.OpportunityState.Open;
                        stateRequest.OpportunityStatus = status;
                        request = stateRequest;
                        break;
                    // Any other state throws UnhandledType. The exception reaches the caller's
                    // catch, and the record's status gets Code 1.
                    default:
                        throw new System.Exception(string.Format(Res.Common.UnhandledType_1P, type));
                }
                return request;
            }

            /// <summary>
            /// Adds an item to a campaign activity. The three named columns are required and throw
            /// PropertyNotFound when missing. The item id the service returns becomes the result.
            /// </summary>
            private static System.Guid CreateCampaignActivityItem(Connection conn, System.Collections.IDictionary attributes)
            {
                WelreRio.Dynamics.Crm3.Service.AddItemCampaignActivityRequest request = new WelreRio.Dynamics.Crm3.Service.AddItemCampaignActivityRequest();
                object value = null;
                value = GetRequiredValue(attributes, "_campaignactivityid_value");
                request.CampaignActivityId = new System.Guid(value.ToString());
                value = GetRequiredValue(attributes, "_itemid_value");
                request.ItemId = new System.Guid(value.ToString());
                value = GetRequiredValue(attributes, "entitytype");
                // The entitytype value goes through GetEntityName and is lower-cased, then parsed
                // as an EntityName member. A name with no such member makes Enum.Parse throw
                // ArgumentException.
                request.EntityName = ((WelreRio.Dynamics.Crm3.Service.EntityName)(System.Enum.Parse(typeof(WelreRio.Dynamics.Crm3.Service.EntityName), conn.GetEntityName(value).ToLower())));
                WelreRio.Dynamics.Crm3.Service.AddItemCampaignActivityResponse response = ((WelreRio.Dynamics.Crm3.Service.AddItemCampaignActivityResponse)(((Connection.CrmServiceEx3)(conn.GetService(Connection.ServiceType.SDK))).Execute(request)));
                return response.CampaignActivityItemId;
            }

            /// <summary>
            /// Removes an item from a campaign activity using the same columns that the create
            /// handler requires. It returns the item id taken from the record.
            /// </summary>
            private static System.Guid DeleteCampaignActivityItem(Connection conn, System.Collections.IDictionary attributes)
            {
                WelreRio.Dynamics.Crm3.Service.RemoveItemCampaignActivityRequest request = new WelreRio.Dynamics.Crm3.Service.RemoveItemCampaignActivityRequest();
                object value = null;
                value = GetRequiredValue(attributes, "_campaignactivityid_value");
                request.CampaignActivityId = new System.Guid(value.ToString());
                value = GetRequiredValue(attributes, "_itemid_value");
                System.Guid id = new System.Guid(value.ToString());
                request.ItemId = id;
                ((Connection.CrmServiceEx3)(conn.GetService(Connection.ServiceType.SDK))).Execute(request);
                return id;
            }

            /// <summary>
            /// Adds a record to a campaign. The record's type comes from entitytypecode and is
            /// resolved the same way as in CreateCampaignActivityItem.
            /// </summary>
            private static System.Guid CreateCampaignItem(Connection conn, System.Collections.IDictionary attributes)
            {
                WelreRio.Dynamics.Crm3.Service.AddItemCampaignRequest request = new WelreRio.Dynamics.Crm3.Service.AddItemCampaignRequest();
                object value = null;
                value = GetRequiredValue(attributes, "_campaignid_value");
                request.CampaignId = new System.Guid(value.ToString());
                value = GetRequiredValue(attributes, "_entityid_value");
                request.EntityId = new System.Guid(value.ToString());
                value = GetRequiredValue(attributes, "entitytypecode");
                request.EntityName = ((WelreRio.Dynamics.Crm3.Service.EntityName)(System.Enum.Parse(typeof(WelreRio.Dynamics.Crm3.Service.EntityName), conn.GetEntityName(value).ToLower())));
                WelreRio.Dynamics.Crm3.Service.AddItemCampaignResponse response = ((WelreRio.Dynamics.Crm3.Service.AddItemCampaignResponse)(((Connection.CrmServiceEx3)(conn.GetService(Connection.ServiceType.SDK))).Execute(request)));
                return response.CampaignItemId;
            }

            /// <summary>
            /// Removes a record from a campaign and returns the removed record's id from
            /// _entityid_value.
            /// </summary>
            private static System.Guid DeleteCampaignItem(Connection conn, System.Collections.IDictionary attributes)
            {
                WelreRio.Dynamics.Crm3.Service.RemoveItemCampaignRequest request = new WelreRio.Dynamics.Crm3.Service.RemoveItemCampaignRequest();
                object value = null;
                value = GetRequiredValue(attributes, "_campaignid_value");
                request.CampaignId = new System.Guid(value.ToString());
                value = GetRequiredValue(attributes, "_entityid_value");
                System.Guid id = new System.Guid(value.ToString());
                request.EntityId = id;
                ((Connection.CrmServiceEx3)(conn.GetService(Connection.ServiceType.SDK))).Execute(request);
                return id;
            }

            /// <summary>
            /// Adds a record to a marketing list. Only the list and member ids are needed, and the
            /// id in the service response is returned.
            /// </summary>
            private static System.Guid CreateListMember(Connection conn, System.Collections.IDictionary attributes)
            {
                WelreRio.Dynamics.Crm3.Service.AddMemberListRequest request = new WelreRio.Dynamics.Crm3.Service.AddMemberListRequest();
                object value = null;
                value = GetRequiredValue(attributes, "_listid_value");
                request.ListId = new System.Guid(value.ToString());
                value = GetRequiredValue(attributes, "_entityid_value");
                request.EntityId = new System.Guid(value.ToString());
                WelreRio.Dynamics.Crm3.Service.AddMemberListResponse response = ((WelreRio.Dynamics.Crm3.Service.AddMemberListResponse)(((Connection.CrmServiceEx3)(conn.GetService(Connection.ServiceType.SDK))).Execute(request)));
                return response.Id;
            }

            /// <summary>
            /// Removes a member from a list and returns the member id from _entityid_value.
            /// </summary>
            private static System.Guid DeleteListMember(Connection conn, System.Collections.IDictionary attributes)
            {
                WelreRio.Dynamics.Crm3.Service.RemoveMemberListRequest request = new WelreRio.Dynamics.Crm3.Service.RemoveMemberListRequest();
                object value = null;
                value = GetRequiredValue(attributes, "_listid_value");
                request.ListId = new System.Guid(value.ToString());
                value = GetRequiredValue(attributes, "_entityid_value");
                System.Guid id = new System.Guid(value.ToString());
                request.EntityId = id;
                ((Connection.CrmServiceEx3)(conn.GetService(Connection.ServiceType.SDK))).Execute(request);
                return id;
            }

            /// <summary>
            /// Builds the request for a sales order's target state. The orderclose activity that
            /// points at the order is built every time but is used only by the cancel and fulfill
            /// requests.
            /// </summary>
            private static WelreRio.Dynamics.Crm3.Service.Request ConstructSaleUpdate(System.Guid recordId, WelreRio.Dynamics.Crm3.Service.SalesOrderState type, int status)
            {
                WelreRio.Dynamics.Crm3.Service.Request request = null;
                WelreRio.Dynamics.Crm3.Service.orderclose close = new WelreRio.Dynamics.Crm3.Service.orderclose();
                close.salesorderid = new WelreRio.Dynamics.Crm3.Service.Lookup();
                close.salesorderid.type = WelreRio.Dynamics.Crm3.Service.EntityName.salesorder.ToString();
                close.salesorderid.Value = recordId;
                // Active and Submitted both go through the set-state request with the given state.
                // Any state not listed leaves the request null, so InternalUpdate sends nothing
                // for it.
                switch (type)
                {
                    case WelreRio.Dynamics.Crm3.Service.SalesOrderState.Active:
                    case WelreRio.Dynamics.Crm3.Service.SalesOrderState.Submitted:
                        WelreRio.Dynamics.Crm3.Service.SetStateSalesOrderRequest stateRequest = new WelreRio.Dynamics.Crm3.Service.SetStateSalesOrderRequest();
                        stateRequest.EntityId = recordId;
                        stateRequest.SalesOrderState = type;
                        stateRequest.SalesOrderStatus = status;
                        request = stateRequest;
                        break;
                    case WelreRio.Dynamics.Crm3.Service.SalesOrderState.Canceled:
                        WelreRio.Dynamics.Crm3.Service.CancelSalesOrderRequest cancelRequest = new WelreRio.Dynamics.Crm3.Service.CancelSalesOrderRequest();
                        cancelRequest.OrderClose = close;
                        cancelRequest.Status = status;
                        request = cancelRequest;
                        break;
                    case WelreRio.Dynamics.Crm3.Service.SalesOrderState.Fulfilled:
                        WelreRio.Dynamics.Crm3.Service.FulfillSalesOrderRequest fulfillRequest = new WelreRio.Dynamics.Crm3.Service.FulfillSalesOrderRequest();
                        fulfillRequest.OrderClose = close;
                        fulfillRequest.Status = status;
                        request = fulfillRequest;
                        break;
                    // Invoiced turns the order into an invoice, asking back only the name and
                    // accountid columns. The status argument is not used in this case.
                    case WelreRio.Dynamics.Crm3.Service.SalesOrderState.Invoiced:
                        WelreRio.Dynamics.Crm3.Service.ConvertSalesOrderToInvoiceRequest convert = new WelreRio.Dynamics.Crm3.Service.ConvertSalesOrderToInvoiceRequest();
                        convert.SalesOrderId = recordId;
                        WelreRio.Dynamics.Crm3.Service.ColumnSet set = new WelreRio.Dynamics.Crm3.Service.ColumnSet();
                        set.Attributes = new string[] {
                                "name",
                                "accountid"};
                        convert.ColumnSet = set;
                        request = convert;
                        break;
                }
                return request;
            }

            /// <summary>
            /// Resolved closes the case through an incidentresolution that points at the record.
            /// Every other state goes through the set-state request.
            /// </summary>
            private static WelreRio.Dynamics.Crm3.Service.Request ConstructIncidentUpdate(System.Guid recordId, WelreRio.Dynamics.Crm3.Service.IncidentState type, int status)
            {
                WelreRio.Dynamics.Crm3.Service.Request request = null;
                if (type == WelreRio.Dynamics.Crm3.Service.IncidentState.Resolved)
                {
                    WelreRio.Dynamics.Crm3.Service.CloseIncidentRequest req1 = new WelreRio.Dynamics.Crm3.Service.CloseIncidentRequest();
                    req1.Status = status;
                    WelreRio.Dynamics.Crm3.Service.incidentresolution resolution = new WelreRio.Dynamics.Crm3.Service.incidentresolution();
                    resolution.incidentid = new WelreRio.Dynamics.Crm3.Service.Lookup();
                    resolution.incidentid.Value = recordId;
                    req1.IncidentResolution = resolution;
                    request = req1;
                }
                else
                {
                    WelreRio.Dynamics.Crm3.Service.SetStateIncidentRequest stateRequest = new WelreRio.Dynamics.Crm3.Service.SetStateIncidentRequest();
                    stateRequest.EntityId = recordId;
                    stateRequest.IncidentState = type;
                    stateRequest.IncidentStatus = status;
                    request = stateRequest;
                }
                return request;
            }

            /// <summary>
            /// Returns the column's value or throws PropertyNotFound naming the column. A key that
            /// is present but null counts as missing.
            /// </summary>
            private static object GetRequiredValue(System.Collections.IDictionary entity, string attribute)
            {
                object value = entity[attribute];
                if (value == null)
                {
                    throw new System.Exception(string.Format(Res.Connections.PropertyNotFound_1P, attribute));
                }
                return value;
            }
        }

        /// <summary>
        /// Dynamic entity property
        /// </summary>
        protected sealed class Property
        {
            /// <summary>
            /// Must be set before SetType, because SetType stamps it on the service property and
            /// checks it for objecttypecode.
            /// </summary>
            public string Name = string.Empty;

            /// <summary>
            /// Used by the lookup-style conversions to turn a raw value into a record GUID.
            /// </summary>
            protected Connection m_crmConn;

            /// <summary>
            /// Starts as Internal. The Value setter does nothing for Internal, and SetType throws
            /// for it, so SetType must be called with a supported type first.
            /// </summary>
            private WelreRio.Dynamics.Crm3.MetadataService.AttributeType m_attrType = WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Internal;

            /// <summary>
            /// The reference string
            /// </summary>
            protected string _reference;

            /// <summary>
            /// Dynamic entity property actual value
            /// </summary>
            protected WelreRio.Dynamics.Crm3.Service.Property m_prop;

            /// <summary>
            /// The raw value last assigned. SetType clears it, and the State and String cases
            /// replace null with an empty string.
            /// </summary>
            private object _val;

            public Property(Connection crmConn)
            {
                this.m_crmConn = crmConn;
            }

            /// <summary>
            /// Creates a fresh service property for the type, with nullable values marked null. The
            /// Value setter then fills it in. Each call replaces the previous property, so one
            /// converter can serve many columns.
            /// </summary>
            public void SetType(WelreRio.Dynamics.Crm3.MetadataService.AttributeType type, string reference)
            {
                this.m_attrType = type;
                _reference = reference;
                this._val = null;
                switch (this.m_attrType)
                {
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Boolean:
                        WelreRio.Dynamics.Crm3.Service.CrmBooleanProperty booleanProperty = new WelreRio.Dynamics.Crm3.Service.CrmBooleanProperty();
                        booleanProperty.Value = new WelreRio.Dynamics.Crm3.Service.CrmBoolean();
                        booleanProperty.Value.IsNull = true;
                        booleanProperty.Value.IsNullSpecified = true;
                        this.m_prop = booleanProperty;
                        break;
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Customer:
                        WelreRio.Dynamics.Crm3.Service.CustomerProperty customerProperty = new WelreRio.Dynamics.Crm3.Service.CustomerProperty();
                        customerProperty.Value = new WelreRio.Dynamics.Crm3.Service.Customer();
                        customerProperty.Value.type = reference;
                        customerProperty.Value.IsNull = true;
                        customerProperty.Value.IsNullSpecified = true;
                        this.m_prop = customerProperty;
                        break;
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.DateTime:
                        WelreRio.Dynamics.Crm3.Service.CrmDateTimeProperty dateTimeProperty = new WelreRio.Dynamics.Crm3.Service.CrmDateTimeProperty();
                        dateTimeProperty.Value = new WelreRio.Dynamics.Crm3.Service.CrmDateTime();
                        this.m_prop = dateTimeProperty;
                        break;
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Decimal:
                        WelreRio.Dynamics.Crm3.Service.CrmDecimalProperty decimalProperty = new WelreRio.Dynamics.Crm3.Service.CrmDecimalProperty();
                        decimalProperty.Value = new WelreRio.Dynamics.Crm3.Service.CrmDecimal();
                        decimalProperty.Value.IsNull = true;
                        decimalProperty.Value.IsNullSpecified = true;
                        this.m_prop = decimalProperty;
                        break;
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Float:
                        WelreRio.Dynamics.Crm3.Service.CrmFloatProperty floatProperty = new WelreRio.Dynamics.Crm3.Service.CrmFloatProperty();
                        floatProperty.Value = new WelreRio.Dynamics.Crm3.Service.CrmFloat();
                        floatProperty.Value.IsNull = true;
                        floatProperty.Value.IsNullSpecified = true;
                        this.m_prop = floatProperty;
                        break;
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Integer:
                        WelreRio.Dynamics.Crm3.Service.CrmNumberProperty numberProperty = new WelreRio.Dynamics.Crm3.Service.CrmNumberProperty();
                        numberProperty.Value = new WelreRio.Dynamics.Crm3.Service.CrmNumber();
                        numberProperty.Value.IsNull = true;
                        numberProperty.Value.IsNullSpecified = true;
                        this.m_prop = numberProperty;
                        break;
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Lookup:
                        WelreRio.Dynamics.Crm3.Service.LookupProperty lookupProperty = new WelreRio.Dynamics.Crm3.Service.LookupProperty();
                        lookupProperty.Value = new WelreRio.Dynamics.Crm3.Service.Lookup();
                        lookupProperty.Value.type = reference;
                        lookupProperty.Value.IsNull = true;
                        lookupProperty.Value.IsNullSpecified = true;
                        this.m_prop = lookupProperty;
                        break;
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Money:
                        WelreRio.Dynamics.Crm3.Service.CrmMoneyProperty moneyProperty = new WelreRio.Dynamics.Crm3.Service.CrmMoneyProperty();
                        moneyProperty.Value = new WelreRio.Dynamics.Crm3.Service.CrmMoney();
                        moneyProperty.Value.IsNull = true;
                        moneyProperty.Value.IsNullSpecified = true;
                        this.m_prop = moneyProperty;
                        break;
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Owner:
                        WelreRio.Dynamics.Crm3.Service.OwnerProperty ownerProperty = new WelreRio.Dynamics.Crm3.Service.OwnerProperty();
                        ownerProperty.Value = new WelreRio.Dynamics.Crm3.Service.Owner();
                        ownerProperty.Value.type = reference;
                        ownerProperty.Value.IsNull = true;
                        ownerProperty.Value.IsNullSpecified = true;
                        this.m_prop = ownerProperty;
                        break;
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Picklist:
                        // A picklist named objecttypecode becomes an entity-name reference instead
                        // of a number. SetPropertyEntityName later converts its value with
                        // GetEntityName.
                        if (this.Name.Equals("objecttypecode", System.StringComparison.OrdinalIgnoreCase))
                        {
                            WelreRio.Dynamics.Crm3.Service.EntityNameReferenceProperty entityProperty = new WelreRio.Dynamics.Crm3.Service.EntityNameReferenceProperty();
                            entityProperty.Value = new WelreRio.Dynamics.Crm3.Service.EntityNameReference();
                            this.m_prop = entityProperty;
                        }
                        else
                        {
                            WelreRio.Dynamics.Crm3.Service.PicklistProperty picklistProperty = new WelreRio.Dynamics.Crm3.Service.PicklistProperty();
                            picklistProperty.Value = new WelreRio.Dynamics.Crm3.Service.Picklist();
                            picklistProperty.Value.IsNull = true;
                            picklistProperty.Value.IsNullSpecified = true;
                            this.m_prop = picklistProperty;
                        }
                        break;
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.PrimaryKey:
                        WelreRio.Dynamics.Crm3.Service.KeyProperty keyProperty = new WelreRio.Dynamics.Crm3.Service.KeyProperty();
                        keyProperty.Value = new WelreRio.Dynamics.Crm3.Service.Key();
                        this.m_prop = keyProperty;
                        break;
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.State:
                        WelreRio.Dynamics.Crm3.Service.StateProperty stateProperty = new WelreRio.Dynamics.Crm3.Service.StateProperty();
                        stateProperty.Value = string.Empty;
                        this.m_prop = stateProperty;
                        break;
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Status:
                        WelreRio.Dynamics.Crm3.Service.StatusProperty statusProperty = new WelreRio.Dynamics.Crm3.Service.StatusProperty();
                        statusProperty.Value = new WelreRio.Dynamics.Crm3.Service.Status();
                        statusProperty.Value.IsNull = true;
                        statusProperty.Value.IsNullSpecified = true;
                        this.m_prop = statusProperty;
                        break;
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Memo:
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.String:
                        WelreRio.Dynamics.Crm3.Service.StringProperty stringProperty = new WelreRio.Dynamics.Crm3.Service.StringProperty();
                        stringProperty.Value = string.Empty;
                        this.m_prop = stringProperty;
                        break;
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.UniqueIdentifier:
                        WelreRio.Dynamics.Crm3.Service.UniqueIdentifierProperty idProperty = new WelreRio.Dynamics.Crm3.Service.UniqueIdentifierProperty();
                        idProperty.Value = new WelreRio.Dynamics.Crm3.Service.UniqueIdentifier();
                        idProperty.Value.IsNull = true;
                        idProperty.Value.IsNullSpecified = true;
                        this.m_prop = idProperty;
                        break;
                    // A party list starts as an empty array. The Value setter fills it from text
                    // through GetPartyList.
                    case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.PartyList:
                        WelreRio.Dynamics.Crm3.Service.DynamicEntityArrayProperty arrayProperty = new WelreRio.Dynamics.Crm3.Service.DynamicEntityArrayProperty();
                        arrayProperty.Value = new WelreRio.Dynamics.Crm3.Service.DynamicEntity[0];
                        this.m_prop = arrayProperty;
                        break;
                    default:
                        throw new System.Exception(string.Format(Res.Common.UnhandledType_1P, this.m_attrType));
                }
                this.m_prop.Name = Name;
            }

            public WelreRio.Dynamics.Crm3.MetadataService.AttributeType GetAttributeType()
            {
                return this.m_attrType;
            }

            public string GetReference()
            {
                return _reference;
            }

            /// <summary>
            /// The property built by the last SetType and filled by Value. Callers keep this
            /// object, and a later SetType does not change it.
            /// </summary>
            public WelreRio.Dynamics.Crm3.Service.Property CrmProperty
            {
                get
                {
                    return this.m_prop;
                }
            }

            public object Value
            {
                get
                {
                    return this._val;
                }
                set
                {
                    // Conversion runs when the value is null or a different object reference from
                    // the stored one. Since SetType clears the stored value, the first assignment
                    // after SetType always converts.
                    if (value == null || this._val != value)
                    {
                        this._val = value;
                        WelreRio.Dynamics.Crm3.MetadataService.AttributeType attrType = this.m_attrType;
                        switch (attrType)
                        {
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Internal:
                                break;
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Boolean:
                                WelreRio.Dynamics.Crm3.Service.CrmBooleanProperty booleanProperty = ((WelreRio.Dynamics.Crm3.Service.CrmBooleanProperty)(this.m_prop));
                                if (this._val == null)
                                {
                                    booleanProperty.Value.IsNull = true;
                                    booleanProperty.Value.IsNullSpecified = true;
                                    booleanProperty.Value.Value = false;
                                }
                                else
                                {
                                    booleanProperty.Value.IsNull = false;
                                    booleanProperty.Value.IsNullSpecified = false;
                                    booleanProperty.Value.Value = System.Convert.ToBoolean(this._val);
                                }
                                break;
                            // The raw value is resolved to a GUID through GetLookupId with the
                            // metadata reference type. A null input, or a lookup that yields
                            // Guid.Empty, sends the customer as explicitly null.
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Customer:
                                WelreRio.Dynamics.Crm3.Service.CustomerProperty customerProperty = ((WelreRio.Dynamics.Crm3.Service.CustomerProperty)(this.m_prop));
                                customerProperty.Value.IsNull = false;
                                customerProperty.Value.IsNullSpecified = false;
                                customerProperty.Value.Value = System.Guid.Empty;
                                if (this._val != null)
                                {
                                    customerProperty.Value.Value = m_crmConn.GetLookupId(_reference, this._val);
                                }
                                if (customerProperty.Value.Value == System.Guid.Empty)
                                {
                                    customerProperty.Value.IsNull = true;
                                    customerProperty.Value.IsNullSpecified = true;
                                }
                                break;
                            // Dates are sent in the sortable "s" format, for example
                            // 2020-01-02T03:04:05, with no offset. Null is sent as an empty
                            // string.
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.DateTime:
                                ((WelreRio.Dynamics.Crm3.Service.CrmDateTimeProperty)(this.m_prop)).Value.Value =
                                    ((this._val != null) ? System.Convert.ToDateTime(this._val).ToString("s") : string.Empty);
                                break;
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Decimal:
                                WelreRio.Dynamics.Crm3.Service.CrmDecimalProperty decimalProperty = ((WelreRio.Dynamics.Crm3.Service.CrmDecimalProperty)(this.m_prop));
                                if (this._val == null)
                                {
                                    decimalProperty.Value.IsNull = true;
                                    decimalProperty.Value.IsNullSpecified = true;
                                    decimalProperty.Value.Value = 0m;
                                }
                                else
                                {
                                    decimalProperty.Value.IsNull = false;
                                    decimalProperty.Value.IsNullSpecified = false;
                                    decimalProperty.Value.Value = System.Convert.ToDecimal(this._val);
                                }
                                break;
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Float:
                                WelreRio.Dynamics.Crm3.Service.CrmFloatProperty floatProperty = ((WelreRio.Dynamics.Crm3.Service.CrmFloatProperty)(this.m_prop));
                                if (this._val == null)
                                {
                                    floatProperty.Value.IsNull = true;
                                    floatProperty.Value.IsNullSpecified = true;
                                    floatProperty.Value.Value = 0;
                                }
                                else
                                {
                                    floatProperty.Value.IsNull = false;
                                    floatProperty.Value.IsNullSpecified = false;
                                    floatProperty.Value.Value = System.Convert.ToSingle(this._val);
                                }
                                break;
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Integer:
                                WelreRio.Dynamics.Crm3.Service.CrmNumberProperty numberProperty = ((WelreRio.Dynamics.Crm3.Service.CrmNumberProperty)(this.m_prop));
                                if (this._val == null)
                                {
                                    numberProperty.Value.IsNull = true;
                                    numberProperty.Value.IsNullSpecified = true;
                                    numberProperty.Value.Value = 0;
                                }
                                else
                                {
                                    numberProperty.Value.IsNull = false;
                                    numberProperty.Value.IsNullSpecified = false;
                                    numberProperty.Value.Value = System.Convert.ToInt32(this._val);
                                }
                                break;
                            // Resolved the same way as Customer. An unresolved or null value
                            // leaves Guid.Empty with the null flags set, and IsEmptyProperty may
                            // later drop it.
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Lookup:
                                WelreRio.Dynamics.Crm3.Service.LookupProperty lookupProperty = ((WelreRio.Dynamics.Crm3.Service.LookupProperty)(this.m_prop));
                                lookupProperty.Value.IsNull = false;
                                lookupProperty.Value.IsNullSpecified = false;
                                lookupProperty.Value.Value = System.Guid.Empty;
                                if (this._val != null)
                                {
                                    lookupProperty.Value.Value = m_crmConn.GetLookupId(_reference, this._val);
                                }
                                if (lookupProperty.Value.Value == System.Guid.Empty)
                                {
                                    lookupProperty.Value.IsNull = true;
                                    lookupProperty.Value.IsNullSpecified = true;
                                }
                                break;
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Money:
                                WelreRio.Dynamics.Crm3.Service.CrmMoneyProperty moneyProperty = ((WelreRio.Dynamics.Crm3.Service.CrmMoneyProperty)(this.m_prop));
                                if (this._val == null)
                                {
                                    moneyProperty.Value.IsNull = true;
                                    moneyProperty.Value.IsNullSpecified = true;
                                    moneyProperty.Value.Value = 0m;
                                }
                                else
                                {
                                    moneyProperty.Value.IsNull = false;
                                    moneyProperty.Value.IsNullSpecified = false;
                                    moneyProperty.Value.Value = System.Convert.ToDecimal(this._val);
                                }
                                break;
                            // Resolved the same way as Customer, through GetLookupId with the
                            // reference type.
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Owner:
                                WelreRio.Dynamics.Crm3.Service.OwnerProperty ownerProperty = ((WelreRio.Dynamics.Crm3.Service.OwnerProperty)(this.m_prop));
                                ownerProperty.Value.IsNull = false;
                                ownerProperty.Value.IsNullSpecified = false;
                                ownerProperty.Value.Value = System.Guid.Empty;
                                if (this._val != null)
                                {
                                    ownerProperty.Value.Value = m_crmConn.GetLookupId(_reference, this._val);
                                }
                                if (ownerProperty.Value.Value == System.Guid.Empty)
                                {
                                    ownerProperty.Value.IsNull = true;
                                    ownerProperty.Value.IsNullSpecified = true;
                                }
                                break;
                            // Numeric text is sent as the option value with an empty name, so "3"
                            // gives Value 3. Other text, such as "Hot", is kept only as the option
                            // name and Value stays 0.
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Picklist:
                                {
                                    if (this.Name.Equals("objecttypecode", System.StringComparison.OrdinalIgnoreCase))
                                    {
                                        ((WelreRio.Dynamics.Crm3.Service.EntityNameReferenceProperty)(this.m_prop)).Value.Value =
                                            ((this._val != null) ? System.Convert.ToString(this._val) : string.Empty);
                                        break;
                                    }
                                    WelreRio.Dynamics.Crm3.Service.PicklistProperty picklistProperty = ((WelreRio.Dynamics.Crm3.Service.PicklistProperty)(this.m_prop));
                                    if (this._val == null)
                                    {
                                        picklistProperty.Value.IsNull = true;
                                        picklistProperty.Value.IsNullSpecified = true;
                                        picklistProperty.Value.Value = 0;
                                    }
                                    else
                                    {
                                        picklistProperty.Value.IsNull = false;
                                        picklistProperty.Value.IsNullSpecified = false;
                                        picklistProperty.Value.name = System.Convert.ToString(this._val);
                                        int val = 0;
                                        if (int.TryParse(picklistProperty.Value.name, out val))
                                        {
                                            picklistProperty.Value.name = string.Empty;
                                            picklistProperty.Value.Value = val;
                                        }
                                    }
                                    break;
                                }
                            // Parses the text as a GUID, which throws FormatException for anything
                            // else. Null gives Guid.Empty.
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.PrimaryKey:
                                ((WelreRio.Dynamics.Crm3.Service.KeyProperty)(this.m_prop)).Value.Value =
                                    ((this._val != null) ? new System.Guid(System.Convert.ToString(this._val)) : System.Guid.Empty);
                                break;
                            // State is sent as its text form, and null becomes an empty string.
                            // ConstructCrmEntity never reaches this, since it skips State columns.
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.State:
                                WelreRio.Dynamics.Crm3.Service.StateProperty stateProperty = ((WelreRio.Dynamics.Crm3.Service.StateProperty)(this.m_prop));
                                if (this._val == null)
                                {
                                    this._val = string.Empty;
                                }
                                stateProperty.Value = System.Convert.ToString(this._val);
                                break;
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Status:
                                WelreRio.Dynamics.Crm3.Service.StatusProperty statusProperty = ((WelreRio.Dynamics.Crm3.Service.StatusProperty)(this.m_prop));
                                if (this._val == null)
                                {
                                    statusProperty.Value.IsNull = true;
                                    statusProperty.Value.IsNullSpecified = true;
                                    statusProperty.Value.Value = 0;
                                }
                                else
                                {
                                    statusProperty.Value.IsNull = false;
                                    statusProperty.Value.IsNullSpecified = false;
                                    statusProperty.Value.Value = System.Convert.ToInt32(this._val);
                                }
                                break;
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.Memo:
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.String:
                                WelreRio.Dynamics.Crm3.Service.StringProperty stringProperty = ((WelreRio.Dynamics.Crm3.Service.StringProperty)(this.m_prop));
                                if (this._val == null)
                                {
                                    this._val = string.Empty;
                                }
                                stringProperty.Value = System.Convert.ToString(this._val);
                                break;
                            // Parses the text form as a GUID and marks it not null. Null is sent
                            // as Guid.Empty with the null flags set.
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.UniqueIdentifier:
                                WelreRio.Dynamics.Crm3.Service.UniqueIdentifierProperty idProperty = ((WelreRio.Dynamics.Crm3.Service.UniqueIdentifierProperty)(this.m_prop));
                                if (this._val == null)
                                {
                                    idProperty.Value.IsNull = true;
                                    idProperty.Value.IsNullSpecified = true;
                                    idProperty.Value.Value = System.Guid.Empty;
                                }
                                else
                                {
                                    idProperty.Value.IsNull = false;
                                    idProperty.Value.IsNullSpecified = false;
                                    idProperty.Value.Value = new System.Guid(System.Convert.ToString(this._val));
                                }
                                break;
                            // The whole array is rebuilt from the text value on every assignment.
                            case WelreRio.Dynamics.Crm3.MetadataService.AttributeType.PartyList:
                                ((WelreRio.Dynamics.Crm3.Service.DynamicEntityArrayProperty)(this.m_prop)).Value = GetPartyList();
                                break;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets a list of parties from the value: parties separated by |, the fields of each party separated by ,
            /// </summary>
            /// <returns>parties</returns>
            private WelreRio.Dynamics.Crm3.Service.DynamicEntity[] GetPartyList()
            {
                // Returns an activityparty entity for each non-empty segment, each holding exactly
                // one property. IsEmptyProperty relies on that property being first.
                WelreRio.Dynamics.Crm3.Service.DynamicEntity[] partyList = null;
                string valStr = System.Convert.ToString(this._val);
                // Convert.ToString of null is an empty string, so null or "" gives an empty array.
                // Empty segments are dropped, so "a||b" gives two parties.
                string[] parties = string.IsNullOrEmpty(valStr) ? new string[0] : valStr.Split(new string[] { "|" }, System.StringSplitOptions.RemoveEmptyEntries);
                int count = parties.Length;
                if (count == 0)
                {
                    return new WelreRio.Dynamics.Crm3.Service.DynamicEntity[0];
                }
                partyList = new WelreRio.Dynamics.Crm3.Service.DynamicEntity[count];
                for (int i = 0; i < count; i++)
                {
                    string[] values = parties[i].Split(new string[] { "," }, System.StringSplitOptions.None);
                    WelreRio.Dynamics.Crm3.Service.DynamicEntity party = new WelreRio.Dynamics.Crm3.Service.DynamicEntity();
                    party.Name = WelreRio.Dynamics.Crm3.Service.EntityName.activityparty.ToString();
                    WelreRio.Dynamics.Crm3.Service.Property p = null;
                    // A segment with no comma is taken as a plain address and stored in
                    // addressused.
                    if (values.Length == 1)
                    {
                        WelreRio.Dynamics.Crm3.Service.StringProperty sp = new WelreRio.Dynamics.Crm3.Service.StringProperty();
                        sp.Name = "addressused";
                        sp.Value = values[0];
                        p = sp;
                    }
                    else
                    {
                        // With a comma, the first field is the lower-cased, trimmed entity type
                        // and the second is the party's GUID. Fields after the second are ignored.
                        // For example, " Contact , G " gives type "contact" and id G.
                        WelreRio.Dynamics.Crm3.Service.LookupProperty lp = new WelreRio.Dynamics.Crm3.Service.LookupProperty();
                        lp.Name = "partyid";
                        lp.Value = new WelreRio.Dynamics.Crm3.Service.Lookup();
                        lp.Value.type = values[0].Trim().ToLower();
                        // A second field that is not a GUID throws FormatException, which
                        // ConstructCrmEntity wraps as a failed attribute set.
                        lp.Value.Value = new System.Guid(values[1].Trim());
                        p = lp;
                    }
                    party.Properties = new WelreRio.Dynamics.Crm3.Service.Property[] { p };
                    partyList[i] = party;
                }
                return partyList;
            }
        }
    }
}
