/*
 * Adapts one QuickBooks Online entity type, chosen by its name string, to the IObject interface.
 * Fields are found by reflecting over a freshly built instance. Values are read and written
 * through separator-joined property paths, records are fetched page by page with a REST "query"
 * request, and create, update, delete and void go out as one batch POST whose reply items become
 * status objects. A name containing the separator is composite and addresses a nested array inside
 * a parent record: it can only be read through GetData or written through UpdateComposite. Custom
 * fields bypass reflection and go through cfMap, which the constructor fills from the connection.
 */
#region Using Directives
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Reflection;
using System.Xml.Serialization;
using RestSharp;
using WelreRio.Intuit.QuickBooks.Rest;
using WelreRio.SqlServer.SSIS;
#endregion

namespace WelreRio.Intuit.QuickBooks
{
	// the runtime's Utils (property access by name); 004's WelreRio.Intuit.Utils would hide it here
	using Utils = WelreRio.SqlServer.SSIS.Utils;

	sealed partial class QboObject : IObject
	{
		// Instance of OnlineConnection for this object.
		private OnlineConnection connection;
		// This object's name.
		private string name;
		// Map for custom fields.
		private Hashtable cfMap = new Hashtable();

		#region Constructors
		/// <summary>
		/// Keys cfMap by the same path form that GetFields emits for custom fields (the custom
		/// field key, the separator, then the field name), so a field path can later be mapped back
		/// to the raw custom field name.
		/// </summary>
		public QboObject(OnlineConnection connection, string name)
		{
			this.connection = connection;
			this.name = name;

			foreach (string customField in this.connection.GetCustomFields())
			{
				string field = string.Format("{0}" + Constants.ITEM_SEPERATOR + "{1}", Constants.CUSTOMFLD_KEY, customField);
				this.cfMap[field] = customField;
			}
		}
		#endregion

		#region IObject Members
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Changes how GetData, the create/update/delete/void methods and GetQboType behave:
		/// composite names are served from a parent record instead of by query.
		/// </summary>
		public bool IsComposite
		{
			get { return name.Contains(Constants.ITEM_SEPERATOR); }
		}

		/// <summary>
		/// Builds a template instance and walks its properties recursively, collecting one Field
		/// per reachable simple property path; maxNesting is only handed on to NewObject as its
		/// depth.
		/// </summary>
		public IField[] GetFields(uint maxNesting)
		{
			ArrayList list = new ArrayList();
			object obj = NewObject(maxNesting);
			GetFields(obj, String.Empty, list);
			return (IField[])list.ToArray(typeof(IField));
		}

		/// <summary>
		/// Yields null when the type cannot be resolved or has no public parameterless constructor;
		/// GetFields turns a null object into a single flat field.
		/// </summary>
		public object NewObject(uint depth)
		{
			object obj = null;
			Type type = GetQboType();
			if (type != null)
			{
				ConstructorInfo ci = type.GetConstructor(new Type[] { });
				if (ci != null)
				{
					obj = ci.Invoke(new object[] { });
				}
			}
			return obj;
		}

