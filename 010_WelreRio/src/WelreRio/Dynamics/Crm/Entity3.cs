/*
 * Turns plain dictionaries of attribute values into CRM web service requests for one named entity,
 * and sends creates, updates and deletes record by record with a status for each. Attribute
 * metadata is fetched into the connection's entity cache, and a name map built from it decides how
 * each raw value is typed. _ConstructDynamicEntity drives the nested Property wrapper, which turns
 * a raw value into the matching typed CRM property. It then fixes reference types and can drop
 * lookups to records that are not found. Values the plain request does not carry, such as state,
 * owner and business unit, go afterwards as separate requests built by the static CustomUpdate
 * registry, which also routes a few entities to dedicated create and delete requests.
 */
using System;
using System.Collections;
using WelreRio.SqlServer.SSIS;
using WelreRio.Dynamics.Crm3.MetadataService;
using WelreRio.Dynamics.Crm3.Service;
using AttributeType = WelreRio.Dynamics.Crm3.MetadataService.AttributeType;
using Service = WelreRio.Dynamics.Crm3.Service;

namespace WelreRio.Dynamics.Crm
{
    /// <summary>
    /// Implements IEntity for one entity name; the connection supplies the services, the entity
    /// cache and lookup resolution, and each record handed to the batch methods is an IDictionary
    /// keyed by attribute name.
    /// </summary>
    internal class Entity3 : IEntity
    {
        protected Connection m_connection;
        protected string m_name;
        protected ArrayList m_props = new ArrayList();
        protected Hashtable m_nameToProp = new Hashtable();
        /// <summary>
        /// Built by _GetAttribute from GetAttributes on first use and kept for the life of this
        /// instance; keys are attribute names as the metadata gives them, compared case-sensitively
        /// by Hashtable.
        /// </summary>
        private Hashtable m_nameToAttr;

        #region construction
        public Entity3(Connection connection, string name)
        {
            m_connection = connection;
            m_name = name;
        }
        #endregion

        #region IEntity interface
        public string Name
        {
            get { return m_name; }
        }

        public IAttribute[] GetAttributes()
        {
            // Throws before the cache is touched, so nothing is fetched or stored while
            // disconnected.
            if (!m_connection.IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            // The cache object comes from the connection, keyed by entity name; once its
            // Attributes array is filled, later calls reuse it instead of calling the metadata
            // service again.
            Connection.EntityCache cache = m_connection.GetEntityCache(this.Name);
            if (cache.Attributes == null)
            {
                ArrayList list = new ArrayList();

                WelreRio.Dynamics.Crm3.MetadataService.MetadataService ms =
                    (WelreRio.Dynamics.Crm3.MetadataService.MetadataService)m_connection.GetService(
                        Connection.ServicesEx.MetadataService);

                // Only the attribute list is requested; each attribute is wrapped in
                // Attribute3Legacy with the entity name, so later code can read its CRM type and
                // reference.
                EntityMetadata emd = ms.RetrieveEntityMetadata(this.Name, EntityFlags.IncludeAttributes);

                foreach (AttributeMetadata amd in emd.Attributes)
                    list.Add(new Attribute3Legacy(this.Name, amd));

                // Stored as IAttribute[] so the cached value has the same type this method returns
                // on later calls.
                cache.Attributes = (IAttribute[])list.ToArray(typeof(IAttribute));
            }

            return Utils.CloneArray<IAttribute>(cache.Attributes);
        }

        #region CRUD
        //
        // Create new entity.
        //
        public object NewEntity()
        {
            // A record is a plain Hashtable from attribute name to raw value; the batch methods
            // cast each element back to IDictionary, and every key must match a metadata attribute
            // name or that record fails.
            return new Hashtable();
        }

        //
        // Set attribute value.
        //
        public void SetAttributeValue(object entity, string name, object value)
        {
            IDictionary props = (IDictionary)entity;
            // Setting null keeps the key present; the Property setter later turns null into the
            // typed null form for that attribute.
            props[name] = value;
        }

        //
        // Get attribute value.
        //
        public object GetAttributeValue(object entity, String name)
        {
            IDictionary props = (IDictionary)entity;
            // Returns null both for a missing key and for a key set to null, since the Hashtable
            // indexer does not tell them apart.
            return props[name];
        }

        //
        // Create multiple records.
        // [IN] list = array of records to create.
        // [RET] Status of each individual record added.
        //
        public IStatus[] Create(object[] list, UpdateOptions options)
        {
            // Failures inside _CreateRecord are caught and reported as Code 1 with the exception
            // message, so one bad record does not stop the batch; the returned array has one
            // status per input, in input order.
            ArrayList statuses = new ArrayList();
            if (list == null)
                throw new ArgumentNullException("list");
            // The null check runs before the connection check, so a null list gives
            // ArgumentNullException even while disconnected.
            if (!m_connection.IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);
            int len = list.Length;
            for (int i = 0; i < len; i++)
            {
                IDictionary props = list[i] as IDictionary;
                // A non-dictionary element throws out of the whole call instead of becoming a
                // failed status; records before it have already been sent to the server, and their
                // statuses are not returned.
                if (props == null)
                    throw new ArgumentOutOfRangeException("list");

                Status status = new Status();
                try
                {
                    // When the create path sends nothing, for example for an empty record or one
                    // holding only state and status attributes, _CreateRecord returns Guid.Empty
                    // and this ID is its string form.
                    status.ID = _CreateRecord(props, options).ToString();
                }
                catch (Exception x)
                {
                    status.Code = 1;
                    status.Message = x.Message;
                }
                statuses.Add(status);
            }
            return (IStatus[])statuses.ToArray(typeof(IStatus));
        }

        //
        // Update multiple records
        // [IN] list = array of records to create.
        // [RET] Status of each individual record added.
        //
        public IStatus[] Update(object[] list, UpdateOptions options)
        {
            // Same per-record pattern as Create: each failure becomes a status with Code 1 and the
            // message, and on success the ID is the primary key read from the record's own values.
            ArrayList statuses = new ArrayList();
            if (list == null)
                throw new ArgumentNullException("list");
            if (!m_connection.IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);
            int len = list.Length;
            for (int i = 0; i < len; i++)
            {
                IDictionary props = list[i] as IDictionary;
                if (props == null)
                    throw new ArgumentOutOfRangeException("list");

                Status status = new Status();
                try
                {
                    status.ID = _UpdateRecord(props, options).ToString();
                }
                catch (Exception x)
                {
                    status.Code = 1;
                    status.Message = x.Message;
                }
                statuses.Add(status);
            }
            return (IStatus[])statuses.ToArray(typeof(IStatus));
        }

        public IStatus[] Upsert(object[] list, UpdateOptions options)
        {
            // Upsert is not offered for this entity type; every call throws NotSupportedException,
            // whatever the input.
            throw new NotSupportedException();
        }

        //
        // Delete multiple records.
        // [IN] list = array of records to delete.
        // [RET] Status of each individual record added.
        //
        public IStatus[] Delete(object[] list)
        {
            // Each element must carry the entity's primary key or, for entities with a custom
            // delete handler, the keys that handler reads; failures are captured per record as in
            // Create.
            ArrayList statuses = new ArrayList();
            if (list == null)
                throw new ArgumentNullException("list");
            if (!m_connection.IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);
            int len = list.Length;
            for (int i = 0; i < len; i++)
            {
                IDictionary props = list[i] as IDictionary;
                if (props == null)
                    throw new ArgumentOutOfRangeException("list");

                Status status = new Status();
                try
                {
                    status.ID = _DeleteRecord(props).ToString();
                }
                catch (Exception x)
                {
                    status.Code = 1;
                    status.Message = x.Message;
                }
                statuses.Add(status);
            }
            return (IStatus[])statuses.ToArray(typeof(IStatus));
        }

        #endregion
        #endregion

        #region internal methods
        //
        // Create record.
        //
        private Guid _CreateRecord(IDictionary props, UpdateOptions options)
        {
            // Stays Guid.Empty when neither the custom handler nor the generic create sends a
            // request.
            Guid result = Guid.Empty;

            // Entities registered in CustomUpdate (campaignactivityitem, campaignitem, listmember)
            // skip the generic create and get a dedicated request; the lookup uses Name exactly as
            // given, so it must match the lower-case registered key.
            CustomUpdate.CreateRecord createRecord = CustomUpdate.GetCreateRecord(Name);

            if (createRecord != null)
            {
                result = createRecord(m_connection, props);
            }
            else
            {
                // IgnoreMissingId lets lookups that point at records not found be dropped instead
                // of sent; state and status attributes never appear in the built entity.
                DynamicEntity entity = _ConstructDynamicEntity(props, options.IgnoreMissingId);

                // An empty property set means nothing creatable remained, so no create request is
                // sent and the state follow-up does not run either.
                if (entity.Properties.Length > 0)
                {
                    TargetCreateDynamic target = new TargetCreateDynamic();
                    target.Entity = entity;
                    CreateRequest request = new CreateRequest();
                    request.Target = target;

                    Connection.CrmServiceEx3 crmService =
                            (Connection.CrmServiceEx3)m_connection.GetService(Connection.Services.CrmService);

                    // Create the target on the server.
                    CreateResponse response = (CreateResponse)crmService.Execute(request);
                    // The new record's id is needed before the state follow-up, which targets the
                    // record just created.
                    result = response.id;

                    //
                    // Check for specific properties.
                    //
                    CustomUpdate.GetUpdateRequest getPropUpdateRequest = CustomUpdate.GetUpdateDelegate("statecode");
                    // Only the statecode follow-up runs after a create. Its delegate is registered
                    // in the static constructor, and it returns null when the state code does not
                    // resolve, in which case no second request is sent.
                    Request updateRequest = getPropUpdateRequest(m_connection, Name, props, result);
                    if (updateRequest != null)
                        crmService.Execute(updateRequest);
                }
            }

            return result;
        }

        //
        // Update record.
        //
        private Guid _UpdateRecord(IDictionary props, UpdateOptions options)
        {
            // The primary key attribute name comes from the connection's entity cache; a record
            // without it fails with PropertyNotFound.
            Connection.EntityCache cache = m_connection.GetEntityCache(Name);

            object recordid = props[cache.PrimaryKey];
            if (recordid == null)
                throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, cache.PrimaryKey));

