/*
 * Maps one SData resource, or a dotted path from a resource into its nested child collections,
 * onto flat property lists, reads and writes through an SDataService. The dotted name drives the
 * work: GetProperties, SetPropertyValue, UpdateComposite, GetResourceName and ReadCompositeEntity
 * split it on '.' and walk the schema's complex types one part at a time. Create, Update and
 * Delete send either a single request or a batch, and report for each entry its key or its non-OK
 * HTTP status. Plain resources are read through FeedEnumator, which fetches pages lazily. Schema
 * must be set before any call that resolves types, since those calls index into it.
 */
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Sage.SData.Client.Atom;
using Sage.SData.Client.Core;
using Sage.SData.Client.Extensions;
using Sage.SData.Client.Metadata;
using Sage.SData.Client.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Text.RegularExpressions;

namespace WelreRio.Sage
{
    /// <summary>
    /// Wraps one resource kind by name; a composite name such as 'order.lines' addresses a child
    /// collection under one root record, and Create, Update and Delete refuse such names while
    /// UpdateComposite requires them.
    /// </summary>
    internal sealed class Entity : IEntity
    {
        /// <summary>
        /// Service that every request is built on; supplied once in the constructor.
        /// </summary>
        SDataService service;
        /// <summary>
        /// Schema metadata used to resolve resource types, complex types and property types; null
        /// until the Schema setter runs.
        /// </summary>
        SDataSchema schema;
        string name;
        /// <summary>
        /// Cache for GetResourceName; filled on first use and then returned as is for the life of
        /// the instance.
        /// </summary>
        string resourceName;

        public Entity(SDataService service)
        {
            this.service = service;
        }

        #region IEntity Members

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool IsComposite
        {
            // A single dot anywhere marks a composite, so 'order.lines' is composite and 'order'
            // is not; Name must be set first.
            get { return name.Contains("."); }
        }

        public IProperty[] GetProperties()
        {
            ArrayList properties = new ArrayList();

            // Resolve the complex type at the end of the dotted path: for 'a.b.c', start at
            // resource type a, take the type of property b on it, then the type of property c on
            // that.
            String[] arr = Name.Split(new String[] { "." }, StringSplitOptions.None);
            String rootName = schema.ResourceTypes[arr[0]].Name;
            for (Int32 i = 1; i < arr.Length; i++)
            {
                rootName = schema.ComplexTypes[rootName].Properties[arr[i]].Type.QualifiedName.Name;
            }

            // Start with no prefix and not read-only, so the root level can still report
            // unique-key properties as keys.
            GetPropertiesInternal(rootName, string.Empty, false, properties);

            return (IProperty[])properties.ToArray(typeof(IProperty));
        }

        public void SetPropertyValue(object obj, String name, String value)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            // Accepts either an Atom entry, whose SData payload is used, or a bare payload; any
            // other type fails the cast.
            SDataPayload entry = ((obj is AtomEntry) ? ((AtomEntry)obj).GetSDataPayload() : (SDataPayload)obj);
            // The schema type starts at the payload's own resource type and follows each path part
            // below.
            SDataSchemaComplexType schemaType = schema.ComplexTypes[schema.ResourceTypes[entry.ResourceName].Name];
            string[] names = name.Split(new string[] { "." }, StringSplitOptions.None);
            // i holds the part count and n the current part, so n == i - 1 marks the last part.
            for (int i = names.Length, n = 0; n < i; n++)
            {
                String n1 = names[n];

                if (n == i - 1)
                {
                    // The last part is either the key name, compared without case, which sets the
                    // payload key, or a plain value name.
                    if (n1.Equals(Res.Connections.Key, StringComparison.OrdinalIgnoreCase))
                        entry.Key = value;
                    else
                        entry.Values[n1] = value;
                    break;
                }

                // insert payload if missing
                // The cast fails unless the part is a relationship in the schema, so only
                // relationships can be created on the way. The schema moves down at every level.
                SDataSchemaRelationshipProperty schemaProp = (SDataSchemaRelationshipProperty)schemaType.Properties[n1];
                // An existing nested payload is kept, so calls for 'a.x' and then 'a.y' fill the
                // same nested payload a.
                if (!entry.Values.ContainsKey(n1))
                    entry.Values.Add(n1, NewEntry(schemaProp.Name));
                schemaType = schema.ComplexTypes[schemaProp.Type.QualifiedName.Name];

                entry = (SDataPayload)entry.Values[n1];
            }
        }