		/// <summary>
		/// Walks every path segment but the last as a container, creating missing intermediate
		/// objects on the way, then converts the value and assigns it to the last property.
		/// </summary>
		public void SetFieldValue(object obj, string field, object value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			if (string.IsNullOrEmpty(field))
			{
				throw new ArgumentNullException("field");
			}

			// Process custom fields separately.
			if(IsCustomField(field))
			{
				SetCustomFieldValue(obj, field, value);
				return;
			}

			object parent = obj;
			Type type = obj.GetType();
			PropertyInfo info = null;
			// For a path of three segments, the first two are walked and the third is assigned; a
			// path with no separator assigns directly on obj.
			string[] allFields = field.Split(new string[] {Constants.ITEM_SEPERATOR}, StringSplitOptions.None);
			int fieldCount = allFields.Length;
			for (int i = 0; i < (fieldCount - 1); ++i)
			{
				info = type.GetProperty(allFields[i]);
				if (info == null)
				{
					throw new Exception(string.Format(CultureInfo.CurrentCulture, Res.Connections.PropertyNotFound_1P,
						field));
				}

				type = GetTargetType(info.PropertyType);

				// After a choice property the next segment is an element name, not a property, so
				// i skips it and the concrete type comes from the XmlElement attribute with that
				// name; a simple chosen type gets the converted value stored on the choice
				// property itself.
				if (info.Name.Equals(Constants.ITEM_KEY))
				{
					++i;
					type = GetQboType(info, allFields[i]);
					// We need to set the ItemType so that the intuit.net library 
					// can correctly resolve this object.
					Connection.SetChoice(parent, Constants.ITEM_TYPE, allFields[i]);
					if (!IsComplexType(type))
					{
						info.SetValue(parent, ConvertTo(type, value), null);
						return;
					}
				}

				// An existing intermediate object is reused, unless a choice property holds a
				// different concrete type; then it is replaced by a new instance of the chosen
				// type so the later segments find their properties. The type needs a public
				// parameterless constructor.
				object curVal = info.GetValue(parent, null);
				if (curVal == null || (info.Name.Equals(Constants.ITEM_KEY) && curVal.GetType() != type))
				{
					// Instantiate the object/
					curVal = type.GetConstructor(new Type[] { }).Invoke(new object[] { });
					info.SetValue(parent, curVal, null);
				}
				parent = curVal;
			}

			info = type.GetProperty(allFields[fieldCount - 1]);
			if (info == null)
			{
				throw new Exception(string.Format(CultureInfo.CurrentCulture, Res.Connections.PropertyNotFound_1P,
					field));
			}

			// A "Specified" companion property is set to whether a value was given, so a null
			// value clears the flag instead of writing null into a value-type property; only when
			// there is no companion is null assigned directly.
			PropertyInfo infoSpecified = type.GetProperty(info.Name + Constants.SPECIFIED_KEY);
			if (infoSpecified != null)
			{
				infoSpecified.SetValue(parent, value != null, null);
			}

			if (value == null)
			{
				if (infoSpecified == null)
				{
					info.SetValue(parent, null, null);
				}
				return;
			}
			// Nullable property types are converted to their underlying type first, e.g. an int?
			// property receives an Int32.
			info.SetValue(parent, ConvertTo(GetTargetType(info.PropertyType), value), null);
		}

		/// <summary>
		/// Returns null rather than throwing when a step is null or has an unexpected runtime type;
		/// it throws only when a segment names no property on the current type.
		/// </summary>
		public object GetFieldValue(object obj, string field)
		{

			object curObj = obj;
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			if (string.IsNullOrEmpty(field))
			{
				throw new ArgumentNullException("field");
			}

			if(IsCustomField(field))
			{
				// Custom field paths read the record's whole custom field array and search it by
				// name.
				return GetCustomFieldValue(
					(CustomField[])Utils.GetProperty(obj, Constants.CUSTOMFLD_KEY), field);
			}

			Type type = obj.GetType();
			PropertyInfo info = null;
			string[] allFields = field.Split(new string[] {Constants.ITEM_SEPERATOR}, StringSplitOptions.None);
			for (int i = 0, size = allFields.Length; i < size; ++i)
			{
				info = type.GetProperty(allFields[i]);
				if (info == null)
				{
					throw new Exception(string.Format(CultureInfo.CurrentCulture, Res.Connections.PropertyNotFound_1P,
						field));
				}

				type = GetTargetType(info.PropertyType);

				if (info.Name.Equals(Constants.ITEM_KEY))
				{
					++i;

					// For Composite object access, always return if type does not match.
					// This overloading is needed because an entry below COULD mean either type
					// or that object is one of more specific sub-types, in which case we need
					// to bubble it up in this function. E.g. TaxCode or SODetail, etc.
					try
					{
						// Any exception while reading or comparing the item type marker is
						// swallowed, and the walk goes on to the exact runtime type check below.
						if (!Utils.GetProperty(curObj, Constants.ITEM_TYPE).ToString().Equals(allFields[i], 
							StringComparison.OrdinalIgnoreCase))
						{
							return null;
						}
					}
					catch { }

					type = GetQboType(info, allFields[i]);
				}

				// The runtime type must equal the expected type exactly, so a subtype instance
				// also yields null.
				object val = info.GetValue(curObj, null);
				// Null check is needed to handle contains operator.
				// Also handles when object determined does not exist, e.g. TaxCode.
				if (val == null || val.GetType() != type)
				{
					return null;
				}
				curObj = val;
			}
			return curObj;
		}