            // new Guid throws FormatException when the key's string form is not a GUID, and the
            // batch loop reports that as a failed status.
            Guid id = new Guid(recordid.ToString());

            // Runs before the entity is built, so whatever props holds afterwards is what both the
            // update request and the follow-up requests see.
            if (options.IgnoreUnchanged)
                m_connection.ExcludeUnchanged(Name, id, props);

            DynamicEntity entity = _ConstructDynamicEntity(props, options.IgnoreMissingId);

            Connection.CrmServiceEx3 crmService =
                    (Connection.CrmServiceEx3)m_connection.GetService(Connection.Services.CrmService);

            // The built entity includes the key attribute itself, so a count of one means only the
            // key is present and the update request is skipped. Example: a record with the key and
            // statecode yields just the key property, because state is left out, and only the
            // statecode follow-up below changes the record.
            if (entity.Properties.Length > 1)
            {
                TargetUpdateDynamic entityTarget = new TargetUpdateDynamic();
                entityTarget.Entity = entity;

                // Create the request
                UpdateRequest entityUpdateReq = new UpdateRequest();
                entityUpdateReq.Target = entityTarget;

                // Update the record.
                crmService.Execute(entityUpdateReq);
            }

            // To update specific entities and/or parameters we need to do those separtely
            foreach (DictionaryEntry deUpdateProp in CustomUpdate.GetUpdateList())
            {
                // Every registered follow-up is tried on every update, whatever the entity; each
                // delegate returns null when its attribute is missing from props, so only
                // attributes present cause extra requests. Hashtable enumeration gives no fixed
                // order among them.
                CustomUpdate.GetUpdateRequest getPropUpdateRequest =
                    (CustomUpdate.GetUpdateRequest)deUpdateProp.Value;
                // owneridtype is registered with a null delegate, so it sends nothing by itself;
                // _UpdateOwner reads its value instead.
                if (getPropUpdateRequest != null)
                {
                    Request updateRequest = getPropUpdateRequest(m_connection, Name, props, id);
                    if (updateRequest != null)
                        crmService.Execute(updateRequest);
                }
            }

            // Returns the id parsed from the record even when no request was sent.
            return id;
        }

        //
        // Delete record.
        //
        private Guid _DeleteRecord(IDictionary props)
        {
            Guid result = Guid.Empty;

            // Custom delete handlers read their own id keys from props, for example listmemberid,
            // instead of the cached primary key.
            CustomUpdate.DeleteRecord deleteRecord = CustomUpdate.GetDeleteRecord(Name);

            if (deleteRecord != null)
            {
                result = deleteRecord(m_connection, props);
            }
            else
            {
                // Generic path: the record needs only its primary key; any other values in props
                // are ignored.
                Connection.EntityCache cache = m_connection.GetEntityCache(this.Name);

                object uniqueid = props[cache.PrimaryKey];
                if (uniqueid == null)
                    throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, cache.PrimaryKey));

                // Parsed before any request is built, so a malformed key fails the record without
                // a server call.
                result = new Guid(uniqueid.ToString());

                Connection.CrmServiceEx3 crmService =
                        (Connection.CrmServiceEx3)m_connection.GetService(Connection.Services.CrmService);

                TargetDeleteDynamic deleteTarget = new TargetDeleteDynamic();
                deleteTarget.EntityName = Name;
                deleteTarget.EntityId = result;

                // Create the request
                DeleteRequest deleteReq = new DeleteRequest();
                deleteReq.Target = deleteTarget;