        public String GetPropertyValue(object obj, string name)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            object value = null;
            SDataPayload entry = ((obj is AtomEntry) ? ((AtomEntry)obj).GetSDataPayload() : (SDataPayload)obj);

            string[] names = name.Split(new string[] { "." }, StringSplitOptions.None);
            for (int i = names.Length, n = 0; n < i; n++)
            {
                String n1 = names[n];

                // The key name reads the payload key only at the last part; earlier parts are
                // looked up in Values like any other name.
                if (n == i - 1 && n1.Equals(Res.Connections.Key, StringComparison.OrdinalIgnoreCase))
                    return entry.Key;

                // A missing part at any level yields null rather than an exception.
                if (!entry.Values.ContainsKey(n1))
                    return null;

                value = entry.Values[n1];

                // Only payload values move the walk down a level; for 'a.b', value a must be a
                // payload for b to be read from it.
                if (value is SDataPayload)
                    entry = (SDataPayload)value;
            }
            // The value of the last part is cast to string, so it must be a string or null.
            return (string)value;
        }

        public IEnumerator Read(object key, Int32 count)
        {
            // Composite names ignore count and read the whole child collection of one root record.
            if (IsComposite)
                return ReadCompositeEntity(key);

            // Non-composite entity.
            SDataResourceCollectionRequest request = new SDataResourceCollectionRequest(service)
            {
                ResourceKind = schema.ResourceTypes[Name].PluralName
            };

            // The key text is parsed into query values; see AddKeyQueryValues for its format.
            AddKeyQueryValues(key.ToString(), request.QueryValues);
            // StartIndex starts at 0 because FeedEnumator increments it before each page read, so
            // the first read asks for index 1; count becomes the page size.
            request.StartIndex = 0;
            request.Count = count;
            return new FeedEnumator(request);
        }

        public object NewEntity()
        {
            AtomEntry entry = new AtomEntry();
            Collection<ISyndicationExtension> extensions = new Collection<ISyndicationExtension>();
            // The collection is attached before it is filled, so the adds below land on the entry.
            entry.Extensions = extensions;

            // Set the HTTP extension. This is used to determine how each
            // entry in a batch operation should be handled.
            extensions.Add(new SDataHttpExtension());

            // Create the SData extension and set the context. The context
            // contains the schema for each insert or update request in the
            // batch. This context is used to match the entry to a particular
            // type and resource definition.
            SDataExtensionContext context = new SDataExtensionContext();
            // The payload is typed with the list item name of the resource, or of the child type
            // at the end of a composite path, as resolved by GetResourceName.
            context.Payload = NewEntry(GetResourceName());

            SDataExtension sd = new SDataExtension();
            sd.Context = context;
            extensions.Add(sd);

            // Indicate who created the entry.
            entry.Authors.Add(new AtomPersonConstruct("Sage.SData.Client Library"));
            return entry;
        }

        public object[] Create(object obj)
        {
            ArrayList ids = new ArrayList();

            if (IsComposite)
                throw new Exception(Res.Connections.CompositeObject);

            SDataSingleResourceRequest request = new SDataSingleResourceRequest(this.service);
            request.ResourceKind = schema.ResourceTypes[Name].PluralName;
            // With no resource selector the request text is the collection address, used both as
            // the POST target and as the base for child collection URIs.
            String resourceId = request.ToString();
            // An enumerable goes out as one batch of POST items; each element must be an AtomEntry
            // or the foreach cast fails.
            if (obj is IEnumerable)
            {
                using (SDataBatchRequest batchRequest = new SDataBatchRequest(service))
                {
                    batchRequest.ResourceKind = request.ResourceKind;

                    foreach (AtomEntry entry in (IEnumerable)obj)
                    {
                        SDataPayload payload = entry.GetSDataPayload();
                        // Child collection URIs are set from the collection address before the
                        // entry is sent.
                        SetPayloadUrl(resourceId, payload);

                        SDataBatchRequestItem batchRequestItem = new SDataBatchRequestItem();
                        batchRequestItem.Url = resourceId;
                        batchRequestItem.Method = HttpMethod.Post;
                        batchRequestItem.Entry = entry;

                        batchRequest.Items.Add(batchRequestItem);
                    }

                    AtomFeed feed = batchRequest.Commit();
                    // The response feed yields one key or status per entry, in feed order.
                    ids = HandleBatchResponse(feed);
                }
            }
            else if (obj is AtomEntry)
            {
                AtomEntry entry = (AtomEntry)obj;
                SDataPayload payload = entry.GetSDataPayload();
                SetPayloadUrl(resourceId, payload);

                AtomEntry newEntry = service.CreateEntry(request, entry);

                // The single created entry is wrapped in a feed so the same HandleBatchResponse
                // rules apply to it.
                AtomFeed feed = new AtomFeed();
                feed.AddEntry(newEntry);

                ids = HandleBatchResponse(feed);
                // An entry with no HTTP status would otherwise be reported as
                // NonAuthoritativeInformation; here it counts as success and its key is returned
                // instead.
                if (newEntry.GetSDataHttpStatus() == null)
                    ids[0] = newEntry.GetSDataPayload().Key;
            }
            else
                throw new Exception(Res.Common.NotSupported);

            return ids.ToArray();
        }

        public object[] Update(object obj)
        {
            ArrayList ids = new ArrayList();

            if (IsComposite)
                throw new Exception(Res.Connections.CompositeObject);

            SDataSingleResourceRequest request = new SDataSingleResourceRequest(service);
            request.ResourceKind = schema.ResourceTypes[Name].PluralName;
            if (obj is IEnumerable)
            {
                using (SDataBatchRequest batchRequest = new SDataBatchRequest(service))
                {
                    batchRequest.ResourceKind = request.ResourceKind;

                    foreach (AtomEntry entry in (IEnumerable)obj)
                    {
                        SDataPayload payload = entry.GetSDataPayload();
                        // The selector quotes the payload key so the item targets that one
                        // resource; the request object is reused, so each item's address is taken
                        // from ToString right after its selector is set.
                        request.ResourceSelector = string.Format("'{0}'", payload.Key);

                        String resourceId = request.ToString();
                        SetPayloadUrl(resourceId, payload);

                        SDataBatchRequestItem batchRequestItem = new SDataBatchRequestItem();
                        batchRequestItem.Url = resourceId;
                        batchRequestItem.Method = HttpMethod.Put;
                        batchRequestItem.Entry = entry;
                        // The entry's ETag travels with the PUT item.
                        batchRequestItem.ETag = entry.GetSDataHttpETag();
                        // The entry's Atom id is set to the same resource address.
                        entry.Id = new AtomId(new Uri(batchRequestItem.Url));

                        batchRequest.Items.Add(batchRequestItem);
                    }

                    AtomFeed feed = batchRequest.Commit();
                    ids = HandleBatchResponse(feed);
                }
            }
            else if (obj is AtomEntry)
            {
                AtomEntry entry = (AtomEntry)obj;
                SDataPayload payload = entry.GetSDataPayload();
                request.ResourceSelector = string.Format("'{0}'", payload.Key);

                String resourceId = request.ToString();
                SetPayloadUrl(resourceId, payload);

                AtomEntry newEntry = service.UpdateEntry(request, entry);

                AtomFeed feed = new AtomFeed();
                feed.AddEntry(newEntry);

                ids = HandleBatchResponse(feed);
                // As in Create, a missing status on the returned entry counts as success and its
                // key is reported.
                if (newEntry.GetSDataHttpStatus() == null)
                    ids[0] = newEntry.GetSDataPayload().Key;
            }
            else
                throw new Exception(Res.Common.NotSupported);

            return ids.ToArray();
        }

        /// <summary>
        /// Here parent is the root record already read, so id holds only child keys: for
        /// 'order.lines.details' and id 'L1', the lines collection of parent is searched for key
        /// 'L1' and the given children are added to that line's details collection.
        /// </summary>
        public void UpdateComposite(Object parent, String id, Object[] children)
        {
            if (!IsComposite)
                throw new Exception(Res.Connections.NotCompositeObject);

            String[] arr = Name.Split(new String[] { "." }, StringSplitOptions.None);
            // Child keys are joined with '+', one per level between the root and the last
            // collection.
            String[] ids = id.Split(new String[] { "+" }, StringSplitOptions.None);
            SDataPayload p = ((AtomEntry)parent).GetSDataPayload();

            SDataSchemaComplexType schemaType = schema.ComplexTypes[schema.ResourceTypes[arr[0]].Name];
            SDataPayloadCollection children1 = null;
            for (Int32 i = 1; i < arr.Length; i++)
            {
                String type = arr[i];

                // Each path part must be a property of the current type; the schema type moves to
                // that property's type first, so a newly created collection gets the child's list
                // item name.
                SDataSchemaProperty schemaProp = schemaType.Properties[type];
                schemaType = schema.ComplexTypes[schemaProp.Type.QualifiedName.Name];

                // An existing collection is reused; a missing one is created, named with the child
                // list item name, marked DeleteMissing and attached to the current payload.
                if (p.Values.ContainsKey(type))
                {
                    children1 = p.Values[type] as SDataPayloadCollection;
                }
                else
                {
                    children1 = new SDataPayloadCollection();
                    children1.ResourceName = schemaType.ListItemName;
                    children1.DeleteMissing = true;
                    p.Values[type] = children1;
                }
                // At the last level the collection itself is the target, so no key is needed for
                // it.
                if (i == arr.Length - 1)
                    break;

                // Level i uses ids[i - 1], so too few '+' parts throw IncompleteCompositeId.
                if (ids.Length == i - 1)
                    throw new Exception(Res.Connections.IncompleteCompositeId);

                String id1 = ids[i - 1];
                // Without a matching child the update stops, so nothing is added to the parent.
                SDataPayload match1 = null;
                foreach (SDataPayload child1 in children1)
                {
                    // Keys are compared with case-sensitive string equality.
                    if (child1.Key.Equals(id1))
                    {
                        match1 = child1;
                        break;
                    }
                }
                if (match1 == null)
                    throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, id1));
                p = match1;
            }

            // Each child must be an AtomEntry; its payload is appended, and nothing is sent to the
            // service here.
            foreach (Object child in children)
            {
                SDataPayload p1 = ((AtomEntry)child).GetSDataPayload();
                children1.Add(p1);
            }
        }

        public object[] Delete(object obj)
        {
            ArrayList ids = new ArrayList();

            if (IsComposite)
                throw new Exception(Res.Connections.CompositeObject);

            SDataSingleResourceRequest request = new SDataSingleResourceRequest(service);
            request.ResourceKind = schema.ResourceTypes[Name].PluralName;

            if (obj is IEnumerable)
            {
                using (SDataBatchRequest batchRequest = new SDataBatchRequest(service))
                {
                    batchRequest.ResourceKind = request.ResourceKind;

                    // Batch items carry only an address and the DELETE method, no entry; ids
                    // starts as the keys in item order.
                    foreach (object v in (IEnumerable)obj)
                    {
                        SDataPayload payload = ((AtomEntry)v).GetSDataPayload();
                        request.ResourceSelector = string.Format("'{0}'", payload.Key);
                        ids.Add(payload.Key);

                        SDataBatchRequestItem batchRequestItem = new SDataBatchRequestItem();
                        batchRequestItem.Url = request.ToString();
                        batchRequestItem.Method = HttpMethod.Delete;

                        batchRequest.Items.Add(batchRequestItem);
                    }

                    AtomFeed feed = batchRequest.Commit();

                    Int32 index = 0;
                    // Response entries are matched to ids by position, so a non-OK status replaces
                    // the key at the same index, while a missing status leaves the key.
                    foreach (AtomEntry entry in feed.Entries)
                    {
                        object status = entry.GetSDataHttpStatus();
                        if (status != null && (HttpStatusCode)status != HttpStatusCode.OK)
                            ids[index] = status;
                        index++;
                    }
                }
            }
            else if (obj is AtomEntry)
            {
                AtomEntry entry = (AtomEntry)obj;
                SDataPayload payload = entry.GetSDataPayload();
                request.ResourceSelector = string.Format("'{0}'", payload.Key);

                // A false result from DeleteEntry is reported as NonAuthoritativeInformation
                // instead of the key.
                if (service.DeleteEntry(request, entry))
                    ids.Add(payload.Key);
                else
                    ids.Add(HttpStatusCode.NonAuthoritativeInformation);
            }
            else
                throw new Exception(Res.Common.NotSupported);
            return ids.ToArray();
        }

        /// <summary>
        /// Must be assigned before any method that resolves types or resource kinds.
        /// </summary>
        public SDataSchema Schema
        {
            get { return schema; }
            set { schema = value; }
        }

        #endregion IEntity Members

        #region Helpers

        /// <summary>
        /// Appends properties of complex type entityName to arr, prefixing each name with
        /// parentCompositeName, and recurses into single-valued relationships so nested fields
        /// appear as 'relation.field'.
        /// </summary>
        void GetPropertiesInternal(string entityName, string parentCompositeName, bool isReadOnly, ArrayList arr)
        {
            Property pr = null;

            // Always add a key field.
            pr = NewProperty(parentCompositeName + Res.Connections.Key);
            pr.IsKey = true;
            arr.Add(pr);

            SDataSchemaComplexType scType = schema.ComplexTypes[entityName];
            // An unknown type name throws ObjectNotFound.
            if (scType == null)
                throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, entityName));

            // Value properties become fields, single relationships recurse, and any other property
            // kind throws UnhandledType.
            foreach (SDataSchemaProperty p in scType.Properties)
            {
                if (p is SDataSchemaValueProperty)
                {
                    SDataSchemaValueProperty prValue = (SDataSchemaValueProperty)p;

                    pr = new Property();
                    pr.Name = parentCompositeName + prValue.Name;
                    // Key are only partial
                    pr.IsKey = string.IsNullOrEmpty(parentCompositeName) && prValue.IsUniqueKey;
                    // Read-only passes down, so every field reached through a relationship is
                    // read-only.
                    pr.IsReadOnly = isReadOnly || prValue.IsReadOnly;
                    // The XML schema type name is mapped to an SSIS data type by Utils.
                    DataType typ = Utils.GetDataTypeFromXmlType(prValue.Type.QualifiedName.Name);
                    pr.PropertyType = (Int32)typ;
                    pr.Length = prValue.MaxLength;
                    pr.Precision = prValue.TotalDigits;
                    // For VS we may receive 0 (or undefined) for the precision, while we need a value bigger than 0
                    // We set it to 17
                    if (typ == DataType.DT_NUMERIC)
                    {
                        // Example: a numeric property with TotalDigits 0 ends with Precision 17,
                        // while TotalDigits 10 stays 10.
                        if (pr.Precision == 0)
                            pr.Precision = 17;
                    }
                    pr.Scale = prValue.FractionDigits;
                    pr.RawProperty = prValue;
                    arr.Add(pr);
                }
                else if (p is SDataSchemaRelationshipProperty)
                {
                    SDataSchemaRelationshipProperty prRelationship = (SDataSchemaRelationshipProperty)p;

                    // Collection relationships are not flattened into the property list.
                    if (prRelationship.IsCollection)
                        continue;

                    // Recursion stops once Connection.CompositeDepth of the prefix is above 1.
                    if (Connection.CompositeDepth(parentCompositeName) > 1)
                        continue;

                    // Relationships whose target type is absent from the schema are skipped rather
                    // than thrown on.
                    if (schema.ComplexTypes[prRelationship.Type.QualifiedName.Name] == null)
                        continue;

                    // The prefix grows by the relationship name and a dot, for example 'customer.'
                    // and then 'customer.address.'.
                    string composite = parentCompositeName + prRelationship.Name + ".";
                    GetPropertiesInternal(prRelationship.Type.QualifiedName.Name, composite, true, arr);
                }
                else
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, p.GetType().Name));
            }
        }

        /// <summary>
        /// Parses a key such as 'a=1, b=2', after Regex.Unescape, into query values a=1 and b=2:
        /// parts are split on a comma followed by a space, trimmed, blank parts skipped, and split
        /// at the first '='.
        /// </summary>
        void AddKeyQueryValues(string key, IDictionary<string, string> queryValues)
        {
            foreach (string s in Regex.Unescape(key).Split(new string[] { ", " }, StringSplitOptions.None))
            {
                string s1 = s.Trim();
                if (string.IsNullOrEmpty(s1))
                    continue;

                // Each non-blank part must contain '='; the value keeps any later '=' characters,
                // so 'x=a=b' gives name x and value 'a=b'.
                int indexOfEq = s1.IndexOf('=');
                string kName = s1.Substring(0, indexOfEq);
                string kValue = s1.Substring(indexOfEq + 1);
                queryValues.Add(kName, kValue);
            }
        }

        /// <summary>
        /// Default shape for the generated key property: wide string of length 500.
        /// </summary>
        Property NewProperty(String name)
        {
            Property property = new Property();
            property.Name = name;
            property.PropertyType = (Int32)DataType.DT_WSTR;
            property.Length = 500;
            return property;
        }

        /// <summary>
        /// New payloads carry the schema's target namespace and the given resource name.
        /// </summary>
        SDataPayload NewEntry(string name)
        {
            return new SDataPayload { Namespace = schema.TargetNamespace, ResourceName = name };
        }

        /// <summary>
        /// Turns a response feed into one entry per feed entry, in order: the payload key when the
        /// status is OK, otherwise the status itself.
        /// </summary>
        ArrayList HandleBatchResponse(AtomFeed feed)
        {
            ArrayList ids = new ArrayList();
            foreach (AtomEntry entry in feed.Entries)
            {
                object status = entry.GetSDataHttpStatus();
                // An entry with no status is treated as NonAuthoritativeInformation, not OK, so
                // its key is not reported here.
                if (status == null) status = HttpStatusCode.NonAuthoritativeInformation;
                if ((HttpStatusCode)status == HttpStatusCode.OK)
                {
                    SDataPayload p = entry.GetSDataPayload();
                    ids.Add(p.Key);
                }
                else
                    ids.Add(status);
            }
            return ids;
        }

        /// <summary>
        /// Finds the list item name of the entity's type, following the dotted path for composites,
        /// and caches it.
        /// </summary>
        string GetResourceName()
        {
            if (string.IsNullOrEmpty(resourceName))
            {
                String[] arr = Name.Split(new String[] { "." }, StringSplitOptions.None);
                SDataSchemaComplexType schemaType = schema.ComplexTypes[schema.ResourceTypes[arr[0]].Name];
                if (IsComposite)
                {
                    for (Int32 i = 1; i < arr.Length; i++)
                    {
                        String name = arr[i];

                        // A missing type stops the walk and is reported below as InvalidEntity.
                        if (schemaType == null)
                            break;

                        SDataSchemaProperty schemaProp = schemaType.Properties[name];
                        schemaType = schema.ComplexTypes[schemaProp.Type.QualifiedName.Name];
                    }
                }
                if (schemaType == null)
                    throw new Exception(Res.Connections.InvalidEntity);
                resourceName = schemaType.ListItemName;
            }
            return resourceName;
        }

        /// <summary>
        /// Reads the child collection at the end of a composite path for one root record; key is
        /// either a '+'-joined string whose first part is the root key, or an entry or payload
        /// whose key is the root key alone.
        /// </summary>
        IEnumerator ReadCompositeEntity(object key)
        {
            SDataPayloadCollection children = null;
            String[] entityNames = Name.Split(new String[] { "." }, StringSplitOptions.None);
            String[] ids = null;
            if (key is string)
                ids = key.ToString().Split(new String[] { "+" }, StringSplitOptions.None);
            else
            {
                SDataPayload payload = ((key is AtomEntry) ? ((AtomEntry)key).GetSDataPayload() : (SDataPayload)key);
                // A non-string key gives only the root key, so it serves names with one child
                // level; deeper names reach IncompleteCompositeId.
                ids = new string[] { payload.Key };
            }

            // Query the root entity
            SDataResourceCollectionRequest request = new SDataResourceCollectionRequest(service);
            request.ResourceKind = schema.ResourceTypes[entityNames[0]].PluralName;
            // Only the first key part selects the root record, and only the record with that
            // exact key is read, with single quotes doubled so the key stays one string
            // literal.
            request.QueryValues["where"] = string.Format("$key eq '{0}'", (ids[0] ?? string.Empty).Replace("'", "''"));
            // Only the child path is selected: for 'order.lines.details' the select is
            // 'lines,details'.
            request.QueryValues["select"] = string.Join(",", entityNames, 1, entityNames.Length - 1);
            request.StartIndex = 0;
            // One record is enough, since the where clause pins a single key.
            request.Count = 1;
            AtomFeed feed = request.Read();
            // An empty feed throws ObjectNotFoundForKey with the root key.
            if (((IList)feed.Entries).Count == 0)
                throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, ids[0]));

            // Locate the children
            SDataPayload entry = feed[0].GetSDataPayload();
            // ids[0] was used for the root, so child keys start at index 1.
            Int32 childIndex = 1;
            for (Int32 i = 1; i < entityNames.Length; i++)
            {
                String entityName = entityNames[i];

                Object v = null;
                // A level missing from the payload is skipped without consuming a key.
                if (!entry.Values.TryGetValue(entityName, out v))
                    continue;

                children = v as SDataPayloadCollection;

                // The last level's collection is the result, so it needs no key.
                if (i == entityNames.Length - 1)
                    break;

                if (ids.Length == childIndex)
                    throw new Exception(Res.Connections.IncompleteCompositeId);

                String id = ids[childIndex];
                childIndex++;

                // If no child matches the key, the read fails.
                SDataPayload match = null;
                foreach (SDataPayload child in children)
                {
                    if (child.Key.Equals(id))
                    {
                        match = child;
                        break;
                    }
                }
                if (match == null)
                    throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, id));
                entry = match;
            }

            // Enumerates the payloads of the last collection found.
            return children.GetEnumerator();
        }

        /// <summary>
        /// Sets the Uri of every child payload collection to the parent address plus '/' and the
        /// property name, then recurses into each child with that child's own resource address, so
        /// nested collections at any depth get URIs.
        /// </summary>
        void SetPayloadUrl(String parentresourceId, SDataPayload payload)
        {
            SDataSingleResourceRequest request = new SDataSingleResourceRequest(service);
            foreach (KeyValuePair<string, object> kvp in payload.Values)
            {
                SDataPayloadCollection children = kvp.Value as SDataPayloadCollection;
                if (children == null)
                    continue;

                children.Uri = new Uri(string.Format("{0}/{1}", parentresourceId, kvp.Key));
                // The child resource kind comes from the collection's resource name, looked up in
                // the schema's resource types.
                request.ResourceKind = schema.ResourceTypes[children.ResourceName].PluralName;

                foreach (SDataPayload child in children)
                {
                    // A child without a key gets an empty selector, so its address is the plain
                    // collection address of its kind.
                    request.ResourceSelector = string.IsNullOrEmpty(child.Key) ? string.Empty : string.Format("'{0}'", child.Key);

                    SetPayloadUrl(request.ToString(), child);
                }
            }
        }

        #endregion Helpers

        #region FeedEnumator

        /// <summary>
        /// Enumerates a collection request page by page: StartIndex counts items reached so far,
        /// and a new page is read whenever the position wraps to the start of a page of Count
        /// items.
        /// </summary>
        public sealed class FeedEnumator : IEnumerator
        {
            #region Constructors

            public FeedEnumator(SDataResourceCollectionRequest request)
            {
                this.request = request;
            }

            #endregion Constructors

            #region Public members

            // Geting Items

            public object Current
            {
                get
                {
                    if (feed == null)
                        throw new InvalidOperationException();
                    // The slot in the current page uses the same modulus as MoveNext, so Current
                    // must follow a successful MoveNext.
                    return feed[(Int32)(((request.StartIndex - 1) % request.Count))];
                }
            }

            // Navigating

            public bool MoveNext()
            {
                // Example with Count 100: the first call sets StartIndex 1, index 0, and reads a
                // page; calls 2 to 100 use slots 1 to 99 of it; the 101st sets StartIndex 101,
                // index 0 again, and reads the next page.
                request.StartIndex = request.StartIndex + 1;
                // Count must be above zero, since it is the divisor.
                int index = (int)(((request.StartIndex - 1) % request.Count));
                if (index == 0)
                    feed = request.Read();
                int n = ((IList)feed.Entries).Count;
                // A page with fewer than Count entries ends the enumeration when index reaches its
                // size, and an empty page ends it at once.
                return (n > 0 && index < n);
            }

            // Restarting

            public void Reset()
            {
                // Returns to the state Read set up, so the next MoveNext reads the first page
                // again.
                this.request.StartIndex = 0;
                feed = null;
            }

            #endregion Public members

            #region Private members

            SDataResourceCollectionRequest request;
            AtomFeed feed;

            #endregion Private members
        }

        #endregion FeedEnumator
    }
}
