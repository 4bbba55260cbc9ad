using System;
using System.Collections;
using System.Text;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using WelreRio.Dynamics.Gp.Service;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Wraps one web service object type by name and calls its service methods through reflection.
	/// Composite names use dots, where the first part is the service object and the rest walk child
	/// array properties.
	/// </summary>
	internal class GpObject : IGpObject
	{
		/// <summary>
		/// Shared by every instance and guarded by SyncRoot. Keys are formatted method names and
		/// values are MethodInfo.
		/// </summary>
		private static Hashtable g_methods = new Hashtable();
		/// <summary>
		/// Caches the key property name per object name, so the lookup by reflection runs once per
		/// name.
		/// </summary>
		private static Hashtable g_objectKey = new Hashtable();

		private GpConnection m_connection;
		private string m_name;
		private Type m_compositeType;

		/// <summary>
		/// Template key reused for every id lookup. _GetKey overwrites its Id, which is why the
		/// calls that use it hold a lock on this instance.
		/// </summary>
		private GreatPlainsKey m_key;

		private StringBuilder m_sb;
		private XmlWriterSettings m_settings;

		public GpObject(GpConnection connection, string name)
		{
			m_connection = connection;
			m_name = name;
			
			// Establish the type of the key we need for this type of object.
			m_key = (GreatPlainsKey)_GetKeyType().GetConstructor(new Type[0]).Invoke(new Object[0]);
			
			// Template key is always set with the company key.
			Context ctx = (Context)m_connection.GetContext();
			// The key type comes from the first parameter of the Read method, so the constructor
			// throws if no Read method exists for this name.
			m_key.CompanyKey = (CompanyKey)ctx.OrganizationKey;

			m_sb = new StringBuilder();
			m_settings = Utils.GetDefaultXmlSettings();
		}

		#region IGpObject Members

		public string Name
		{
			get { return m_name; }
		}

		public bool IsComposite
		{
			// A dot marks a composite, for example "CustomerMaint.Address".
			get { return m_name.Contains("."); }
		}

		public IGpProperty[] GetProperties(bool summary)
		{
			ArrayList list = new ArrayList();
			_GetProperties(NewObject(summary), String.Empty, list);
			return (IGpProperty[])list.ToArray(typeof(IGpProperty));
		}

		public object NewObject(bool summary)
		{
			Type type = null;
			if (IsComposite)
			{
				// for composite object we need to find what is the actual type of the last child in the composite
				if (m_compositeType == null)
				{
					// Each later part names an array property, so the element type of that array
					// becomes the next type to search. A missing property makes pi null and fails
					// here.
					string[] parts = Name.Split(new string[] { "." }, StringSplitOptions.None);
					m_compositeType = GpConnection.GetGpType(parts[0]);
					for (int i = 1; i < parts.Length; i++)
					{
						PropertyInfo pi = m_compositeType.GetProperty(parts[i]);
						m_compositeType = pi.PropertyType.GetElementType();
					}
				}
				type = m_compositeType;
			}
			else if (summary)
			{
				// for summary object types we have to find return type of QueryXXXSummary
				MethodInfo mi = _GetMethod(Name, GpConnection.OperationTypes.ReadSummary);
				// The summary query returns an array, and its element type is the summary class.
				type = mi.ReturnType.GetElementType();
			}
			else
			{
				type = GpConnection.GetGpType(Name);
			}
			// Every type built here needs a public parameterless constructor.
			return type.GetConstructor(new Type[0]).Invoke(new Object[0]);
		}

		public void SetPropertyValue(object instance, string property, object value)
		{
			if (instance == null) throw new ArgumentNullException("instance");
			if (string.IsNullOrEmpty(property)) throw new ArgumentNullException("property");

			object obj = instance;
			Type type = instance.GetType();
			// property could contain the dot notation
			// if it is CustomerMaint and we have ShippingAddress.Description then we
			// search for ShippingAddress and then use that object to find Description
			string[] path = property.Split(new string[] { "." }, StringSplitOptions.None);
			int len = path.Length;
			int i;

			// set values for all intermediate properties on the path
			for (i = 0; i < len - 1; i++)
			{
				PropertyInfo pi = type.GetProperty(path[i]);
				if (pi == null)
				{
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, property));
				}
				// Nullable wrappers are stripped so that an empty intermediate object can be
				// constructed.
				type = _GetType(pi.PropertyType);
				object val = pi.GetValue(obj, null);
				if (val == null)
				{
					// A null intermediate object is created and attached, so setting "A.B" also
					// fills in A.
					val = type.GetConstructor(new Type[0]).Invoke(new Object[0]);
					pi.SetValue(obj, val, null);
				}
				obj = val;
			}

			// now idendify the last property 
			PropertyInfo last = type.GetProperty(path[len-1]);
			if (last == null)
			{
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, property));
			}

			if (value == null)
			{
				// Null is assigned without conversion. For a property that cannot hold null,
				// SetValue throws.
				last.SetValue(obj, null, null);
				return;
			}

			// when setting the value we need non-nullable type
			type = _GetType(last.PropertyType);

			// convert the value to the type expected by the API
			if (type == typeof(string))
			{
				value = value.ToString();
			}
			else if (type.IsSubclassOf(typeof(Enum)))
			{
				// Enums are matched by name through the string form of the value, for example
				// "Active".
				value = Enum.Parse(type, value.ToString());
			}
			else if (type == typeof(Guid))
			{
				value = new Guid(value.ToString());
			}
			else
			{
				// Remaining types go through Convert.ChangeType, so the value must be convertible.
				// A string such as "12.5" becomes 12.5 for a decimal property.
				value = Convert.ChangeType(value, type);
			}

			// set the property value
			last.SetValue(obj, value, null);
		}

		public object GetPropertyValue(object instance, string property)
		{
			object obj = instance;

			if (instance == null) throw new ArgumentNullException("instance");
			if (string.IsNullOrEmpty(property)) throw new ArgumentNullException("property");

			// property could contain the dot notation
			// if it is Task and we have SharedCostCategory.Description then we
			// search for SharedCostCategory and then use that object to find Description
			PropertyInfo pi = null;
			Type type = instance.GetType();
			string[] path = property.Split(new string[] { "." }, StringSplitOptions.None);
			int len = path.Length;
			for (int i = 0; i < len; i++)
			{
				pi = type.GetProperty(path[i]);
				if (pi == null)
				{
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, property));
				}
				type = _GetType(pi.PropertyType);

				// properties of complex types might not be initialised
				object val = pi.GetValue(obj, null);
				// A null anywhere along the path returns null instead of throwing.
				if (val == null) return null; 

				// advance to the next object on the path
				obj = val;
			}

			// Because we are getting value we need non-nullable type
			type = _GetType(pi.PropertyType);
			// Enums come back as their names, and complex values come back as XML text, so every
			// value fits a simple column.
			if (type.IsSubclassOf(typeof(Enum)))
			{
				obj = obj.ToString();
			}
			else if (IsComplexType(type))
			{
				XmlSerializer serializer = new XmlSerializer(type);
				// The builder is shared across calls, so the string returned by one call must be
				// read before the next call on this instance.
				m_sb.Length = 0;
				serializer.Serialize(XmlWriter.Create(m_sb, m_settings), obj);
				obj = m_sb.ToString();
			}
			return obj;
		}

		public object GetObjectById(object id)
		{
			_CheckConnected();
			// The lock protects the shared template key that _GetKey fills in.
			lock (this)
			{
				// FixName maps composite and inventoried item names to the service object used for
				// reads.
				MethodInfo mi = _GetMethod(FixName(Name), GpConnection.OperationTypes.Read);
				return _InvokeMethod(mi, new Object[] { _GetKey(id), m_connection.GetContext() });
			}
		}

		public object[] GetData(string criteriaXML, bool summary)
		{
			object[] list = null;
			_CheckConnected();
			if (IsComposite) throw new Exception("This is composite object. Use GetCompositeData instead.");

			string name = FixName(Name);
			Type type = GetCriteriaType(name);

			// Create criteria object from the XML
			object criteria = null;
			// With no criteria XML, an empty criteria object is used.
			if (string.IsNullOrEmpty(criteriaXML))
			{
				criteria = type.GetConstructor(new Type[0]).Invoke(new Object[0]);
			}
			else
			{
				XmlSerializer serializer = new XmlSerializer(type);
				XmlReaderSettings readerSettings = new XmlReaderSettings();
				// DTD processing is ignored and no external resolver is set, so criteria XML
				// cannot pull in outside content.
				readerSettings.DtdProcessing = DtdProcessing.Ignore;
				readerSettings.XmlResolver = null;
				criteria = serializer.Deserialize(XmlReader.Create(new System.IO.StringReader(criteriaXML), readerSettings));
			}

			//If InventoriedItem we need to set the type filter
			if (GpConnection.GetGpType(Name).IsSubclassOf(typeof(InventoriedItem)))
			{
				InventoriedItemCriteria c = (InventoriedItemCriteria)criteria;
				c.Type = new ListRestrictionOfNullableOfInventoriedItemType();
				c.Type.EqualValue = (InventoriedItemType)Enum.Parse(typeof(InventoriedItemType), Name);
			}

			// Query GP
			MethodInfo mi = _GetMethod(name, GpConnection.OperationTypes.ReadSummary);
			DynamicsGP service = (DynamicsGP)m_connection.GetService();
			Context ctx = (Context)m_connection.GetContext();
			list = (object[])mi.Invoke(service, new object[] { criteria, ctx });
			// The summary query may already return full objects. It is re-read only when the
			// element type name ends in "Summary".
			if (!summary && list.Length > 0 && list[0].GetType().Name.EndsWith("Summary"))
			{
				// User requested full load and we have summary objects we have to convert them to the full
				// now that we have the object list we use the key from each obj to read the full data
				mi = _GetMethod(name, GpConnection.OperationTypes.Read);
				int count = list.Length;
				object[] listFull = new object[count];
				for (int i = 0; i < count; i++)
				{
					// Each summary supplies its key, and every record costs one extra Read call.
					object key = Utils.GetProperty(list[i], _GetKeyProperty());
					listFull[i] = mi.Invoke(service, new object[] { key, ctx });
				}
				list = listFull;
			}
			return list;
		}

		public object[] GetCompositeData(object instance, string key)
		{
			if (!IsComposite) throw new Exception("This is not composite object. Use GetData instead.");

			string [] partNames = Name.Split(new string[] { "." }, StringSplitOptions.None);
			// The key holds one sequence number per intermediate level, separated by ";". For
			// "A.B.C.D" with key "3;7", B is searched for 3 and C for 7, and the array D is
			// returned.
			string[] wownParts = key.Split(new string[] { ";" }, StringSplitOptions.None);
			object[] list = null;
			for (int i = 1; i < partNames.Length; i++)
			{
				list = (object[])Utils.GetProperty(instance, partNames[i]);
				// The last array is returned without any search. A null array ends the walk early.
				if (list == null || i == partNames.Length-1)
					break;
				// Throws when fewer sequence numbers are given than there are intermediate levels.
				if (wownParts.Length == i - 1)
					throw new Exception(Res.Connections.IncompleteCompositeId);
				instance = _FindInstance(list, wownParts[i-1]);
			}
			return list;
		}

		public void Create(object data)
		{
			_CheckConnected();
			if (IsComposite) throw new Exception("This is composite object. Create not supported.");

			MethodInfo mi = _GetMethod(Name, GpConnection.OperationTypes.Create);
			_InvokeMethod(mi, new Object[] { data, m_connection.GetContext(), m_connection.GetPolicy(mi.Name) });
		}

		public void Update(object data)
		{
			_CheckConnected();
			if (IsComposite) throw new Exception("This is composite object. Use UpdateComposite instead.");
			
			// Find object id
			string key = _GetKeyProperty();
			object keyvalue = Utils.GetProperty(data, key);
			if (keyvalue == null)
			{
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, key));
			}

			// object id is not null check if the GP object already exists
			object instance = GetObjectById(keyvalue);
			
			// insted of just updating the whole object we can update only impdate properties
			PropertyInfo[] properties = instance.GetType().GetProperties();
			foreach (PropertyInfo p in properties)
			{
				object val = p.GetValue(data, null);
				if (val != null)
					p.SetValue(instance, val, null);
			}

			MethodInfo mi = _GetMethod(Name, GpConnection.OperationTypes.Update);
			_InvokeMethod(mi, new Object[] { instance, m_connection.GetContext(), m_connection.GetPolicy(mi.Name) });
		}

		public void UpdateComposite(object instance, string key, object list)	
		{
			if (!IsComposite) throw new Exception("This is not composite object. Use Update instead.");

			// find parent container
			// for example if the current name is CustomerMaint.Address then we need to
			// find the Customer (CustomerMastKey)
			// In the second iteration we have to use external_id to find the sequence number
			string[] partNames = Name.Split(new string[] { "." }, StringSplitOptions.None);
			string[] wownParts = key.Split(new string[] { ";" }, StringSplitOptions.None);
			// The walk starts at the second part, because instance is already the root object.
			// Each level picks an element by sequence number, and the last part is then replaced
			// wholesale.
			for (int i = 2; i < partNames.Length; i++)
			{
				object[] ary = (object[])Utils.GetProperty(instance, partNames[i - 1]);
				if (ary == null)
					throw new Exception(Res.Connections.CompositeParentNotInit);
				if (wownParts.Length == i - 2)
					throw new Exception(Res.Connections.IncompleteCompositeId);
				instance = _FindInstance(ary, wownParts[i - 2]);
			}

			// all part have been resoved - set the value
			Utils.SetProperty(instance, partNames[partNames.Length - 1], list);
		}

		public void Delete(object id)
		{
			_CheckConnected();
			if (IsComposite) throw new Exception("This is composite object. Delete not supported.");

			lock (this)
			{
				MethodInfo mi = _GetMethod(Name, GpConnection.OperationTypes.Delete);
				_InvokeMethod(mi, new Object[] { _GetKey(id), m_connection.GetContext(), m_connection.GetPolicy(mi.Name) });
			}
		}

		public void Void(object id)
		{
			_CheckConnected();
			if (IsComposite) throw new Exception("This is composite object. Void not supported.");

			lock (this)
			{
				MethodInfo mi = _GetMethod(Name, GpConnection.OperationTypes.Void);
				_InvokeMethod(mi, new Object[] { _GetKey(id), m_connection.GetContext(), m_connection.GetPolicy(mi.Name) });
			}
		}
		#endregion IGpObject Members

		private void _CheckConnected()
		{
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);
		}

		private Type _GetKeyType()
		{
			string objectType = FixName(Name);
			MethodInfo mi = _GetMethod(objectType, GpConnection.OperationTypes.Read);
			return mi.GetParameters()[0].ParameterType;
		}

		private GreatPlainsKey _GetKey(object id)
		{
			// just return the key if it is already key
			GreatPlainsKey key = id as GreatPlainsKey;
			// An id that is not already a key is written into the shared template key, so the
			// returned key is that same object.
			if (key == null)
			{
				// set the id to the template key
				Utils.SetProperty(m_key, "Id", id);
				key = m_key;
			}
			return key;
		}

		private string _GetKeyProperty()
		{
			lock (g_objectKey.SyncRoot)
			{
				// caching the object key property
				if (!g_objectKey.Contains(Name))
				{
					// all key types has the same name - the same applies for object type
					// so we walkk all properties of the object and find the one
					// that has the same type as the key object
					string keyType = m_key.GetType().Name;
					string keyProperty = string.Empty;
					PropertyInfo[] properties = GpConnection.GetGpType(Name).GetProperties();
					foreach (PropertyInfo pi in properties)
					{
						if (pi.PropertyType.Name == keyType)
						{
							keyProperty = pi.Name;
							break;
						}
					}
					if (string.IsNullOrEmpty(keyProperty))
					{
						throw new Exception("Unable to find object key property.");
					}
					g_objectKey[Name] = keyProperty;
				}
			}
			return (string)g_objectKey[Name];
		}
		
		private object _InvokeMethod(MethodInfo mi, object[] parameters)
		{
			object ret = null;
			try
			{
				ret = mi.Invoke(m_connection.GetService(), parameters);
			}
			catch(Exception e)
			{
				if (e.InnerException != null)
				{
					// Invoke wraps service faults in TargetInvocationException, so the inner fault
					// is thrown instead.
					throw e.InnerException;
				}
				throw;
			}
			return ret;
		}

		private static MethodInfo _GetMethod(string objectType, GpConnection.OperationTypes operation)
		{
			// OperationMethod holds one format string per operation, and the object type is
			// inserted into it to build the method name.
			string method = string.Format(GpConnection.Consts.OperationMethod[(int)operation], objectType);
			lock (g_methods.SyncRoot)
			{
				if (!g_methods.Contains(method))
				{
					// Get the method form the Service WSE definition
					MethodInfo mi = typeof(DynamicsGP).GetMethod(method);
					if (mi == null)
					{
						throw new Exception(string.Format("'{0}' method not found.", method));
					}
					g_methods[method] = mi;
				}
			}
			return (MethodInfo)g_methods[method];
		}

		private Type _GetType(Type type)
		{
			Type ret = type;
			// Nullable<T> becomes T, and all other types pass through unchanged.
			if (ret.IsGenericType && ret.GetGenericTypeDefinition() == typeof(Nullable<>))
			{
				// we need non nullable type so we can create an instance of it
				ret = Nullable.GetUnderlyingType(ret);
			}
			return ret;
		}

		internal static bool IsComplexType(Type type)
		{
			// 1. If the classes do not change much - add all non complex types to 
			// list of type we want to treat them as simple types
			// 2. If classes get changed frequently we need
			// some other way to tell the properties that does not contain objects of other classes.
			return   type != typeof(string) &&
				  type != typeof(Boolean) &&
				  type != typeof(int) &&
				  type != typeof(DateTime) &&
				  type != typeof(decimal) &&
				  type != typeof(Guid) &&
				  type != typeof(short) &&
				  !type.IsSubclassOf(typeof(Enum));
		}

		private void _GetProperties(object obj, string root, ArrayList result)
		{
			PropertyInfo[] ary = obj.GetType().GetProperties();
			// The key flag applies only to the "Id" property of the key class itself.
			bool isKeyClass = obj.GetType().Name == m_key.GetType().Name;
			foreach (PropertyInfo pi in ary)
			{
				Type type = _GetType(pi.PropertyType);

				// skip all array properies.
				if (type.IsArray) continue;

				// if complex type - create a tmp object and recursivel call this function
				if (IsComplexType(type))
				{
					object tmp = type.GetConstructor(new Type[0]).Invoke(new Object[0]);
					// Nested properties are flattened with dotted names, for example
					// "ShippingAddress.Description".
					_GetProperties(tmp, root + pi.Name + ".", result);
				}
				else
				{
					GpProperty prop = new GpProperty(pi);
					prop.Name = root + pi.Name;
					prop.IsKey = isKeyClass && pi.Name.Equals("Id", StringComparison.OrdinalIgnoreCase);
					result.Add(prop);
				}
			}
		}

		internal static Type GetCriteriaType(string obj)
		{
			obj = FixName(obj);
			MethodInfo mi = _GetMethod(obj, GpConnection.OperationTypes.ReadSummary);
			// The criteria type is the first parameter of the summary query method.
			return mi.GetParameters()[0].ParameterType;
		}

		// InventoriedItem has two special case names - InventoriedItem and InventoriedItemComputed
		// all other objects have the ```Composite``` objects after the first object.
		// This function will tell us what is the GP object that we need to use when we try to 
		// call methods to that object.
		internal static string FixName(string name)
		{
			string tmp = name;
			int i = tmp.IndexOf(".");
			if (i != -1)
			{
				tmp = tmp.Substring(0, i);
			}
			else
			{
				// A name with no dot must resolve through GetGpType, or this call fails.
				if (GpConnection.GetGpType(tmp).IsSubclassOf(typeof(InventoriedItem)))
				{
					tmp = "InventoriedItem";
				}
			}
			return tmp;
		}

		private PropertyInfo _FindProperty(Type type, string suffix)
		{
			PropertyInfo ret = null;
			PropertyInfo[] list = type.GetProperties();
			foreach (PropertyInfo pi in list)
			{
				// Takes the first property whose name ends with the suffix, following the order
				// reflection returns. The result is null if none matches.
				if (pi.Name.EndsWith(suffix))
				{
					ret = pi;
					break;
				}
			}
			return ret;
		}

		// Sequential numbering for the composite types is done in-memory and is not stored in GP
		// for this reason we need to find the instance we try to modify.
		// To do that we first find the "key" property. It is the property that represents child's key (composite type)
		// after that we enumerate all elements until we get to the element that has the required sequence number
		private object _FindInstance(object[] list, string key)
		{
			object ret = null;
			PropertyInfo piKey = _FindProperty(list.GetType().GetElementType(), "Key");
			PropertyInfo piSeq = _FindProperty(piKey.PropertyType, "SequenceNumber");
			// The sequence text is converted to the type of the sequence property, for example "3"
			// to an int.
			object val = Convert.ChangeType(key, piSeq.PropertyType);
			int count = list.Length;
			for (int i = 0; i < count; i++)
			{
				object t = list[i];
				object k = piKey.GetValue(t, null);
				object s = piSeq.GetValue(k, null);
				if (s.Equals(val))
				{
					ret = t;
					break;
				}
			}
			if (null == ret)
			{
				throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, key));
			}
			return ret;
		}
	}
}