                // Delete the record.
                crmService.Execute(deleteReq);
            }

            return result;
        }

        /// <summary>
        /// Returns true when the caller should leave the property out of the entity. Only party
        /// lists and LookupProperty values are checked; every other property type returns false and
        /// is kept.
        /// </summary>
        private bool _RemoveMissingId(Service.Property prop)
        {
            if (prop is DynamicEntityArrayProperty)
            {
                // Remove party items with missing lookups.
                DynamicEntityArrayProperty collection = (DynamicEntityArrayProperty)prop;
                ArrayList children = new ArrayList();
                foreach (DynamicEntity de in collection.Value)
                {
                    // Only the first property of each party is examined; _GetPartyList builds each
                    // party with exactly one, either a partyid lookup or an addressused text
                    // value, and text parties are always kept.
                    LookupProperty lookup = de.Properties[0] as LookupProperty;
                    if (lookup != null)
                    {
                        bool ok = m_connection.EntityHasRecord(
                            lookup.Value.type, lookup.Value.Value);
                        if (!ok)
                            continue;
                    }
                    children.Add(de);
                }
                // If every party was removed, the whole property is dropped. Example: parties
                // [lookup to a record not found, text party] leave one child, so the property
                // stays with only the text party.
                if (children.Count == 0)
                    return true;
                // The surviving parties replace the property's array in place, so the caller adds
                // the filtered list.
                collection.Value = (DynamicEntity[])children.ToArray(typeof(DynamicEntity));
                return false;
            }
            // Just check if parent lookup is valid
            else if (prop is LookupProperty)
            {
                // A single lookup whose target record is not found is dropped rather than sent.
                bool ok = m_connection.EntityHasRecord(
                    ((LookupProperty)prop).Value.type, ((LookupProperty)prop).Value.Value);
                return (!ok);
            }
            return false;
        }

        /// <summary>
        /// Runs after the value is set. For Customer, Lookup and Owner properties it replaces only
        /// the target entity type, taking it from a companion value in the same record when one
        /// exists; the id was already resolved in the Value setter against the metadata reference.
        /// An entity-name reference has its stored value mapped to an entity name by the
        /// connection.
        /// </summary>
        private void _SetReference(Service.Property prop, IDictionary props)
        {
            if (prop is CustomerProperty)
                ((CustomerProperty)prop).Value.type =
                    _GetLookupType(props, prop.Name, ((CustomerProperty)prop).Value.type);
            else if (prop is LookupProperty)
                ((LookupProperty)prop).Value.type =
                    _GetLookupType(props, prop.Name, ((LookupProperty)prop).Value.type);
            else if (prop is OwnerProperty)
                ((OwnerProperty)prop).Value.type =
                    _GetLookupType(props, prop.Name, ((OwnerProperty)prop).Value.type);
            else if (prop is EntityNameReferenceProperty)
                ((EntityNameReferenceProperty)prop).Value.Value =
                    m_connection.GetEntityName(((EntityNameReferenceProperty)prop).Value.Value);
        }

        /// <summary>
        /// Looks for a companion attribute named after the property with the suffix type, then
        /// typecode, then objecttypecode, each passed through GetCorrectAttributeName; the first
        /// non-null value wins and is mapped to an entity name. Example: for customerid, a non-null
        /// customeridtype is used before customeridtypecode is checked, and with none present the
        /// default type passed in is kept.
        /// </summary>
        private string _GetLookupType(IDictionary props, string property, string defaultType)
        {
            string name = Connection.GetCorrectAttributeName(property + "type");
            object objType = props[name];
            if (objType == null)
            {
                name = Connection.GetCorrectAttributeName(property + "typecode");
                objType = props[name];
            }
            if (objType == null)
            {
                name = Connection.GetCorrectAttributeName(property + "objecttypecode");
                objType = props[name];
            }
            if (objType == null)
                return defaultType;
            return m_connection.GetEntityName(objType);
        }

        /// <summary>
        /// Any record key that is not an attribute of this entity fails that record with
        /// PropertyNotFound; the match is case-sensitive.
        /// </summary>
        private IAttribute _GetAttribute(string name)
        {
            // The first call triggers GetAttributes, which needs a live connection.
            if (m_nameToAttr == null)
            {
                IAttribute[] attrs = GetAttributes();
                m_nameToAttr = new Hashtable();
                foreach (IAttribute attr in attrs)
                    m_nameToAttr[attr.Name] = attr;
            }
            if (!m_nameToAttr.Contains(name))
                throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));
            return (IAttribute)m_nameToAttr[name];
        }

        private DynamicEntity _ConstructDynamicEntity(IDictionary props, bool ignoreMissingId)
        {
            DynamicEntity model = new DynamicEntity();
            model.Name = Name;
            ArrayList list = new ArrayList();
            // One wrapper is reused for every attribute; this works because SetType creates a
            // fresh CRM property each time, so each CrmProperty added to the list is a distinct
            // object.
            Property prop = new Property(m_connection);
            foreach (DictionaryEntry de in props)
            {
                // Keys must be strings; any other key type throws InvalidCastException and fails
                // the record.
                string propName = (string)de.Key;
                IAttribute attr = _GetAttribute(propName);
                AttributeType type = (AttributeType)attr.CrmType;
                // State and status attributes are set by separate requests.
                if (type == AttributeType.State || type == AttributeType.Status)
                {
                    // Do nothing
                }
                else
                {
                    // Name must be set before SetType, which copies it onto the new CRM property
                    // and uses it to pick the objecttypecode picklist form.
                    prop.Name = propName;
                    // SetType also clears the wrapper's previous value, so the Value assignment
                    // below never hits the setter's same-reference shortcut.
                    prop.SetType(type, attr.Reference);
                    try
                    {
                        prop.Value = de.Value;
                    }
                    catch (Exception x)
                    {
                        // Conversion errors are rewrapped with the attribute name and the
                        // offending value, so the batch status says which field failed.
                        throw new Exception(string.Format(Res.Connections.FailedAttributeSet_3P,
                            prop.Name, de.Value, x.Message));
                    }

                    Service.Property prop1 = prop.CrmProperty;
                    _SetReference(prop1, props);
                    // With IgnoreMissingId off, every converted property is kept; with it on,
                    // _RemoveMissingId may drop a dangling lookup or trim a party list.
                    if (!ignoreMissingId || !_RemoveMissingId(prop1))
                        list.Add(prop1);
                }

            }
            // Property order follows the dictionary's enumeration order.
            model.Properties = (Service.Property[])list.ToArray(typeof(Service.Property));
            return model;
        }

        /// <summary>
        /// Wrapped property.
        /// </summary>
        protected class Property
        {
            /// <summary>
            /// Holds one attribute's CRM type, metadata reference and raw value, and keeps a typed
            /// CRM property in step with them. The order of calls is Name, then SetType, then
            /// Value, since SetType reads Name and the setter casts m_property to the class chosen
            /// there.
            /// </summary>
            public string Name = string.Empty;
            private Connection m_connection;
            /// <summary>
            /// Until SetType runs, m_type is Internal and m_property is null; the Value setter has
            /// no Internal case, so it only stores the raw value.
            /// </summary>
            private AttributeType m_type = AttributeType.Internal;
            private string m_reference;
            private Service.Property m_property;
            private object m_value;

            public Property(Connection connection)
            {
                m_connection = connection;
            }

            public void SetType(AttributeType type, string reference)
            {
                // Each call builds a new, empty CRM property of the class that matches the
                // attribute type and marks it null where the class has a null flag; DateTime,
                // String, Memo, PrimaryKey, State, the objecttypecode form and PartyList start
                // from an empty value instead.
                m_type = type;
                m_reference = reference;
                // Clearing the value here means the next Value assignment always converts, even if
                // the same object was assigned before.
                m_value = null;
                switch (m_type)
                {
                    // Boolean
                    case AttributeType.Boolean:
                        {
                            CrmBooleanProperty prop = new CrmBooleanProperty();
                            prop.Value = new CrmBoolean();
                            prop.Value.IsNull = true;
                            prop.Value.IsNullSpecified = true;
                            m_property = prop;
                            break;
                        }
                    // Customer
                    case AttributeType.Customer:
                        {
                            CustomerProperty prop = new CustomerProperty();
                            prop.Value = new Customer();
                            // Customer, Lookup and Owner take the metadata reference as their
                            // default target entity type; _SetReference may replace it later.
                            prop.Value.type = reference;
                            prop.Value.IsNull = true;
                            prop.Value.IsNullSpecified = true;
                            m_property = prop;
                            break;
                        }
                    // DateTime
                    case AttributeType.DateTime:
                        {
                            CrmDateTimeProperty prop = new CrmDateTimeProperty();
                            prop.Value = new CrmDateTime();
                            m_property = prop;
                            break;
                        }
                    // Decimal
                    case AttributeType.Decimal:
                        {
                            CrmDecimalProperty prop = new CrmDecimalProperty();
                            prop.Value = new CrmDecimal();
                            prop.Value.IsNull = true;
                            prop.Value.IsNullSpecified = true;
                            m_property = prop;
                            break;
                        }
                    // Float
                    case AttributeType.Float:
                        {
                            CrmFloatProperty prop = new CrmFloatProperty();
                            prop.Value = new CrmFloat();
                            prop.Value.IsNull = true;
                            prop.Value.IsNullSpecified = true;
                            m_property = prop;
                            break;
                        }
                    // Int
                    case AttributeType.Integer:
                        {
                            CrmNumberProperty prop = new CrmNumberProperty();
                            prop.Value = new CrmNumber();
                            prop.Value.IsNull = true;
                            prop.Value.IsNullSpecified = true;
                            m_property = prop;
                            break;
                        }
                    // Lookup
                    case AttributeType.Lookup:
                        {
                            LookupProperty prop = new LookupProperty();
                            prop.Value = new Lookup();
                            prop.Value.type = reference;
                            prop.Value.IsNull = true;
                            prop.Value.IsNullSpecified = true;
                            m_property = prop;
                            break;
                        }
                    // Money
                    case AttributeType.Money:
                        {
                            CrmMoneyProperty prop = new CrmMoneyProperty();
                            prop.Value = new CrmMoney();
                            prop.Value.IsNull = true;
                            prop.Value.IsNullSpecified = true;
                            m_property = prop;
                            break;
                        }
                    // Owner
                    case AttributeType.Owner:
                        {
                            OwnerProperty prop = new OwnerProperty();
                            prop.Value = new Owner();
                            prop.Value.type = reference;
                            prop.Value.IsNull = true;
                            prop.Value.IsNullSpecified = true;
                            m_property = prop;
                            break;
                        }
                    // Picklist
                    case AttributeType.Picklist:
                        // A picklist named objecttypecode, in any letter case, is sent as an
                        // entity-name reference. The Value setter repeats this exact test, so Name
                        // must not change between SetType and setting Value.
                        if (Name.Equals("objecttypecode", StringComparison.CurrentCultureIgnoreCase))
                        {
                            EntityNameReferenceProperty prop = new EntityNameReferenceProperty();
                            prop.Value = new EntityNameReference();
                            m_property = prop;
                        }
                        else
                        {
                            PicklistProperty prop = new PicklistProperty();
                            prop.Value = new Picklist();
                            prop.Value.IsNull = true;
                            prop.Value.IsNullSpecified = true;
                            m_property = prop;
                        }
                        break;
                    // Key
                    case AttributeType.PrimaryKey:
                        {
                            KeyProperty prop = new KeyProperty();
                            prop.Value = new Key();
                            m_property = prop;
                            break;
                        }
                    // State
                    case AttributeType.State:
                        {
                            StateProperty prop = new StateProperty();
                            prop.Value = string.Empty;
                            m_property = prop;
                            break;
                        }
                    // Status
                    case AttributeType.Status:
                        {
                            StatusProperty prop = new StatusProperty();
                            prop.Value = new Service.Status();
                            prop.Value.IsNull = true;
                            prop.Value.IsNullSpecified = true;
                            m_property = prop;
                            break;
                        }
                    // String
                    case AttributeType.Memo:
                    case AttributeType.String:
                        {
                            StringProperty prop = new StringProperty();
                            prop.Value = string.Empty;
                            m_property = prop;
                            break;
                        }
                    // Uniqueidentifier
                    case AttributeType.UniqueIdentifier:
                        {
                            UniqueIdentifierProperty prop = new UniqueIdentifierProperty();
                            prop.Value = new UniqueIdentifier();
                            prop.Value.IsNull = true;
                            prop.Value.IsNullSpecified = true;
                            m_property = prop;
                            break;
                        }
                    // Partylist
                    case AttributeType.PartyList:
                        {
                            DynamicEntityArrayProperty prop = new DynamicEntityArrayProperty();
                            prop.Value = new DynamicEntity[0];
                            m_property = prop;
                            break;
                        }
                    default:
                        // Attribute types without a case, such as Internal, throw here, which
                        // fails the record being built.
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, m_type));

                }
                // Copies the current Name, which is why callers set Name first.
                m_property.Name = this.Name;
            }

            public AttributeType GetAttributeType()
            {
                return m_type;
            }

            public string GetReference()
            {
                return m_reference;
            }

            public Service.Property CrmProperty
            {
                get
                {
                    return m_property;
                }
            }

            public object Value
            {
                get { return m_value; }
                set
                {
                    // Assigning the same non-null object again is skipped; null is always
                    // processed so that the typed property is reset to its null form.
                    if (value != null && m_value == value)
                        return;
                    m_value = value;
                    switch (m_type)
                    {
                        // Boolean
                        case AttributeType.Boolean:
                            {
                                CrmBooleanProperty prop = (CrmBooleanProperty)m_property;
                                // Null maps to IsNull with a false placeholder; any other value
                                // goes through Convert.ToBoolean, so the text true or false works
                                // and other text throws.
                                if (m_value == null)
                                {
                                    prop.Value.IsNull = true;
                                    prop.Value.IsNullSpecified = true;
                                    prop.Value.Value = false;
                                }
                                else
                                {
                                    prop.Value.IsNull = false;
                                    prop.Value.IsNullSpecified = false;
                                    prop.Value.Value = Convert.ToBoolean(m_value);
                                }
                                break;
                            }
                        // Customer
                        case AttributeType.Customer:
                            {
                                CustomerProperty prop = (CustomerProperty)m_property;
                                // Lookup-style types start as not null and resolve the raw value
                                // to an id through the connection, using the metadata reference.
                                // They fall back to null when the id is Guid.Empty, which a null
                                // input always gives.
                                prop.Value.IsNull = false;
                                prop.Value.IsNullSpecified = false;
                                prop.Value.Value = Guid.Empty;
                                if (m_value != null)
                                    prop.Value.Value = m_connection.GetLookupId(m_reference, m_value);
                                if (prop.Value.Value == Guid.Empty)
                                {
                                    prop.Value.IsNull = true;
                                    prop.Value.IsNullSpecified = true;
                                }
                                break;
                            }
                        // DateTime
                        case AttributeType.DateTime:
                            {
                                CrmDateTimeProperty prop = (CrmDateTimeProperty)m_property;
                                // The date is sent in the sortable pattern yyyy-MM-ddTHH:mm:ss
                                // with no offset; null becomes an empty string, since this value
                                // has no null flag set here.
                                prop.Value.Value = (m_value != null) ?
                                    Convert.ToDateTime(m_value).ToString("s") :
                                    string.Empty;
                                break;
                            }
                        // Decimal
                        case AttributeType.Decimal:
                            {
                                CrmDecimalProperty prop = (CrmDecimalProperty)m_property;
                                if (m_value == null)
                                {
                                    prop.Value.IsNull = true;
                                    prop.Value.IsNullSpecified = true;
                                    prop.Value.Value = 0;
                                }
                                else
                                {
                                    prop.Value.IsNull = false;
                                    prop.Value.IsNullSpecified = false;
                                    prop.Value.Value = Convert.ToDecimal(m_value);
                                }
                                break;
                            }
                        // Float
                        case AttributeType.Float:
                            {
                                CrmFloatProperty prop = (CrmFloatProperty)m_property;
                                if (m_value == null)
                                {
                                    prop.Value.IsNull = true;
                                    prop.Value.IsNullSpecified = true;
                                    prop.Value.Value = 0;
                                }
                                else
                                {
                                    prop.Value.IsNull = false;
                                    prop.Value.IsNullSpecified = false;
                                    // Convert.ToSingle narrows the value to single precision, so
                                    // digits beyond about seven significant ones are lost.
                                    prop.Value.Value = Convert.ToSingle(m_value);
                                }
                                break;
                            }
                        // Int
                        case AttributeType.Integer:
                            {
                                CrmNumberProperty prop = (CrmNumberProperty)m_property;
                                if (m_value == null)
                                {
                                    prop.Value.IsNull = true;
                                    prop.Value.IsNullSpecified = true;
                                    prop.Value.Value = 0;
                                }
                                else
                                {
                                    prop.Value.IsNull = false;
                                    prop.Value.IsNullSpecified = false;
                                    // Convert.ToInt32 rounds a fractional double to the nearest
                                    // integer with ties to even, and throws OverflowException
                                    // outside the Int32 range.
                                    prop.Value.Value = Convert.ToInt32(m_value);
                                }
                                break;
                            }
                        // Lookup
                        case AttributeType.Lookup:
                            {
                                LookupProperty prop = (LookupProperty)m_property;
                                prop.Value.IsNull = false;
                                prop.Value.IsNullSpecified = false;
                                prop.Value.Value = Guid.Empty;
                                if (m_value != null)
                                    prop.Value.Value = m_connection.GetLookupId(m_reference, m_value);
                                if (prop.Value.Value == Guid.Empty)
                                {
                                    prop.Value.IsNull = true;
                                    prop.Value.IsNullSpecified = true;
                                }
                                break;
                            }
                        // Money
                        case AttributeType.Money:
                            {
                                CrmMoneyProperty prop = (CrmMoneyProperty)m_property;
                                if (m_value == null)
                                {
                                    prop.Value.IsNull = true;
                                    prop.Value.IsNullSpecified = true;
                                    prop.Value.Value = 0;
                                }
                                else
                                {
                                    prop.Value.IsNull = false;
                                    prop.Value.IsNullSpecified = false;
                                    // Money goes through Convert.ToDecimal, the same as the
                                    // Decimal case.
                                    prop.Value.Value = Convert.ToDecimal(m_value);
                                }
                                break;
                            }
                        // Owner
                        case AttributeType.Owner:
                            {
                                OwnerProperty prop = (OwnerProperty)m_property;
                                prop.Value.IsNull = false;
                                prop.Value.IsNullSpecified = false;
                                prop.Value.Value = Guid.Empty;
                                if (m_value != null)
                                    prop.Value.Value = m_connection.GetLookupId(m_reference, m_value);
                                if (prop.Value.Value == Guid.Empty)
                                {
                                    prop.Value.IsNull = true;
                                    prop.Value.IsNullSpecified = true;
                                }
                                break;
                            }
                        // Picklist
                        case AttributeType.Picklist:
                            if (Name.Equals("objecttypecode", StringComparison.CurrentCultureIgnoreCase))
                            {
                                EntityNameReferenceProperty prop = (EntityNameReferenceProperty)m_property;
                                // Stored as text; _SetReference later passes it through
                                // GetEntityName.
                                prop.Value.Value = (m_value != null) ?
                                    Convert.ToString(m_value) :
                                    string.Empty;
                            }
                            else
                            {
                                PicklistProperty prop = (PicklistProperty)m_property;
                                if (m_value == null)
                                {
                                    prop.Value.IsNull = true;
                                    prop.Value.IsNullSpecified = true;
                                    prop.Value.Value = 0;
                                }
                                else
                                {
                                    prop.Value.IsNull = false;
                                    prop.Value.IsNullSpecified = false;
                                    // Text that parses as an integer becomes the numeric option
                                    // value with an empty name; other text is kept only in name.
                                    // Example: "3" gives Value 3 and name "", while "Open" gives
                                    // name "Open".
                                    prop.Value.name = Convert.ToString(m_value);

                                    int num = 0;
                                    if (int.TryParse(prop.Value.name, out num))
                                    {
                                        prop.Value.name = string.Empty;
                                        prop.Value.Value = num;
                                    }
                                }
                            }
                            break;
                        // Key
                        case AttributeType.PrimaryKey:
                            {
                                KeyProperty prop = (KeyProperty)m_property;
                                // A non-null key must have a GUID string form or new Guid throws;
                                // null maps to Guid.Empty.
                                prop.Value.Value = (m_value != null) ?
                                    new Guid(Convert.ToString(m_value)) :
                                    Guid.Empty;
                                break;
                            }
                        // State
                        case AttributeType.State:
                            {
                                StateProperty prop = (StateProperty)m_property;
                                // Within this file, State and Status properties are never built,
                                // because _ConstructDynamicEntity skips both types before calling
                                // SetType.
                                if (m_value == null)
                                    m_value = string.Empty;
                                prop.Value = Convert.ToString(m_value);
                                break;
                            }
                        // Status
                        case AttributeType.Status:
                            {
                                StatusProperty prop = (StatusProperty)m_property;
                                if (m_value == null)
                                {
                                    prop.Value.IsNull = true;
                                    prop.Value.IsNullSpecified = true;
                                    prop.Value.Value = 0;
                                }
                                else
                                {
                                    prop.Value.IsNull = false;
                                    prop.Value.IsNullSpecified = false;
                                    prop.Value.Value = Convert.ToInt32(m_value);
                                }
                                break;
                            }
                        // String
                        case AttributeType.Memo:
                        case AttributeType.String:
                            {
                                StringProperty prop = (StringProperty)m_property;
                                // Null is sent as an empty string.
                                if (m_value == null)
                                    m_value = string.Empty;
                                prop.Value = Convert.ToString(m_value);
                                break;
                            }
                        // Uniqueidentifier
                        case AttributeType.UniqueIdentifier:
                            {
                                UniqueIdentifierProperty prop = (UniqueIdentifierProperty)m_property;
                                if (m_value == null)
                                {
                                    prop.Value.IsNull = true;
                                    prop.Value.IsNullSpecified = true;
                                    prop.Value.Value = Guid.Empty;
                                }
                                else
                                {
                                    prop.Value.IsNull = false;
                                    prop.Value.IsNullSpecified = false;
                                    // Non-null values must have a GUID string form, or new Guid
                                    // throws and the record fails.
                                    prop.Value.Value = new Guid(Convert.ToString(m_value));
                                }
                                break;
                            }
                        // Partylist
                        case AttributeType.PartyList:
                            {
                                DynamicEntityArrayProperty prop = (DynamicEntityArrayProperty)m_property;
                                // The raw value is parsed into activityparty entities each time it
                                // is set.
                                prop.Value = _GetPartyList();
                                break;
                            }
                    }
                }
            }

            /// <summary>
            /// Splits the raw value into parties on ';' and drops empty entries. A party of the
            /// form type:guid becomes a partyid lookup with the type trimmed and lower-cased; a
            /// party with no ':' becomes an addressused text value. Example: "Contact :
            /// &lt;guid&gt;;text" yields a lookup typed contact and a text party.
            /// </summary>
            private DynamicEntity[] _GetPartyList()
            {
                DynamicEntity[] a = null;
                string v = Convert.ToString(m_value);
                string[] parties = (String.IsNullOrEmpty(v)) ? new string[0] :
                    v.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                int count = parties.Length;
                // Null or empty input yields an empty array rather than null.
                if (count == 0)
                    return new DynamicEntity[0];

                a = new DynamicEntity[count];

                for (int i = 0; i < count; i++)
                {
                    // Pieces beyond the second are ignored; a second piece that is not a GUID
                    // makes new Guid throw, which fails the record.
                    string[] item = parties[i].Split(new string[] { ":" }, StringSplitOptions.None);
                    DynamicEntity de = new DynamicEntity();
                    de.Name = EntityName.activityparty.ToString();
                    Service.Property p = null;
                    if (item.Length == 1)
                    {
                        StringProperty textProp = new StringProperty();
                        textProp.Name = "addressused";
                        textProp.Value = item[0];
                        p = textProp;
                    }
                    else
                    {
                        LookupProperty lookupProp = new LookupProperty();
                        lookupProp.Name = "partyid";
                        lookupProp.Value = new Lookup();
                        lookupProp.Value.type = item[0].Trim().ToLower();
                        lookupProp.Value.Value = new Guid(item[1].Trim());
                        p = lookupProp;
                    }
                    de.Properties = new Service.Property[] { p };
                    a[i] = de;
                }
                return a;
            }

        }

        /// <summary>
        /// Static registries, filled once by the static constructor, that map entity names to
        /// dedicated create and delete handlers and attribute names to follow-up update requests,
        /// plus helpers that report which attributes those handlers cover.
        /// </summary>
        public class CustomUpdate
        {
            // Entities which require custom Execute request for create

            public delegate Guid CreateRecord(Connection connection, IDictionary props);
            /// <summary>
            /// Keyed by lower-case entity name; GetCreateRecord looks entries up with the exact
            /// name passed in.
            /// </summary>
            private static Hashtable g_createList;

            // Entities which require custom Execute request for update

            public delegate Request GetUpdateRequest(
                Connection connection, string entity, IDictionary props, Guid id);
            /// <summary>
            /// Keyed by attribute name; each delegate reads its own attribute from the record and
            /// returns a request, or null when there is nothing to send. An entry's value may be
            /// null.
            /// </summary>
            private static Hashtable g_updateList;

            // Entities which require custom Execute request for delete

            public delegate Guid DeleteRecord(Connection connection, IDictionary props);
            /// <summary>
            /// Keyed like the create list; each handler sends its own delete request and returns
            /// the id it removed.
            /// </summary>
            private static Hashtable g_deleteList;

            // Entity
            private static Hashtable g_creatable;
            /// <summary>
            /// Lists, for each custom-handled entity, the attribute that IsAttributePrimaryKey
            /// reports as a key.
            /// </summary>
            private static Hashtable g_primaryKey;

            static CustomUpdate()
            {
                // Create

                g_createList = new Hashtable();

                g_createList["campaignactivityitem"] = new CreateRecord(_AddCampaignActivityItem);
                g_createList["campaignitem"] = new CreateRecord(_AddCampaignItem);
                g_createList["listmember"] = new CreateRecord(_AddMemberList);

                // Update

                g_updateList = new Hashtable();

                g_updateList["statecode"] = new GetUpdateRequest(_UpdateState);
                g_updateList["ownerid"] = new GetUpdateRequest(_UpdateOwner);
                // Registered without a delegate, so IsAttributeUpdateable still reports it while
                // _UpdateOwner reads its value.
                g_updateList["owneridtype"] = null;
                g_updateList["parentsystemuserid"] = new GetUpdateRequest(_UpdateParentSystemuser);
                g_updateList["businessunitid"] = new GetUpdateRequest(_UpdateBusinessunitId);
                g_updateList["parentbusinessunitid"] = new GetUpdateRequest(_UpdateParentBusinessunit);
                g_updateList["isdisabled"] = new GetUpdateRequest(_UpdateSystemUserIsDisabled);

                // Delete

                g_deleteList = new Hashtable();

                g_deleteList["campaignactivityitem"] = new DeleteRecord(_RemoveCampaignActivityItem);
                g_deleteList["campaignitem"] = new DeleteRecord(_RemoveCampaignItem);
                g_deleteList["listmember"] = new DeleteRecord(_RemoveMemberList);

                // Entity
                g_creatable = new Hashtable();

                g_primaryKey = new Hashtable();

                g_primaryKey["campaignactivityitem"] = new string[] { "campaignactivityid" };
                g_primaryKey["campaignitem"] = new string[] { "campaignid" };
                g_primaryKey["listmember"] = new string[] { "listid" };
            }

            public static CreateRecord GetCreateRecord(string entity)
            {
                CreateRecord createRecord = null;
                // Returns null for entities without a handler, which sends the caller down the
                // generic path.
                if (g_createList.Contains(entity))
                    createRecord = (CreateRecord)g_createList[entity];
                return createRecord;
            }

            public static GetUpdateRequest GetUpdateDelegate(string attribute)
            {
                // Unknown attributes and the null entry for owneridtype both give null, since the
                // Hashtable indexer returns null for a missing key.
                GetUpdateRequest deleg = (GetUpdateRequest)g_updateList[attribute];

                return deleg;
            }

            public static DeleteRecord GetDeleteRecord(string entity)
            {
                DeleteRecord deleteRecord = null;
                if (g_deleteList.Contains(entity))
                    deleteRecord = (DeleteRecord)g_deleteList[entity];
                return deleteRecord;
            }

            /// <summary>
            /// The entity is lower-cased and the attribute compared ignoring case. statecode always
            /// gives true; nothing in this class adds entries to g_creatable, so every other
            /// attribute gives false.
            /// </summary>
            public static bool IsAttributeCreateable(string entity, string attribute)
            {
                bool ret = false;
                entity = entity.ToLower();
                // STATE attributes are updatable
                if (attribute.Equals("statecode", StringComparison.CurrentCultureIgnoreCase))
                    ret = true;
                else if (g_creatable.Contains(entity))
                {
                    string[] list = (string[])g_creatable[entity];
                    ret = Array.Exists<string>(list,
                        delegate(string item) { return item.Equals(attribute, StringComparison.CurrentCultureIgnoreCase); });
                }
                return ret;
            }

            /// <summary>
            /// Gives false for every attribute of an entity with a custom create handler; otherwise
            /// true only for attributes with an entry in the update list, null entries included.
            /// The entity is matched as given and the attribute lower-cased. Example: ownerid on
            /// account gives true, while ownerid on listmember gives false.
            /// </summary>
            public static bool IsAttributeUpdateable(string entity, string attribute)
            {
                //
                // Is attribute additionally handled for Updates?
                // (causing a second update to be performed in a specific sequence)? if so block
                // from updatable list.
                //
                if (g_createList.Contains(entity))
                    return false;
                return g_updateList.Contains(attribute.ToLower());
            }

            /// <summary>
            /// The entity is lower-cased and the attribute compared ignoring case. Example:
            /// CampaignId on CampaignItem gives true, while campaignid on listmember gives false.
            /// </summary>
            public static bool IsAttributePrimaryKey(string entity, string attribute)
            {
                bool ret = false;
                entity = entity.ToLower();
                if (g_primaryKey.Contains(entity))
                {
                    string[] list = (string[])g_primaryKey[entity];
                    ret = Array.Exists<string>(list,
                        delegate(string item) { return item.Equals(attribute, StringComparison.CurrentCultureIgnoreCase); });
                }
                return ret;
            }

            /// <summary>
            /// _UpdateRecord enumerates this table directly to run the follow-up requests.
            /// </summary>
            public static Hashtable GetUpdateList()
            {
                return g_updateList;
            }

            /// <summary>
            /// Converts the record's statecode value to a numeric code through the connection; -1
            /// means there is no state to set, so no request. A missing statuscode counts as -1.
            /// Opportunity, salesorder and incident get their own state requests; any other entity
            /// gets a generic set-state request that names the state by the text the connection
            /// maps the code to.
            /// </summary>
            private static Request _UpdateState(Connection connection, string entity, IDictionary props, Guid id)
            {
                // Get state code first
                int state = connection.GetAttributeCode(entity, "statecode", props["statecode"]);
                if (state == -1)
                    return null;
                // Get status code next
                object st = props["statuscode"];
                if (st == null)
                    st = -1;
                // Entity names are compared ignoring case here, unlike the lookups in the handler
                // tables.
                if (entity.Equals("opportunity", StringComparison.CurrentCultureIgnoreCase))
                    return _UpdateOpportunity(id, (OpportunityState)state, Convert.ToInt32(st));
                else if (entity.Equals("salesorder", StringComparison.CurrentCultureIgnoreCase))
                    return _UpdateSalesOrder(id, (SalesOrderState)state, Convert.ToInt32(st));
                else if (entity.Equals("incident", StringComparison.CurrentCultureIgnoreCase))
                    return _UpdateIncident(id, (IncidentState)state, Convert.ToInt32(st));
                else
                {
                    SetStateDynamicEntityRequest req = new SetStateDynamicEntityRequest();
                    req.Entity = new Moniker();
                    req.Entity.Name = entity;
                    req.Entity.Id = id;
                    req.State = connection.GetAttributeCodeName(entity, "statecode", state);
                    req.Status = Convert.ToInt32(st);
                    return req;
                }
            }

            /// <summary>
            /// Builds an assign request only when ownerid is present. A missing owneridtype counts
            /// as 8; the value 8 selects a user principal and any other value a team. The owner
            /// value's string form must be a GUID.
            /// </summary>
            private static Request _UpdateOwner(Connection connection, string entity, IDictionary props, Guid id)
            {
                object owner = props["ownerid"];
                if (owner == null)
                    return null;
                object ownerType = props["owneridtype"];
                if (ownerType == null)
                    ownerType = 8;
                SecurityPrincipal principal = new SecurityPrincipal();
                principal.Type = (Convert.ToInt32(ownerType) == 8) ?
                    SecurityPrincipalType.User : SecurityPrincipalType.Team;
                principal.PrincipalId = new Guid(owner.ToString());
                TargetOwnedDynamic target = new TargetOwnedDynamic();
                target.EntityName = entity;
                target.EntityId = id;
                AssignRequest assign = new AssignRequest();
                assign.Assignee = principal;
                assign.Target = target;
                return assign;
            }

            /// <summary>
            /// The record's own id is the user being moved; the parentsystemuserid value becomes
            /// its parent.
            /// </summary>
            private static Request _UpdateParentSystemuser(Connection connection, string entity, IDictionary props, Guid id)
            {
                object reports_to = props["parentsystemuserid"];
                if (reports_to == null)
                    return null;
                SetParentSystemUserRequest parent = new SetParentSystemUserRequest();
                parent.UserId = id;
                parent.ParentId = new Guid(reports_to.ToString());
                return parent;
            }

            /// <summary>
            /// Only systemuser, team and equipment, matched case-sensitively, get a request; any
            /// other entity returns null even when businessunitid is present. A system user is
            /// moved with itself named as the principal to reassign to.
            /// </summary>
            private static Request _UpdateBusinessunitId(Connection connection, string entity, IDictionary props, Guid id)
            {
                object businessunit = props["businessunitid"];
                if (businessunit == null)
                    return null;
                switch (entity)
                {
                    case "systemuser":
                        SetBusinessSystemUserRequest systemuser = new SetBusinessSystemUserRequest();
                        systemuser.UserId = id;
                        systemuser.BusinessId = new Guid(businessunit.ToString());
                        systemuser.ReassignPrincipal = new SecurityPrincipal();
                        systemuser.ReassignPrincipal.PrincipalId = id;
                        systemuser.ReassignPrincipal.Type = SecurityPrincipalType.User;
                        return systemuser;
                    case "team":
                        SetParentTeamRequest team = new SetParentTeamRequest();
                        team.TeamId = id;
                        team.BusinessId = new Guid(businessunit.ToString());
                        return team;
                    case "equipment":
                        SetBusinessEquipmentRequest equipment = new SetBusinessEquipmentRequest();
                        equipment.EquipmentId = id;
                        equipment.BusinessUnitId = new Guid(businessunit.ToString());
                        return equipment;
                }
                return null;
            }

            /// <summary>
            /// The record's own id is the unit being moved; its parentbusinessunitid value becomes
            /// the new parent.
            /// </summary>
            private static Request _UpdateParentBusinessunit(Connection connection, string entity, IDictionary props, Guid id)
            {
                object parent = props["parentbusinessunitid"];
                if (parent == null)
                    return null;
                SetParentBusinessUnitRequest req = new SetParentBusinessUnitRequest();
                req.BusinessUnitId = id;
                req.ParentId = new Guid(parent.ToString());
                return req;
            }

            /// <summary>
            /// Applies to whichever entity has an isdisabled value; the state is named by text,
            /// Disabled for true and Enabled for false, with status -1.
            /// </summary>
            private static Request _UpdateSystemUserIsDisabled(Connection connection, string entity, IDictionary props, Guid id)
            {
                object disable = props["isdisabled"];
                if (disable == null)
                    return null;
                SetStateDynamicEntityRequest req = new SetStateDynamicEntityRequest();
                req.Entity = new Moniker();
                req.Entity.Name = entity;
                req.Entity.Id = id;
                req.State = Convert.ToBoolean(disable) ? "Disabled" : "Enabled";
                req.Status = -1;
                return req;
            }

            /// <summary>
            /// Won and Lost need an opportunityclose linked to the record; Open uses a plain
            /// set-state request; any other state throws and fails the record. Status is passed
            /// through as given, -1 when it was missing.
            /// </summary>
            private static Request _UpdateOpportunity(Guid id, OpportunityState state, int status)
            {
                Request req = null;

                opportunityclose close = new opportunityclose();
                close.opportunityid = new Lookup();
                close.opportunityid.type = EntityName.opportunity.ToString();
                close.opportunityid.Value = id;

                switch (state)
                {
                    case OpportunityState.Won:
                        req = new WinOpportunityRequest();
                        ((WinOpportunityRequest)req).OpportunityClose = close;
                        ((WinOpportunityRequest)req).Status = status;
                        break;
                    case OpportunityState.Lost:
                        req = new LoseOpportunityRequest();
                        ((LoseOpportunityRequest)req).OpportunityClose = close;
                        ((LoseOpportunityRequest)req).Status = status;
                        break;
                    case OpportunityState.Open:
                        req = new SetStateOpportunityRequest();
                        ((SetStateOpportunityRequest)req).EntityId = id;
                        ((SetStateOpportunityRequest)req).OpportunityState = OpportunityState.Open;
                        ((SetStateOpportunityRequest)req).OpportunityStatus = status;
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, state));
                }

                return req;
            }

            #region PRIVATE - CUSTOM EXECUTES create/update/delete for campaignactivityitem/campaignitem/listmember

            /// <summary>
            /// Reads campaignactivityid, itemid and itemobjecttypecode, each required. The type
            /// value is mapped to an entity name, lower-cased and parsed as an EntityName member,
            /// so a name with no such member throws ArgumentException. The new item's id from the
            /// response becomes the record id.
            /// </summary>
            private static Guid _AddCampaignActivityItem(Connection connection, IDictionary props)
            {
                AddItemCampaignActivityRequest request = new AddItemCampaignActivityRequest();

                object obj = null;

                obj = _GetProperty(props, "campaignactivityid");
                request.CampaignActivityId = new Guid(obj.ToString());
                obj = _GetProperty(props, "itemid");
                request.ItemId = new Guid(obj.ToString());
                obj = _GetProperty(props, "itemobjecttypecode");
                request.EntityName = (EntityName)Enum.Parse(
                    typeof(EntityName), connection.GetEntityName(obj).ToLower());

                Connection.CrmServiceEx3 crmService =
                            (Connection.CrmServiceEx3)connection.GetService(Connection.Services.CrmService);

                AddItemCampaignActivityResponse response = (AddItemCampaignActivityResponse)crmService.Execute(request);
                return response.CampaignActivityItemId;
            }

            /// <summary>
            /// The item to remove is named by campaignactivityitemid, which is also returned as the
            /// record id; the response is not read.
            /// </summary>
            private static Guid _RemoveCampaignActivityItem(Connection connection, IDictionary props)
            {
                RemoveItemCampaignActivityRequest request = new RemoveItemCampaignActivityRequest();

                object obj = null;

                obj = _GetProperty(props, "campaignactivityid");
                request.CampaignActivityId = new Guid(obj.ToString());
                obj = _GetProperty(props, "campaignactivityitemid");
                Guid id = new Guid(obj.ToString());
                request.ItemId = id;

                Connection.CrmServiceEx3 crmService =
                            (Connection.CrmServiceEx3)connection.GetService(Connection.Services.CrmService);

                crmService.Execute(request);
                return id;
            }

            /// <summary>
            /// Same pattern as _AddCampaignActivityItem, reading campaignid, entityid and
            /// entitytype.
            /// </summary>
            private static Guid _AddCampaignItem(Connection connection, IDictionary props)
            {
                AddItemCampaignRequest request = new AddItemCampaignRequest();

                object obj = null;

                obj = _GetProperty(props, "campaignid");
                request.CampaignId = new Guid(obj.ToString());
                obj = _GetProperty(props, "entityid");
                request.EntityId = new Guid(obj.ToString());
                obj = _GetProperty(props, "entitytype");
                request.EntityName = (EntityName)Enum.Parse(
                    typeof(EntityName), connection.GetEntityName(obj).ToLower());

                Connection.CrmServiceEx3 crmService =
                            (Connection.CrmServiceEx3)connection.GetService(Connection.Services.CrmService);

                AddItemCampaignResponse response = (AddItemCampaignResponse)crmService.Execute(request);
                return response.CampaignItemId;
            }

            /// <summary>
            /// campaignitemid supplies both the removed entity id and the returned record id.
            /// </summary>
            private static Guid _RemoveCampaignItem(Connection connection, IDictionary props)
            {
                RemoveItemCampaignRequest request = new RemoveItemCampaignRequest();

                object obj = null;

                obj = _GetProperty(props, "campaignid");
                request.CampaignId = new Guid(obj.ToString());
                obj = _GetProperty(props, "campaignitemid");
                Guid id = new Guid(obj.ToString());
                request.EntityId = id;

                Connection.CrmServiceEx3 crmService =
                            (Connection.CrmServiceEx3)connection.GetService(Connection.Services.CrmService);

                crmService.Execute(request);
                return id;
            }

            /// <summary>
            /// Needs listid and entityid; no entity type is sent with this request.
            /// </summary>
            private static Guid _AddMemberList(Connection connection, IDictionary props)
            {
                AddMemberListRequest request = new AddMemberListRequest();

                object obj = null;

                obj = _GetProperty(props, "listid");
                request.ListId = new Guid(obj.ToString());
                obj = _GetProperty(props, "entityid");
                request.EntityId = new Guid(obj.ToString());

                Connection.CrmServiceEx3 crmService =
                            (Connection.CrmServiceEx3)connection.GetService(Connection.Services.CrmService);

                AddMemberListResponse response = (AddMemberListResponse)crmService.Execute(request);
                return response.Id;
            }

            /// <summary>
            /// listmemberid supplies both the EntityId of the removal and the returned id.
            /// </summary>
            private static Guid _RemoveMemberList(Connection connection, IDictionary props)
            {
                RemoveMemberListRequest request = new RemoveMemberListRequest();

                object obj = null;

                obj = _GetProperty(props, "listid");
                request.ListId = new Guid(obj.ToString());
                obj = _GetProperty(props, "listmemberid");
                Guid id = new Guid(obj.ToString());
                request.EntityId = id;

                Connection.CrmServiceEx3 crmService =
                            (Connection.CrmServiceEx3)connection.GetService(Connection.Services.CrmService);

                crmService.Execute(request);
                return id;
            }

            #endregion

            #region PRIVATE - HANDLES FOR SALESORDER & INCIDENT

            /// <summary>
            /// Active and Submitted use a set-state request; Canceled and Fulfilled need an
            /// orderclose linked to the order. Invoiced converts the order to an invoice, asks for
            /// invoiceid and totalamount back, and ignores status. Any other state returns null, so
            /// no request is sent.
            /// </summary>
            private static Request _UpdateSalesOrder(Guid id, SalesOrderState state, int status)
            {
                Request req = null;

                orderclose close = new orderclose();
                close.salesorderid = new Lookup();
                close.salesorderid.type = EntityName.salesorder.ToString();
                close.salesorderid.Value = id;

                switch (state)
                {
                    case SalesOrderState.Active:
                        req = new SetStateSalesOrderRequest();
                        ((SetStateSalesOrderRequest)req).EntityId = id;
                        ((SetStateSalesOrderRequest)req).SalesOrderState = state;
                        ((SetStateSalesOrderRequest)req).SalesOrderStatus = status;
                        break;
                    case SalesOrderState.Submitted:
                        req = new SetStateSalesOrderRequest();
                        ((SetStateSalesOrderRequest)req).EntityId = id;
                        ((SetStateSalesOrderRequest)req).SalesOrderState = state;
                        ((SetStateSalesOrderRequest)req).SalesOrderStatus = status;
                        break;
                    case SalesOrderState.Canceled:
                        req = new CancelSalesOrderRequest();
                        ((CancelSalesOrderRequest)req).OrderClose = close;
                        ((CancelSalesOrderRequest)req).Status = status;
                        break;
                    case SalesOrderState.Fulfilled:
                        req = new FulfillSalesOrderRequest();
                        ((FulfillSalesOrderRequest)req).OrderClose = close;
                        ((FulfillSalesOrderRequest)req).Status = status;
                        break;
                    case SalesOrderState.Invoiced:
                        ConvertSalesOrderToInvoiceRequest order = new ConvertSalesOrderToInvoiceRequest();
                        order.SalesOrderId = id;
                        ColumnSet columns = new ColumnSet();
                        columns.Attributes = new string[] { "invoiceid", "totalamount" };
                        order.ColumnSet = columns;
                        req = order;
                        break;
                }

                return req;
            }

            /// <summary>
            /// Resolved closes the incident with an incidentresolution pointing at the record;
            /// every other state uses a plain set-state request with the given status.
            /// </summary>
            private static Request _UpdateIncident(Guid id, IncidentState state, int status)
            {
                Request req = null;

                if (state == IncidentState.Resolved)
                {
                    CloseIncidentRequest close = new CloseIncidentRequest();
                    close.Status = status;
                    incidentresolution resolution = new incidentresolution();
                    resolution.incidentid = new Lookup();
                    resolution.incidentid.Value = id;
                    close.IncidentResolution = resolution;
                    req = close;
                }
                else
                {
                    SetStateIncidentRequest setState = new SetStateIncidentRequest();
                    setState.EntityId = id;
                    setState.IncidentState = state;
                    setState.IncidentStatus = status;
                    req = setState;
                }
                return req;
            }

            #endregion

            /// <summary>
            /// Throws PropertyNotFound for a missing or null value, so the custom handlers fail the
            /// record before any request is built.
            /// </summary>
            private static object _GetProperty(IDictionary props, string name)
            {
                object obj = props[name];
                if (obj == null)
                    throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));
                return obj;
            }
        }

        #endregion


    }
}
