/*
 * Exposes one named remote record type, or a child collection nested inside it and named by a
 * separator-joined path, through the IObject interface, working on XML-serializable classes by
 * reflection. GetFields walks a fresh instance to build flattened field paths, and SetFieldValue
 * and GetFieldValue resolve those paths segment by segment. A property named by the Item constant
 * is treated as an XML choice whose next path segment is its element name. GetData sends paged
 * queries through the connection's REST service, while Create, Update, Delete and Void wrap
 * objects in one batch request and turn each batch response item into a status. Custom fields are
 * reached through a key map built once in the constructor.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Xml.Serialization;
using System.Text;

namespace WelreRio.Intuit.QuickBooks
{
	internal sealed class QboObject : IObject
	{
		#region private storage
		/// <summary>
		/// Supplies custom field names, type lookups and the REST service; Create, Update,
		/// UpdateComposite, Delete and Void throw when it is null.
		/// </summary>
		OnlineConnection m_connection;
		/// <summary>
		/// Either a plain type name or a composite path whose segments are joined by the composite
		/// separator; IsComposite and GetQboType both derive from it.
		/// </summary>
		string m_name;
		
		/// <summary>
		/// Maps each formatted custom field key, the same form GetFields offers at the top level,
		/// back to the raw custom field name; a key missing here makes the custom field accessors
		/// throw.
		/// </summary>
		readonly Hashtable m_customFieldsMap = new Hashtable();
		#endregion

		#region constructors

        public QboObject(OnlineConnection connection, string name)
		{
			m_connection = connection;
			m_name = name;
			
			// The map is filled only here, so GetCustomFieldValue and SetCustomFieldValue see the
			// names returned at construction; a repeated name simply overwrites its own entry.
			foreach (string t in m_connection.GetCustomFields())
			{
				string key = string.Format(Res.Connections.Format_CustomField, t);
				m_customFieldsMap[key] = t;
			}
		}
		
		#endregion

		#region IObject Members

		public string Name
		{
			get { return m_name; }
		}

		public bool IsComposite
		{
			// Any occurrence of the separator marks a composite path; such objects are read
			// through GetData and written only through UpdateComposite, since Create, Update,
			// Delete and Void reject them.
			get { return m_name.Contains(Res.Connections.Constants_CompositeNameSeperator); }
		}

		/// <summary>
		/// Fields come from a freshly built instance, so when NewObject returns null the result is
		/// the single NIL field that AddFields adds for a null parent.
		/// </summary>
		public IField[] GetFields(uint flags)
		{
			ArrayList list = new ArrayList();
			AddFields(NewObject(flags), string.Empty, list);
			return (IField[])list.ToArray(typeof(IField));
		}

		/// <summary>
		/// Returns null rather than throwing when the type can't be resolved or has no public
		/// parameterless constructor; flags are not consulted.
		/// </summary>
		public object NewObject(uint flags)
		{
			object obj = null;
			
			Type type = GetQboType();
			if (type != null)
			{
				ConstructorInfo cInfo = type.GetConstructor(new Type[] { });
				if (cInfo != null)
				{
					obj = cInfo.Invoke(new object[] { });
				}
			}
			
			return obj;
		}

		public void SetFieldValue(object obj, string field, object val)
		{
			if (obj == null) throw new System.ArgumentNullException("obj");
			if (string.IsNullOrEmpty(field)) throw new System.ArgumentNullException("field");
			
			// Custom field keys skip path walking and go through the object's custom field array
			// instead.
			if (IsCustomField(field))
			{
				SetCustomFieldValue(obj, field, val);
				return;
			}
			
			object o = obj;
			Type objType = obj.GetType();
			PropertyInfo pInfo = null;
			// Every segment but the last names a property to descend into; for a path A, B, C
			// joined by the separator, the loop visits A and B, creating them when null, and C is
			// set on the innermost object.
			string[] names = field.Split(new string[] { Res.Connections.Constants_CompositeNameSeperator }, StringSplitOptions.None);
			
			int count = names.Length;
			for (int i = 0; i < count - 1; i++)
			{
				pInfo = objType.GetProperty(names[i]);
				if (pInfo == null)
				{
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));
				}
				// Nullable wrappers are stripped so the next property lookup and any constructor
				// call use the underlying type.
				objType = GetBaseType(pInfo.PropertyType);
				
				// An Item property is an XML choice whose declared type is too general, so the
				// real type comes from the XmlElement attribute matching the next segment, which
				// the loop consumes here.
				if (pInfo.Name.Equals(Res.Connections.Constants_Item))
				{
					// there will always be a next name
					i++;
					objType = GetBaseType(pInfo, names[i]);

					// we need to set the item choice to the next name
					// and the next name is the element name (xml)
					Connection.SetChoice(o, Res.Connections.Constants_ItemElementName, new object[] { names[i] });

					// if type of item element is not ComplexType the value is set right away
					if (!IsComplexType(objType))
					{
						// A simple choice value ends the walk at once; any segments after the
						// element name are not used.
						pInfo.SetValue(o, Convert(objType, val), null);
						return;
					}
				}
				
				object obj2 = pInfo.GetValue(o, null);
				// An existing Item value of a different element type is replaced by a fresh
				// instance, because the choice was just switched to the new element name.
				if (obj2 == null || (pInfo.Name.Equals(Res.Connections.Constants_Item) && obj2.GetType() != objType))
				{
					// The intermediate type must have a public parameterless constructor for this
					// call to succeed.
					obj2 = objType.GetConstructor(new Type[] { }).Invoke(new object[] { });
					pInfo.SetValue(o, obj2, null);
				}

				o = obj2;
			}
			
			pInfo = objType.GetProperty(names[count - 1]);
			if (pInfo == null)
			{
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));
			}
			
			// handle nillable types
			PropertyInfo pInfoSpecified = objType.GetProperty(pInfo.Name + Res.Connections.Constants_SpecifiedSuffix);
			// When a matching Specified flag exists it records whether a value was given; setting
			// null clears the flag and leaves the stored value, so XML serialization omits the
			// element.
			if (pInfoSpecified != null)
			{
				pInfoSpecified.SetValue(o, val != null, null);
			}
			
			if (val == null)
			{
				// Without a Specified flag, null can only be expressed by storing it directly.
				if (pInfoSpecified == null)
				{
					pInfo.SetValue(o, null, null);
				}
				
				return;
			}

			// Non-null values are coerced to the underlying type; for example the string "12"
			// stored into an int? property goes through GetBaseType to int and Convert yields 12.
			pInfo.SetValue(o, Convert(GetBaseType(pInfo.PropertyType), val), null);
		}

        public object GetFieldValue(object obj, string field)
		{
			object obj2 = obj;
			if (obj == null) throw new System.ArgumentNullException("obj");
			if (string.IsNullOrEmpty(field)) throw new System.ArgumentNullException("field");
			
			// Custom fields are read from the object's custom field array; a null array yields
			// null.
			if (IsCustomField(field))
			{
				return GetCustomFieldValue(
					(Rest.CustomField[])WelreRio.SqlServer.SSIS.Utils.GetProperty(obj, Res.Connections.Field_CustomField),
					field);
			}

			PropertyInfo pInfo = null;
			Type objType = obj.GetType();
			string[] names = field.Split(new string[] { Res.Connections.Constants_CompositeNameSeperator }, StringSplitOptions.None);
			// Every segment, the last included, is walked, so the result is the leaf value itself;
			// a null along the way, or a value whose runtime type differs from the expected one,
			// yields null instead of throwing.
			for (int count = names.Length, i = 0; i < count; i++)
			{
				pInfo = objType.GetProperty(names[i]);
				
				if (pInfo == null)
				{
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));
				}
				objType = GetBaseType(pInfo.PropertyType);

				if (pInfo.Name.Equals(Res.Connections.Constants_Item))
				{
					// there will always be a next name
					i++;
					// A stored choice that differs, ignoring case, from the requested element name
					// means the field isn't present, so null is returned; any exception while
					// reading the choice is swallowed and the walk goes on.
					try
					{
						if (!WelreRio.SqlServer.SSIS.Utils.GetProperty(obj2, Res.Connections.Constants_ItemElementName).ToString().Equals(names[i], StringComparison.OrdinalIgnoreCase))
						{
							return null;
						}						
					}
					catch {}
					
					objType = GetBaseType(pInfo, names[i]);
				}

				object obj3 = pInfo.GetValue(obj2, null);
				if (obj3 == null || obj3.GetType() != objType)
				{
					return null;
				}

				obj2 = obj3;
			}
			
			return obj2;
		}

		/// <summary>
		/// Pages through query results with pageCursor as a 1-based start position that the caller
		/// keeps between calls; the EOF constant ends the sequence and makes further calls return
		/// null.
		/// </summary>
		public object[] GetData(object filter, string[] fields, ref string pageCursor, int recordRequested)
		{
			object[] records = null;
			if (pageCursor == Res.Connections.Constants_EOF) return records;
			
			// A composite object runs no query: filter is taken as the parent record and its child
			// collection is returned as one final page.
			if (IsComposite)
			{
				pageCursor = Res.Connections.Constants_EOF;
				return GetChildCollection(filter);
			}

			// Zero requested records returns null and leaves the cursor as it was.
			if (recordRequested == 0) return records;

			if (m_connection == null)
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (string.IsNullOrEmpty(pageCursor))
			{
				pageCursor = "1";
			}

			string query = string.Format(Res.Connections.Format_Query, 
					filter, pageCursor, recordRequested);
			
			RestSharp.RestRequest req = new RestSharp.RestRequest(Res.Connections.Constants_Query);
			req.AddParameter(Res.Connections.Constants_Query, query);
			RestSharp.IRestResponse<Rest.IntuitResponse> res = m_connection.GetService().Execute<Rest.IntuitResponse>(req);
			if (res != null && res.Data.Items != null && res.Data.Items.Length > 0)
			{
				// Only the first response item is inspected; a fault there becomes an exception
				// listing every error, one per line.
				Rest.Fault fault = res.Data.Items[0] as Rest.Fault;
				if (fault != null)
				{
					StringBuilder sb = new StringBuilder();
					foreach (Rest.Error err in fault.Error)
					{
						if (sb.Length > 0) sb.AppendLine();
						sb.Append(string.Format(Res.Connections.Format_ErrorMessage, 
						          err.code, err.element, err.Message, err.Detail));
					}
					throw new Exception(sb.ToString());
				}

				Rest.QueryResponse resp = res.Data.Items[0] as Rest.QueryResponse;
				if (resp != null)
				{
					records = resp.Items;
				}
			}

			// A short or empty page marks the end; otherwise the cursor advances by the page size,
			// so start 1 with 100 requested and 100 returned gives 101 for the next call.
			if (records == null || records.Length < recordRequested)
			{
				pageCursor = Res.Connections.Constants_EOF;
			}
			else
			{
				pageCursor = (System.Convert.ToInt32(pageCursor) + records.Length).ToString();
			}

			return records;
		}

		public IStatus[] Create(object[] objs)
		{
			if (m_connection == null)
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (IsComposite)
			{
				throw new Exception(Res.Connections.CompositeObject);
			}

			if (objs == null) throw new ArgumentNullException("objs");

			// Every object goes into a single batch request, and one status is built per batch
			// response item.
			return ExtractStatus(ExecuteBatch(CreateRequest(objs, Rest.OperationEnum.create)));
		}

		public IStatus[] Update(object[] objs)
		{
			if (m_connection == null)
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (IsComposite)
			{
				throw new Exception(Res.Connections.CompositeObject);
			}

			if (objs == null) throw new ArgumentNullException("objs");

			// Same checks and batch path as Create, with the update operation.
			return ExtractStatus(ExecuteBatch(CreateRequest(objs, Rest.OperationEnum.update)));
		}

		public void UpdateComposite(object obj, string field, object[] vals)
		{
			if (m_connection == null)
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (!IsComposite)
			{
				throw new Exception(Res.Connections.NotCompositeObject);
			}
			
			// Walks the composite path from its second segment, using the ids in field to pick one
			// child from each intermediate collection, then sets the last property on the final
			// parent; with three segments root, Line, X, the Line array is searched with the
			// second id and X is set on the matching line.
			string[] objNames = Name.Split(new[] { Res.Connections.Constants_CompositeNameSeperator }, StringSplitOptions.None);
			string[] fieldNames = field.Split(new[] { Res.Connections.Constants_CompositeIDSeparator }, StringSplitOptions.None);

			string currFieldName = string.Empty;
			// Index 0 of fieldNames is skipped; each intermediate collection consumes the next id.
			int currFieldIndex = 1;

			for (int i = 1; i < objNames.Length; i++)
			{
				currFieldName = objNames[i];

				// An Item segment is followed by its element name, which is skipped here; if that
				// was the last segment, the property set at the end is Item itself.
				if (currFieldName.Equals(Res.Connections.Constants_Item))
				{
					i++;
				}

				if (i == objNames.Length - 1)
				{
					break;
				}
				
				object[] parentContainer = null;

				// A segment that can't be read is passed over without consuming an id, and obj
				// stays on the current parent.
				try
				{
					parentContainer = (object[])WelreRio.SqlServer.SSIS.Utils.GetProperty(obj, currFieldName);
				}
				catch
				{
					// ignore get property errors (like property not found is the case for line.link)
					continue;
				}

				if (parentContainer == null)
				{
					throw new Exception(Res.Connections.CompositeParentNotInit);
				}

				// Running out of ids before the path ends throws.
				if (fieldNames.Length == currFieldIndex)
				{
					throw new Exception(Res.Connections.IncompleteCompositeId);
				}

				// No matching child leaves obj null for the next step.
				obj = FindObjById(parentContainer, fieldNames[currFieldIndex]);
				currFieldIndex++;
			}
			
			// Simple leaf values are converted one by one to the leaf type before the array is
			// stored.
			WelreRio.SqlServer.SSIS.Utils.SetProperty(obj, currFieldName, ConvertObjArray(vals));
		}

        public IStatus[] Delete(string[] ids)
		{
			if (m_connection == null)
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (IsComposite)
			{
				throw new Exception(Res.Connections.CompositeObject);
			}
			
			// Existing records are fetched by id first so whole objects can be sent back; a null
			// fetch result returns an empty status array.
			object[] objs = GetIDsToDelete(ids);
			
			if (objs == null)
			{
				return new IStatus[] { };
			}
			
			Rest.IntuitBatchRequest request = null;

			// For types the connection marks this way, records are deactivated by a sparse update
			// that sets Active to false instead of being deleted.
			if (OnlineConnection.MarkInactive(Name))
			{
				// delete -> make inactive
				// note: if make inactive fails, actual delete does not happen
				foreach (object obj in objs)
				{
					WelreRio.SqlServer.SSIS.Utils.SetProperty(obj, Res.Connections.Field_Active, false);
					WelreRio.SqlServer.SSIS.Utils.SetProperty(obj, Res.Connections.Field_sparse, true);
				}
				
				request = CreateRequest(objs, Rest.OperationEnum.update);
			}
			else
			{
				request = CreateRequest(objs, Rest.OperationEnum.delete);
			}
			
			return ExtractStatus(ExecuteBatch(request));
		}

        public IStatus[] Void(string[] ids)
		{
			if (m_connection == null)
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (IsComposite)
			{
				throw new Exception(Res.Connections.CompositeObject);
			}

			// Uses the same fetch-first path as Delete but always sends the void operation.
			object[] objs = GetIDsToDelete(ids);
			
			if (objs == null)
			{
				return new IStatus[] { };
			}
			
			return ExtractStatus(ExecuteBatch(CreateRequest(objs, Rest.OperationEnum.@void)));
		}
		#endregion

		#region private members

        /// <summary>
        /// For a composite name only the last segment names the type; the connection's lookup is
        /// tried first, with Type.GetType on the bare name as fallback, which returns null when it
        /// can't resolve it.
        /// </summary>
        private Type GetQboType()
        {
            string objName = Name;
            if (IsComposite)
            {
                objName = Name.Substring(Name.LastIndexOf(Res.Connections.Constants_CompositeNameSeperator) + 1);
            }
            Type type = OnlineConnection.GetQbType(objName);
            if (type == null)
            {
                type = Type.GetType(objName);
            }
            return type;
        }

        /// <summary>
        /// Recursively flattens a property tree into field paths, each prefixed by name, which ends
        /// with the separator below the top level. Simple properties yield one field and complex
        /// ones recurse on a fresh instance. An Item choice yields one field or subtree per
        /// XmlElement attribute, with the element name after Item. The custom field property adds
        /// one key per connection custom field before the array check skips it.
        /// </summary>
        private void AddFields(object parent, string name, ArrayList fields)
		{
			// A null parent, such as from an unresolvable type, produces a single NIL marker
			// field.
			if (parent == null)
			{
				IField f = new Field(name + Res.Connections.Field_NIL);
				fields.Add(f);
				return;
			}
			
			object obj;
			foreach (PropertyInfo pInfo in parent.GetType().GetProperties())
			{
				Type objType = GetBaseType(pInfo.PropertyType);

				if (pInfo.Name.Equals(Res.Connections.Field_CustomField))
				{
					foreach (string cField in m_connection.GetCustomFields())
					{
						IField f = new Field(name + string.Format(Res.Connections.Format_CustomField, cField));
						fields.Add(f);
					}
				}
				
				// ignore "*Specified" fields
				// ignore array types
				if (objType.IsArray || pInfo.Name.EndsWith(Res.Connections.Constants_SpecifiedSuffix, StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				
				if (pInfo.Name.Equals(Res.Connections.Constants_Item))
				{
					foreach (XmlElementAttribute attr in (XmlElementAttribute[])pInfo.GetCustomAttributes(typeof(XmlElementAttribute), true))
					{
						if (!IsComplexType(attr.Type))
						{
							IField f = new Field(name + pInfo.Name + Res.Connections.Constants_CompositeNameSeperator + attr.ElementName);
							fields.Add(f);
						}
						else
						{
							// Complex element types must have a public parameterless constructor
							// for recursion to proceed.
							obj = attr.Type.GetConstructor(new Type[] { }).Invoke(new object[] { });
							AddFields(obj, name + pInfo.Name + Res.Connections.Constants_CompositeNameSeperator + attr.ElementName + Res.Connections.Constants_CompositeNameSeperator, fields);
						}
					}
				}
				else
				{
					if (IsComplexType(objType))
					{
						obj = objType.GetConstructor(new Type[] { }).Invoke(new object[] { });
						AddFields(obj, name + pInfo.Name + Res.Connections.Constants_CompositeNameSeperator, fields);
					}
					else
					{
						IField f = new Field(name + pInfo.Name);
						fields.Add(f);
					}
				}
			}
		}

		/// <summary>
		/// Only the listed types and enums count as simple; every other type, Nullable wrappers
		/// included, counts as complex, so callers unwrap with GetBaseType first.
		/// </summary>
		internal static bool IsComplexType(Type type)
		{
			return type != typeof(string)
					&& type != typeof(decimal)
					&& type != typeof(bool)
					&& type != typeof(DateTime)
					&& type != typeof(Int32)
					&& type != typeof(Int64)
					&& !type.IsSubclassOf(typeof(Enum))
					&& type != typeof(object);
		}

        /// <summary>
        /// Follows the composite path from its second segment down the parent record obj and
        /// returns the last collection read, or null once a needed collection is null. Segments
        /// that fail to read are skipped, and after an Item segment the collection is narrowed to
        /// elements of the next segment's type.
        /// </summary>
        private object[] GetChildCollection(object obj)
        {
            object[] objs = null;
            string[] names = Name.Split(new[] { Res.Connections.Constants_CompositeNameSeperator }, StringSplitOptions.None);
            for (int i = 1; i < names.Length; i++)
            {
                string name = names[i];
                //
                // Ignore if the child collection could not be found 
                // This is the case for complex objects (like line.link) which are never materialized by default.
                // for some particular compound objects (like line),
                // the element value could be missing from query response (such as if description is null)
                // so keep on trying until we find a successful entry in the object path
                //
                try
                {
                    objs = (object[])WelreRio.SqlServer.SSIS.Utils.GetProperty(obj, name);
                }
                catch
                {
                    continue;
                }

                if (objs == null)
                {
                    break;
                }
                
                if (name.Equals(Res.Connections.Constants_Item))
                {
                    i++;
                    objs = FilterChildCollection(objs, names[i]);
                }

                if (i == names.Length - 1)
                {
                    break;
                }
            }

            return objs;
        }

        /// <summary>
        /// Keeps elements whose exact runtime type equals the type the connection maps the element
        /// name to; subclasses don't match, and an unresolved type leaves an empty array.
        /// </summary>
        private object[] FilterChildCollection(object[] objs, string filter)
        {
            ArrayList list = new ArrayList();
            Type type = OnlineConnection.GetQbType(filter);
            foreach (object obj in objs)
            {
                if (obj.GetType() == type)
                {
                    list.Add(obj);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// A prefix test, so any path starting with the custom field property name is routed to the
        /// custom field accessors.
        /// </summary>
        internal static bool IsCustomField(string field)
		{
			return field.StartsWith(Res.Connections.Field_CustomField);
		}

        /// <summary>
        /// A null array returns null before the key is checked; otherwise the mapped name is
        /// matched ignoring case and the first match's Item is returned, or null when none matches.
        /// </summary>
        private object GetCustomFieldValue(Rest.CustomField[] fields, string field)
        {
            object val = null;

            if (fields == null)
            {
                return val;
            }

            string target = (string)m_customFieldsMap[field];
            if (target == null)
            {
                throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));
            }

            foreach (Rest.CustomField t in fields)
            {
                // check for field name
                if (t.Name.Equals(target, StringComparison.OrdinalIgnoreCase))
                {
                    val = t.Item;
                    break;
                }
            }

            return val;
        }

        /// <summary>
        /// Updates the matching entry in place, or copies the array into a list, appends a new
        /// string-typed entry and sets the grown array back. Values are stored through ToString,
        /// and null stays null.
        /// </summary>
        private void SetCustomFieldValue(object obj, string field, object val)
        {
            string target = (string)m_customFieldsMap[field];
            if (target == null)
            {
                throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));
            }

            //
            // For now assume that all custom fields are defined at the same level in the XML tree
            //
            Rest.CustomField[] fieldContainer = (Rest.CustomField[])WelreRio.SqlServer.SSIS.Utils.GetProperty(obj, Res.Connections.Field_CustomField);

            int index = -1;

            if (fieldContainer != null)
            {
                index = Array.FindIndex(fieldContainer, delegate(Rest.CustomField fld)
                {
                    return fld.Name.Equals(target, StringComparison.OrdinalIgnoreCase);
                });
            }

            if (index != -1)
            {
                fieldContainer[index].Item = val != null ? val.ToString() : null;
            }
            else
            {
                ArrayList fields = new ArrayList();

                if (fieldContainer != null)
                {
                    fields.AddRange(fieldContainer);
                }

                Rest.CustomField fld = new Rest.CustomField();
                fld.Name = target;
                fld.Type = Rest.CustomFieldTypeEnum.STRTYPE;
                fld.Item = val != null ? val.ToString() : null;

                fields.Add(fld);

                WelreRio.SqlServer.SSIS.Utils.SetProperty(
                    obj,
                    Res.Connections.Field_CustomField,
                    fields.ToArray(typeof(Rest.CustomField)));
            }
        }

        /// <summary>
        /// Enums are parsed case-sensitively from the value's string form; other types go through
        /// System.Convert by type code, and types without a case, such as object, pass through
        /// unchanged.
        /// </summary>
        private object Convert(Type t, object val)
        {
            object v = val;

            if (t.IsSubclassOf(typeof(Enum)))
            {
                v = Enum.Parse(t, v.ToString());
            }
            else
            {
                switch (System.Type.GetTypeCode(t))
                {
                    case TypeCode.Boolean:
                        v = System.Convert.ToBoolean(val);
                        break;
                    case TypeCode.Int32:
                        v = System.Convert.ToInt32(val);
                        break;
                    case TypeCode.Int64:
                        v = System.Convert.ToInt64(val);
                        break;
                    case TypeCode.Decimal:
                        v = System.Convert.ToDecimal(val);
                        break;
                    case TypeCode.DateTime:
                        v = System.Convert.ToDateTime(val);
                        break;
                    case TypeCode.String:
                        v = System.Convert.ToString(val);
                        break;
                }
            }

            return v;
        }

        /// <summary>
        /// A public parameterless constructor marks the leaf type as complex and leaves values as
        /// given; string has none, so string leaves are converted element by element.
        /// </summary>
        private object[] ConvertObjArray(object[] objs)
        {
            Type t = GetQboType();
            
            if (t == null)
            {
                throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, Name));
            }

            // do not convert complex types
            if (t.GetConstructor(new Type[] { }) != null)
            {
                return objs;
            }

            ArrayList arr = new ArrayList();

            // convert basic types
            foreach (object obj in objs)
            {
                arr.Add(Convert(t, obj));
            }

            return arr.ToArray();
        }

        /// <summary>
        /// Compares the trimmed id exactly against each item's Id property and returns the first
        /// match or null.
        /// </summary>
        private object FindObjById(object[] arr, string id)
        {
            object obj = null;

            id = id.Trim();

            foreach (object item in arr)
            {
                if (((string)WelreRio.SqlServer.SSIS.Utils.GetProperty(item, Res.Connections.Field_Id)).Equals(id))
                {
                    obj = item;
                    break;
                }
            }

            return obj;
        }

        /// <summary>
        /// Each object becomes a batch item with a 1-based batch id, so the third object gets the
        /// format applied to 3; the element choice is parsed from Name ignoring case, so Name must
        /// match a choice value.
        /// </summary>
        private Rest.IntuitBatchRequest CreateRequest(object[] objs, Rest.OperationEnum operation)
		{
			Rest.IntuitBatchRequest request = new Rest.IntuitBatchRequest();
			
			ArrayList list = new ArrayList();
			
			for (int count = objs.Length, i = 0; i < count; i++)
			{
				Rest.BatchItemRequest itemRequest = new Rest.BatchItemRequest();
				itemRequest.bId = string.Format(Res.Connections.Format_BatchId, 1 + i);
				itemRequest.operationSpecified = true;
				itemRequest.operation = operation;
				itemRequest.ItemElementName = (Rest.ItemChoiceType6)Enum.Parse(typeof(Rest.ItemChoiceType6), Name, true);
				itemRequest.Item = objs[i];
				list.Add(itemRequest);
			}
			
			request.BatchItemRequest = (Rest.BatchItemRequest[])list.ToArray(typeof(Rest.BatchItemRequest));
			return request;
		}

        /// <summary>
        /// Produces one status per response item. A fault, either the item itself or in its Item
        /// property, sets Code from the first error and a message listing all errors. Blank element
        /// names are overwritten with the NA constant on the error objects themselves. Any other
        /// item is cast to a batch item response whose Item supplies ID and edit sequence.
        /// </summary>
        private IStatus[] ExtractStatus(RestSharp.IRestResponse<Rest.IntuitResponse> response)
		{
			ArrayList list = new ArrayList();
			foreach (object obj in response.Data.Items)
			{
				Status stat = new Status();
				
                Rest.Fault fault = obj as Rest.Fault;
                if (fault == null)
                {
                    fault = WelreRio.SqlServer.SSIS.Utils.GetProperty(obj, Res.Connections.Constants_Item) as Rest.Fault;
                }
                
                if (fault != null)
                {
					stat.Code = System.Convert.ToInt32(fault.Error[0].code);
					StringBuilder sb = new StringBuilder();
					foreach (Rest.Error err in fault.Error)
					{
						if (sb.Length > 0) sb.AppendLine();
						if (string.IsNullOrEmpty(err.element))
						{
                            err.element = Res.Connections.Constants_NA;
						}
						sb.Append(string.Format(Res.Connections.Format_ErrorMessage, 
						          err.code, err.element, err.Message, err.Detail));
					}
					stat.Message = sb.ToString();
				}
				else
				{
					Rest.BatchItemResponse res = (Rest.BatchItemResponse)obj;
					stat.ID = (string)WelreRio.SqlServer.SSIS.Utils.GetProperty(res.Item, Res.Connections.Field_Id);
					stat.EditSequence = (string)WelreRio.SqlServer.SSIS.Utils.GetProperty(res.Item, Res.Connections.Field_editSequence);
				}
				
				list.Add(stat);
			}
			return (IStatus[])list.ToArray(typeof(IStatus));
		}
		
		/// <summary>
		/// Joins one escaped id clause per id with the comma constant into the delete filter and
		/// fetches up to ids.Length records from the first page; an empty ids array requests zero
		/// records, so GetData returns null.
		/// </summary>
		private object[] GetIDsToDelete(string[] ids)
		{
			if (ids == null) throw new ArgumentNullException("ids");
			string filter = string.Empty;
			foreach (string id in ids)
			{
				if (!string.IsNullOrEmpty(filter))
				{
					filter += Res.Connections.Constants_Comma;
				}
				
				filter += string.Format(Res.Connections.Format_FilterId, EscapeQueryValue(id));
			}
			
			string pageCursor = string.Empty;
			return GetData(string.Format(Res.Connections.Format_FilterDelete, Name, filter), null, ref pageCursor, ids.Length);
		}

		/// <summary>
		/// Backslashes are doubled before quotes are escaped, so the backslash added for a quote
		/// isn't doubled again; a'b becomes a\'b and a\b becomes a\\b.
		/// </summary>
		private static string EscapeQueryValue(string value)
		{
			if (value == null) return null;
			return value.Replace("\\", "\\\\").Replace("'", "\\'");
		}
		
		/// <summary>
		/// Posts the batch serialized with the .NET XmlSerializer, so the XML attributes on the
		/// request classes decide element names and choices.
		/// </summary>
		private RestSharp.IRestResponse<Rest.IntuitResponse> ExecuteBatch(Rest.IntuitBatchRequest request)
		{	
			RestSharp.RestRequest rr = new RestSharp.RestRequest(Res.Connections.Constants_Batch);
			rr.XmlSerializer = new RestSharp.Serializers.DotNetXmlSerializer();
			rr.Method = RestSharp.Method.POST;
			rr.AddBody(request);

			return m_connection.GetService().Execute<Rest.IntuitResponse>(rr);
		}
		#endregion
		
		#region base type conversion

		/// <summary>
		/// The element name must be one the property declares; Array.Find returns null otherwise,
		/// and reading Type then fails.
		/// </summary>
		private Type GetBaseType(PropertyInfo prop, string elementName)
		{
			object[] attrs = prop.GetCustomAttributes(typeof(XmlElementAttribute), true);
			return Array.Find<XmlElementAttribute>((XmlElementAttribute[])attrs, delegate(XmlElementAttribute attr) 
			{
				return attr.ElementName.Equals(elementName, StringComparison.OrdinalIgnoreCase);
			}).Type;
		}

		/// <summary>
		/// Unwraps Nullable&lt;T&gt; to T, so int? becomes int; any other type is returned
		/// unchanged.
		/// </summary>
		private Type GetBaseType(Type t)
		{
			Type st = t;

			// handle nillable types
			if (st.IsGenericType && st.GetGenericTypeDefinition() == typeof(Nullable<>))
			{
				st = Nullable.GetUnderlyingType(st);
			}

			return st;
		}
		#endregion
	}
}