		/// <summary>
		/// The cursor is a one-based start position kept as text, and is set to the EOF marker once
		/// a short page arrives. For composites, entry is the parent record rather than query text.
		/// </summary>
		public object[] GetData(object entry, string[] fieldNames, ref string cursor, int maxCount)
		{
			object[] data = null;
			if (cursor == Constants.CURSOR_EOF)
			{
				return data;
			}

			// Extract all composites.
			if (IsComposite)
			{
				// The whole nested array is returned at once, and setting EOF first makes the
				// caller's next call return null straight away.
				cursor = Constants.CURSOR_EOF;
				return GetCompositeObjects(entry);
			}

			if (maxCount == 0)
			{
				// Can't really ask for a Blank query, return null.
				return data;
			}

			if (connection == null)
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
			
			// An empty cursor starts paging at record 1.
			if (string.IsNullOrEmpty(cursor))
			{
				cursor = "1";
			}

			// For example, entry "select * from X", cursor "1" and maxCount 100 give "select *
			// from X STARTPOSITION 1 MAXRESULTS 100".
			string strQuery = string.Format(CultureInfo.InvariantCulture, "{0} STARTPOSITION {1} MAXRESULTS {2}", 
									entry, cursor, maxCount);

			RestSharp.RestRequest request = new RestSharp.RestRequest("query");
			request.AddParameter("query", strQuery);

			
			IRestResponse<IntuitResponse> response =
					((RestSharp.RestClient)connection.GetService()).Execute<IntuitResponse>(request);

			if (response != null)
			{
				// Only the first reply item is inspected. A Fault becomes one exception with one
				// formatted line per error, and a QueryResponse supplies the records.
				if (response.Data.Items != null)
				{
					if (response.Data.Items.Length > 0)
					{
						Fault err = response.Data.Items[0] as Fault;
						if (err != null)
						{
							StringBuilder sb = new StringBuilder();
							foreach (Error e in err.Error)
							{
								if (sb.Length > 0)
								{
									sb.AppendLine();
								}
								sb.Append(string.Format(CultureInfo.CurrentCulture, Constants.ERR_MSG_FORMAT,
									e.code, e.element, e.Message, e.Detail));
							}
							throw new Exception(sb.ToString());
						}

						QueryResponse qr = response.Data.Items[0] as QueryResponse;
						if (qr != null)
						{
							data = qr.Items;
						}
					}
				}
			}

			// With cursor "1" and maxCount 100, a full page of 100 moves the cursor to "101",
			// while 40 records (or none) mark EOF.
			if (data == null || data.Length < maxCount)
			{
				cursor = Constants.CURSOR_EOF;
			}
			else
			{
				cursor = (Convert.ToInt32(cursor) + data.Length).ToString(CultureInfo.InvariantCulture);
			}
			return data;
		}

		/// <summary>
		/// Checks run in order (connection, composite, null data), then each record becomes one
		/// batch item and the batch reply is turned into statuses.
		/// </summary>
		public IStatus[] Create(object[] data)
		{
			if (connection == null)
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (IsComposite)
			{
				// Cannot Create/Read/Update composite objects directly.
				throw new Exception(Res.Connections.CompositeObject);
			}

			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			return MakeBatchCall(Execute(MakeBatchRequest(data, OperationEnum.create)));
		}

		public IStatus[] Update(object[] data)
		{
			if (connection == null)
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (IsComposite)
			{
				// Cannot Create/Read/Update composite objects directly.
				throw new Exception(Res.Connections.CompositeObject);
			}

			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			return MakeBatchCall(Execute(MakeBatchRequest(data, OperationEnum.update)));
		}

