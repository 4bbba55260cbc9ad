/*
 * Adapts one CRM entity, known by its logical name, to the IEntity interface, where each record is
 * a plain dictionary keyed by attribute name. Create, Update, Upsert and Delete turn an array of
 * records into OrganizationRequest objects collected in a Batch. They run the batch through the
 * connection's organization service and fill a Status array that runs parallel to the input,
 * holding an id or an error for each record. Batch remembers which record each request came from,
 * so ProcessResponses can write every response or error to the right status. Upsert chains phases
 * over the same recs and statuses arrays: lookups replace records with lists of copies that carry
 * an id, or with null, and UpdateCrmBatch then turns each into an update or a create. Attribute
 * converts raw values to CRM types from cached metadata, and CustomUpdate holds static per-entity
 * and per-attribute delegates that replace or add to the standard requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Security;
using WelreRio.SqlServer.SSIS;
using WelreRio.Dynamics.Crm2011.OrganizationService;

namespace WelreRio.Dynamics.Crm
{
    /// <summary>
    /// Every operation reads metadata through the connection's entity cache, looked up by this
    /// entity's name, and sends requests through that connection's service, so an instance is only
    /// useful while its connection is open.
    /// </summary>
    internal class Entity2011 : IEntity
    {
        /// <summary>
        /// All data, lookup and service calls go through this connection; the public operations
        /// check IsConnected before building any request.
        /// </summary>
        protected Connection m_connection;
        protected string m_name;
        protected ArrayList m_attributes = new ArrayList();
        protected Hashtable m_nameToAttr = Utils.CreateCaseInsensitiveHashtable();

        //
        //constructor
        //
        public Entity2011(Connection connection, string name)
        {
            m_connection = connection;
            m_name = name;
        }

        //
        //IEntity methods
        //
        #region IEntity methods        
        private Hashtable attrHashTable;
        /// <summary>
        /// Builds a name-to-attribute map from GetAttributes on the first call and reuses it for
        /// the life of this instance, so metadata loaded later is not seen here. The map is a plain
        /// Hashtable, so lookups are case-sensitive, and an unknown name throws PropertyNotFound.
        /// ConvertToCrmEntityObject calls this for every key of a record, so every key a record
        /// carries must be an exact attribute name.
        /// </summary>
        public IAttribute GetAttribute(string name)
        {
            if (attrHashTable == null)
            {
                IAttribute[] attrs = GetAttributes();

                attrHashTable = new Hashtable();
                foreach (var attr in attrs)
                {
                    // If two attributes share a name, the later one overwrites the earlier entry.
                    attrHashTable[attr.Name] = attr;
                }
            }

            if (!attrHashTable.Contains(name))
                throw new Exception(String.Format(Res.Connections.PropertyNotFound_1P, name));

            return (IAttribute)attrHashTable[name];
        }

        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Returns the entity's attribute metadata. It is fetched once with a RetrieveEntity
        /// request and stored on the connection's entity cache, and later calls reuse the stored
        /// array. The caller receives the result of Utils.CloneArray, not the cached array itself.
        /// </summary>
        public IAttribute[] GetAttributes()
        {
            // Throws before any cache or service access when the connection is down.
            if (!m_connection.IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            //
            //update cache if necessary
            //
            Connection.EntityCache entityData = m_connection.GetEntityCache(Name);
            // A null Attributes value marks an entity whose metadata has not been fetched yet;
            // once set, no further RetrieveEntity is sent for this name through this cache entry.
            if (entityData.Attributes == null)
            {
                ArrayList attrs = new ArrayList();
                var request = new OrganizationRequest();
                request.RequestName = "RetrieveEntity";
                // MetadataId is left as an empty Guid, and LogicalName below carries the entity
                // name that picks the entity.
                request["MetadataId"] = new Guid();
                request["RetrieveAsIfPublished"] = false;
                request["LogicalName"] = Name;
                // Asks only for attribute metadata, which is the only part of the response this
                // method reads.
                request["EntityFilters"] = EntityFilters.Attributes;
                // Service slot 0 is the one used here and in ProcessResponses.
                var response = ((OrganizationServiceClient)m_connection.GetService(0)).Execute(request);
                var entityMetadata = (EntityMetadata)response["EntityMetadata"];
                foreach (var attrMetadata in entityMetadata.Attributes)
                    attrs.Add(new Attribute2011Legacy(attrMetadata));

                // Each metadata item is wrapped in Attribute2011Legacy, and the cache keeps them
                // as a typed IAttribute array.
                entityData.Attributes = (IAttribute[])attrs.ToArray(typeof(IAttribute));
            }

            //clone attributes array
            return Utils.CloneArray<IAttribute>(entityData.Attributes);
        }

        /// <summary>
        /// Records are plain Hashtables with case-sensitive keys. The batch builders accept any
        /// IDictionary, so callers may also pass their own dictionaries.
        /// </summary>
        public object NewEntity()
        {
            return new Hashtable();
        }

        public void SetAttributeValue(object entity, string attribute, object value)
        {
            ((IDictionary)entity)[attribute] = value;
        }

        public object GetAttributeValue(object entity, string attribute)
        {
            // On a Hashtable a missing key yields null instead of throwing.
            return ((IDictionary)entity)[attribute];
        }

        /// <summary>
        /// Runs three steps over one statuses array indexed like recs. First it builds Create
        /// requests, then it executes them and records ids or errors, and finally ClearRecordIds
        /// sends the systemuser follow-up requests for the records that succeeded. CreateCrmBatch
        /// creates every status, so a record that fails conversion keeps Code 1 and has no request
        /// in the batch.
        /// </summary>
        public IStatus[] Create(object[] recs, UpdateOptions options)
        {
            if (recs == null) throw new ArgumentNullException("records");
            
            //nothing to do ?
            if (recs.Length == 0) return new Status[0];

            if (!m_connection.IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            // One slot per input record. CreateCrmBatch fills every slot, so the later steps can
            // read statuses[i] without null checks.
            Status[] statuses = new Status[recs.Length];

            //process everything into a batch (for better performance)
            Batch batch = CreateCrmBatch(recs, options, statuses);

            //execute crm requests and process responses
            ProcessResponses(batch, statuses);

            //apply follow-up updates for the succeeded records
            ClearRecordIds(recs, statuses);

            // Each status carries Code 0 with the new id, or a non-zero Code with a message; a
            // record that had nothing to send keeps Code 0 and no id.
            return statuses;
        }

        /// <summary>
        /// Has the same shape as Create, but UpdateCrmBatch turns records without a primary key
        /// value into creates. The custom update delegates run inside UpdateCrmRequest for each
        /// updated record, so no separate ClearRecordIds step follows.
        /// </summary>
        public IStatus[] Update(object[] recs, UpdateOptions options)
        {
            if (recs == null) throw new ArgumentNullException("records");

            //nothing to do ?
            if (recs.Length == 0) return new Status[0];

            if (!m_connection.IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            // The array starts all null; UpdateCrmBatch creates each missing status before using
            // it.
            Status[] statuses = new Status[recs.Length];

            //process everything into a batch (for better performance)
            Batch batch = UpdateCrmBatch(recs, options, statuses);

            //execute crm requests and process responses
            ProcessResponses(batch, statuses);

            return statuses;
        }

        /// <summary>
        /// Chooses one of three strategies from options.UpsertMatch and changes options and recs in
        /// place along the way. UpsertAlternateKeys and DetectDuplicate are rewritten, and array
        /// items may be replaced by lists or by null. Callers get back statuses only; after the
        /// call the recs array and the options object do not hold their original contents.
        /// </summary>
        public IStatus[] Upsert(object[] recs, UpdateOptions options)
        {
            if (recs == null) throw new ArgumentNullException("records");

            //nothing to do ?
            if (recs.Length == 0) return new Status[0];

            if (!m_connection.IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);
            // Matching on alternate keys needs at least one key name. Every other mode clears
            // UpsertAlternateKeys, so UpdateCrmRequest does not strip columns from the records.
            if (options.UpsertMatch == UpsertMatch.AlternateKeys)
            {
                if (options.UpsertAlternateKeys == null || options.UpsertAlternateKeys.Length == 0)
                    throw new ArgumentOutOfRangeException("UpsertAlternateKeys");
            }
            else
                options.UpsertAlternateKeys = null;

            //init statuses
            Status[] statuses = new Status[recs.Length];

            //process records
            switch (options.UpsertMatch)
            {
                // The primary key becomes the only match column for a RetrieveMultiple lookup. A
                // record without a key value gets no lookup, so it stays unchanged and becomes a
                // create. A record with no match gets Code 1, which UpdateCrmBatch also turns into
                // a create. A matched record becomes a list of copies and is sent as an update.
                case UpsertMatch.PrimaryKey:
                    {
                        //convert primary key into an alternate
                        Connection.EntityCache entityData = m_connection.GetEntityCache(Name);
                        // Set only for FindCrmIdsBatch and cleared right after, so
                        // UpdateCrmRequest does not remove the primary key column from each record
                        // before converting it.
                        options.UpsertAlternateKeys = new String[] { entityData.PrimaryKey };

                        //find ids
                        Batch batch = FindCrmIdsBatch(recs, options, statuses);

                        //restore options
                        options.UpsertAlternateKeys = null;

                        //process responses, find 
                        ProcessFindIdsResponses(batch, recs, options, statuses, String.Empty);

                        //convert upserts to creates/updates
                        Batch cu1 = UpdateCrmBatch(recs, options, statuses);

                        //execute crm requests and process responses
                        ProcessResponses(cu1, statuses);
                    }
                    break;

                case UpsertMatch.AlternateKeys:
                    {
                        // When IgnoreUnchanged is set, or the server is older than Server71, the
                        // code looks up ids and then updates; only that path reaches
                        // ExcludeUnchanged, which needs the record id. On this path
                        // UpsertAlternateKeys stays set, so UpdateCrmRequest removes the key
                        // columns before sending. Otherwise a native Upsert request is sent with
                        // the keys as KeyAttributes.
                        if (options.IgnoreUnchanged || m_connection.ServerVersion < Connection.Consts.Server71)
                        {
                            //find ids
                            Batch batch = FindCrmIdsBatch(recs, options, statuses);

                            //process responses, find 
                            ProcessFindIdsResponses(batch, recs, options, statuses, String.Empty);

                            //convert upserts to creates/updates
                            Batch cu2 = UpdateCrmBatch(recs, options, statuses);

                            //execute crm requests and process responses
                            ProcessResponses(cu2, statuses);
                        }
                        else
                        {
                            //use upsert request
                            Batch ups = CreateCrmUpsertBatch(recs, options, statuses);

                            //execute crm requests and process responses
                            ProcessResponses(ups, statuses);
                        }
                    }
                    break;

                // Tries each record as a Create with duplicate detection on. Records whose error
                // message contains "duplicate" are then looked up with RetrieveDuplicates and
                // retried as updates of the matches. A record created in the first pass already
                // holds an id, so UpdateCrmBatch skips it. A record that failed for another reason
                // is sent as a Create again, and UpdateCrmBatch resets its Code.
                case UpsertMatch.DuplicateDetectionRules:
                    {
                        //execute create with duplicate detection
                        options.DetectDuplicate = true;
                        // DetectDuplicate makes CreateCrmRequest add
                        // SuppressDuplicateDetection=false, so duplicates come back as per-record
                        // errors. It is switched off again before the update pass.
                        Batch ubatch = CreateCrmBatch(recs, options, statuses);
                        ProcessResponses(ubatch, statuses);

                        //query on duplicate detected
                        Batch fbatch = RedetectDuplicateConflictBatch(recs, options, statuses);
                        // Because this message is not empty, a duplicate that RetrieveDuplicates
                        // cannot match makes ProcessFindIdsResponses throw, and the exception
                        // leaves Upsert without failing only that record.
                        ProcessFindIdsResponses(fbatch, recs, options, statuses, "Duplicate detected, but no matching record was found.");
                        
                        //execute updates
                        options.DetectDuplicate = false;
                        // Matched records now hold lists of copies that carry the found ids, so
                        // they become Update requests under their original index.
                        Batch cu = UpdateCrmBatch(recs, options, statuses);

                        //execute crm requests and process responses
                        ProcessResponses(cu, statuses);
                    }
                    break;

                // Reached only for an UpsertMatch value that none of the cases above handle.
                default:
                    throw new Exception(String.Format(Res.Common.UnhandledType_1P, options.UpsertMatch));
            }

            //apply follow-up updates for the succeeded records
            ClearRecordIds(recs, statuses);

            return statuses;
        }

        /// <summary>
        /// Each item must be a dictionary that holds the primary key value, or the columns a custom
        /// delete handler reads. DeleteCrmBatch throws for any other item, which ends the whole
        /// call.
        /// </summary>
        public IStatus[] Delete(object[] ids)
        {
            if (ids == null) throw new ArgumentNullException("ids");

            //nothing to do ?
            if (ids.Length == 0) return new Status[0];

            if (!m_connection.IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            // DeleteCrmBatch fills every slot before ProcessResponses reads it.
            Status[] statuses = new Status[ids.Length];

            //process everything into a batch (for better performance)
            Batch batch = DeleteCrmBatch(ids, statuses);

            //execute crm requests and process responses
            ProcessResponses(batch, statuses);

            return statuses;
        }

        #endregion

        //
        //CRM helper methods
        //
        #region Helper methods

        private Batch CreateCrmBatch(object[] recs, UpdateOptions options, Status[] statuses)
        {
            // Builds one Create request per record and a fresh Status for each slot. A
            // non-dictionary item throws out of the loop and ends the call. A conversion error is
            // caught and stored on that record's status with Code 1, and that record then has no
            // request in the batch.
            Batch batch = new Batch();

            int cnt = recs.Length;
            for (int i = 0; i < cnt; i++)
            {
                if (!(recs[i] is IDictionary))
                    throw new ArgumentOutOfRangeException("Record");

                var rec = (IDictionary)recs[i];

                Status status = new Status();
                try
                {
                    // May add nothing, for example when every value is empty; the status then
                    // stays at Code 0 with no id.
                    CreateCrmRequest(batch, i, rec, options);
                }
                catch (Exception e)
                {
                    status.Code = 1;
                    status.Message = e.Message;
                }
                statuses[i] = status;
            }
            return batch;
        }

        /// <summary>
        /// Uses the CustomUpdate create handler when one is registered for this entity name, and a
        /// standard Create otherwise. batch.IdAttribute is overwritten on every call. Each handler,
        /// and the standard path, always assigns the same value, so every record of one entity
        /// leaves the same setting for ProcessResponses.
        /// </summary>
        private void CreateCrmRequest(Batch batch, int index, IDictionary rec, UpdateOptions options)
        {
            OrganizationRequest request = null;
            // The table lookup is an exact, case-sensitive match on Name.
            CustomUpdate.CreateRecord handler = CustomUpdate.GetCreateRecord(Name);
            if (handler != null)
            {
                // The handler builds the whole request from rec and names the response field that
                // holds the new id; on this path rec is neither cleaned nor converted.
                request = handler(m_connection, rec, out batch.IdAttribute);
            }
            else
            {
                // This is the response key that ProcessResponses reads through FindAttribute to
                // fill status.ID after a standard Create.
                batch.IdAttribute = "Id";
                
                //remove empty attributes
                foreach (string name in new ArrayList(rec.Keys))
                {
                    // The keys are copied into a new ArrayList first, because removing from rec
                    // while walking its own Keys would break the enumeration. Null, DBNull and
                    // empty strings all turn into an empty string here and are removed from the
                    // caller's record in place, so they are never sent on create.
                    if (String.IsNullOrEmpty(Convert.ToString(rec[name])))
                        rec.Remove(name);
                }

                //convert record to crm entity object
                var entity = ConvertToCrmEntityObject(rec, options.IgnoreMissingId);
                // A record with no attributes left, after removing empty values and skipping state
                // and status, produces no request.
                if (entity.Attributes.Count > 0)
                {
                    //Create request
                    request = new OrganizationRequest();
                    request.RequestName = "Create";
                    request["Target"] = entity;
                    // Added only when duplicate detection is wanted; otherwise the parameter is
                    // not set at all.
                    if (options.DetectDuplicate) request["SuppressDuplicateDetection"] = false;
                }
            }
            if (request != null) batch.AddRequest(index, request);
        }

        /// <summary>
        /// Second phase of Update and Upsert. A slot whose status already has an id, or whose
        /// record ProcessFindIdsResponses set to null, is skipped. A slot may hold one dictionary
        /// or an IList of dictionaries (the copies made for each match). Every item gets its own
        /// request under the same record index, so all of their responses write to one status. When
        /// a list holds more than one item, the status id is then set to Guid.Empty's string
        /// instead of any one item's id.
        /// </summary>
        private Batch UpdateCrmBatch(object[] recs, UpdateOptions options, Status[] statuses)
        {
            Batch batch = new Batch();
            Connection.EntityCache entityData = m_connection.GetEntityCache(Name);

            int cnt = recs.Length;
            for (int i = 0; i < cnt; i++)
            {
                // Update passes an all-null array, so the missing statuses are created here;
                // Upsert passes statuses the earlier phases already filled.
                Status status = statuses[i];
                //skip already processed
                if (status == null)
                {
                    status = new Status();
                    statuses[i] = status;
                }

                //update only if does not contain an id
                if (String.IsNullOrEmpty(status.ID) && recs[i] != null)
                {
                    // ProcessFindIdsResponses replaces matched records with lists, and plain
                    // records are wrapped in a list of one, so both shapes go through one loop.
                    var list = recs[i] as IList;
                    if (list == null)
                    {
                        //convert to list of one object
                        list = new ArrayList();
                        list.Add(recs[i]);
                    }

                    //process records
                    foreach (var rec in list)
                    {
                        if (!(rec is IDictionary))
                            throw new ArgumentOutOfRangeException("Record");

                        try
                        {
                            // A missing key gives an empty string, which sends the record down the
                            // create branch.
                            string id = Convert.ToString(((IDictionary)rec)[entityData.PrimaryKey]);
                            // A non-zero Code comes from the lookup phase (no match found) or from
                            // an earlier failed create; in both cases the record is created
                            // instead of updated.
                            if (String.IsNullOrEmpty(id) || status.Code != 0)
                            {
                                //either no id or status already contain an error - turn this record into a create
                                CreateCrmRequest(batch, i, (IDictionary)rec, options);
                            }
                            else
                                //OK - a proper update
                                status.ID = UpdateCrmRequest(batch, i, (IDictionary)rec, options, status).ToString();

                            // Resetting Code means a record that failed the lookup phase is judged
                            // only by the outcome of its new request.
                            status.Code = 0;
                        }
                        catch (Exception e)
                        {
                            // In a list, an error on one item sets Code 1, but a later item that
                            // converts without error resets it to 0, so the stored message may
                            // belong to an item whose error no longer shows in Code.
                            status.Code = 1;
                            status.Message = e.Message;
                        }
                    }

                    //multiple payloads in one logical record - clean up result id
                    if (list.Count > 1) status.ID = Guid.Empty.ToString();
                }
            }
            
            return batch;
        }

        /// <summary>
        /// Builds the standard Update, plus any extra requests from CustomUpdate's update table,
        /// all under the same record index, and returns the parsed primary key. rec is edited in
        /// place: alternate key columns are removed, and with IgnoreUnchanged it is passed to
        /// ExcludeUnchanged, whose result is added to the status.
        /// </summary>
        private Guid UpdateCrmRequest(Batch batch, int index, IDictionary rec, UpdateOptions options, Status status)
        {
            //update
            Connection.EntityCache entityData = m_connection.GetEntityCache(Name);
            
            //check if primary key was supplied
            object val = rec[entityData.PrimaryKey];
            // A missing key throws PropertyNotFound, and a value that is not a Guid string makes
            // the Guid constructor throw; UpdateCrmBatch catches both into the record's status.
            if (val == null)
                throw new Exception(String.Format(Res.Connections.PropertyNotFound_1P, entityData.PrimaryKey));

            // The id is taken before the key columns are removed below, so it stays available for
            // the custom update delegates and the return value.
            Guid id = new Guid(val.ToString());

            //remove alternate columns to ensure they are not sent to the server
            if (options.UpsertAlternateKeys != null)
            {
                // The alternate key columns only served to find the record; the found id in the
                // primary key now identifies it, so they are not sent as field values.
                foreach (string altKey in options.UpsertAlternateKeys)
                    rec.Remove(altKey);
            }

            //check the data for the unmodified values
            if (options.IgnoreUnchanged)
            {
                // Runs before conversion, so the converted entity reflects whatever state
                // ExcludeUnchanged leaves in rec.
                status.AddIgnoreUnchangedMismatches(m_connection.ExcludeUnchanged(Name, id, rec));
            }

            //convert record to crm entity object
            var entity = ConvertToCrmEntityObject(rec, options.IgnoreMissingId);
            // Example: a record with the id and one changed field gives 2 attributes and one
            // Update request, while a record holding only the id gives 1 attribute and no Update,
            // though the custom requests below may still be added.
            if (entity.Attributes.Count > 1)
            {
                //entity will have an id so it will always contain at least one
                //proper attribute (id) - add update request only if it contains more
                //than one attribute
                
                //Update request
                OrganizationRequest request = new OrganizationRequest();
                request.RequestName = "Update";
                request["Target"] = entity;
                if (options.DetectDuplicate) request["SuppressDuplicateDetection"] = false;
                batch.AddRequest(index, request);
            }

            CustomUpdate.GetUpdateRequest hd;
            // Runs every registered update delegate, not only the ones for attributes present in
            // rec, and the Hashtable gives no fixed order for the extra requests. Each delegate
            // reads its own key from rec; apart from SFUpdateSystemUser, which returns null only
            // when GetAttributeCode gives -1, each returns null when its key is missing.
            foreach (DictionaryEntry de in CustomUpdate.GetUpdateList())
            {
                //execute extra CRM Update actions
                hd = (CustomUpdate.GetUpdateRequest)de.Value;
                // 'parm' is stored with a null delegate, so this check skips it.
                if (hd != null)
                {
                    OrganizationRequest request = hd(m_connection, Name, rec, id);
                    if (request != null) batch.AddRequest(index, request);
                }
            }

            return id;
        }

        /// <summary>
        /// Gives each slot a Status whose id is the parsed record id, set while the request is
        /// built and before it runs, so a failed delete still reports its id. IdAttribute stays
        /// null, so ProcessResponses does not replace these ids from the responses. A
        /// non-dictionary item throws and ends the whole call.
        /// </summary>
        private Batch DeleteCrmBatch(object[] ids, Status[] statuses)
        {
            Batch batch = new Batch();

            int cnt = ids.Length;
            for (int i = 0; i < cnt; i++)
            {
                //handle individual records sent only
                if (!(ids[i] is IDictionary))
                    throw new ArgumentOutOfRangeException("ID");

                var id = (IDictionary)ids[i];

                // If DeleteCrmRequest throws, the status gets Code 1 and the message, but no id.
                Status status = new Status();
                try
                {
                    //get id
                    status.ID = DeleteCrmRequest(batch, i, id).ToString();
                }
                catch (Exception e)
                {
                    status.Code = 1;
                    status.Message = e.Message;
                }
                statuses[i] = status;
            }
            return batch;
        }

        private Guid DeleteCrmRequest(Batch batch, int index, IDictionary id)
        {
            // Email, phonecall and task records go to their CustomUpdate delete handler, which
            // reports the record id through its out parameter. Other entities get a plain Delete
            // whose EntityReference is built from the primary key.
            OrganizationRequest request = null;
            Guid recID = Guid.Empty;
            // An exact, case-sensitive match on the entity name; null means the standard Delete
            // path.
            CustomUpdate.DeleteRecord handler = CustomUpdate.GetDeleteRecord(Name);
            if (handler != null)
            {
                //special delete handling
                request = handler(m_connection, id, out recID);
            }
            else
            {
                Connection.EntityCache entityData = m_connection.GetEntityCache(Name);
                object val = id[entityData.PrimaryKey];
                if (val == null)
                    throw new Exception(String.Format(Res.Connections.PropertyNotFound_1P, entityData.PrimaryKey));

                // Text that is not a Guid makes the constructor throw, and DeleteCrmBatch stores
                // that error on the record's status.
                recID = new Guid(val.ToString());

                //Delete request
                request = new OrganizationRequest();
                request.RequestName = "Delete";
                EntityReference entRef = new EntityReference();
                entRef.LogicalName = Name;
                entRef.Id = recID;
                request["Target"] = entRef;
            }
            batch.AddRequest(index, request);
            return recID;
        }

        /// <summary>
        /// Runs after Create and Upsert. For each record whose status has Code 0, it takes the id
        /// from the record's primary key or, failing that, from the status id. It queues the
        /// 'systemuser' update delegate against that id and then executes the queued requests. Only
        /// that one delegate is used here, unlike UpdateCrmRequest, which runs every registered
        /// one. Errors from these requests are written into the same statuses, so a created record
        /// can end with a non-zero Code.
        /// </summary>
        private void ClearRecordIds(Object[] recs, Status[] statuses)
        {
            Batch batch = new Batch();
            Connection.EntityCache entityData = m_connection.GetEntityCache(Name);

            int cnt = recs.Length;
            for (int i = 0; i < cnt; i++)
            {
                Status status = statuses[i];
                //execute only for succeeded records
                if (status.Code == 0 && recs[i] != null)
                {
                    // Slots that the lookup phase turned into lists are walked item by item, and
                    // single records are wrapped, the same way UpdateCrmBatch does it.
                    var list = recs[i] as IList;
                    if (list == null)
                    {
                        //convert to list of one object
                        list = new ArrayList();
                        list.Add(recs[i]);
                    }

                    //process records
                    foreach (var rec in list)
                    {
                        if (!(rec is IDictionary))
                            throw new ArgumentOutOfRangeException("Record");

                        var record = (IDictionary)rec;
                        object val = record[entityData.PrimaryKey];
                        // A record created without a key value picks up the new id that
                        // ProcessResponses stored on its status.
                        if (val == null) val = status.ID;
                        if (!String.IsNullOrEmpty(Convert.ToString(val)))
                        {
                            // The table is indexed directly, and 'systemuser' is registered in the
                            // static constructor, so this always yields SFUpdateSystemUser; its
                            // request is null unless the record holds a usable state value.
                            OrganizationRequest request = CustomUpdate.GetUpdateDelegate("systemuser")(
                                m_connection, Name, record, new Guid(Convert.ToString(val)));
                            if (request != null) batch.AddRequest(i, request);
                        }
                    }
                }
            }
            // With a single record, ProcessResponses runs only requests whose status still has
            // Code 0, and every request queued here belongs to such a record.
            ProcessResponses(batch, statuses);
        }

        /// <summary>
        /// Executes the lookup requests and rewrites recs from the results. A lookup that returned
        /// an error, or a match excluded by MultipleMatch, sets the slot to null so later phases
        /// skip it. A record that was found becomes an ArrayList of copies, one per match, each
        /// with the found primary key. No match sets Code 1, or throws defErr when it is given, and
        /// UpdateCrmBatch turns Code 1 into a create.
        /// </summary>
        private void ProcessFindIdsResponses(
            Batch batch, object[] recs, UpdateOptions options, Status[] statuses, String defErr
            )
        {
            Connection.EntityCache entityData = m_connection.GetEntityCache(Name);
            var responses = ProcessResponses(batch, statuses);

            // Position i in the response list is taken as request i of the batch and mapped back
            // to its record through GetRequestItem.
            int responsesCount = responses.Count;
            for (int i = 0; i < responsesCount; i++)
            {
                // A faulted lookup has no response: its status keeps the fault and the record is dropped.
                if (responses[i].Response == null)
                {
                    recs[batch.GetRequestItem(i)] = null;
                    continue;
                }
                // The first result is read as an EntityCollection for both RetrieveMultiple and
                // RetrieveDuplicates responses.
                var entities = (EntityCollection)responses[i].Response.Results[0].Value;

                //determine record id
                int index = batch.GetRequestItem(i);

                var rec = recs[index] as IDictionary;
                var st = statuses[index];

                // With more than one match, UpdateNone and Fail both null the slot, so
                // UpdateCrmBatch and ClearRecordIds skip the record; Fail also marks it failed.
                // Any other MultipleMatch value falls through, and every match is updated.
                if (entities.Entities.Length > 1)
                {
                    //multiple records found
                    switch (options.MultipleMatch)
                    {
                        // The slot becomes null and the status stays as FindCrmIdsBatch built it,
                        // with Code 0, no id and no request in the later phases.
                        case UpsertMulti.UpdateNone:
                            //force insert
                            recs[index] = null;
                            continue;

                        // The record is dropped from the update phase and reported with Code 1 and
                        // the multiple-match message.
                        case UpsertMulti.Fail:
                            //fail record
                            recs[index] = null;
                            st.Code = 1;
                            st.Message = Res.Connections.MultipleMatchFound;
                            continue;
                    }
                }
                // Example: two matches with a MultipleMatch value that updates all give a list of
                // two copies of rec, each with its own found id, and UpdateCrmBatch then sends two
                // Updates under one index.
                if (entities.Entities.Length > 0)
                {
                    var list = new ArrayList();

                    //assign id from the found entity
                    foreach (var ent in entities.Entities)
                    {
                        // The query asks only for the primary key attribute, and FindAttribute
                        // picks it out of the returned entity's attribute pairs.
                        var id = (Guid)Connection2011.FindAttribute(ent.Attributes, entityData.PrimaryKey);
                        //first clone the entry, we may need to update multiple records 
                        var hash = new Hashtable(rec);
                        hash[entityData.PrimaryKey] = id;
                        list.Add(hash);

                        //skip processing extra, if we do not have to update them
                        if (options.MultipleMatch == UpsertMulti.UpdateNone) break;
                    }

                    //swap array items
                    recs[index] = list;
                }
                else
                {
                    //return error message
                    if (!String.IsNullOrEmpty(defErr))
                        throw new Exception(defErr);
                    // Without defErr the record is failed with no message set; UpdateCrmBatch
                    // later treats Code 1 with an empty id as a record to create.
                    st.Code = 1;
                }
            }
        }

        /// <summary>
        /// Used only when IgnoreMissingId is set. For a single EntityReference it returns true when
        /// the connection reports no record with that id. For an EntityCollection (a party list) it
        /// removes the parties whose first attribute points at a missing record, replaces
        /// coll.Entities in place, and returns true only when no party is left. Any other value is
        /// kept.
        /// </summary>
        private bool ShouldRemoveEntity(KeyValuePair<String, Object> attr)
        {
            var reference = attr.Value as EntityReference;
            var coll = attr.Value as EntityCollection;

            //referenced entity does not exist, remove from attributes
            if (coll != null)
            {
                //filter collection

                var array = new ArrayList();

                // Each party entity built by CreatePartyArray holds exactly one attribute, so its
                // first attribute is the party value.
                foreach (var ent in coll.Entities)
                {
                    // A party built from a bare id holds a string under PartyId, not an
                    // EntityReference, so it is always kept.
                    reference = ent.Attributes[0].Value as EntityReference;
                    if (reference == null || m_connection.EntityHasRecord(reference.LogicalName, reference.Id))
                        array.Add(ent);
                }

                // Returning true drops the whole attribute from the entity instead of sending an
                // empty party list.
                if (array.Count == 0) return true;

                //set values
                coll.Entities = (Entity[])array.ToArray(typeof(Entity));
            }
            else if (reference != null && !m_connection.EntityHasRecord(reference.LogicalName, reference.Id))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Replaces a lookup's target entity name when the record carries a companion type column
        /// for that lookup; values that are not EntityReference are left alone. It runs before
        /// ShouldRemoveEntity, so the existence check uses the corrected entity name.
        /// </summary>
        private void CorrectRefNames(KeyValuePair<String, Object> attr, IDictionary rec)
        {
            var reference = attr.Value as EntityReference;
            if (reference != null)
            {
                reference.LogicalName = CalculateLogicalName(rec, attr.Key, reference.LogicalName);
            }
        }

        /// <summary>
        /// Tries four companion columns in order, formed by adding 'type', 'entity', 'logicalname'
        /// and 'object' to the lookup name, each passed through GetCorrectAttributeName. The first
        /// value that is not null is mapped through GetEntityName. Example: for key 'parentid',
        /// 'parentidtype' wins over 'parentidentity' when both are present.
        /// </summary>
        private string CalculateLogicalName(IDictionary rec, string key, string logicalName)
        {
            string nameKey = Connection.GetCorrectAttributeName(key + "type");
            object val = rec[nameKey];

            // A key missing from a Hashtable reads as null, so an absent column moves on to the
            // next suffix.
            if (val == null)
            {
                nameKey = Connection.GetCorrectAttributeName(key + "entity");
                val = rec[nameKey];
            }
            if (val == null)
            {
                nameKey = Connection.GetCorrectAttributeName(key + "logicalname");
                val = rec[nameKey];
            }
            if (val == null)
            {
                nameKey = Connection.GetCorrectAttributeName(key + "object");
                val = rec[nameKey];
            }
            if (val == null)
            {
                // With no companion column present, the entity name from the metadata reference
                // stays.
                return logicalName;
            }

            return m_connection.GetEntityName(val);
        }

        /// <summary>
        /// Builds one native Upsert per record. The alternate key values are moved from the record
        /// into KeyAttributes, so they are matched on and not written as fields, and the rest of
        /// the record is converted. A missing key value throws before the try, so it ends the whole
        /// call instead of failing one record. Each status is replaced with a new one.
        /// </summary>
        private Batch CreateCrmUpsertBatch(object[] recs, UpdateOptions options, Status[] statuses)
        {
            Batch batch = new Batch();
            // This is a path that FindAttribute splits into steps to pull the record id out of
            // each Upsert response.
            batch.IdAttribute = "unreadable-01";

            //loop for each record in the batch
            int cnt = recs.Length;
            for (int i = 0; i < cnt; i++)
            {
                if (!(recs[i] is IDictionary))
                    throw new ArgumentOutOfRangeException("Record");

                var rec = (IDictionary)recs[i];

                //create keys
                var keys = new KeyAttributeCollection();
                // Removing each key from rec as it is read means a key named twice in
                // UpsertAlternateKeys is found missing on the second pass and throws.
                foreach (String keyName in options.UpsertAlternateKeys)
                {
                    object val = rec[keyName];
                    if (val == null)
                        throw new Exception(String.Format(Res.Connections.PropertyNotFound_1P, keyName));

                    keys.Add(new KeyValuePair<String, Object>(keyName, val));
                    rec.Remove(keyName);
                }

                var status = new Status();
                try
                {
                    //convert record to crm entity object
                    var entity = ConvertToCrmEntityObject(rec, options.IgnoreMissingId);
                    // A record holding nothing but its key columns sends no Upsert and keeps Code
                    // 0 with no id.
                    if (entity.Attributes.Count > 0)
                    {
                        entity.KeyAttributes = keys;
                        OrganizationRequest r = new OrganizationRequest();
                        r.RequestName = "Upsert";
                        r["Target"] = entity;
                        batch.AddRequest(i, r);
                    }
                }
                catch (Exception e)
                {
                    status.Code = 1;
                    status.Message = e.Message;
                }
                statuses[i] = status;
            }
            return batch;
        }

        /// <summary>
        /// Picks the records whose create failed with a message containing "duplicate" (a
        /// case-sensitive match), clears their error, removes the primary key and queues a
        /// RetrieveDuplicates request built from the remaining fields. Other records get no
        /// request, and their statuses and recs stay as they were.
        /// </summary>
        private Batch RedetectDuplicateConflictBatch(object[] recs, UpdateOptions options, Status[] statuses)
        {
            Batch batch = new Batch();
            Connection.EntityCache entityData = m_connection.GetEntityCache(Name);

            int cnt = recs.Length;
            for (int i = 0; i < cnt; i++)
            {
                if (!(recs[i] is IDictionary))
                    throw new ArgumentOutOfRangeException("Record");

                var rec = (IDictionary)recs[i];

                var status = statuses[i];
                //check duplication status
                if (status.Code != 0 && status.Message.Contains("duplicate"))
                {
                    // Clearing the status lets the single-request path of ProcessResponses run
                    // this query, since that path only executes requests whose record status has
                    // Code 0.
                    status.Code = 0;
                    status.Message = string.Empty;

                    //remove id field (if any)
                    rec.Remove(entityData.PrimaryKey);

                    // The record is converted with ignoreMissing false, so lookups to missing
                    // records are kept in the entity used for matching.
                    OrganizationRequest request = new OrganizationRequest();
                    request.RequestName = "RetrieveDuplicates";
                    request["MatchingEntityName"] = Name;
                    // The converted record is placed in the BusinessEntity parameter, and the returned
                    // collection is read by ProcessFindIdsResponses. Up to 2000 matches from the
                    // first page are read.
                    request["BusinessEntity"] = ConvertToCrmEntityObject(rec, false);

                    PagingInfo pinfo = new PagingInfo();
                    pinfo.Count = 2000;
                    pinfo.PageNumber = 1;
                    request["PagingInfo"] = pinfo;

                    batch.AddRequest(i, request);
                }
            }
            return batch;
        }

        /// <summary>
        /// Builds one RetrieveMultiple FetchXML query per record that joins an eq condition for
        /// each match column with 'and', asks only for the primary key, and caps the rows at 2000.
        /// Every slot gets a fresh Status, which replaces any earlier one. A non-dictionary item
        /// throws and ends the call.
        /// </summary>
        private Batch FindCrmIdsBatch(object[] recs, UpdateOptions options, Status[] statuses)
        {
            Batch batch = new Batch();
            Connection.EntityCache entityData = m_connection.GetEntityCache(Name);

            //loop for each record in the batch
            int cnt = recs.Length;
            for (int i = 0; i < cnt; i++)
            {
                if (!(recs[i] is IDictionary))
                    throw new ArgumentOutOfRangeException("Record");

                var rec = (IDictionary)recs[i];

                // The fresh status has Code 0 and no id; only ProcessFindIdsResponses changes it.
                statuses[i] = new Status();

                //create FetchExpression
                OrganizationRequest request = new OrganizationRequest();
                request.RequestName = "RetrieveMultiple";

                String query = String.Empty;
                // Example: match columns 'name' and 'code' with values 'A&B' and '7' give two
                // conditions, the first with value 'A&amp;B' after SecurityElement.Escape, which
                // also escapes quotes so a value cannot end the XML attribute early.
                foreach (String name in options.UpsertAlternateKeys)
                {
                    object val = rec[name];
                    if (val == null)
                    {
                        //a missing primary key turns the record into a create
                        if (name == entityData.PrimaryKey)
                            continue;

                        //otherwise return proper error
                        throw new Exception(String.Format(Res.Connections.PropertyNotFound_1P, name));
                    }
                    // Values are written through Convert.ToString, so numbers and dates appear in
                    // the current culture's text form.
                    query += String.Format(
                        @"<condition attribute='{0}' operator='eq' value='{1}'/>",
                        name, SecurityElement.Escape(Convert.ToString(val))
                        );
                }
                // An empty query means no usable key value was found, which only happens when the
                // record lacks a primary key listed as a match column. No request is added, so the
                // record becomes a create.
                if (!String.IsNullOrEmpty(query))
                {
                    FetchExpression fe = new FetchExpression();
                    // The first slot is filled with 2000 as the row cap, distinct is 1, and the
                    // third slot is an empty string, so no extra fetch attributes are added.
                    fe.Query = String.Format(
                        "<fetch mapping='logical' version='1.0' count='{0}' distinct='{1}' {2}>" +
                        "<entity name='{3}'>" +
                        "{4}" +
                        "<filter type='and'>{5}</filter>" +
                        "</entity>" +
                        "</fetch>",
                        2000, 1, String.Empty,
                        Name, String.Format("<attribute name='{0}' />", entityData.PrimaryKey), query);

                    request["Query"] = fe;

                    batch.AddRequest(i, request);
                }
            }
            return batch;
        }

        /// <summary>
        /// Turns a record dictionary into a CRM Entity for this entity name. Each key must name an
        /// attribute, and GetAttribute throws otherwise. State and status attributes are left out,
        /// each value goes through one reused Attribute converter, and lookup names are corrected
        /// before the optional missing-reference filter. A conversion error is thrown again with
        /// the attribute name, the value and the cause.
        /// </summary>
        private Entity ConvertToCrmEntityObject(IDictionary rec, bool ignoreMissing)
        {
            //Create entity
            var entity = new WelreRio.Dynamics.Crm2011.OrganizationService.Entity();
            // Every converted entity carries this instance's name, and RetrieveDuplicates and
            // Upsert requests rely on it as well.
            entity.LogicalName = this.Name;

            var list = new ArrayList();
            //convert each attribute
            var attribute = new Attribute(m_connection, this.Name);
            foreach (DictionaryEntry de in rec)
            {
                var name = (String)de.Key;
                // Throws for keys that are not attribute names, including helper columns such as
                // lookup type columns, unless the metadata has an attribute by that name.
                IAttribute att = GetAttribute(name);
                //skip state and status attributes
                var attrType = (AttributeTypeCode)att.CrmType;
                // State and status values are never placed in Create, Update, Upsert or
                // duplicate-query entities; SFUpdateSystemUser builds SetState requests for state
                // changes separately.
                if (attrType == AttributeTypeCode.State ||
                    attrType == AttributeTypeCode.Status)
                    continue;

                attribute.Name = name;
                attribute.SetType(attrType, att.Reference);
                attribute.Value = de.Value;

                KeyValuePair<String, Object> attr;
                try
                {
                    // Parse and conversion errors from CrmAttribute surface here.
                    attr = attribute.CrmAttribute;
                }
                catch (Exception ex)
                {
                    throw new Exception(String.Format(Res.Connections.FailedAttributeSet_3P, attribute.Name, de.Value, ex.Message));
                }

                //correct ref info
                CorrectRefNames(attr, rec);

                //remove references to unexisting entities
                if (ignoreMissing && ShouldRemoveEntity(attr))
                    continue;

                //save valid record
                list.Add(attr);
            }

            //assign new attribute collection to the entity
            entity.Attributes = new AttributeCollection();
            // The list holds KeyValuePair items, so ToArray with that element type yields the
            // array AddRange expects.
            entity.Attributes.AddRange((KeyValuePair<String, Object>[])list.ToArray(typeof(KeyValuePair<String, Object>)));
            return entity;
        }

        /// <summary>
        /// Sends the batch and writes the results back into statuses through the batch's
        /// request-to-record map. With more than one status, the whole batch goes in one
        /// ExecuteMultiple with ContinueOnError and ReturnResponses. With exactly one status,
        /// requests are sent one by one, skipping any whose record status already has a non-zero
        /// Code, and each outcome is wrapped as an ExecuteMultipleResponseItem so both paths are
        /// handled the same way. Returns the response items for ProcessFindIdsResponses.
        /// </summary>
        private OrganizationResponseCollection ProcessResponses(Batch batch, Status[] statuses)
        {
            var list = new OrganizationResponseCollection();

            var requests = batch.GetRequests();
            // An empty batch sends nothing and returns an empty collection, so callers can pass
            // batches where every record was skipped.
            if (requests.Count == 0)
                return list;

            //get service
            var _service = (OrganizationServiceClient)m_connection.GetService(0);
            
            // The choice depends on the number of records, not requests, so one record with
            // several requests (a list slot, or an Update plus custom requests) takes the
            // single-request path.
            if (statuses.Length > 1)
            {
                //use multi-response (faster)
                var settings = new ExecuteMultipleSettings();
                settings.ContinueOnError = true;
                settings.ReturnResponses = true;
                var request = new OrganizationRequest();
                request.RequestName = "ExecuteMultiple";
                request["Settings"] = settings;
                request["Requests"] = requests;

                // All requests of the batch go in this one call, so the response list is as long
                // as the batch, with each item's RequestIndex pointing back into it.
                list = (OrganizationResponseCollection)_service.Execute(request)["Responses"];
            }
            else
            {
                //use single responses 1 at a time (slower)
                var cnt = requests.Count;
                for (int i = 0; i < cnt; i++)
                {
                    //get associated status
                    var status = statuses[batch.GetRequestItem(i)];

                    // Requests for a record that already failed are not sent; once one request for
                    // a record fails, the rest of that record's requests are skipped too.
                    if (status.Code == 0)
                    {
                        var ergrsp = new ExecuteMultipleResponseItem();
                        ergrsp.RequestIndex = i;

                        try
                        {
                            ergrsp.Response = _service.Execute(requests[i]);
                        }
                        catch (Exception e)
                        {
                            // Setting Code here stops later requests of the same record from being
                            // sent in this loop.
                            status.Code = 1;

                            //Log the fault that occurred during execution of an operation
                            ergrsp.Fault = new OrganizationServiceFault();
                            ergrsp.Fault.ErrorCode = 1;
                            ergrsp.Fault.Message = e.Message;
                            ergrsp.Fault.TraceText = e.StackTrace;

                            //use the inner exception details, if any
                            if (e.InnerException != null)
                            {
                                // When the exception has an inner exception, its message and stack
                                // trace replace the outer ones.
                                ergrsp.Fault.Message = e.InnerException.Message;
                                ergrsp.Fault.TraceText = e.InnerException.StackTrace;
                            }
                        }
                        list.Add(ergrsp);
                    }
                }
            }

            //correct error return status
            foreach (ExecuteMultipleResponseItem r in list)
            {
                //determine record
                var status = statuses[batch.GetRequestItem(r.RequestIndex)];

                // A response fills status.ID only if no id is there yet, so the first successful
                // request of a record decides its id, and follow-up requests do not replace it. If
                // a response has results but not the expected field, the exception leaves this
                // method and the whole operation.
                if (r.Response != null)
                {
                    //do not overwrite previous id's
                    if (String.IsNullOrEmpty(status.ID) && !String.IsNullOrEmpty(batch.IdAttribute))
                    {
                        // Responses without results leave the id unset.
                        if (r.Response.Results.Count > 0)
                        {
                            object oi = FindAttribute(r.Response, batch.IdAttribute);
                            if (oi == null)
                                throw new Exception(String.Format(
                                    "Unable to find response property '{0}'.",
                                    batch.IdAttribute));

                            status.ID = Convert.ToString(oi);
                        }
                    }
                }
                else
                {
                    //indicates a fault occured on this request
                    status.Code = 1;

                    //retrieve detailed error version
                    if (r.Fault != null)
                    {
                        //Get the error code for the fault
                        status.Code = r.Fault.ErrorCode;
                        // Code takes the error's ErrorCode, which is 1 on the single-request path
                        // and whatever the response carries for ExecuteMultiple. The message joins
                        // the error text and the trace on separate lines.
                        status.Message = String.Format(
                            "{0}{1}{2}",
                            r.Fault.Message,
                            Environment.NewLine,
                            r.Fault.TraceText
                            );

                        //get the inner fault, if any
                        if (r.Fault.InnerFault != null)
                        {
                            // The inner error's message is appended on its own line after the
                            // trace.
                            status.Message += String.Format(
                                "{0}Inner fault: {1}",
                                Environment.NewLine,
                                r.Fault.InnerFault.Message
                                );
                        }
                    }
                }
            }
            return list;
        }

        //find a response value, following a property path
        private object FindAttribute(OrganizationResponse response, string name)
        {
            // Splits the name on a separator string into a path. The first part is a key in the
            // response parameters, and each further part is a property read with
            // Utils.GetProperty. A name with no separator, such as 'Id', is just a response key.
            string[] path = name.Split(new String[] { "unreadable-02" }, StringSplitOptions.None);
            // A missing parameter gives null here, which ProcessResponses reports as a missing
            // response property.
            object value = response[path[0]];
            if (value == null)
                return value;

            int cnt = path.Length;
            for (int i = 1; i < cnt; i++)
            {
                value = Utils.GetProperty(value, path[i]);
                if (value == null)
                    break;
            }
            return value;
        }
        #endregion

        //
        //helper classes
        //
        #region Helpers
        protected sealed class Attribute
        {
            /// <summary>
            /// Converts one value at a time. ConvertToCrmEntityObject sets Name, the type and
            /// Value, then reads CrmAttribute. Name is also used to look up option codes and
            /// multi-select metadata for the entity given in the constructor.
            /// </summary>
            public String Name = String.Empty;
            Connection m_connection;
            string m_entityName;
            string m_type = String.Empty;
            /// <summary>
            /// The CRM type from metadata picks the conversion branch in CrmAttribute; m_type holds
            /// the referenced entity name for lookups.
            /// </summary>
            AttributeTypeCode m_attributeType;
            object m_value;

            public Attribute(Connection connection, string entityName)
            {
                m_connection = connection;
                m_entityName = entityName;
            }

            /// <summary>
            /// type is IAttribute.Reference, the entity name that lookup values are resolved
            /// against and written into the EntityReference.
            /// </summary>
            public void SetType(AttributeTypeCode attributeType, String type)
            {
                m_attributeType = attributeType;
                m_type = type;
            }

            public AttributeTypeCode GetAttributeType()
            {
                return m_attributeType;
            }

            public String GetReference()
            {
                return m_type;
            }

            /// <summary>
            /// Converts Value into the object the service expects for the attribute type and pairs
            /// it with Name. Empty and null values give a null pair value. Create strips empty
            /// values first, so only updates, upserts and duplicate queries send these nulls. A
            /// type without a case, or a Virtual attribute that is not multi-select, keeps the raw
            /// value. Bad input, such as text for an Integer, throws from Convert.
            /// </summary>
            public KeyValuePair<String, Object> CrmAttribute
            {
                get
                {
                    object value = m_value;

                    //treat empty strings as null values
                    if (value != null && String.IsNullOrEmpty(Convert.ToString(value)))
                        value = null;

                    // Returns before the switch, so lookup resolution and option-code lookups
                    // never see empty values.
                    if (value == null)
                            return new KeyValuePair<String, Object>(this.Name, value);

                    switch (m_attributeType)
                    {
                        case AttributeTypeCode.BigInt:
                            value = Convert.ToInt64(value);
                            break;
                        case AttributeTypeCode.Boolean:
                            value = Convert.ToBoolean(value);
                            break;
                        case AttributeTypeCode.Customer:
                        case AttributeTypeCode.Lookup:
                        case AttributeTypeCode.Owner:
                            EntityReference r = new EntityReference();
                            r.LogicalName = this.m_type;
                            // GetLookupId resolves the raw value against the referenced entity; an
                            // empty Guid result sends null instead of a reference with an empty
                            // id.
                            r.Id = m_connection.GetLookupId(this.m_type, value);
                            if (r.Id.Equals(Guid.Empty))
                                r = null;
                            value = r;
                            break;
                        case AttributeTypeCode.DateTime:
                            value = Convert.ToDateTime(value);
                            break;
                        case AttributeTypeCode.Integer:
                            value = Convert.ToInt32(value);
                            break;
                        case AttributeTypeCode.Money:
                            var money = new Money();
                            money.Value = Convert.ToDecimal(value);
                            value = money;
                            break;
                        case AttributeTypeCode.PartyList:
                            // Built from m_value, so the party list text is split as described on
                            // CreatePartyArray.
                            value = CreatePartyArray();
                            break;
                        case AttributeTypeCode.Picklist:
                        case AttributeTypeCode.State:
                        case AttributeTypeCode.Status:
                            OptionSetValue o = new OptionSetValue();
                            // -1 from GetAttributeCode is treated as no matching option, and null
                            // is sent instead.
                            o.Value = m_connection.GetAttributeCode(m_entityName, this.Name, value);
                            if (o.Value == -1) o = null;
                            value = o;
                            break;
                        case AttributeTypeCode.Uniqueidentifier:
                            value = new Guid(Convert.ToString(value));
                            break;
                        case AttributeTypeCode.Memo:
                        case AttributeTypeCode.String:
                            // byte[] values are Base64-encoded, and everything else is sent as its
                            // string form.
                            if (value is byte[])
                            {
                                //convert to string
                                value = Convert.ToBase64String((byte[])value);
                            }
                            value = Convert.ToString(value);
                            break;
                        case AttributeTypeCode.Decimal:
                            value = Convert.ToDecimal(value);
                            break;
                        case AttributeTypeCode.Double:
                            value = Convert.ToDouble(value);
                            break;
                        case AttributeTypeCode.Virtual:
                            // Virtual covers several kinds of attribute; only multi-select
                            // picklists are converted, as detected from the metadata that the
                            // connection's entity object returns for this attribute.
                            if (m_connection.GetEntity(m_entityName).GetAttribute(Name).CrmAttribute is MultiSelectPicklistAttributeMetadata)
                            {
                                value = CreateOptionSetValueCollection();
                            }
                            break;
                    }
                    return new KeyValuePair<String, Object>(this.Name, value);
                }
            }

            public Object Value
            {
                get { return m_value; }
                set { m_value = value; }
            }

            //return PartyArray in the "proper" CRM format
            private EntityCollection CreatePartyArray()
            {
                // Splits the raw value on Consts.MultiSeparator into parties, dropping empty
                // entries. Each party is either a bare id, kept as a string under PartyId, or an
                // entity name and an id joined by Consts.LookupSeparator, turned into a
                // PartyReferenceId EntityReference. Example: 'Account', then LookupSeparator, then
                // a Guid gives a reference with LogicalName 'account'.
                EntityCollection _partyArray = new EntityCollection();
                _partyArray.EntityName = "activityparty";

                // Reads m_value directly, the same raw input CrmAttribute checked for emptiness.
                var ids = System.Convert.ToString(m_value).Split(new String[] { Consts.MultiSeparator }, StringSplitOptions.RemoveEmptyEntries);

                int cnt = ids.Length;
                _partyArray.Entities = new WelreRio.Dynamics.Crm2011.OrganizationService.Entity[cnt];
                for (int i = 0; i < cnt; i++)
                {
                    var items = ids[i].Split(new String[] { Consts.LookupSeparator }, StringSplitOptions.None);

                    var party = new WelreRio.Dynamics.Crm2011.OrganizationService.Entity();
                    party.LogicalName = _partyArray.EntityName;
                    KeyValuePair<String, Object> cols;
                    // Only the first two parts are used when there are more, and an id part that
                    // is not a Guid makes the constructor throw.
                    if (items.Length == 1)
                    {
                        //only raw id
                        cols = new KeyValuePair<String, Object>("PartyId", items[0]);
                    }
                    else
                    {
                        //entity name and id
                        var r = new  WelreRio.Dynamics.Crm2011.OrganizationService.EntityReference();
                        // The entity name is trimmed and lowercased, so the case used in the input
                        // does not matter.
                        r.LogicalName = items[0].Trim().ToLower();
                        r.Id = new Guid(items[1].Trim());
                        cols = new KeyValuePair<String, Object>("PartyReferenceId", r);
                    }
                    party.Attributes = new AttributeCollection();
                    party.Attributes.Add(cols);

                    _partyArray.Entities[i] = party;
                }
                return _partyArray;
            }

            private OptionSetValueCollection CreateOptionSetValueCollection()
            {
                // Each MultiSeparator-delimited entry is mapped to an option code with
                // GetAttributeCode and added as returned; unlike the single Picklist case, a -1
                // result is not turned into null.
                var list = new OptionSetValueCollection();

                // Empty entries are dropped, so doubled or trailing separators add no options.
                var entries = System.Convert.ToString(m_value).Split(new String[] { Consts.MultiSeparator }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var entry in entries)
                {
                    var opt = new OptionSetValue();
                    opt.Value = m_connection.GetAttributeCode(m_entityName, this.Name, entry);

                    list.Add(opt);
                }

                return list;
            }
        }

        //helper class
        private sealed class Batch
        {
            //generic ID attribute name
            public String IdAttribute;
            //request to record mapping
            private Hashtable m_reqToRec;
            /// <summary>
            /// Requests are kept in the order they were added, and ExecuteMultiple's RequestIndex
            /// values number them the same way.
            /// </summary>
            private OrganizationRequestCollection m_batch;

            public Batch()
            {
                // Maps request position to record index, and several requests can map to one
                // record, for example an Update plus custom requests.
                m_reqToRec = new Hashtable();
                m_batch = new OrganizationRequestCollection();
            }

            //add request to to a specified record
            public void AddRequest(int index, OrganizationRequest request)
            {
                m_batch.Add(request);
                // Count - 1 is the position just added. Example: adding requests for records 0, 0
                // and 3 gives the map {0:0, 1:0, 2:3}.
                m_reqToRec[m_batch.Count - 1] = index;
            }

            //return requests
            public OrganizationRequestCollection GetRequests()
            {
                return m_batch;
            }

            //find index for a request
            public int GetRequestItem(int index)
            {
                // Unboxes the stored record index; a position that was never added gives null, and
                // the cast throws.
                return (int)m_reqToRec[index];
            }
        }
        #endregion

        //CRM custom updates
        public sealed class CustomUpdate
        {
            /// <summary>
            /// GetUpdateRequest returns an extra request for an existing record, or null.
            /// CreateRecord replaces the whole Create and names the response field holding the new
            /// id. DeleteRecord replaces Delete and reports the record id through its out
            /// parameter.
            /// </summary>
            public delegate OrganizationRequest GetUpdateRequest(Connection connection, string entityName, IDictionary data, Guid recordId);
            public delegate OrganizationRequest CreateRecord(Connection connection, IDictionary data, out string idAttribute);
            public delegate OrganizationRequest DeleteRecord(Connection connection, IDictionary data, out Guid recordId);
            /// <summary>
            /// Static tables filled once in the static constructor; their keys are lowercase and
            /// lookups are case-sensitive Hashtable matches.
            /// </summary>
            private static Hashtable mapCreate;
            private static Hashtable mapUpdate;
            private static Hashtable mapDelete;
            private static Hashtable cuaList;
            private static Hashtable cuaList2;

            /// <summary>
            /// Create and delete handlers are keyed by entity name, while update delegates are
            /// keyed by attribute name and fire when a record holds that attribute.
            /// </summary>
            static CustomUpdate()
            {
                //map objects to special create delegates
                mapCreate = new Hashtable();
                mapCreate["email"] = new CreateRecord(SFCreateEmail);
                mapCreate["phonecall"] = new CreateRecord(SFCreatePhoneCall);
                mapCreate["task"] = new CreateRecord(SFCreateTask);
                mapCreate["appointment"] = new CreateRecord(SFCreateAppointment);

                //map attributes to special update delegates
                mapUpdate = new Hashtable();
                // The key is an attribute name read from the record, not the systemuser entity;
                // any entity whose record carries this column gets a state change.
                mapUpdate["systemuser"] = new GetUpdateRequest(SFUpdateSystemUser);
                mapUpdate["businessunit"] = new GetUpdateRequest(SFUpdateBusinessUnit);
                // Registered with a null delegate: an attribute named parm counts as updateable in
                // IsAttributeUpdateable, and SFUpdateBusinessUnit reads it as an option, while
                // UpdateCrmRequest skips the null entry.
                mapUpdate["parm"] = null;
                mapUpdate["queue"] = new GetUpdateRequest(SFUpdateQueue);
                mapUpdate["salesliterature"] = new GetUpdateRequest(SFUpdateSalesLiterature);
                mapUpdate["theme"] = new GetUpdateRequest(SFUpdateTheme);
                mapUpdate["businessunitnewsarticle"] = new GetUpdateRequest(SFUpdateBusinessUnitNewsArticle);

                //map special delete delgates to objects
                mapDelete = new Hashtable();
                mapDelete["email"] = new DeleteRecord(SFDeleteEmail);
                mapDelete["phonecall"] = new DeleteRecord(SFDeletePhoneCall);
                mapDelete["task"] = new DeleteRecord(SFDeleteTask);

                //extra attributes allowed on create
                cuaList = new Hashtable();
                // Appointment attributes that IsAttributeCreateable allows even when the metadata
                // says otherwise; they are exactly the columns SFCreateAppointment reads.
                cuaList["appointment"] = new String[] { "unreadable-03", "unreadable-04", "unreadable-05", "logicalname", "unreadable-06" };

                //extra primary key attributes
                cuaList2 = new Hashtable();
                // activityid is treated as a primary key for these activities, in addition to
                // every Uniqueidentifier-typed attribute.
                cuaList2["email"] = new String[] { "activityid" };
                cuaList2["phonecall"] = new String[] { "activityid" };
                cuaList2["task"] = new String[] { "activityid" };
            }

            /// <summary>
            /// Returns null for entities without a handler, and CreateCrmRequest then builds a
            /// standard Create.
            /// </summary>
            public static CreateRecord GetCreateRecord(String entityName)
            {
                CreateRecord hd = null;
                if (mapCreate.Contains(entityName))
                    hd = (CreateRecord)mapCreate[entityName];
                return hd;
            }

            public static GetUpdateRequest GetUpdateDelegate(String entityName)
            {
                // The table is indexed directly, so this returns null both for unknown names and
                // for 'parm'.
                return (GetUpdateRequest)mapUpdate[entityName];
            }

            public static DeleteRecord GetDeleteRecord(String entityName)
            {
                DeleteRecord hd = null;
                if (mapDelete.Contains(entityName))
                    hd = (DeleteRecord)mapDelete[entityName];
                return hd;
            }

            //CRM property checks
            public static bool IsAttributeCreateable(AttributeMetadata attribute)
            {
                // The metadata flag IsValidForCreate decides first and must have a value, since
                // .Value is read. After that, primary keys are rejected, and for entities in
                // cuaList only the listed attributes are allowed.
                bool create = false;

                // LogicalName here is the attribute's own name, so this matches the 'systemuser'
                // column that SFUpdateSystemUser reads, on any entity.
                if (attribute.IsValidForCreate.Value || attribute.LogicalName.Equals("systemuser", StringComparison.OrdinalIgnoreCase))
                {
                    create = true;
                }
                else if (IsAttributePrimaryKey(attribute))
                {
                    //breaks the creates, allows updates
                    create = false;
                }
                else
                {
                    //custom attribute checks
                    string en = attribute.EntityLogicalName.ToLower();
                    if (cuaList.Contains(en))
                        create = Array.Exists<String>((String[])cuaList[en],
                            delegate(String s) { return s.Equals(attribute.LogicalName, StringComparison.OrdinalIgnoreCase); });
                }
                return create;
            }

            public static bool IsAttributeUpdateable(AttributeMetadata attribute)
            {
                bool update = false;

                // Every attribute of an entity with a custom create handler (email, phonecall,
                // task, appointment) is reported as not updateable. Otherwise the metadata flag or
                // primary-key status decides, and if neither applies, attributes named in the
                // update table, including parm, are allowed.
                if (mapCreate.Contains(attribute.EntityLogicalName.ToLower()))
                {
                    //attributes of specially created entities cannot be updated
                    update = false;
                }
                else if (attribute.IsValidForUpdate.Value || IsAttributePrimaryKey(attribute))
                {
                    //can create and update
                    update = true;
                }
                else
                {
                    //custom attribute checks
                    update = mapUpdate.Contains(attribute.LogicalName.ToLower());
                }
                return update;
            }

            public static bool IsAttributePrimaryKey(AttributeMetadata attribute)
            {
                bool primary = false;

                // Every Uniqueidentifier attribute counts as a key, not only the entity's own id
                // attribute.
                if (attribute.AttributeType.Value == AttributeTypeCode.Uniqueidentifier)
                {
                    //this case is not covered in the entity metadata
                    primary = true;
                }
                else
                {
                    //special cases
                    string en = attribute.EntityLogicalName.ToLower();
                    if (cuaList2.Contains(en))
                        primary = Array.Exists<String>((String[])cuaList2[en],
                            delegate(String s) { return s.Equals(attribute.LogicalName, StringComparison.OrdinalIgnoreCase); });
                }

                return primary;
            }

            /// <summary>
            /// Returns the table itself, not a copy, so callers see every entry, including the null
            /// one for 'parm'.
            /// </summary>
            public static Hashtable GetUpdateList()
            {
                return mapUpdate;
            }

            //state change
            private static OrganizationRequest SFUpdateSystemUser(
                Connection connection, String entityName,
                IDictionary data, Guid recordId
                )
            {
                // Turns the record's 'systemuser' value into a state code through GetAttributeCode
                // and reads statuscode as the status, defaulting to -1. Four entity names get
                // dedicated requests from CreateStateRequestA to D; the third only when the state
                // is 1. When those give null, or the entity is none of them, a generic SetState is
                // sent.
                OrganizationRequest request = null;
                int state = connection.GetAttributeCode(entityName, "systemuser", data["systemuser"]);
                if (state == -1)
                    return request;

                object status = data["statuscode"];
                // Example: state 1 with no statuscode column gives SetState with State 1 and
                // Status -1.
                if (status == null)
                    status = -1;

                //entity specific state requests
                if (entityName.Equals("unreadable-07", StringComparison.OrdinalIgnoreCase))
                    request = CreateStateRequestA(recordId, state, Convert.ToInt32(status));
                else if (entityName.Equals("unreadable-08", StringComparison.OrdinalIgnoreCase))
                    request = CreateStateRequestB(recordId, state, Convert.ToInt32(status));
                else if (entityName.Equals("unreadable-09", StringComparison.OrdinalIgnoreCase) && state == 1)
                    request = CreateStateRequestC(recordId, Convert.ToInt32(status));
                else if (entityName.Equals("unreadable-10", StringComparison.OrdinalIgnoreCase))
                    request = CreateStateRequestD(recordId, state, Convert.ToInt32(status));

                if (request != null)
                    return request;

                //generic state request
                request = new OrganizationRequest();
                request.RequestName = "SetState";
                EntityReference moniker = new EntityReference();
                moniker.LogicalName = entityName;
                moniker.Id = recordId;
                request["EntityMoniker"] = moniker;
                OptionSetValue stateValue = new OptionSetValue();
                stateValue.Value = state;
                request["State"] = stateValue;
                OptionSetValue statusValue = new OptionSetValue();
                statusValue.Value = Convert.ToInt32(status);
                request["Status"] = statusValue;
                return request;
            }

            //return a required attribute value
            private static object GetRequiredAttribute(IDictionary data, string name)
            {
                // Throws PropertyNotFound for a missing or null value. Inside the create and
                // delete handlers, that error is caught by CreateCrmBatch or DeleteCrmBatch and
                // fails only that record.
                object val = data[name];
                if (val == null)
                    throw new Exception(String.Format(Res.Connections.PropertyNotFound_1P, name));
                return val;
            }

            private static OrganizationRequest SFUpdateBusinessUnit(
                Connection connection, String entityName,
                IDictionary data, Guid recordId
                )
            {
                // Needs 'businessunit' as the assignee id. 'parm' picks the assignee entity: 8,
                // which is also the default, selects one name, and any other number selects the
                // other.
                object id = data["businessunit"];
                if (id == null)
                    return null;

                object type = data["parm"];
                if (type == null)
                    type = 8;

                OrganizationRequest request = new OrganizationRequest();
                request.RequestName = "unreadable-11";
                EntityReference assignee = new EntityReference();
                // A 'parm' value that is not numeric makes Convert.ToInt32 throw.
                assignee.LogicalName = Convert.ToInt32(type) == 8 ? "unreadable-12" : "unreadable-13";
                assignee.Id = new Guid(id.ToString());
                request["unreadable-14"] = assignee;
                EntityReference target = new EntityReference();
                target.LogicalName = entityName;
                target.Id = recordId;
                request["Target"] = target;
                return request;
            }

            private static OrganizationRequest SFUpdateQueue(
                Connection connection, String entityName,
                IDictionary data, Guid recordId
                )
            {
                // Adds a request only when 'queue' holds a value, which must parse as a Guid; the
                // record id and the queue id fill two of the three parameters.
                object id = data["queue"];
                if (id == null)
                    return null;

                OrganizationRequest request = new OrganizationRequest();
                request.RequestName = "unreadable-15";
                request["unreadable-16"] = recordId;
                request["unreadable-17"] = new Guid(id.ToString());
                request["unreadable-18"] = false;
                return request;
            }

            private static OrganizationRequest SFUpdateSalesLiterature(
                Connection connection, String entityName,
                IDictionary data, Guid recordId
                )
            {
                // Three entity names each get their own request shape with the record id and the
                // literature id; any other entity returns null, so nothing extra is sent.
                object id = data["salesliterature"];
                if (id == null)
                    return null;

                OrganizationRequest request = new OrganizationRequest();
                if (entityName == "unreadable-12")
                {
                    request.RequestName = "unreadable-19";
                    request["unreadable-16"] = recordId;
                    request["unreadable-20"] = new Guid(id.ToString());
                    EntityReference reference = new EntityReference();
                    reference.LogicalName = "unreadable-12";
                    reference.Id = recordId;
                    request["unreadable-21"] = reference;
                }
                else if (entityName == "unreadable-13")
                {
                    request.RequestName = "unreadable-22";
                    request["unreadable-23"] = recordId;
                    request["unreadable-20"] = new Guid(id.ToString());
                }
                else if (entityName == "unreadable-24")
                {
                    request.RequestName = "unreadable-25";
                    request["unreadable-26"] = recordId;
                    request["unreadable-27"] = new Guid(id.ToString());
                }
                else
                {
                    request = null;
                }
                return request;
            }

            private static OrganizationRequest SFUpdateTheme(
                Connection connection, String entityName,
                IDictionary data, Guid recordId
                )
            {
                // Adds a request only when 'theme' holds a value; the record id and the theme id,
                // parsed as a Guid, fill its two parameters.
                object id = data["theme"];
                if (id == null)
                    return null;

                OrganizationRequest request = new OrganizationRequest();
                request.RequestName = "unreadable-28";
                request["unreadable-27"] = recordId;
                request["unreadable-17"] = new Guid(id.ToString());
                return request;
            }

            private static OrganizationRequest SFUpdateBusinessUnitNewsArticle(
                Connection connection, String entityName,
                IDictionary data, Guid recordId
                )
            {
                // Adds a SetState for any entity whose record holds this column, with the state
                // taken from a boolean reading of the value.
                object val = data["businessunitnewsarticle"];
                if (val == null)
                    return null;

                OrganizationRequest request = new OrganizationRequest();
                request.RequestName = "SetState";
                EntityReference moniker = new EntityReference();
                moniker.LogicalName = entityName;
                moniker.Id = recordId;
                request["EntityMoniker"] = moniker;
                OptionSetValue state = new OptionSetValue();
                // Example: 'true' converts to true and then to 1, so State is 1; 'false' gives 0,
                // and Status is always -1.
                state.Value = Convert.ToInt32(Convert.ToBoolean(val));
                request["State"] = state;
                OptionSetValue status = new OptionSetValue();
                status.Value = -1;
                request["Status"] = status;
                return request;
            }

            /// <summary>
            /// Builds a request that carries a close entity referencing the record, plus the
            /// status. State 0 returns null, so the caller falls back to SetState; states 1 and 2
            /// each pick a request name; any other state throws.
            /// </summary>
            private static OrganizationRequest CreateStateRequestA(Guid recordId, int state, int status)
            {
                OrganizationRequest request = new OrganizationRequest();
                EntityReference reference = new EntityReference();
                reference.LogicalName = "unreadable-07";
                reference.Id = recordId;
                Entity close = new Entity();
                close.LogicalName = "unreadable-29";
                close.Attributes = new AttributeCollection();
                close.Attributes.Add(new KeyValuePair<String, Object>("unreadable-30", reference));
                request["unreadable-31"] = close;
                OptionSetValue statusValue = new OptionSetValue();
                statusValue.Value = status;
                request["Status"] = statusValue;

                // The request is fully built before the switch, so only its name depends on the
                // state.
                switch (state)
                {
                    case 0:
                        request = null;
                        break;
                    case 1:
                        request.RequestName = "unreadable-32";
                        break;
                    case 2:
                        request.RequestName = "unreadable-33";
                        break;
                    default:
                        throw new Exception(String.Format(Res.Common.UnhandledType_1P, state));
                }
                return request;
            }

            private static OrganizationRequest SFCreateEmail(
                Connection connection, IDictionary data, out String idAttribute
                )
            {
                // Replaces Create for email. activityid becomes EmailId, and two more required
                // columns fill the other parameters; the response field 'Id' is read as the new
                // id.
                idAttribute = "Id";
                OrganizationRequest request = new OrganizationRequest();
                request.RequestName = "SendEmail";
                object val = GetRequiredAttribute(data, "activityid");
                request["EmailId"] = new Guid(val.ToString());
                val = GetRequiredAttribute(data, "issueresponse");
                request["IssueSend"] = new Guid(val.ToString());
                val = GetRequiredAttribute(data, "trackingtoken");
                request["TrackingToken"] = connection.GetEntityName(val);
                return request;
            }

            /// <summary>
            /// The reported record id comes from a second required column, not from activityid, and
            /// is also sent as a request parameter.
            /// </summary>
            private static OrganizationRequest SFDeleteEmail(Connection connection, IDictionary data, out Guid recordId)
            {
                OrganizationRequest request = new OrganizationRequest();
                request.RequestName = "DeleteEmailActivity";
                object val = GetRequiredAttribute(data, "activityid");
                request["EmailId"] = new Guid(val.ToString());
                val = GetRequiredAttribute(data, "unreadable-34");
                recordId = new Guid(val.ToString());
                request["IssueSend"] = recordId;
                return request;
            }

            private static OrganizationRequest SFCreatePhoneCall(
                Connection connection, IDictionary data, out String idAttribute
                )
            {
                // Replaces Create for phonecall with three required columns; the last one goes
                // through GetEntityName, and the response field named here is read as the id.
                idAttribute = "unreadable-35";
                OrganizationRequest request = new OrganizationRequest();
                request.RequestName = "unreadable-36";
                object val = GetRequiredAttribute(data, "activityid");
                request["unreadable-37"] = new Guid(val.ToString());
                val = GetRequiredAttribute(data, "unreadable-39");
                request["unreadable-38"] = new Guid(val.ToString());
                val = GetRequiredAttribute(data, "unreadable-40");
                request["TrackingToken"] = connection.GetEntityName(val);
                return request;
            }

            /// <summary>
            /// Same shape as the email delete: the id column read second is both the reported
            /// record id and a request parameter.
            /// </summary>
            private static OrganizationRequest SFDeletePhoneCall(Connection connection, IDictionary data, out Guid recordId)
            {
                OrganizationRequest request = new OrganizationRequest();
                request.RequestName = "DeletePhoneCallActivity";
                object val = GetRequiredAttribute(data, "activityid");
                request["unreadable-37"] = new Guid(val.ToString());
                val = GetRequiredAttribute(data, "unreadable-41");
                recordId = new Guid(val.ToString());
                request["unreadable-38"] = recordId;
                return request;
            }

            private static OrganizationRequest SFCreateTask(
                Connection connection, IDictionary data, out String idAttribute
                )
            {
                // Replaces Create for task with two required columns, both parsed as Guids.
                idAttribute = "unreadable-42";
                OrganizationRequest request = new OrganizationRequest();
                request.RequestName = "unreadable-43";
                object val = GetRequiredAttribute(data, "activityid");
                request["unreadable-44"] = new Guid(val.ToString());
                val = GetRequiredAttribute(data, "unreadable-39");
                request["unreadable-38"] = new Guid(val.ToString());
                return request;
            }

            private static OrganizationRequest SFCreateAppointment(
                Connection connection, IDictionary data, out String idAttribute
                )
            {
                // The id attribute is empty, so ProcessResponses reads no id for these creates,
                // and the status keeps whatever id it had.
                idAttribute = String.Empty;
                OrganizationRequest request = new OrganizationRequest();
                request.RequestName = "unreadable-45";

                // When 'logicalname' is present, it is mapped through GetEntityName and the
                // required text goes under one parameter name; otherwise the same text goes under
                // another.
                object val = data["logicalname"];
                if (val != null)
                {
                    request["unreadable-46"] = connection.GetEntityName(val);
                    val = GetRequiredAttribute(data, "unreadable-03");
                    request["unreadable-47"] = Convert.ToString(val);
                }
                else
                {
                    val = GetRequiredAttribute(data, "unreadable-03");
                    request["unreadable-48"] = Convert.ToString(val);
                }

                val = GetRequiredAttribute(data, "unreadable-05");
                int languageCode = Convert.ToInt32(val);
                val = GetRequiredAttribute(data, "unreadable-06");

                LocalizedLabel localized = new LocalizedLabel();
                localized.LanguageCode = languageCode;
                localized.Label = Convert.ToString(val);
                Label label = new Label();
                label.LocalizedLabels = new LocalizedLabelCollection();
                label.LocalizedLabels.Add(localized);
                request["unreadable-49"] = label;

                val = data["unreadable-04"];
                if (val != null)
                    request["unreadable-50"] = Convert.ToInt32(val);

                return request;
            }

            /// <summary>
            /// Same shape as the phonecall delete, using its own column for the reported record id.
            /// </summary>
            private static OrganizationRequest SFDeleteTask(Connection connection, IDictionary data, out Guid recordId)
            {
                OrganizationRequest request = new OrganizationRequest();
                request.RequestName = "DeleteTaskActivity";
                object val = GetRequiredAttribute(data, "activityid");
                request["unreadable-44"] = new Guid(val.ToString());
                val = GetRequiredAttribute(data, "unreadable-51");
                recordId = new Guid(val.ToString());
                request["unreadable-38"] = recordId;
                return request;
            }

            /// <summary>
            /// States 0 and 1 give null, so the generic SetState follows. States 2 and 3 send
            /// requests with the close entity and the status, and state 4 sends the record id with
            /// a two-column ColumnSet.
            /// </summary>
            private static OrganizationRequest CreateStateRequestB(Guid recordId, int state, int status)
            {
                OrganizationRequest request = new OrganizationRequest();
                EntityReference reference = new EntityReference();
                reference.LogicalName = "unreadable-08";
                reference.Id = recordId;
                Entity close = new Entity();
                close.LogicalName = "unreadable-52";
                close.Attributes = new AttributeCollection();
                close.Attributes.Add(new KeyValuePair<String, Object>("unreadable-53", reference));

                // No case throws here, unlike CreateStateRequestA and D.
                switch (state)
                {
                    case 0:
                    case 1:
                        request = null;
                        break;
                    case 2:
                        {
                            request.RequestName = "unreadable-54";
                            request["unreadable-55"] = close;
                            OptionSetValue statusValue = new OptionSetValue();
                            statusValue.Value = status;
                            request["Status"] = statusValue;
                        }
                        break;
                    case 3:
                        {
                            request.RequestName = "unreadable-56";
                            request["unreadable-55"] = close;
                            OptionSetValue statusValue = new OptionSetValue();
                            statusValue.Value = status;
                            request["Status"] = statusValue;
                        }
                        break;
                    case 4:
                        {
                            request.RequestName = "unreadable-57";
                            request["unreadable-58"] = recordId;
                            ColumnSet columns = new ColumnSet();
                            columns.Columns = new String[] { "unreadable-59", "unreadable-60" };
                            request["unreadable-61"] = columns;
                        }
                        break;
                }
                return request;
            }

            /// <summary>
            /// Called only for state 1; builds a request with the status and an extra entity that
            /// references the record.
            /// </summary>
            private static OrganizationRequest CreateStateRequestC(Guid recordId, int status)
            {
                OrganizationRequest request = new OrganizationRequest();
                request.RequestName = "unreadable-62";
                OptionSetValue statusValue = new OptionSetValue();
                statusValue.Value = status;
                request["Status"] = statusValue;
                EntityReference reference = new EntityReference();
                reference.LogicalName = "unreadable-09";
                reference.Id = recordId;
                Entity resolution = new Entity();
                resolution.LogicalName = "unreadable-63";
                resolution.Attributes = new AttributeCollection();
                resolution.Attributes.Add(new KeyValuePair<String, Object>("unreadable-64", reference));
                request["unreadable-65"] = resolution;
                return request;
            }

            /// <summary>
            /// State 0 with status -1 sends the record id with an all-columns ColumnSet. State 0
            /// with any other status, and state 1, give null, so the generic SetState follows.
            /// States 2 and 3 send the close entity with the status, and any other state throws.
            /// </summary>
            private static OrganizationRequest CreateStateRequestD(Guid recordId, int state, int status)
            {
                OrganizationRequest request = new OrganizationRequest();
                EntityReference reference = new EntityReference();
                reference.LogicalName = "unreadable-10";
                reference.Id = recordId;
                Entity close = new Entity();
                close.LogicalName = "unreadable-66";
                close.Attributes = new AttributeCollection();
                close.Attributes.Add(new KeyValuePair<String, Object>("unreadable-67", reference));
                OptionSetValue statusValue = new OptionSetValue();
                statusValue.Value = status;

                // statusValue is built before the switch, but only states 2 and 3 attach it to the
                // request.
                switch (state)
                {
                    case 0:
                        if (status == -1)
                        {
                            request.RequestName = "unreadable-68";
                            request["unreadable-69"] = recordId;
                            ColumnSet columns = new ColumnSet();
                            columns.AllColumns = true;
                            request["unreadable-61"] = columns;
                        }
                        else
                            request = null;
                        break;
                    case 1:
                        request = null;
                        break;
                    case 2:
                        request.RequestName = "unreadable-70";
                        request["unreadable-71"] = close;
                        request["Status"] = statusValue;
                        break;
                    case 3:
                        request.RequestName = "unreadable-72";
                        request["unreadable-71"] = close;
                        request["Status"] = statusValue;
                        break;
                    default:
                        throw new Exception(String.Format(Res.Common.UnhandledType_1P, state));
                }
                return request;
            }
        }
    }
}
