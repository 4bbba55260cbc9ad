/*
 * Adapts one Dynamics GP web-service entity, chosen by its name, to a generic object interface.
 * Each operation builds a method name from the entity name, finds that method on the DynamicsGP
 * proxy by reflection and calls it with the connection's context and, for writes, its policy.
 * Method handles and key-property names are cached in static tables that every instance shares.
 * GetProperties flattens a template object into colon-joined paths, which SetPropertyValue and
 * GetPropertyValue then walk. Names containing a colon address nested arrays, served from a parent
 * object the caller passes in rather than from the service.
 */
using WelreRio.Dynamics.Gp.Service;
using WelreRio.SqlServer.SSIS;
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp
{
    sealed class GpObject : IObject
    {
        /// <summary>The paging cursor GetData leaves once no page remains.</summary>
        internal const string EOF = "\0EOF";

        /// <summary>
        /// Maps a formatted method name to its MethodInfo on DynamicsGP. It is static, so every
        /// instance shares it, and entries are added under a lock on the table itself.
        /// </summary>
        private static Hashtable methodFullNames = new Hashtable();
        /// <summary>
        /// Maps an entity name to the name of the property holding its key. GetKeyName fills it
        /// lazily under a lock on this table.
        /// </summary>
        private static Hashtable keyNames = new Hashtable();

        private Connection connection;
        private string name;
        private Type entityType;
        /// <summary>
        /// Key instance built once in the constructor. GetKey writes raw ids into its Value and
        /// hands back this same object, and the callers that do this hold lock(this) around
        /// building and sending the request.
        /// </summary>
        private Key key;
        /// <summary>
        /// Scratch buffer for GetPropertyValue's XML output, reused across calls.
        /// </summary>
        private StringBuilder stringBuilder;
        private XmlWriterSettings xmlWriterSettings;

        public GpObject(Connection connection, string name)
        {
            this.connection = connection;
            this.name = name;

            // The key type is the first parameter of the Read method for the root entity (FixName
            // drops any ":" suffix). Construction therefore throws NoMethod when no such method
            // exists, and that key type needs a public parameterless constructor.
            this.key = (Key)GetKeyType().GetConstructor(new Type[0]).Invoke(new object[0]);
            // IsSubclassOf is false for GreatPlainsKey itself, so only derived key types get the
            // company key. It is copied from the connection's context, which must already be a
            // Context when the object is built.
            if (key.GetType().IsSubclassOf(typeof(GreatPlainsKey)))
            {
                Context context = (Context)this.connection.GetContext();
                ((GreatPlainsKey)key).CompanyKey = (CompanyKey)context.OrganizationKey;
            }

            stringBuilder = new StringBuilder();
            xmlWriterSettings = Utils.GetDefaultXmlWriterSettings();
        }

        #region IObject Members

        public string Name
        {
            get { return name; }
        }

        public bool IsComposite
        {
            // Any colon marks a composite name such as "Parent:Lines". Its segments after the
            // first are array properties, walked by NewObject, GetCompositeData and
            // UpdateComposite.
            get { return name.Contains(":"); }
        }

        /// <summary>
        /// The returned property names are the colon paths that SetPropertyValue and
        /// GetPropertyValue accept. The template object exists only to be walked.
        /// </summary>
        public IProperty[] GetProperties(bool summary)
        {
            ArrayList list = new ArrayList();
            WalkObject(NewObject(summary), string.Empty, list);
            return (IProperty[])list.ToArray(typeof(IProperty));
        }

        /// <summary>
        /// For a composite name, the root type comes from the first segment, and each later segment
        /// must be an array property whose element type becomes the next type; the result is cached
        /// in entityType and summary is ignored. Otherwise summary picks the element type of the
        /// ReadSummary return array, and false picks the GP type of the name itself.
        /// </summary>
        public object NewObject(bool summary)
        {
            Type type = null;

            if (IsComposite)
            {
                if (entityType == null)
                {
                    string[] nameParts = Name.Split(new string[] { ":" }, StringSplitOptions.None);

                    entityType = Connection.GetGpType(nameParts[0]);
                    for (int i = 1; i < nameParts.Length; i++)
                    {
                        PropertyInfo pi = entityType.GetProperty(nameParts[i]);
                        entityType = pi.PropertyType.GetElementType();
                    }
                }

                type = entityType;
            }
            else if (summary)
                type = FetchMethodInfo(Name, Connection.OperationTypes.ReadSummary).ReturnType.GetElementType();
            else
                type = Connection.GetGpType(Name);

            // Workflow is replaced by ApprovalWorkflow, so templates and property lists for that
            // name come from ApprovalWorkflow.
            if (type == typeof(Workflow))
                type = typeof(ApprovalWorkflow);

            // The chosen type must have a public parameterless constructor; otherwise
            // GetConstructor returns null and this call throws.
            return type.GetConstructor(new Type[0]).Invoke(new object[0]);
        }

        /// <summary>
        /// Walks the colon path from o, constructing and attaching any missing intermediate object,
        /// then converts value to the leaf property's type and stores it. For example,
        /// "Address:City" on an object whose Address is null first gets a new Address. An unknown
        /// segment throws PropertyNotFound with the full path.
        /// </summary>
        public void SetPropertyValue(object o, string name, object value)
        {
            if (o == null)
                throw new ArgumentNullException("o");
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            object parent = o;
            Type type = o.GetType();

            string[] nameParts = name.Split(new string[] { ":" }, StringSplitOptions.None);
            int nameLength = nameParts.Length;

            // The last segment is left for the assignment after the loop; every earlier segment
            // names an object to descend into.
            for (int i = 0; i < nameLength - 1; i++)
            {
                PropertyInfo pi = type.GetProperty(nameParts[i]);
                if (pi == null)
                    throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));
                // Nullable wrappers are dropped and Picklist is swapped for GenericDisplayValue,
                // so a missing object at this step is created from the swapped type.
                type = GetNonNullableType(pi.PropertyType);

                // Lookup agains Item:choicetype pair.
                if (pi.Name.Equals("Item"))
                {
                    // "Item" is followed by the name of a choice type. The index skips past that
                    // name, so the next loop step reads a property of the choice type.
                    ++i;
                    type = Connection.GetGpType(nameParts[i]);
                    // A simple choice (an enum, a string or a number) is stored directly in Item,
                    // which ends the walk even if segments remain.
                    if (!GpObject.IsComplexType(type))
                    {
                        // A null value clears Item. An enum is parsed from the value's text
                        // (Enum.Parse takes a member name or a number), and other simple types go
                        // through Convert.ChangeType.
                        Utils.SetProperty(parent, "Item", value == null ? null : type.IsEnum ? Enum.Parse(type, value.ToString()) : Convert.ChangeType(value, type));
                        return;
                    }
                }

                object obj = pi.GetValue(parent, null);
                if (obj == null)
                {
                    obj = type.GetConstructor(new Type[0]).Invoke(new object[0]);
                    pi.SetValue(parent, obj, null);
                }

                parent = obj;
            }

            PropertyInfo ppi = type.GetProperty(nameParts[nameLength - 1]);
            if (ppi == null)
                throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));
            // A null value skips all conversion and is stored as is, which clears reference and
            // Nullable properties.
            if (value == null)
            {
                ppi.SetValue(parent, null, null);
                return;
            }

            // Conversion follows the leaf type. Strings take the value's text, enums use a
            // case-sensitive Enum.Parse, and Guids use the string constructor. String arrays get a
            // plain comma split, so "a,b" becomes ["a","b"] and "a, b" keeps the space. Everything
            // else goes through Convert.ChangeType with the current culture.
            type = GetNonNullableType(ppi.PropertyType);
            if (type == typeof(string))
            {
                value = value.ToString();
            }
            else if (type.IsSubclassOf(typeof(Enum)))
            {
                value = Enum.Parse(type, value.ToString());

            }
            else if (type == typeof(Guid))
            {
                value = new Guid(value.ToString());
            }
            else if (type == typeof(string[]))
            {
                value = value.ToString().Split(new string[] { "," }, StringSplitOptions.None);
            }
            else
                value = Convert.ChangeType(value, type);

            ppi.SetValue(parent, value, null);
        }

        /// <summary>
        /// Walks the same colon paths as SetPropertyValue but never creates anything. A null at any
        /// step gives a null result, and so does an Item whose runtime type is not exactly the
        /// named choice type.
        /// </summary>
        public object GetPropertyValue(object o, string name)
        {
            object value = o;

            if (o == null)
                throw new ArgumentNullException("o");
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            PropertyInfo ppi = null;
            Type type = o.GetType();

            string[] nameParts = name.Split(new string[] { ":" }, StringSplitOptions.None);
            int nameLength = nameParts.Length;

            for (int i = 0; i < nameLength; i++)
            {
                ppi = type.GetProperty(nameParts[i]);
                if (ppi == null)
                    throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));
                type = GetNonNullableType(ppi.PropertyType);

                // Lookup agains Item:choicetype pair.
                if (ppi.Name.Equals("Item"))
                {
                    // After Item, the index skips the choice-type segment, and the Item value
                    // itself becomes value, so the next segment is looked up on the choice object.
                    ++i;
                    type = Connection.GetGpType(nameParts[i]);
                    object choice = ppi.GetValue(value, null);
                    if (choice == null || choice.GetType() != type)
                        return null;
                }

                object obj = ppi.GetValue(value, null);
                if (obj == null)
                    return null;

                value = obj;
            }

            // Enums become their names, string arrays a comma-joined string, and complex types
            // their XML text. A choice keeps the type its path names.
            type = ppi.Name.Equals("Item") ? type : GetNonNullableType(ppi.PropertyType);
            if (type.IsSubclassOf(typeof(Enum)))
            {
                value = value.ToString();

            }
            else if (type == typeof(string[]))
            {
                // This mirrors the comma split in SetPropertyValue, so ["a","b"] reads back as
                // "a,b". An element containing a comma does not survive the round trip.
                value = string.Join(",", (string[])value);

            }
            else if (IsComplexType(type))
            {
                // string[] is tested before this branch because IsComplexType also counts arrays
                // as complex.
                XmlSerializer xmlSerializer = new XmlSerializer(type);

                // The builder is an instance field reused by every call, so it is emptied before
                // each serialization.
                stringBuilder.Length = 0;
                xmlSerializer.Serialize(XmlWriter.Create(stringBuilder, xmlWriterSettings), value);
                value = stringBuilder.ToString();
            }

            return value;
        }

        /// <summary>
        /// The Read method and the key both belong to the root entity (FixName). The lock covers
        /// GetKey because GetKey may hand back the shared key object.
        /// </summary>
        public object GetObjectById(object id)
        {
            CheckConnectionState();

            lock (this)
            {
                MethodInfo mi = FetchMethodInfo(FixName(Name), Connection.OperationTypes.Read);
                return InvokeWSMethod(mi, new object[] { GetKey(id), connection.GetContext() });
            }
        }

        /// <summary>
        /// Reads one page of records. lastId is the paging cursor, passed back on each call until
        /// it becomes EOF; after that the method returns null without a service call. Summaries
        /// come from ReadSummary with the cursor placed in the criteria. When required is false,
        /// each summary is then replaced by a full Read of its record.
        /// </summary>
        public object[] GetData(string criteriaXML, bool required, ref string lastId)
        {
            object[] objects = null;

            if (lastId == EOF)
                return objects;

            CheckConnectionState();

            if (IsComposite)
                throw new Exception(Res.Connections.CompositeObject);

            string genericObjectName = FixName(Name);
            Type criteriaType = GetCriteriaType(genericObjectName);
            object criteria = null;

            // Without criteria XML an empty criteria object is used. Otherwise the XML is
            // deserialized into the ReadSummary parameter type, with DTD processing prohibited and
            // no resolver for external references.
            if (string.IsNullOrEmpty(criteriaXML))
            {
                criteria = criteriaType.GetConstructor(new Type[0]).Invoke(new object[0]);
            }
            else
            {
                XmlSerializer xmlSerializer = new XmlSerializer(criteriaType);
                XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                criteria = xmlSerializer.Deserialize(XmlReader.Create(new StringReader(criteriaXML), readerSettings));
            }

            // Every InventoriedItem subtype reads through the shared InventoriedItem methods (see
            // FixName), so the item type is forced as an equality filter. Name must be a member
            // name of InventoriedItemType, or Enum.Parse throws.
            if (Connection.GetGpType(Name).IsSubclassOf(typeof(InventoriedItem)))
            {
                InventoriedItemCriteria cr = (InventoriedItemCriteria)criteria;
                cr.Type = new ListRestrictionOfNullableOfInventoriedItemType();
                cr.Type.EqualValue = (InventoriedItemType)Enum.Parse(typeof(InventoriedItemType), Name);
            }

            // This must run after the criteria are complete. It writes the cursor into one of the
            // criteria's filter properties and may switch lastId to EOF.
            SetLastId(criteria, ref lastId);

            MethodInfo mi = FetchMethodInfo(genericObjectName, Connection.OperationTypes.ReadSummary);
            DynamicsGP gp = (DynamicsGP)connection.GetService();
            Context context = (Context)connection.GetContext();

            // This is called through MethodInfo.Invoke directly rather than InvokeWSMethod, so
            // service errors here arrive wrapped in TargetInvocationException.
            objects = (object[])mi.Invoke(gp, new object[] { criteria, context });
            if (lastId != EOF)
            {
                // A page of fewer than 1000 rows is taken as the last one. A full page moves the
                // cursor to the key Value of its last row, and the next call asks for keys greater
                // than that. If exactly 1000 rows remained, that next call gets an empty page and
                // then sets EOF.
                if (objects.Length < 1000)
                    lastId = EOF;
                else
                {
                    // The key property name is resolved on the full entity type but read from the
                    // summary row, so summaries must carry a property of the same name.
                    object item = Utils.GetProperty(objects[objects.Length - 1], GetKeyName());
                    lastId = Convert.ToString(Utils.GetProperty(item, "Value"));
                }
            }

            // If only summaries were returned, then we must call the Read method
            // for each of them to get all the data.
            if (!required && objects.Length > 0)
                if (objects[0].GetType().Name.EndsWith(Connection.Consts.SummarySuffix))
                {
                    // The page-size check above has already counted the summaries, so expanding
                    // them does not change paging. Each expanded row costs one extra Read call.
                    mi = FetchMethodInfo(genericObjectName, Connection.OperationTypes.Read);

                    int objectCount = objects.Length;
                    object[] data = new object[objectCount];

                    for (int i = 0; i < objectCount; i++)
                    {
                        // The key object from the summary is passed as is, not through GetKey.
                        object id = Utils.GetProperty(objects[i], GetKeyName());
                        data[i] = mi.Invoke(gp, new object[] { id, context });
                    }

                    objects = data;
                }

            return objects;
        }

        /// <summary>
        /// Walks composite segments on the caller's parent object o. Each array segment except the
        /// last selects one element by the next ";"-separated id part, and the last segment's array
        /// is returned. For "X:Lines:Details" with id "7", o.Lines is searched for the element
        /// whose key is 7, and that element's Details array is returned.
        /// </summary>
        public object[] GetCompositeData(object o, string id)
        {
            if (!IsComposite)
                throw new Exception(Res.Connections.NotCompositeObject);

            object[] data = null;

            string[] nameParts = Name.Split(new string[] { ":" }, StringSplitOptions.None);
            string[] idParts = id.Split(new string[] { ";" }, StringSplitOptions.None);
            int j = 0;
            for (int i = 1; i < nameParts.Length; i++)
            {
                // A segment that cannot be read is skipped. The next segment is then tried on the
                // same object, without using an id part.
                try
                {
                    data = (object[])Utils.GetProperty(o, nameParts[i]);
                }
                catch
                {
                    continue;
                }

                // A null array ends the walk and null is returned. Unused id parts are ignored.
                if (data == null || i == nameParts.Length - 1)
                    break;

                // Lookup key
                if (j == idParts.Length)
                    throw new Exception(Res.Connections.IncompleteCompositeId);
                o = LookupObjectById(data, idParts[j]);
                ++j;
            }

            return data;
        }

        /// <summary>
        /// Create uses Name as is rather than FixName, so each InventoriedItem subtype calls its
        /// own create method. The policy is looked up by the resolved method name.
        /// </summary>
        public void Create(object o)
        {
            CheckConnectionState();

            if (IsComposite)
                throw new Exception(Res.Connections.CompositeObject);

            MethodInfo mi = FetchMethodInfo(Name, Connection.OperationTypes.Create);
            InvokeWSMethod(mi, new object[] { o, connection.GetContext(), connection.GetPolicy(mi.Name) });
        }

        /// <summary>
        /// The stored record is read first, and every non-null property of o is copied over it
        /// before it is sent back. A null in o therefore keeps the stored value. o must be an
        /// instance of the read record's type, since its properties are read through that type's
        /// PropertyInfo objects.
        /// </summary>
        public void Update(object o)
        {
            CheckConnectionState();

            if (IsComposite)
                throw new Exception(Res.Connections.CompositeObject);

            string propertyName = GetKeyName(); // Example propertyName : CustomerKey or MerchandiseItemKey etc
            object key = Utils.GetProperty(o, propertyName);

            if (key == null)
                throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, propertyName));

            object oo = GetObjectById(key);
            foreach (PropertyInfo pi in oo.GetType().GetProperties())
            {
                object value = pi.GetValue(o, null);
                if (value != null)
                    pi.SetValue(oo, value, null);
            }

            MethodInfo mi = FetchMethodInfo(Name, Connection.OperationTypes.Update);
            InvokeWSMethod(mi, new object[] { oo, connection.GetContext(), connection.GetPolicy(mi.Name) });
        }

        /// <summary>
        /// Uses the same key walk as GetCompositeData, then sets the last segment. For
        /// "X:Lines:Details" with id "7", o.Lines is searched for key 7 and that element's Details
        /// is set to value. With only two segments the loop is skipped and the property is set on o
        /// itself.
        /// </summary>
        public void UpdateComposite(object o, string id, object value)
        {
            if (!IsComposite)
                throw new Exception(Res.Connections.NotCompositeObject);

            string[] nameParts = Name.Split(new string[] { ":" }, StringSplitOptions.None);
            string[] idParts = id.Split(new string[] { ";" }, StringSplitOptions.None);

            for (int i = 2; i < nameParts.Length; i++)
            {
                object[] obj = (object[])Utils.GetProperty(o, nameParts[i - 1]);
                if (obj == null)
                    throw new Exception(Res.Connections.CompositeParentNotInit);

                // Fall to lookup by key
                if (idParts.Length == i - 2)
                    throw new Exception(Res.Connections.IncompleteCompositeId);
                o = LookupObjectById(obj, idParts[i - 2]);
            }

            Utils.SetProperty(o, nameParts[nameParts.Length - 1], value);
        }

        public void Delete(object id)
        {
            CheckConnectionState();

            if (IsComposite)
                throw new Exception(Res.Connections.CompositeObject);

            lock (this)
            {
                MethodInfo mi = FetchMethodInfo(Name, Connection.OperationTypes.Delete);
                InvokeWSMethod(mi, new object[] { GetKey(id), connection.GetContext(), connection.GetPolicy(mi.Name) });
            }
        }

        public void Void(object id)
        {
            CheckConnectionState();

            if (IsComposite)
                throw new Exception(Res.Connections.CompositeObject);

            lock (this)
            {
                MethodInfo mi = FetchMethodInfo(Name, Connection.OperationTypes.Void);
                InvokeWSMethod(mi, new object[] { GetKey(id), connection.GetContext(), connection.GetPolicy(mi.Name) });
            }
        }

        #endregion

        private void CheckConnectionState()
        {
            if (!connection.IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);
        }

        /// <summary>
        /// The root entity's Read method takes its key as the first parameter; the constructor
        /// instantiates that parameter's type.
        /// </summary>
        private Type GetKeyType()
        {
            MethodInfo mi = FetchMethodInfo(FixName(Name), Connection.OperationTypes.Read);
            return mi.GetParameters()[0].ParameterType;
        }

        /// <summary>
        /// Accepts three forms of id. A Key is used as is, and an object of this entity's GP type
        /// yields the value of its key property. Anything else is written into the shared key's
        /// Value, and that shared object is returned, so its contents last only until the next
        /// call. id must not be null.
        /// </summary>
        private Key GetKey(object id)
        {
            Key k = id as Key;
            if (k == null && id.GetType() == Connection.GetGpType(Name))
                k = (Key)Utils.GetProperty(id, GetKeyName());
            if (k == null)
            {
                Utils.SetProperty(key, "Value", id);
                k = key;
            }

            return k;
        }

        /// <summary>
        /// The key property is the first public property of the entity type whose type has the same
        /// simple name as the key type. The result is cached per entity name for all instances, and
        /// no match throws KeyNotResolved.
        /// </summary>
        private string GetKeyName()
        {
            lock (keyNames)
            {
                if (!keyNames.Contains(Name))
                {
                    string kname = key.GetType().Name;
                    string pname = string.Empty;
                    foreach (PropertyInfo pi in Connection.GetGpType(Name).GetProperties())
                        if (pi.PropertyType.Name == kname)
                        {
                            pname = pi.Name;
                            break;
                        }

                    if (string.IsNullOrEmpty(pname))
                        throw new Exception(Res.Connections.KeyNotResolved);

                    keyNames[Name] = pname;
                }
            }

            return (string)keyNames[Name];
        }

        /// <summary>
        /// Reflection wraps a thrown service error in TargetInvocationException, so one level is
        /// unwrapped. A SoapException is then rewrapped with its Detail XML as the message, keeping
        /// the original as the inner exception.
        /// </summary>
        private object InvokeWSMethod(MethodInfo mi, object[] parameters)
        {
            object ret = null;

            try
            {
                ret = mi.Invoke(connection.GetService(), parameters);
            }
            catch (Exception ex)
            {
                Exception e = ex;

                if (ex.InnerException != null)
                    e = ex.InnerException;

                // Special treatment for Web-Services exceptions because details are lost otherwise.
                if (e is SoapException)
                    e = new Exception(((SoapException)e).Detail.InnerXml, e);

                throw e;
            }

            return ret;
        }

        /// <summary>
        /// The method name is the operation's format template filled with the GP name. That
        /// formatted name is the cache key, so different entities and operations get separate
        /// entries. A missing public method throws NoMethod.
        /// </summary>
        private static MethodInfo FetchMethodInfo(string gpName, Connection.OperationTypes operation)
        {
            string mname = string.Format(Connection.Consts.OperationMethod[(int)operation], gpName);
            lock (methodFullNames)
            {
                if (!methodFullNames.Contains(mname))
                {
                    MethodInfo mi = typeof(DynamicsGP).GetMethod(mname);
                    if (mi == null)
                        throw new Exception(string.Format(Res.Connections.NoMethod_1P, mname));

                    methodFullNames[mname] = mi;
                }
            }

            return (MethodInfo)methodFullNames[mname];
        }

        private Type GetNonNullableType(Type type)
        {
            Type ttype = type;

            // Take the generic type if this is a Nullable<> type.
            if (ttype.IsGenericType && ttype.GetGenericTypeDefinition() == typeof(Nullable<>))
                ttype = Nullable.GetUnderlyingType(ttype);

            // Special treatment of Picklists!
            if (ttype.Name.Equals("Picklist"))
                ttype = Connection.GetGpType("GenericDisplayValue");

            return ttype;
        }

        /// <summary>
        /// Only string, bool, int, DateTime, decimal, Guid, short and enums count as simple. Every
        /// other type, including long, double and arrays such as string[], counts as complex.
        /// Callers unwrap Nullable first, because int? itself would count as complex.
        /// </summary>
        internal static bool IsComplexType(Type type)
        {
            return (type != typeof(string) &&
                type != typeof(bool) &&
                type != typeof(int) &&
                type != typeof(System.DateTime) &&
                type != typeof(decimal) &&
                type != typeof(Guid) &&
                type != typeof(short) &&
                !type.IsSubclassOf(typeof(Enum)));
        }

        /// <summary>
        /// Flattens o's public properties into Property entries, recursing into complex members
        /// with the accumulated prefix. For example, City inside Address is listed as
        /// "Address:City".
        /// </summary>
        private void WalkObject(object o, string name, ArrayList list)
        {
            foreach (PropertyInfo pi in o.GetType().GetProperties())
            {
                // Arrays of complex elements are left out of the flat list. A string[] passes the
                // array test, then fails the constructor check below and ends up as a simple
                // column.
                Type t = GetNonNullableType(pi.PropertyType);

                // Stop recursion for Arrays
                if (t.IsArray && IsComplexType(t.GetElementType()))
                    continue;

                // Handle xml:Text[] type Items.
                if (pi.Name.Equals("Item"))
                {
                    // Each XmlElement attribute on Item names one allowed choice type and produces
                    // the "Item:TypeName" pair that SetPropertyValue and GetPropertyValue expect.
                    // A simple choice becomes one column typed from the Item property itself; a
                    // complex one is walked under that prefix.
                    object[] custom = pi.GetCustomAttributes(typeof(XmlElementAttribute), true);
                    foreach (XmlElementAttribute xea in custom)
                    {
                        string pname = name + pi.Name + ":" + xea.Type.Name;
                        if (!IsComplexType(xea.Type))
                        {
                            Property p = new Property(pi);
                            p.Name = pname;
                            list.Add(p);
                        }
                        else
                        {
                            object obj = xea.Type.GetConstructor(new Type[0]).Invoke(new object[0]);
                            WalkObject(obj, pname + ":", list);
                        }
                    }
                }
                // Complex types : Enumerate all it's sub-properties
                else if (IsComplexType(t) && t.GetConstructor(new Type[0]) != null)
                {
                    // Only complex types with a public parameterless constructor reach this
                    // branch. One without such a constructor falls through to a simple column.
                    object obj = t.GetConstructor(new Type[0]).Invoke(new object[0]);
                    WalkObject(obj, name + pi.Name + ":", list);
                }
                // Simple type
                else
                {
                    Property p = new Property(pi);
                    p.Name = name + pi.Name;
                    // Only a Value whose prefix starts with "Reference" is marked as key. For
                    // example, "ReferenceKey:Value" is marked but "Key:Value" and a top-level
                    // Value are not.
                    p.IsKey = name.StartsWith("Reference") && pi.Name.Equals("Value", StringComparison.OrdinalIgnoreCase);
                    list.Add(p);
                }
            }
        }

        /// <summary>
        /// The criteria type is the first parameter of the root entity's ReadSummary method.
        /// FixName leaves an already fixed name unchanged, so GetData's pre-fixed name gives the
        /// same result.
        /// </summary>
        internal static Type GetCriteriaType(string gpName)
        {
            gpName = FixName(gpName);
            MethodInfo mi = FetchMethodInfo(gpName, Connection.OperationTypes.ReadSummary);
            return mi.GetParameters()[0].ParameterType;
        }

        /// <summary>
        /// Drops everything from the first colon and maps every InventoriedItem subtype to
        /// "InventoriedItem"; for example, "A:B" becomes "A". The result names the entity whose
        /// read methods serve this object.
        /// </summary>
        internal static string FixName(string name)
        {
            string tname = name;

            int pos = tname.IndexOf(":");
            if (pos != -1)
                tname = tname.Substring(0, pos);
            if (Connection.GetGpType(tname).IsSubclassOf(typeof(InventoriedItem)))
                tname = "InventoriedItem";

            return tname;
        }

        /// <summary>
        /// Returns the first public property whose name ends with the given text, so "Key" matches
        /// "CustomerKey". It returns null when none matches.
        /// </summary>
        private PropertyInfo FindPropertyByName(Type t, string name)
        {
            PropertyInfo pi = null;
            foreach (PropertyInfo tpi in t.GetProperties())
                if (tpi.Name.EndsWith(name))
                {
                    pi = tpi;
                    break;
                }

            return pi;
        }

        /// <summary>
        /// An array element is matched through its "...Items" property and that object's "...Key"
        /// property. id is converted to the key property's type with Convert.ChangeType, so "7"
        /// becomes 7 for an int key, and compared by Equals in a linear scan. No match throws
        /// ObjectNotFoundForKey.
        /// </summary>
        private object LookupObjectById(object[] objs, string id)
        {
            object obj = null;

            PropertyInfo iTypePI = FindPropertyByName(objs.GetType().GetElementType(), "Items");
            PropertyInfo keyPI = FindPropertyByName(iTypePI.PropertyType, "Key");
            object ikey = Convert.ChangeType(id, keyPI.PropertyType);

            int objectCount = objs.Length;
            for (int i = 0; i < objectCount; i++)
            {
                object tobj = objs[i];
                object titems = iTypePI.GetValue(tobj, null);
                if (keyPI.GetValue(titems, null).Equals(ikey))
                {
                    obj = tobj;
                    break;
                }
            }

            if (obj == null)
                throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, id));

            return obj;
        }

        /// <summary>
        /// Tries Value, EqualValue, LikeValue, GreaterThanValue and then Name + "Value", in that
        /// order. The first one found gets a greater-than restriction holding the cursor, replacing
        /// anything the criteria XML set there.
        /// </summary>
        private void SetLastId(object criteria, ref string lastId)
        {
            Type t = criteria.GetType();

            PropertyInfo filter = t.GetProperty("Value");
            if (filter == null)
            {
                filter = t.GetProperty("EqualValue");
                if (filter == null)
                {
                    filter = t.GetProperty("LikeValue");
                    if (filter == null)
                    {
                        filter = t.GetProperty("GreaterThanValue");
                        if (filter == null)
                        {
                            // Final backup! Property named after the object.
                            filter = t.GetProperty(Name + "Value");
                        }
                    }
                }
            }

            // lastId being passed here as EOF will disable lastId assigning later.
            if (filter == null)
                lastId = EOF;
            else
                filter.SetValue(criteria, FormatLookupValue(filter, lastId), null);
        }

        /// <summary>
        /// The case is chosen by the property type's simple name. For Int32 the cursor goes through
        /// Convert.ToInt32, so a null cursor becomes GreaterThan 0 while an empty string throws.
        /// String restrictions carry the cursor text unchanged, and any other type throws NotImpl.
        /// </summary>
        private object FormatLookupValue(PropertyInfo pi, string value)
        {
            object rv = null;
            string type = pi.PropertyType.Name;

            // Fills in the GreaterThan property of the matching restriction.
            if (type == "ListRestrictionOfInt32")
            {
                rv = new LikeRestrictionOfNullableOfInt32()
                {
                    GreaterThan = Convert.ToInt32(value),
                };
            }
            else if (type == "LikeRestrictionOfString")
            {
                rv = new LikeRestrictionOfString()
                {
                    GreaterThan = value,
                };
            }
            else if (type == "BetweenRestrictionOfString")
            {
                rv = new BetweenRestrictionOfString()
                {
                    GreaterThan = value
                };
            }
            else
                throw new Exception(string.Format(Res.Connections.NotImpl_1P, pi.PropertyType.Name));

            return rv;
        }
    }
}