		/// <summary>
		/// Walks the name's segments after the first, descending from obj into each parent array.
		/// Each step picks the element whose Id matches the next id in comps, and the last segment
		/// names the array property replaced by list. Example: segments Base, Lines, Sub with comps
		/// "1,5" pick the Lines element with Id "5", then set its Sub.
		/// </summary>
		public void UpdateComposite(object obj, string comps, object[] list)
		{
			if (connection == null)
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (!IsComposite)
			{
				throw new Exception(Res.Connections.NotCompositeObject);
			}

			string[] parents = name.Split(new string[] {Constants.ITEM_SEPERATOR}, StringSplitOptions.None);
			string[] ids = comps.Split(new string[] {Constants.CSV_SEPERATOR}, StringSplitOptions.None);
			string parent = string.Empty;
			// The first id belongs to the base record, which obj already is, so matching starts
			// with the second id.
			int idIndex = 1;
			for (int i = 1; i < parents.Length; i++)
			{
				parent = parents[i];
				// The element name after a choice key is skipped, so the property read or written
				// stays the choice property itself.
				if (parent.Equals(Constants.ITEM_KEY))
				{
					++i;
				}
				if (i == (parents.Length - 1))
				{
					// Last parents = list, no need to search.
					break;
				}

				object[] data = null;
				try
				{
					data = (object[])Utils.GetProperty(obj, parent);
				}
				catch
				{
					// Caught when property doesn't exist or is not an array. Non-array
					// cases are not supported so just continue.
					continue;
				}
				if (data == null)
				{
					throw new Exception(Res.Connections.CompositeParentNotInit);
				}

				// Identify the item in the Composite Field with matching ID.
				if (ids.Length == idIndex)
				{
					throw new Exception(Res.Connections.IncompleteCompositeId);
				}

				// FindIdMatch trims the id and returns the first element whose Id matches it
				// exactly.
				obj = FindIdMatch(data, ids[idIndex]);
				++idIndex;
			}

			// Finally update the object with the list of values.
            Utils.SetProperty(obj, parent, ConvertTo(list));
		}

		/// <summary>
		/// Records are fetched again by id, so they can be sent back either as inactive, sparse
		/// updates or as batch deletes.
		/// </summary>
		public IStatus[] Delete(string[] ids)
		{
			if (connection == null)
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (IsComposite)
			{
				// Cannot Create/Read/Update/Delete composite objects directly.
				throw new Exception(Res.Connections.CompositeObject);
			}

			// No matching records, including an empty id list, give an empty status array; the
			// statuses count what was found, not what was asked for.
			object[] data = GetAllById(ids);
			if (data == null)
			{
				// Query to fetch old records did not return any data, return empty status.
				return new IStatus[0];
			}

			IntuitBatchRequest request = null;
			if (OnlineConnection.MarkInactive(name))
			{
				// Marking inactive is the default behavior.

				// Set all "Active = false" and perform an update instead of Delete.
				foreach (object current in data)
				{
					// With the sparse flag set, the update carries only the fields set on the
					// record together with the cleared Active flag.
					Utils.SetProperty(current, Constants.ACTIVE_KEY, false);
					Utils.SetProperty(current, Constants.SPARSE_KEY, true);
				}

				request = MakeBatchRequest(data, OperationEnum.update);
			}
			else
			{
				// The object cannot be marked inactive, so perform delete.
				request = MakeBatchRequest(data, OperationEnum.delete);
			}

			return MakeBatchCall(Execute(request));
		}

		/// <summary>
		/// Re-fetches the records by id and sends them back with the void operation.
		/// </summary>
		public IStatus[] Void(string[] ids)
		{
			if (connection == null)
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (IsComposite)
			{
				// Cannot set "Void" flags for composite objects.
				throw new Exception(Res.Connections.CompositeObject);
			}

			object[] data = GetAllById(ids);
			if (data == null)
			{
				// Query to fetch old records did not return any data, return empty status.
				return new IStatus[0];
			}
			else
			{
				return MakeBatchCall(Execute(MakeBatchRequest(data, OperationEnum.@void)));
			}
		}
		#endregion

