/*
 * Exposes one entity of the Service.DynamicsGP web service, chosen by a name string, so generic
 * code can describe, read, page through, create, update, delete and void its records through
 * reflection. Each operation name is formatted from the entity name and resolved to a service
 * method, cached in a static table shared by all instances. Key property names are cached the same
 * way. Names containing "->" are composite paths into child arrays; their data is reached through
 * an already loaded parent rather than fetched. Property paths also use "->", and GetProperties
 * flattens nested types into the same paths that SetPropertyValue and GetPropertyValue walk.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.Web.Services.Protocols;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Dynamics.Gp
{
	internal sealed class GpObject : IObject
	{
		private Connection connection;
		private string name;
		/// <summary>
		/// Element type of the last segment of a composite name, computed once by NewObject and
		/// then reused.
		/// </summary>
		private Type keyType;
		/// <summary>
		/// Single key instance built by the constructor. GetPropertyKey writes raw ids into its
		/// Item and returns it, and GetObjectById, Delete and Void call it inside lock(this).
		/// </summary>
		private Service.Key key;
		
		/// <summary>
		/// Static cache from a formatted operation method name to its MethodInfo, guarded by
		/// locking the table itself.
		/// </summary>
		private static Hashtable operations = new Hashtable();
		
		public GpObject(Connection connection, string name)
		{
			this.connection = connection;
			this.name = name;
			
			// The key type is the first parameter type of the Read operation, so construction
			// throws if the entity has no Read operation.
			key = (Service.Key)GetCriteriaType().GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
			// Keys derived from GreatPlainsKey also carry the company, taken from the connection
			// context's OrganizationKey.
			if(key.GetType().IsSubclassOf(typeof(Service.GreatPlainsKey)))
			{
				Service.Context context = (Service.Context)connection.GetContext();
				((Service.GreatPlainsKey)key).CompanyKey = (Service.CompanyKey)(object)context.OrganizationKey;
			}

			// The builder and settings are reused by GetPropertyValue when it serializes complex
			// values to XML.
			xmlBuilder = new StringBuilder();
			xmlWriterSettings = SqlServer.SSIS.Utils.GetDefaultXmlWriterSettings();
		}

		#region IObject Members

		public string Name
		{
			get {return name;}
		}

		public bool IsComposite
		{
			get { return name.Contains("->");}
		}

		public IProperty[] GetProperties(bool summaryPropertiesOnly)
		{
			ArrayList propertyList = new ArrayList();
			// Properties are read from a freshly constructed instance, so the list reflects the
			// type's shape, not any stored data.
			AddPropertiesFromObject(NewObject(summaryPropertiesOnly), string.Empty, propertyList);
			return (IProperty[])propertyList.ToArray(typeof(IProperty));
		}

		public object NewObject(bool summaryPropertiesOnly)
		{
			Type type = null;
			if(IsComposite)
			{
				if(keyType == null)
				{
					// For "A->B->C", the first segment gives the service type, and each later
					// segment replaces it with the element type of that array property.
					string[] names = this.name.Split(new string[]{"->"}, StringSplitOptions.None);

					keyType = Connection.GetGpType(names[0]);
					for(int i = 1; i < names.Length; i ++)
					{
						PropertyInfo property = keyType.GetProperty(names[i]);
						keyType = property.PropertyType.GetElementType();
					}
				}
				type = keyType;
			}
			else if(summaryPropertiesOnly)
					type = GetOperationMethod(name, Connection.OperationTypes.ReadSummary).ReturnType.GetElementType();
			else
				type = Connection.GetGpType(name);
			
			if(type == typeof(Service.Workflow))
				type = typeof(Service.ApprovalWorkflow);

			// GetConstructor returns null when the type has no public parameterless constructor,
			// so Invoke would then fail with a NullReferenceException.
			return type.GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
		}

		/// <summary>
		/// Walks a "-&gt;" path, creating missing intermediate objects on the way, then converts
		/// the value to the last property's type and assigns it.
		/// </summary>
		public void SetPropertyValue(object o, string propertyName, object propertyValue)
		{
			if(o == null)
				throw new ArgumentNullException("o");
			
			if(string.IsNullOrEmpty(propertyName))
				throw new ArgumentNullException("propertyName");

			object po = o;
			Type t = o.GetType();
			string[] names = propertyName.Split(new string[]{"->"}, StringSplitOptions.None); 
			int length = names.Length;

			// Every segment except the last is navigated; the last one is assigned after the loop.
			for(int i = 0; i < length - 1; i ++)
			{
				PropertyInfo prop = t.GetProperty(names[i]);

				if(prop == null)
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, propertyName));
				t = GetElementType(prop.PropertyType);

				// Special case for ComplexType
				if(prop.Name.Equals("Item"))
				{
					// An "Item" segment is followed by a type name that selects which type the
					// Item holds, so i skips past it. A simple selected type is converted and
					// stored in Item directly, and the call ends there.
					i ++;
					t = Connection.GetGpType(names[i]);
					if(!IsComplexType(t))
					{
						SqlServer.SSIS.Utils.SetProperty(po, "Item", t.IsSubclassOf(typeof(Enum)) ? Enum.Parse(t, propertyValue.ToString()) : Convert.ChangeType(propertyValue, t));
						return;
					}
				}

				// A missing intermediate object is built with its parameterless constructor and
				// stored back, so the next step has an object to write into.
				object p = prop.GetValue(po, null);
				if(p == null)
				{
					p = t.GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
					prop.SetValue(po, p, null);
				}

				po = p;
			}

			PropertyInfo prop2 = t.GetProperty(names[length - 1]);

			if(prop2 == null)
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, propertyName));

			// A null value clears the property without any conversion.
			if(propertyValue == null)
			{
				prop2.SetValue(po, null, null);
			}
			else
			{
				// Conversion follows the unwrapped target type: strings via ToString, enums parsed
				// by name, Guids parsed from text, and string arrays split on commas ("a,b"
				// becomes {"a","b"}). All other types go through Convert.ChangeType.
				t = GetElementType(prop2.PropertyType);
				if(t == typeof(string))
					propertyValue = propertyValue.ToString();
				else if(t.IsSubclassOf(typeof(Enum)))
					propertyValue = Enum.Parse(t, propertyValue.ToString());
				else if(t == typeof(Guid))
					propertyValue = new Guid(propertyValue.ToString());
				else if(t == typeof(string[]))
					propertyValue = propertyValue.ToString().Split(new string[]{","}, StringSplitOptions.None);
				else 
					propertyValue = Convert.ChangeType(propertyValue, t);
				
				prop2.SetValue(po, propertyValue, null);
			}
		}

		/// <summary>
		/// Follows the same path rules as SetPropertyValue, but returns null as soon as a step is
		/// null or an Item holds a type other than the one named. The final value is then turned
		/// into text for enums, string arrays and complex types.
		/// </summary>
		public object GetPropertyValue(object o, string propertyName)
		{
			object oo = o;
			if(o == null)
				throw new ArgumentNullException("o");
			if(string.IsNullOrEmpty(propertyName))
				throw new ArgumentNullException("propertyName");

			PropertyInfo prop = null;
			Type t = o.GetType();
			string[] names = propertyName.Split(new string[]{"->"}, StringSplitOptions.None); 

			for(int i = 0, length = names.Length; i < length; i ++)
			{
				prop = t.GetProperty(names[i]);

				if(prop == null)
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, propertyName));
				t = GetElementType(prop.PropertyType);

				// Special case for ComplexType
				if(prop.Name.Equals("Item"))
				{
					i ++;
					t = Connection.GetGpType(names[i]);
					object itemValue = prop.GetValue(oo, null);
					// Item can hold one of several types; a value of a different type than the
					// named one means the path has no value.
					if(itemValue == null || itemValue.GetType() != t)
						return null;
				}

				object p = prop.GetValue(oo, null);
				if(p == null)
					return null;
				oo = p;
			}
		
			// After an Item segment, t already holds the selected type, so unwrapping Item's
			// declared type would give the wrong type.
			t = prop.Name.Equals("Item") ? t : GetElementType(prop.PropertyType);
			if(t.IsSubclassOf(typeof(Enum)))
				oo = oo.ToString();
			else if(t == typeof(string[]))
				oo = string.Join(",", ((string[])oo));
			else if(IsComplexType(t))
			{
				XmlSerializer xs = new XmlSerializer(t);
				// The shared builder is reset for each call, so the returned string holds only
				// this value's XML.
				xmlBuilder.Length = 0;
				xs.Serialize(XmlWriter.Create(xmlBuilder, xmlWriterSettings), oo);
				oo = xmlBuilder.ToString();
			}

			return oo;
		}

		public object GetObjectById(object id)
		{
			EnsureConnected();
			lock(this)
			{
				// FixName strips any composite suffix and maps inventoried-item subtypes to
				// InventoriedItem before the Read method is chosen.
				MethodInfo method = GetOperationMethod(FixName(name), Connection.OperationTypes.Read);
				return Execute(method, new object[]{GetPropertyKey(id), connection.GetContext()});
			}
		}

		/// <summary>
		/// Reads one page through the ReadSummary operation and, unless summaries are enough,
		/// replaces each summary with the full object from a separate Read call. nextRetrieval
		/// carries the paging position between calls.
		/// </summary>
		public object[] GetData(string criteria, bool summaryObjectsOnly, ref string nextRetrieval)
		{
			object[] results = null;

			// EndOfData marks finished paging, and the result is null rather than an empty array.
			if(nextRetrieval == Res.Core.EndOfData)
				return results;

			EnsureConnected();
		
			if(IsComposite)
				throw new Exception(Res.Connections.CompositeObject);

			string opName = FixName(name);
			Type t = GetCriteriaType(opName);
			object o = null;
			// Without criteria text a blank criteria object is used; otherwise the text is
			// deserialized as XML of the criteria type.
			if(string.IsNullOrEmpty(criteria))
			{
				o = t.GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
			}
			else
			{
				XmlSerializer xs = new XmlSerializer(t);
				o = xs.Deserialize(new System.IO.StringReader(criteria));
			}

			// Inventoried-item subtypes share one InventoriedItem operation, so the criteria
			// restricts Type to the enum value whose name equals this entity name.
			if(Connection.GetGpType(name).IsSubclassOf(typeof(Service.InventoriedItem)))
			{
				Service.InventoriedItemCriteria criteria1 = (Service.InventoriedItemCriteria)o;
				criteria1.Type = new Service.ListRestrictionOfNullableOfInventoriedItemType();
				((Service.RestrictionOfNullableOfInventoriedItemType)criteria1.Type).EqualValue = (Service.InventoriedItemType)Enum.Parse(typeof(Service.InventoriedItemType),name);
			}

			// If the criteria type has no starting-id property, nextRetrieval becomes EndOfData,
			// and this single call returns everything in one page.
			SetNextRetrieval(o, ref nextRetrieval);

			MethodInfo method = GetOperationMethod(opName, Connection.OperationTypes.ReadSummary);

			Service.DynamicsGP service = (Service.DynamicsGP)connection.GetService();
			Service.Context context = (Service.Context)connection.GetContext();
			results= (object[])method.Invoke(service, new object[]{o, context});
		
			if(nextRetrieval != Res.Core.EndOfData)
			{
				// A page with fewer than 1000 results is treated as the last. Otherwise the Item
				// of the last result's key becomes the next start. For example, a full page ending
				// at key "X100" makes the next call ask for keys greater than "X100".
				if(results.Length < 1000)
					nextRetrieval = Res.Core.EndOfData;
				else
				{
					object lastItem = SqlServer.SSIS.Utils.GetProperty(results[results.Length - 1], GetKeyProperty());
					nextRetrieval = Convert.ToString(SqlServer.SSIS.Utils.GetProperty(lastItem, "Item"));
				}
			}
			
			// Only results whose type name ends in "Summary" are replaced, one Read call per
			// result, keyed by each result's key property.
			if(!summaryObjectsOnly && results.Length > 0 && results[0].GetType().Name.EndsWith("Summary"))
			{
				MethodInfo method2 = GetOperationMethod(opName, Connection.OperationTypes.Read);
				int length = results.Length;
				object[] results1 = new object[length];
				for(int i = 0; i < length; i ++)
				{
					object id = SqlServer.SSIS.Utils.GetProperty(results[i], GetKeyProperty());
					results1[i] = method2.Invoke(service, new object[]{id, context});
				}
				results = results1;
			}

			return results;
		}
		
		/// <summary>
		/// For name "A-&gt;B-&gt;C" and id "1&lt;|&gt;2", reads B from source, picks the element
		/// whose Key.Item equals 1, then returns that element's C array. A segment whose read
		/// throws is skipped, and a null array stops the walk and is returned.
		/// </summary>
		public object[] GetCompositeData(object source, string id)
		{
			if(!IsComposite)
				throw new Exception(Res.Connections.NotCompositeObject);

			object[] result = null;
			string[] names = name.Split(new string[]{"->"}, StringSplitOptions.None);
			string[] ids = id.Split(new string[]{"<|>"}, StringSplitOptions.None);
			int j = 0;

			for(int i = 1, length = names.Length; i < length; i ++)
			{
				try
				{
					result = (object[])SqlServer.SSIS.Utils.GetProperty(source, names[i]);
				}
				catch
				{
					continue;
				}

				// Reading the last segment ends the walk, and that array is the result.
				if(result == null || i == names.Length - 1)
					break;
				
				// Each intermediate level consumes one "<|>"-separated id part; running out of
				// parts throws.
				if(j == ids.Length)
					throw new Exception(Res.Connections.IncompleteCompositeId);

				// Pick the object for the next iteration
				source = FindData(result, ids[j]);
				j ++;
			}

			return result;
		}

		public void Create(object source)
		{
			EnsureConnected();
		
			if(IsComposite)
				throw new Exception(Res.Connections.CompositeObject);

			MethodInfo method = GetOperationMethod(name, Connection.OperationTypes.Create);
			Execute(method, new object[]{source, connection.GetContext(), connection.GetPolicy(method.Name)});
		}

		public void Update(object source)
		{
			// Must get full object from GP because passed object maybe partial.
			EnsureConnected();
		
			if(IsComposite)
				throw new Exception(Res.Connections.CompositeObject);

			// The key property is the entity property whose type name matches the key type, as
			// found by GetKeyProperty.
			string propertyName = GetKeyProperty();
			object key = SqlServer.SSIS.Utils.GetProperty(source, propertyName);
			if(key == null)
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, propertyName));

			object target = GetObjectById(key);

			// Only non-null values from source overwrite the fetched object, so a null in source
			// keeps the stored value rather than clearing it.
			foreach(System.Reflection.PropertyInfo p in target.GetType().GetProperties())
			{
				object v = p.GetValue(source, null);
				if(v != null)
					p.SetValue(target, v, null);
			}

			MethodInfo method = GetOperationMethod(name, Connection.OperationTypes.Update);
			Execute(method, new object[]{target, connection.GetContext(), connection.GetPolicy(method.Name)});
		}

		/// <summary>
		/// For "A-&gt;B-&gt;C" with id "5", finds the B element of source whose Key.Item equals 5,
		/// then sets its C property to value. For a two-segment name the loop does not run, and B
		/// is set on source directly.
		/// </summary>
		public void UpdateComposite(object source, string id, object value)
		{
			if(!IsComposite)
				throw new Exception(Res.Connections.NotCompositeObject);

			string[] names = name.Split(new string[]{"->"}, StringSplitOptions.None);
			string[] ids = id.Split(new string[]{"<|>"}, StringSplitOptions.None);

			// Skip the first (parent) part, cause it should be already in passed object.
			for(int i = 2, length = names.Length; i < length; i ++)
			{
				object[] children = (object[])SqlServer.SSIS.Utils.GetProperty(source, names[i - 1]);

				if(children == null)
					throw new Exception(Res.Connections.CompositeParentNotInit);
				// Each level below the parent needs its own id part.
				if(ids.Length == i - 2)
					throw new Exception(Res.Connections.IncompleteCompositeId);

				source = FindData(children, ids[i - 2]);
			}
			SqlServer.SSIS.Utils.SetProperty(source, names[names.Length - 1], value);
		}

		public void Delete(object source)
		{
			EnsureConnected();
		
			if(IsComposite)
				throw new Exception(Res.Connections.CompositeObject);
			
			lock(this)
			{
				MethodInfo method = GetOperationMethod(name, Connection.OperationTypes.Delete);
				// GetPropertyKey accepts a key object, a whole entity or a raw id, so callers may
				// pass any of these.
				Execute(method, new object[]{GetPropertyKey(source), connection.GetContext(), connection.GetPolicy(method.Name)});
			}
		}

		public void Void(object source)
		{
			EnsureConnected();
		
			if(IsComposite)
				throw new Exception(Res.Connections.CompositeObject);
			
			lock(this)
			{
				MethodInfo method = GetOperationMethod(name, Connection.OperationTypes.Void);
				Execute(method, new object[]{GetPropertyKey(source), connection.GetContext(), connection.GetPolicy(method.Name)});
			}
		}
		#endregion

		private void EnsureConnected()
		{
			if(!connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);
		}
		
		private Type GetCriteriaType()
		{
			return GetOperationMethod(FixName(name), Connection.OperationTypes.Read).GetParameters()[0].ParameterType;
		}
		
		/// <summary>
		/// A key object is used as is. An entity of this type yields its key property. Any other
		/// value is stored as Item of the shared key instance, which is then returned.
		/// </summary>
		private Service.Key GetPropertyKey(object source)
		{
			Service.Key key = source as Service.Key;
			if(key == null && source.GetType() == Connection.GetGpType(name))
				key = (Service.Key)SqlServer.SSIS.Utils.GetProperty(source, GetKeyProperty());

			if(key == null)
			{
				SqlServer.SSIS.Utils.SetProperty(this.key, "Item", source);
				key = this.key;
			}

			return key;
		}

		/// <summary>
		/// Picks the first entity property whose type name equals the key type's name, caching the
		/// choice per entity name in the static keyProperties table.
		/// </summary>
		private string GetKeyProperty()
		{
			lock(keyProperties)
			{
				if(!keyProperties.Contains(name))
				{
					string n = key.GetType().Name; 
					string prop = string.Empty;

					foreach(PropertyInfo p in Connection.GetGpType(name).GetProperties())
					{
						if(p.PropertyType.Name == n)
						{
							prop = p.Name;
							break;
						}
					}

					if(string.IsNullOrEmpty(prop))
					{
						throw new Exception("Invalid object");
					}

					keyProperties[name] = prop;
				}
			}
			return (string)keyProperties[name];
		}

		private object Execute(MethodInfo method, object[] args)
		{
			object result = null;
			try
			{
				// Reflection wraps service failures in an outer exception, so the inner one is
				// rethrown. A SOAP fault becomes an exception whose message is the fault detail
				// XML, with the fault kept as the inner exception.
				result = method.Invoke(connection.GetService(), args);
			}
			catch(Exception e)
			{
				Exception ex = e;
				if(e.InnerException != null)
					ex = e.InnerException;
				if(ex is SoapException)
					ex = new Exception(((SoapException)ex).Detail.InnerXml, ex);
				throw ex;
			}
			return result;
		}

		private static Hashtable keyProperties = new Hashtable();
		
		private static MethodInfo GetOperationMethod(string objectName, Connection.OperationTypes operation)
		{
			// The operation type indexes a format pattern into which the object name is inserted;
			// a name with no matching service method throws "not supported".
			string name = string.Format(Connection.Consts.OperationMethod[(int)operation], objectName);
		
			lock(operations)
			{
				if(!operations.Contains(name))
				{
					MethodInfo mi = typeof(Service.DynamicsGP).GetMethod(name);
					if(mi == null)
						throw new Exception(string.Format("Operation {0} is not supported", name));
					operations[name] = mi;
				}
			}
		
			return (MethodInfo)operations[name];
		}

		// Support .NET 2.0 nullable generics
		private Type GetElementType(Type t)
		{
			Type eT = t;
			if(eT.IsGenericType && eT.GetGenericTypeDefinition() == typeof(Nullable<>))
				eT = Nullable.GetUnderlyingType(eT);
			// A declared ComplexType is mapped to the service type named "Complex".
			if(eT.Name.Equals("ComplexType"))
				eT = Connection.GetGpType("Complex");

			return eT;
		}
	
		/// <summary>
		/// Anything other than the listed simple types or an enum counts as complex, including
		/// arrays and value types such as long or double.
		/// </summary>
		internal static bool IsComplexType(Type t)
		{
			return t != typeof(string) 
				&& t != typeof(bool)
				&& t != typeof(int)
				&& t != typeof(DateTime)
				&& t != typeof(decimal)
				&& t != typeof(Guid)
				&& t != typeof(short)
				&& !t.IsSubclassOf(typeof(Enum))
				;
		}

		/// <summary>
		/// Recursively flattens properties into "-&gt;" paths under prefix. Arrays of complex types
		/// are skipped, and complex types with a parameterless constructor are expanded.
		/// </summary>
		private void AddPropertiesFromObject(object source, string prefix, ArrayList properties)
		{
			foreach(PropertyInfo p in source.GetType().GetProperties())
			{
				// Don't support array of complex types in composite objects
				Type t = GetElementType(p.PropertyType);
				if(t.IsArray && IsComplexType(t.GetElementType()))
					continue;

				// An Item with XmlElement attributes yields one entry per allowed type, named
				// prefix + "Item->" + type name, and complex choices are expanded further.
				if(p.Name.Equals("Item")) // Special case for: GreatPlainsKey
				{
					foreach(XmlElementAttribute item in (XmlElementAttribute[])p.GetCustomAttributes(typeof(XmlElementAttribute), true))
					{
						string name = prefix + p.Name + "->" + item.Type.Name;
						if(IsComplexType(item.Type))
						{
							object v = item.Type.GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
							AddPropertiesFromObject(v, name + "->", properties);
						}
						else
						{
							Property newp = new Property(p);
							newp.Name = name;
							properties.Add(newp);
						}
					}
				}
				else if(IsComplexType(t) && t.GetConstructor(Type.EmptyTypes) != null)
				{
					object v = t.GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
					AddPropertiesFromObject(v, prefix + p.Name + "->", properties);
				}
				else
				{
					Property newp = new Property(p);
					newp.Name = prefix + p.Name;
					// Only an Item directly under a prefix starting with "Key->" is marked as key.
					newp.IsKey = prefix.StartsWith("Key->") && p.Name.Equals("Item", StringComparison.OrdinalIgnoreCase);

					properties.Add(newp);
				}
			}
		}
		
		internal static Type GetCriteriaType(string soapOperationName)
		{
			soapOperationName = FixName(soapOperationName);
			MethodInfo mi = GetOperationMethod(soapOperationName, Connection.OperationTypes.ReadSummary);
			return mi.GetParameters()[0].ParameterType;
		}
		
		/// <summary>
		/// For example, "X-&gt;Y" becomes "X", and any type derived from InventoriedItem becomes
		/// "InventoriedItem".
		/// </summary>
		internal static string FixName(string soapOperationName)
		{
			string name = soapOperationName;
			int composite_index = name.IndexOf("->");
			if(composite_index != -1)
				name = name.Substring(0, composite_index);

			if(Connection.GetGpType(name).IsSubclassOf(typeof(Service.InventoriedItem)))
				name = "InventoriedItem";

			return name;
		}
		
		/// <summary>
		/// Returns the first property, in reflection order, whose name ends with the given text, or
		/// null if none does.
		/// </summary>
		private PropertyInfo FindProperty(Type t, string name)
		{
			PropertyInfo pro = null;
			foreach(PropertyInfo p in t.GetProperties())
			{
				if(p.Name.EndsWith(name))
				{
					pro = p;
					break;
				}
			}
			return pro;
		}
		
		private object FindData(object[] children, string id)
        {
			// Find object with same child id as the parent
			object result = null;
			PropertyInfo key = FindProperty(children.GetType().GetElementType(), "Key");
			PropertyInfo item = FindProperty(key.PropertyType, "Item");
           
			// The id text is converted to the type of Key.Item so that Equals compares like
			// values; for example, "5" becomes int 5 for an int key.
			object value = Convert.ChangeType(id, item.PropertyType);
			for(int i1 = 0, length1 = children.Length; i1 < length1; i1 ++)
			{
				object c = children[i1];
                object k = key.GetValue(c, null);
                if(item.GetValue(k, null).Equals(value))
					{
					result = c;
					break;	
				}
			}
			
			if(result == null)
                throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, id));

			return result;
		}

		private void SetNextRetrieval(object o, ref string lastId)
		{
			Type type = o.GetType();
			// The first of these criteria properties found on the type receives the starting
			// restriction; Name + "Id" covers entities named after their own id.
			string[] names = {"StartingId","StartId","FirstId","StartingBatchId",Name + "Id"};
			foreach(string propertyName in names)
			{
				PropertyInfo pi = type.GetProperty(propertyName);
				if(pi != null)
				{
					pi.SetValue(o, this.GetCriteria(pi, lastId), null);
					return;
				}
			}
			lastId = Res.Core.EndOfData;
		}
		
		/// <summary>
		/// Builds a greater-than restriction from the last id for the three supported restriction
		/// types; any other type throws. On a first call with a null id, Convert.ToInt32 gives 0.
		/// </summary>
		private object GetCriteria(PropertyInfo pi, string v)
		{
			object o = null;

			switch(pi.PropertyType.Name)
			{
				case "RestrictionOfString":
					o = new Service.LikeRestrictionOfString{GreaterThan = v};
					break;
				case "RestrictionOfNullableOfInt32":
					o = new Service.LikeRestrictionOfNullableOfInt32{GreaterThan = Convert.ToInt32(v)};
					break;
				case "BetweenRestrictionOfString":
					o = new Service.BetweenRestrictionOfString{GreaterThan = v};
					break;
				default:
					throw new Exception(string.Format(Res.Connections.UnknownStartingIdType_1S, pi.PropertyType.Name));
			}

			return o;
		}
		#region XML
		private StringBuilder xmlBuilder;
		private XmlWriterSettings xmlWriterSettings;
		#endregion
	}
}
