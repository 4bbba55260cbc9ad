/*
 * Exposes one Dynamics GP web-service entity type, chosen by name, through reflection over the
 * DynamicsGP proxy. Service methods are found by formatting an operation pattern with the entity
 * name and are cached in static tables. The key type comes from the Read method's first parameter.
 * Records are read a page at a time through a string iterator and written through Create, Update,
 * Delete and Void. Their shapes are flattened into dotted property paths, which SetPropertyValue
 * and GetPropertyValue walk. A dotted name such as "A.B" denotes a composite: an array nested in
 * parent records, reached through ';'-separated sequence-number keys.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;
using System.Linq;
using System.Text;
using System.Collections;
using System.Xml.Serialization;
using System.Reflection;
using System.Globalization;
using System.Web.Services.Protocols;
using System.Web.Services;
using WelreRio.SqlServer.SSIS;
using WelreRio.Dynamics.Gp.Service;

namespace WelreRio.Dynamics.Gp
{
    /// <summary>
    /// Each instance keeps one reusable key object and one XML buffer. Calls that fill the key lock
    /// on the instance, and every GetPropertyValue call on the instance shares the buffer.
    /// </summary>
    internal class GpObject : IObject
    {
        /// <summary>
        /// The key type is resolved from the Read method up front, so constructing an object whose
        /// name has no Read method throws here. For keys derived from GreatPlainsKey, the company
        /// is copied once from the connection context; _GetKey later changes only Id, so the
        /// company stays in place.
        /// </summary>
        public GpObject(Connection connection, string name)
        {
            m_connection = connection;
            m_name = name;

            // get key type
            m_key = (WelreRio.Dynamics.Gp.Service.Key)_GetKeyType().GetConstructor(new System.Type[] {}).Invoke(new object[] {});
            if (m_key.GetType().IsSubclassOf(typeof(GreatPlainsKey)))
            {
                var context = (WelreRio.Dynamics.Gp.Service.Context)m_connection.GetContext();
                ((WelreRio.Dynamics.Gp.Service.GreatPlainsKey)m_key).CompanyKey = (WelreRio.Dynamics.Gp.Service.CompanyKey)context.OrganizationKey;
            }

            m_sb = new System.Text.StringBuilder();
            m_settings = WelreRio.SqlServer.SSIS.Utils.GetDefaultXmlSettings();
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// A name containing a dot is composite, e.g. "A.B" is the B array inside A records.
        /// Create, Update, Delete, Void and GetData reject composites, which are reached through
        /// GetCompositeData and UpdateComposite.
        /// </summary>
        public bool IsComposite
        {
            get
            {
                return m_name.Contains(".");
            }
        }

        /// <summary>
        /// Builds a fresh instance and flattens its shape into leaf properties named by dotted
        /// path. summary selects the ReadSummary row type instead of the full record.
        /// </summary>
        public IProperty[] GetProperties(bool summary)
        {
            var result = new ArrayList();
            _GetProperties(NewObject(summary), string.Empty, result);
            return (IProperty[])result.ToArray(typeof(IProperty));
        }

        public object NewObject(bool summary)
        {
            Type type = null;
            if (IsComposite)
            {
                // The composite element type is resolved once and cached. For "A.B.C" the walk
                // starts at GP type A, takes the element type of array property B, then that of C.
                if (m_compositeType == null)
                {
                    string[] split = Name.Split('.');
                    m_compositeType = Connection.GetGpType(split[0]);
                    for (int i = 1; i < split.Length; i++)
                    {
                        PropertyInfo pi = m_compositeType.GetProperty(split[i]);
                        m_compositeType = pi.PropertyType.GetElementType();
                    }
                }
                type = m_compositeType;
            }
            else if (summary)
            {
                // Summary rows are the element type of the array that the ReadSummary method
                // returns.
                MethodInfo mi = _GetMethod(Name, Connection.OperationTypes.ReadSummary);   // mi is not null
                type = mi.ReturnType.GetElementType();
            }
            else
            {
                type = Connection.GetGpType(Name);
            }
            // A Workflow record is built as ApprovalWorkflow instead.
            if (type == typeof(Workflow))
            {
                type = typeof(ApprovalWorkflow);
            }
            ConstructorInfo ci = type.GetConstructor(new Type[] { });
            return ci.Invoke(new object[] { });
        }

        /// <summary>
        /// Walks every path segment but the last and creates any null intermediate object with its
        /// parameterless constructor, so one leaf write builds the whole chain.
        /// </summary>
        public void SetPropertyValue(object instance, string property, object value)
        {
            if (instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }

            if (string.IsNullOrEmpty(property))
            {
                throw new System.ArgumentNullException("property");
            }

            object currentInstance = instance;
            Type currentType = instance.GetType();
            string[] names = property.Split('.');
            int namesLength = names.Length;
            for (int i = 0; i < namesLength - 1; i++)
            {
                PropertyInfo pi = currentType.GetProperty(names[i]);
                if (pi == null)
                {
                    throw new System.Exception(string.Format(Res.Connections.PropertyNotFound_1P, property));
                }
                currentType = _GetType(pi.PropertyType);
                // An "Item" segment is a choice property: the following segment names the GP type
                // to put in it, so the pair consumes two segments. When that type is simple, Item
                // itself gets the value parsed by Enum.Parse against that type, and any remaining
                // path is ignored. For example, "Item.T" with "X" sets Item to T.X.
                if (pi.Name.Equals("Item"))
                {
                    ++i;
                    currentType = Connection.GetGpType(names[i]);
                    if (!IsComplexType(currentType))
                    {
                        WelreRio.SqlServer.SSIS.Utils.SetProperty(currentInstance, "Item", value == null ? null : Enum.Parse(currentType, value.ToString()));
                        return;
                    }
                }
                object currentValue = pi.GetValue(currentInstance, null);
                if (currentValue == null)
                {
                    currentValue = currentType.GetConstructor(new System.Type[] { }).Invoke(new object[] { });
                    pi.SetValue(currentInstance, currentValue, null);
                }
                currentInstance = currentValue;
            }

            PropertyInfo propInfo = currentType.GetProperty(names[namesLength - 1]);
            if (propInfo == null)
            {
                throw new System.Exception(string.Format(Res.Connections.PropertyNotFound_1P, property));
            }

            // A null value clears the leaf directly, without conversion.
            if (value == null)
            {
                propInfo.SetValue(currentInstance, null, null);
            }
            else
            {
                // Values are converted to the unwrapped leaf type. Text uses ToString, enums and
                // Guids are parsed from their text, and string arrays are split on "\n", the
                // inverse of GetPropertyValue's join. Anything else goes through
                // Convert.ChangeType, which throws when no conversion exists.
                currentType = _GetType(propInfo.PropertyType);
                if (currentType == typeof(System.String))
                {
                    value = value.ToString();
                }
                else if (currentType.IsSubclassOf(typeof(System.Enum)))
                {
                    value = System.Enum.Parse(currentType, value.ToString());
                }
                else if (currentType == typeof(System.Guid))
                {
                    value = new System.Guid(value.ToString());
                }
                else if (currentType == typeof(string[]))
                {
                    value = value.ToString().Split(new string[] { "\n" }, StringSplitOptions.None);
                }
                else
                {
                    value = System.Convert.ChangeType(value, currentType);
                }
                propInfo.SetValue(currentInstance, value, null);
            }
        }

        /// <summary>
        /// Reads a dotted path without creating anything. A null found along the way returns null,
        /// while a segment naming no property throws.
        /// </summary>
        public object GetPropertyValue(object instance, string property)
        {
            object currentInstance = instance;

            if (instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }

            if (string.IsNullOrEmpty(property))
            {
                throw new System.ArgumentNullException("property");
            }

            System.Reflection.PropertyInfo pi = null;
            System.Type currentType = instance.GetType();
            string[] names = property.Split('.');
            int namesLength = names.Length;
            for (int i = 0; i < namesLength; i++)
            {
                pi = currentType.GetProperty(names[i]);
                if (pi == null)
                {
                    throw new System.Exception(string.Format(Res.Connections.PropertyNotFound_1P, property));
                }
                currentType = _GetType(pi.PropertyType);
                // For a choice property the next segment names the expected type. If Item is empty
                // or holds an instance of another type, the result is null; e.g. "Item.T.X" on an
                // Item holding a U returns null.
                if (pi.Name.Equals("Item"))
                {
                    ++i;
                    currentType = Connection.GetGpType(names[i]);
                    if (pi.GetValue(currentInstance, null) == null || pi.GetValue(currentInstance, null).GetType() != currentType)
                    {
                        return null;
                    }
                }
                object currentValue = pi.GetValue(currentInstance, null);
                if (currentValue == null)
                {
                    return null;
                }
                currentInstance = currentValue;
            }

            // An Item path converts by the chosen type rather than by Item's declared type.
            currentType = pi.Name.Equals("Item") ? currentType : _GetType(pi.PropertyType);
            // Enums become text, string arrays become "\n"-joined text, and other complex values
            // become XML. The string[] test must come before IsComplexType, which also counts
            // string[] as complex.
            if (currentType.IsSubclassOf(typeof(System.Enum)))
            {
                currentInstance = currentInstance.ToString();
            }
            else if (currentType == typeof(string[]))
            {
                currentInstance = string.Join("\n", (string[])currentInstance);
            }
            else if (IsComplexType(currentType))
            {
                // The XML goes into the instance's reused buffer; ToString copies it out before
                // any later call clears the buffer.
                XmlSerializer xs = new XmlSerializer(currentType);
                m_sb.Length = 0;    // clear the buffer
                xs.Serialize(XmlWriter.Create(m_sb, m_settings), currentInstance);
                currentInstance = m_sb.ToString();
            }

            return currentInstance;
        }

        /// <summary>
        /// Composite names read their root record, because FixName drops the path. The lock covers
        /// _GetKey, which may write the id into the shared m_key before it is passed to the
        /// service.
        /// </summary>
        public object GetObjectById(object id)
        {
            _CheckConnected();

            lock (this)
            {
                var mi = _GetMethod(FixName(Name), Connection.OperationTypes.Read);
                var result = _InvokeMethod(mi, new object[] { _GetKey(id), m_connection.GetContext() });
                return result;
            }
        }

        /// <summary>
        /// Returns one page per call. iterator carries the last key Id between calls and becomes
        /// "_NOT_SUPPORTED_" once paging ends or the type has no usable id criterion. After that,
        /// the next call returns null.
        /// </summary>
        public object[] GetData(string criteriaXML, bool summary, ref string iterator)
        {
            object[] result = null;

            if (iterator == "_NOT_SUPPORTED_")
            {
                return result;
            }

            _CheckConnected();

            if (IsComposite)
            {
                throw new System.Exception(Res.Connections.CompositeObject);
            }

            var objName = FixName(Name);
            var critType = GetCriteriaType(objName);

            object criteria = null;
            // An empty criteriaXML gives unrestricted criteria; otherwise the XML must deserialize
            // to the ReadSummary parameter type.
            if (string.IsNullOrEmpty(criteriaXML))
            {
                criteria = critType.GetConstructor(new System.Type[] { }).Invoke(new object[] { });
            }
            else
            {
                var xs = new XmlSerializer(critType);
                criteria = xs.Deserialize(new StringReader(criteriaXML));
            }
            if (Connection.GetGpType(Name).IsSubclassOf(typeof(InventoriedItem))) // Item NEEDS InventoralType to restrict ItemType!!
            {
                // FixName routes every inventoried item kind to the shared InventoriedItem
                // methods, so only this restriction separates the kinds. For the same reason, Name
                // must be a member of InventoriedItemType.
                var inventoConst = (InventoriedItemCriteria)criteria;
                inventoConst.Type = new ListRestrictionOfNullableOfInventoriedItemType();
                inventoConst.Type.EqualValue = (InventoriedItemType)Enum.Parse(typeof(InventoriedItemType), Name);
            }
            _SetupIterator(criteria, ref iterator);

            var mi = _GetMethod(objName, Connection.OperationTypes.ReadSummary);  // mi is not null

            var service = (DynamicsGP)m_connection.GetService();
            var context = (Context)m_connection.GetContext();
            result = (object[])mi.Invoke(service, new object[] { criteria, context });
            // A page under 1000 rows is treated as the last. Otherwise the key Id of the last row
            // becomes the next lower bound: 1000 rows ending at Id "X" give iterator "X", and the
            // next call asks for Ids greater than "X". If that next call returns an empty page,
            // its length 0 sets the end marker.
            if (iterator != "_NOT_SUPPORTED_")
            {
                if (result.Length < 1000)
                {
                    iterator = "_NOT_SUPPORTED_";
                }
                else
                {
                    var obj0 = WelreRio.SqlServer.SSIS.Utils.GetProperty(result[result.Length - 1], _GetKeyProperty());
                    iterator = (string)WelreRio.SqlServer.SSIS.Utils.GetProperty(obj0, "Id");
                }
            }
            if (!summary)
            {
                // Detail mode re-reads each summary row through Read by its key, one service call
                // per row. Rows whose type name does not end in "Summary" are already full and are
                // kept.
                if (result.Length > 0 && result[0].GetType().Name.EndsWith("Summary"))
                {
                    mi = _GetMethod(objName, Connection.OperationTypes.Read);  // mi is not null

                    int count = result.Length;
                    object[] data = new object[count];
                    for (int i = 0; i < count; i++)
                    {
                        var key = WelreRio.SqlServer.SSIS.Utils.GetProperty(result[i], _GetKeyProperty());
                        data[i] = mi.Invoke(service, new object[] { key, context });
                    }
                    result = data;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the array that the composite name ends in, taken from a parent instance. key
        /// holds one ';'-separated sequence number per intermediate array. For "A.B.C" with key
        /// "3", B is read, its element numbered 3 is chosen, and that element's C array is
        /// returned.
        /// </summary>
        public object[] GetCompositeData(object instance, string key)
        {
            if (!IsComposite)
            {
                throw new System.Exception(Res.Connections.NotCompositeObject);
            }

            object[] attributes = null;
            string[] split = Name.Split('.');
            string[] keys = key.Split(';');
            int keysCount = 0;
            for (int i = 1; i < split.Length; i++)
            {
                try
                {
                    attributes = (object[])WelreRio.SqlServer.SSIS.Utils.GetProperty(instance, split[i]);
                }
                catch
                {
                    continue;
                }
                // A null array ends the walk early and is returned as null.
                if (attributes == null || i == split.Length - 1)
                {
                    break;
                }
                if (keysCount == keys.Length)
                {
                    throw new System.Exception(Res.Connections.IncompleteCompositeId);
                }
                instance = _FindInstance(attributes, keys[keysCount]);
                keysCount++;
            }

            return attributes;
        }

        /// <summary>
        /// The connection's policy, looked up by the resolved method name, is passed as the third
        /// argument, as it is in Update, Delete and Void.
        /// </summary>
        public void Create(object data)
        {
            _CheckConnected();

            if (IsComposite)
            {
                throw new Exception(Res.Connections.CompositeObject);
            }

            var mi = _GetMethod(Name, Connection.OperationTypes.Create);  // mi is not null
            _InvokeMethod(mi, new object[] { data, m_connection.GetContext(), m_connection.GetPolicy(mi.Name) });
        }

        /// <summary>
        /// Merges rather than replaces: the stored record is fetched by the key taken from data,
        /// every non-null property of data is copied onto it, and the merged record is sent. A null
        /// in data therefore leaves the stored value unchanged. data must be of the type Read
        /// returns, since its values are read through that type's PropertyInfo objects.
        /// </summary>
        public void Update(object data)
        {
            _CheckConnected();

            if (IsComposite)
            {
                throw new System.Exception(Res.Connections.CompositeObject);
            }
            string keyColumnName = _GetKeyProperty();
            object key = WelreRio.SqlServer.SSIS.Utils.GetProperty(data, keyColumnName);
            if (key == null)
            {
                throw new System.Exception(string.Format(Res.Connections.PropertyNotFound_1P, keyColumnName));
            }
            var dataInDB = GetObjectById(key);
            PropertyInfo[] pis = dataInDB.GetType().GetProperties();
            foreach (var pi in pis)
            {
                var newVal = pi.GetValue(data, null);
                if (newVal != null)
                {
                    pi.SetValue(dataInDB, newVal, null);
                }
            }
            var mi = _GetMethod(Name, Connection.OperationTypes.Update);  // mi is not null
            _InvokeMethod(mi, new object[] { dataInDB, m_connection.GetContext(), m_connection.GetPolicy(mi.Name) });
        }

        /// <summary>
        /// Replaces the last array of the composite path on the element that key selects. For
        /// "A.B.C" with key "3", the B element numbered 3 gets list as its C. For "A.B" no key is
        /// used and B is set on instance itself. A null intermediate array throws instead of being
        /// created.
        /// </summary>
        public void UpdateComposite(object instance, string key, object list)
        {
            if (!IsComposite)
            {
                throw new Exception(Res.Connections.NotCompositeObject);
            }
            string[] split = Name.Split('.');
            string[] keys = key.Split(';');
            for (int i = 2; i < split.Length; i++)
            {
                object[] attributes = (object[])WelreRio.SqlServer.SSIS.Utils.GetProperty(instance, split[i - 1]);
                if (attributes == null)
                {
                    throw new System.Exception(Res.Connections.CompositeParentNotInit);
                }
                if (keys.Length == i - 2)
                {
                    throw new System.Exception(Res.Connections.IncompleteCompositeId);
                }
                instance = _FindInstance(attributes, keys[i - 2]);
            }
            WelreRio.SqlServer.SSIS.Utils.SetProperty(instance, split[split.Length - 1], list);
        }

        /// <summary>
        /// Locks for the same reason as GetObjectById: _GetKey may reuse the shared key object.
        /// </summary>
        public void Delete(object id)
        {
            _CheckConnected();

            if (IsComposite)
            {
                throw new System.Exception(Res.Connections.CompositeObject);
            }

            lock (this)
            {
                var mi = _GetMethod(Name, Connection.OperationTypes.Delete);  // mi is not null
                _InvokeMethod(mi, new object[] { _GetKey(id), m_connection.GetContext(), m_connection.GetPolicy(mi.Name) });
            }
        }

        public void Void(object id)
        {
            _CheckConnected();

            if (IsComposite)
            {
                throw new System.Exception(Res.Connections.CompositeObject);
            }

            lock (this)
            {
                var mi = _GetMethod(Name, Connection.OperationTypes.Void);  // mi is not null
                _InvokeMethod(mi, new object[] { _GetKey(id), m_connection.GetContext(), m_connection.GetPolicy(mi.Name) });
            }
        }

        private void _CheckConnected()
        {
            if (!m_connection.IsConnected())
            {
                throw new System.Exception(Res.Connections.ErrNotConnected);
            }
        }

        /// <summary>
        /// The Read method takes the key first and the context second, so the key type is its first
        /// parameter's type.
        /// </summary>
        private System.Type _GetKeyType()
        {
            var methodName = FixName(Name);

            var mi = _GetMethod(methodName, Connection.OperationTypes.Read);  // mi is not null
            var key = mi.GetParameters()[0].ParameterType;

            return key;
        }

        /// <summary>
        /// Accepts three forms of id: a ready key, a whole record of this object's exact GP type
        /// (its key property is used), or a bare id written into m_key. The bare-id case returns
        /// the same m_key object every time, so callers hold the lock until the service call ends.
        /// </summary>
        private WelreRio.Dynamics.Gp.Service.Key _GetKey(object id)
        {
            WelreRio.Dynamics.Gp.Service.Key key = id as WelreRio.Dynamics.Gp.Service.Key;
            if (key == null)
            {
                if (id.GetType() == Connection.GetGpType(Name))
                {
                    key = (WelreRio.Dynamics.Gp.Service.Key)WelreRio.SqlServer.SSIS.Utils.GetProperty(id, _GetKeyProperty());
                }
            }
            if (key == null)
            {
                // key is expected to hold only string identifier, make sure we don't mess context
                WelreRio.SqlServer.SSIS.Utils.SetProperty(m_key, "Id", id);
                key = m_key;
            }
            return key;
        }

        /// <summary>
        /// Finds, once per object name, the first property of the GP type whose type name equals
        /// the key's type name. The result is cached in a static table shared by all instances. A
        /// type without such a property throws.
        /// </summary>
        private string _GetKeyProperty()
        {
            lock (g_objectKey)
            {
                if (!g_objectKey.Contains(Name))
                {
                    var keyName = m_key.GetType().Name;
                    var keyProperty = string.Empty;
                    Type objType = Connection.GetGpType(Name);
                    PropertyInfo[] pis = objType.GetProperties();
                    foreach (var pi in pis)
                    {
                        if (pi.PropertyType.Name == keyName)
                        {
                            keyProperty = pi.Name;
                            break;
                        }
                    }
                    if (string.IsNullOrEmpty(keyProperty))
                    {
                        throw new System.Exception("Unable to find object key property.");
                    }
                    g_objectKey[Name] = keyProperty;
                }
            }
            return (string)g_objectKey[Name];
        }

        /// <summary>
        /// Exceptions from the reflected call arrive wrapped, so the inner exception is rethrown. A
        /// SOAP fault becomes an Exception whose message is the fault detail's XML, with the fault
        /// kept as the inner exception.
        /// </summary>
        private object _InvokeMethod(MethodInfo mi, object[] parameters)
        {
            object result = null;
            try
            {
                result = mi.Invoke(m_connection.GetService(), parameters);
            }
            catch (Exception ex)
            {
                Exception exception = ex;
                if (ex.InnerException != null)
                {
                    exception = ex.InnerException;
                }

                if (exception is SoapException)
                {
                    exception = new Exception(((SoapException)exception).Detail.InnerXml, exception);
                }
                throw exception;
            }
            return result;
        }

        /// <summary>
        /// Builds the method name by formatting the operation's pattern with the object type under
        /// invariant culture, and caches the lookup statically across all instances. An unknown
        /// name throws, which is why callers treat the result as non-null.
        /// </summary>
        private static MethodInfo _GetMethod(string objectType, Connection.OperationTypes operation)
        {
            string methodName = string.Format(CultureInfo.InvariantCulture, Connection.Consts.OperationMethod[(int)operation], objectType);
            lock (g_methods)
            {
                if (!g_methods.Contains(methodName))
                {
                    MethodInfo mi = typeof(DynamicsGP).GetMethod(methodName);
                    if (mi == null)
                    {
                        throw new System.Exception(string.Format("'{0}' method not found.", methodName));
                    }
                    g_methods[methodName] = mi;
                }
            }
            return (MethodInfo)g_methods[methodName];
        }

        /// <summary>
        /// Unwraps Nullable&lt;T&gt; and maps any type named "Amount" to the GP MoneyAmount type,
        /// so amounts are walked and converted as MoneyAmount.
        /// </summary>
        private Type _GetType(Type type)
        {
            Type currentType = type;
            if (currentType.IsGenericType && currentType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                currentType = Nullable.GetUnderlyingType(currentType);
            }
            if (currentType.Name.Equals("Amount"))
            {
                currentType = Connection.GetGpType("MoneyAmount");
            }
            return currentType;
        }

        /// <summary>
        /// Everything other than these primitives and enums counts as complex, including string[],
        /// long and double.
        /// </summary>
        static internal bool IsComplexType(Type type)
        {
            return type != typeof(string)
                && type != typeof(bool)
                && type != typeof(int)
                && type != typeof(DateTime)
                && type != typeof(decimal)
                && type != typeof(Guid)
                && type != typeof(short)
                && !type.IsSubclassOf(typeof(Enum));
        }

        /// <summary>
        /// Recursively flattens a type into leaf Property entries named by their dotted path from
        /// root. Arrays of complex elements are left out. A complex type without a parameterless
        /// constructor, such as string[], becomes a single text leaf. Instances are built only to
        /// reach their types.
        /// </summary>
        private void _GetProperties(object obj, string root, ArrayList result)
        {
            PropertyInfo[] pis = obj.GetType().GetProperties();
            foreach (PropertyInfo pi in pis)
            {
                Type currentType = _GetType(pi.PropertyType);
                if (currentType.IsArray && IsComplexType(currentType.GetElementType()))
                {
                    continue;
                }
                // For a choice property, each XmlElement attribute gives one branch
                // "Item.TypeName". Complex branches are expanded; simple ones become leaves typed
                // from Item's declared property, not from the branch type.
                if (pi.Name.Equals("Item"))
                {
                    var atributes = (XmlElementAttribute[])pi.GetCustomAttributes(typeof(XmlElementAttribute), true);
                    foreach (var xea in atributes)
                    {
                        var name = root + pi.Name + "." + xea.Type.Name;
                        if (IsComplexType(xea.Type))
                        {
                            Object child = xea.Type.GetConstructor(new System.Type[] { }).Invoke(new object[] { });
                            _GetProperties(child, name + ".", result);
                        }
                        else
                        {
                            var prop = new Property(pi);
                            prop.Name = name;
                            result.Add(prop);
                        }
                    }
                }
                else if (IsComplexType(currentType) && currentType.GetConstructor(new Type[] { }) != null)
                {
                    Object child = currentType.GetConstructor(new System.Type[] { }).Invoke(new object[] { });
                    _GetProperties(child, root + pi.Name + ".", result);
                }
                else
                {
                    var prop = new Property(pi);
                    prop.Name = root + pi.Name;
                    // Only an Id directly under the top-level Key property counts as a key,
                    // matched without regard to case: "Key.Id" qualifies, "Header.Key.Id" does
                    // not.
                    prop.IsKey = (root.StartsWith("Key.") && pi.Name.Equals("Id", StringComparison.OrdinalIgnoreCase));
                    result.Add(prop);
                }
            }
        }

        /// <summary>
        /// The criteria type is the first parameter of the ReadSummary method for the root name.
        /// </summary>
        internal static Type GetCriteriaType(string obj)
        {
            var objName = FixName(obj);

            MethodInfo mi = _GetMethod(objName, Connection.OperationTypes.ReadSummary);
            return mi.GetParameters()[0].ParameterType;
        }

        /// <summary>
        /// Reduces a composite name to its root segment, e.g. "A.B.C" to "A".
        /// </summary>
        internal static string FixName(string name)
        {
            var result = name;
            var idx = result.IndexOf(".");
            if (idx != -1)
            {
                result = result.Substring(0, idx);
            }

            if (Connection.GetGpType(result).IsSubclassOf(typeof(InventoriedItem)))
            {
                result = "InventoriedItem"; // make it generic, so to hanlde all InventoriedItem objects
            }

            return result;
        }

        /// <summary>
        /// Returns the first property, in reflection order, whose name ends with suffix, or null
        /// when none does.
        /// </summary>
        private PropertyInfo _FindProperty(Type type, string suffix)
        {
            PropertyInfo foundProperty = null;
            PropertyInfo[] props = type.GetProperties();
            foreach (PropertyInfo property in props)
            {
                if (property.Name.EndsWith(suffix))
                {
                    foundProperty = property;
                    break;
                }
            }
            return foundProperty;
        }

        /// <summary>
        /// Picks the array element whose key's SequenceNumber equals key converted to that
        /// property's type. For example, key "2" against an int SequenceNumber matches the element
        /// numbered 2. No match throws.
        /// </summary>
        private object _FindInstance(object[] list, string key)
        {
            object instance = null;

            Type keyType = list.GetType().GetElementType();
            var keyProperty = _FindProperty(keyType, "Key");
            Type keyIdType = keyProperty.PropertyType;
            var keySequenceProperty = _FindProperty(keyIdType, "SequenceNumber");
            object keyValue = System.Convert.ChangeType(key, keySequenceProperty.PropertyType);

            int listCount = list.Length;
            for (int i = 0; i < listCount; i++)
            {
                object obj = list[i];
                object key2 = keyProperty.GetValue(obj, null);
                object valueObj = keySequenceProperty.GetValue(key2, null);
                if (valueObj.Equals(keyValue))
                {
                    instance = obj;
                    break;
                }
            }
            if (instance == null)
            {
                throw new System.Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, key));
            }

            return instance;
        }

        /// <summary>
        /// Puts a GreaterThan bound built from the iterator on the first criteria property found
        /// among Id, DocumentId, ItemId, GLAccountId and Name followed by "KeyId". This replaces
        /// any restriction the caller's criteria had there. When none of them exists, paging is
        /// marked unsupported and the query runs without a bound.
        /// </summary>
        private void _SetupIterator(object criteria, ref string iteratorRef)
        {
            Type critType = criteria.GetType();
            PropertyInfo[] pis = new PropertyInfo[] {
                critType.GetProperty("Id"),
                critType.GetProperty("DocumentId"),
                critType.GetProperty("ItemId"),
                critType.GetProperty("GLAccountId"),
                critType.GetProperty(Name + "KeyId")
            };
            foreach (PropertyInfo pi in pis)
            {
                if (pi != null)
                {
                    pi.SetValue(criteria, _GetCriteriaValue(pi, iteratorRef), null);
                    return;
                }
            }
            // iterator is not supported for object type
            iteratorRef = "_NOT_SUPPORTED_";
        }

        /// <summary>
        /// Only these three restriction types can carry the bound. For the integer one, a null
        /// iterator converts to 0.
        /// </summary>
        private object _GetCriteriaValue(PropertyInfo pi, string iteratorRef)
        {
            object result = null;
            switch (pi.PropertyType.Name)
            {
                case "LikeRestrictionOfNullableOfInt32":
                    result = new LikeRestrictionOfNullableOfInt32() { GreaterThan = Convert.ToInt32(iteratorRef) };
                    break;
                case "LikeRestrictionOfString":
                    result = new LikeRestrictionOfString() { GreaterThan = iteratorRef };
                    break;
                case "BetweenRestrictionOfString":
                    result = new BetweenRestrictionOfString() { GreaterThan = iteratorRef };
                    break;
                default:
                    throw new System.Exception(string.Format("'{0}' criteria type not handled.", pi.PropertyType.Name));
            }
            return result;
        }

        private Connection m_connection = null;
        private string m_name = null;
        /// <summary>
        /// Cached element type of a composite name, filled by the first NewObject call.
        /// </summary>
        private System.Type m_compositeType = null;
        /// <summary>
        /// Static caches shared by all instances: method lookups keyed by formatted method name,
        /// and key property names keyed by object name.
        /// </summary>
        private static Hashtable g_methods = new Hashtable();
        private static Hashtable g_objectKey = new Hashtable();
        /// <summary>
        /// Reusable key of the Read method's key type; _GetKey overwrites its Id, so its use is
        /// guarded by lock(this).
        /// </summary>
        private WelreRio.Dynamics.Gp.Service.Key m_key;
        /// <summary>
        /// Buffer reused for the XML output of GetPropertyValue.
        /// </summary>
        private System.Text.StringBuilder m_sb;
        private System.Xml.XmlWriterSettings m_settings;
    }
}