		#region Helper Methods
		/// <summary>
		/// Composite names resolve to the type of their last segment. A name unknown to
		/// OnlineConnection falls back to Type.GetType, which finds non-qualified names only in the
		/// calling assembly and the core library.
		/// </summary>
		private Type GetQboType()
		{
			string typeName = name;
			if (IsComposite)
			{
				// For composite objects, use lastmost object.
				typeName = name.Substring(name.LastIndexOf(Constants.ITEM_SEPERATOR) + 1);
			}

			Type type = OnlineConnection.GetQbType(typeName);
			if (type == null)
			{
				type = Type.GetType(typeName);
			}
			return type;
		}

		/// <summary>
		/// Paths build up in parents with a trailing separator at each level; a null object
		/// produces one field named by parents plus the EOF marker.
		/// </summary>
		private void GetFields(object obj, String parents, ArrayList list)
		{
			if (obj == null)
			{
				// A null object cannot be iterated, so return flat.
				Field field = new Field(parents + Constants.CURSOR_EOF);
				list.Add(field);
				return;
			}

			PropertyInfo[] props = obj.GetType().GetProperties();
			const string SPECIFIED = Constants.SPECIFIED_KEY;

			foreach (PropertyInfo info in props)
			{
				Type ptype = GetTargetType(info.PropertyType);
				// The custom field property is expanded here before the array check below skips
				// it, so it contributes only one path per connection custom field.
				if (info.Name.Equals(Constants.CUSTOMFLD_KEY))
				{
                    foreach (string customField in connection.GetCustomFields())
                    {
					    Field field = new Field(parents + string.Format(CultureInfo.InvariantCulture, 
											    "{0}" + Constants.ITEM_SEPERATOR + "{1}", Constants.CUSTOMFLD_KEY, 
											    customField));
					    list.Add(field);
                    }
				}

				if (ptype.IsArray)
				{
					// Array properties are not supported as fields.
					continue;
				}

				// Serializer "Specified" flags are skipped, case-insensitively, because
				// SetFieldValue sets them itself.
				if (info.Name.EndsWith(SPECIFIED, StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}

				if (info.Name.Equals(Constants.ITEM_KEY))
				{
					// A choice property expands once per XmlElement attribute: a simple element
					// becomes a leaf, and a complex one is built and walked under its element
					// name.
					XmlElementAttribute[] attrs = (XmlElementAttribute[])info.GetCustomAttributes(
													typeof(XmlElementAttribute), true);
					foreach (XmlElementAttribute attr in attrs)
					{
						if (!IsComplexType(attr.Type))
						{
							Field field = new Field(parents + info.Name + Constants.ITEM_SEPERATOR + attr.ElementName);
							list.Add(field);
						}
						else
						{
							object nested = attr.Type.GetConstructor(new Type[] { }).Invoke(new object[] { });
							GetFields(nested, parents + info.Name + Constants.ITEM_SEPERATOR + 
								attr.ElementName + Constants.ITEM_SEPERATOR, list);
						}
					}
				}
				else if (!IsComplexType(ptype))
				{
					Field field = new Field(parents + info.Name);
					list.Add(field);
				}
				else
				{
					// Nested complex types must have a public parameterless constructor for the
					// template instance to be built.
					object nested = ptype.GetConstructor(new Type[] { }).Invoke(new object[] { });
					GetFields(nested, parents + info.Name + Constants.ITEM_SEPERATOR, list);
				}
			}
		}

		/// <summary>
		/// Everything except string, decimal, bool, DateTime, Int32, Int64, enums and object counts
		/// as complex. Callers pass the GetTargetType result, because Nullable&lt;int&gt; itself
		/// would count as complex.
		/// </summary>
		internal static bool IsComplexType(Type type)
		{
			return !(type.Equals(typeof(string)) || type.Equals(typeof(decimal)) ||
				type.Equals(typeof(Boolean)) || type.Equals(typeof(DateTime)) ||
				type.Equals(typeof(Int32)) || type.Equals(typeof(Int64)) ||
				type.IsSubclassOf(typeof(Enum)) || type.Equals(typeof(object)));
		}

		/// <summary>
		/// Each segment after the first is read as a property of the base record; a segment that is
		/// missing there or is not an array is skipped. A null array ends the walk with null.
		/// </summary>
		private object[] GetCompositeObjects(object obj)
		{
			object[] objs = null; 
			string[] parts = this.name.Split(new string[] {Constants.ITEM_SEPERATOR}, StringSplitOptions.None); 
			// Skip first since we're obtaining it from base object.
			for (int i = 1; i < parts.Length; ++i)
			{
				string part = parts[i]; 
				try
				{
					// Caught when property doesn't exist or is not an array. Non-array
					// cases are not supported so just continue.
					objs = (object[])Utils.GetProperty(obj, part);
				}
				catch
				{
					continue;
				}

				if (objs == null)
				{
					break;
				}

				if (part.Equals(Constants.ITEM_KEY))
				{
					++i;
					// After a choice key, the next segment is a type name, and only elements of
					// exactly that runtime type are kept.
					objs = FilterByType(objs, parts[i]);
				}

				if (i == (parts.Length - 1))
				{
					// We've reached the final (lastmost) element, this has to be an array.
					break;
				}				
			}

			return objs;
		}

		/// <summary>
		/// Matches the exact runtime type, so subtype instances are dropped.
		/// </summary>
		private object[] FilterByType(object[] list, string type)
		{
			ArrayList filtered = new ArrayList();
            Type filterdType = OnlineConnection.GetQbType(type);
			foreach (object obj in list)
			{
				if (obj.GetType() == filterdType)
				{
					filtered.Add(obj);
				}
			}
			return filtered.ToArray();
		}

		/// <summary>
		/// Any path that starts with the custom field key, including the bare key, is treated as a
		/// custom field.
		/// </summary>
		internal static bool IsCustomField(string field)
		{
			return field.StartsWith(Constants.CUSTOMFLD_KEY);
		}

		/// <summary>
		/// Returns null when the record has no custom fields or none matches. A name missing from
		/// cfMap throws, and names match case-insensitively, first match wins.
		/// </summary>
		private object GetCustomFieldValue(CustomField[] dataFlds, string fldName)
		{
			object val = null;
			if (dataFlds == null)
			{
				// No custom fields exist, return null.
				return val;
			}

            string fld = (string)cfMap[fldName];
            if (fld == null)
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, Res.Connections.PropertyNotFound_1P,
                    fldName));
            }

			foreach (CustomField dataFld in dataFlds)
			{
				if (dataFld.Name.Equals(fld, StringComparison.OrdinalIgnoreCase))
				{
					val = dataFld.Item;
					break;
				}
			}
			return val;
		}

		/// <summary>
		/// Updates a matching entry in place, otherwise appends a new string-typed entry; appending
		/// rebuilds the array and assigns it back, since arrays cannot grow.
		/// </summary>
		private void SetCustomFieldValue(object obj, string fldName, object value)
		{
            string field = (string)cfMap[fldName];
            if (field == null)
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, Res.Connections.PropertyNotFound_1P,
                    fldName));
            }

            CustomField[] dataFlds = (CustomField[]) Utils.GetProperty(obj, Constants.CUSTOMFLD_KEY);
			int index = -1;
			if (dataFlds != null)
			{
				// Check if field already exists, otherwise we need to add the field.
				index = Array.FindIndex<CustomField>(dataFlds, delegate(CustomField fld)
				{
					return fld.Name.Equals(field, StringComparison.OrdinalIgnoreCase);
				});
			}

			if (index != -1)
			{
				// Every custom value is stored as its string form. A null value is stored as null
				// here and below.
				dataFlds[index].Item = value != null ? value.ToString() : null;
				return;
			}

			// Need to add a new field to array.
			ArrayList list = new ArrayList();
			if (dataFlds != null)
			{
				list.AddRange(dataFlds);
			}

			CustomField flds = new CustomField();
			flds.Name = field;
			flds.Type = CustomFieldTypeEnum.STRTYPE;
			flds.Item = value != null ? value.ToString() : null;

			list.Add(flds);

            Utils.SetProperty(obj, Constants.CUSTOMFLD_KEY, list.ToArray(typeof(CustomField)));
		}

		/// <summary>
		/// Enums are parsed from the value's string form. Listed type codes go through Convert,
		/// e.g. "42" to Int32 42, and any other target returns the value unchanged.
		/// </summary>
		private object ConvertTo(Type type, object value)
		{
			object val = value;
			if (type.IsSubclassOf(typeof(Enum)))
			{
				val = Enum.Parse(type, val.ToString());
			}
			else
			{
				switch (Type.GetTypeCode(type))
				{
					case TypeCode.Boolean:
						val = Convert.ToBoolean(value);
						break;
					case TypeCode.Int32:
						val = Convert.ToInt32(value);
						break;
					case TypeCode.Int64:
						val = Convert.ToInt64(value);
						break;
					case TypeCode.Decimal:
						val = Convert.ToDecimal(value);
						break;
					case TypeCode.DateTime:
						val = Convert.ToDateTime(value);
						break;
					case TypeCode.String:
						val = Convert.ToString(value);
						break;
				}
			}
			return val;
		}

        /// <summary>
        /// Element types with a public parameterless constructor are passed through as they are;
        /// others have each element converted by the single-value overload.
        /// </summary>
        private object[] ConvertTo(object[] objs)
        {
            Type type = GetQboType();
            if (type == null)
            {
                throw new Exception(string.Format(CultureInfo.CurrentCulture, Res.Common.ObjectNotFound_1P, Name));
            }

            if (type.GetConstructor(new Type[] { }) != null)
            {
                // Constructible types can be set directly.
                return objs;
            }

            ArrayList list = new ArrayList();
            foreach (object obj in objs)
            {
                list.Add(ConvertTo(type, obj));
            }

            return list.ToArray();
        }

		/// <summary>
		/// Only the search id is trimmed; record Ids are compared exactly, and null is returned
		/// when none matches.
		/// </summary>
		private object FindIdMatch(object[] data, string id)
		{
			object objMatch = null;
			id = id.Trim();
			foreach (object item in data)
			{
				if (((string)Utils.GetProperty(item, Constants.ID_KEY)).Equals(id))
				{
					objMatch = item;
					break;
				}
			}
			return objMatch;
		}

		/// <summary>
		/// Batch ids run "bid1", "bid2" and so on, one per record in input order. The object name
		/// must parse, case-insensitively, as an ItemChoiceType6 member, otherwise Enum.Parse
		/// throws.
		/// </summary>
		private IntuitBatchRequest MakeBatchRequest(object[] data, OperationEnum enumOperation)
		{
			IntuitBatchRequest request = new IntuitBatchRequest();

			ArrayList items = new ArrayList();
			for (int i = 0, n = data.Length; i < n; ++i)
			{
				// Add to the request.
				BatchItemRequest item = new BatchItemRequest();
				item.bId = string.Format(CultureInfo.InvariantCulture, "bid{0}", (1 + i));
				item.operationSpecified = true;
				item.operation = enumOperation;
				item.ItemElementName = (ItemChoiceType6)Enum.Parse(typeof(ItemChoiceType6), name, true);
				item.Item = data[i];
				items.Add(item);
			}

			request.BatchItemRequest = (BatchItemRequest[])items.ToArray(typeof(BatchItemRequest));
            return request;
		}

		/// <summary>
		/// Builds one status per reply item, in reply order. A Fault, either direct or wrapped in
		/// an Item property, gives a status code from its first error and a message with a line per
		/// error. A success gives the record's Id and SyncToken.
		/// </summary>
		private IStatus[] MakeBatchCall(IRestResponse<IntuitResponse> response)
		{
			ArrayList statuses = new ArrayList();

		    foreach (object resp in response.Data.Items)
		    {
		        Status s = new Status();
		        Fault err = resp as Fault;
                // When using REST API, the response append an additional "<Item>" tag. We parse that here.
		        if (err == null)
                    err = Utils.GetProperty(resp, Constants.ITEM_KEY) as Fault;
		        if (err != null)
                {
                    s.Code = Convert.ToInt32(err.Error[0].code);
                    StringBuilder sb = new StringBuilder();
                    foreach (Error e in err.Error)
                    {
                        if (sb.Length > 0)
                        {
                            sb.AppendLine();
                        }
                        if (string.IsNullOrEmpty(e.element))
                        {
                            // An empty error element is replaced with "N/A" on the error object
                            // itself before it is formatted.
                            e.element = "N/A";
                        }
                        sb.Append(string.Format(CultureInfo.CurrentCulture, Constants.ERR_MSG_FORMAT,
                            e.code, e.element, e.Message, e.Detail));
                    }
                    s.Message = sb.ToString();
                }
		        else
		        {
		            BatchItemResponse bir = (BatchItemResponse) resp;
                    s.ID = (string) Utils.GetProperty(bir.Item, Constants.ID_KEY);
                    s.EditSequence = (string) Utils.GetProperty(bir.Item, Constants.SYNC_TOKEN_KEY);
                }
		        statuses.Add(s);
		    }

            return (IStatus[])statuses.ToArray(typeof(IStatus));
		}

        /// <summary>
        /// Builds a quoted IN list, escaping single quotes with a backslash and turning a null id
        /// into an empty string. For example, ids "1" and "a'b" give '1' and 'a\'b'. maxCount
        /// equals the id count so one page holds all matches, and an empty list makes GetData
        /// return null.
        /// </summary>
        private object[] GetAllById(string[] ids)
		{
			if (ids == null)
			{
				throw new ArgumentNullException("ids");
			}

			string objIds = string.Empty;
			foreach (string id in ids)
			{
				if (!string.IsNullOrEmpty(objIds))
				{
					objIds += Constants.CSV_SEPERATOR;
				}
				objIds += string.Format(CultureInfo.InvariantCulture, "'{0}'", (id ?? string.Empty).Replace("'", "\\'"));
			}

			// Internal call, ignore cursor and get all records.
			string cursor = string.Empty;
			return GetData(string.Format(CultureInfo.InvariantCulture,
				"select * from {0} where Id in ({1})", name, objIds), null, ref cursor, ids.Length);
		}

		/// <summary>
		/// The connection's service must be a RestSharp RestClient for this cast; the batch body is
		/// serialized with the .NET XML serializer and POSTed.
		/// </summary>
		private IRestResponse<IntuitResponse> Execute(IntuitBatchRequest request)
		{
			// Build a new request to perform the batch operation.
			RestSharp.RestRequest req = new RestSharp.RestRequest("intuit/v2/batch");
			// Setup serializer.
			req.XmlSerializer = new RestSharp.Serializers.DotNetXmlSerializer();
			req.Method = RestSharp.Method.POST;
			req.AddBody(request);

			// Execute the request.
			return ((RestSharp.RestClient)connection.GetService()).Execute<IntuitResponse>(req);
		}
       
        /// <summary>
        /// Element names match case-insensitively. If none matches, Find returns null and reading
        /// Type then throws.
        /// </summary>
        private Type GetQboType(PropertyInfo info, string elementName)
        {
            XmlElementAttribute[] attrs =
                (XmlElementAttribute[])info.GetCustomAttributes(typeof(XmlElementAttribute), true);
            return Array.Find<XmlElementAttribute>(attrs, delegate(XmlElementAttribute xa)
            {
                return xa.ElementName.Equals(elementName, StringComparison.OrdinalIgnoreCase);
            }).Type;
        }

        /// <summary>
        /// Unwraps Nullable&lt;T&gt; to T, e.g. int? to int, and returns every other type
        /// unchanged.
        /// </summary>
        private Type GetTargetType(Type type)
        {
            Type ptype = type;
            if (ptype.IsGenericType && (ptype.GetGenericTypeDefinition() == typeof(Nullable<>)))
            {
                ptype = Nullable.GetUnderlyingType(ptype);
            }
            return ptype;
        }
		#endregion
	}
}
