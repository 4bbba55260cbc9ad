/*
 * Wraps one NetSuite record type, picked by name, so records can be created, read and written
 * through reflection over the service classes. The constructor turns the name into a RecordType:
 * custom records through a customization lookup, plain names through a case-insensitive enum
 * match, while dotted composite names get no type. GetFields walks the property tree into
 * flattened dotted field names and rebuilds the custom-field table. SetFieldValue and
 * GetFieldValue call GetFields lazily and use that table to send each name either to custom-field
 * handling or to a property path. GetCompositeData and UpdateComposite follow a composite name
 * down child lists, picking list elements by semicolon-separated internal ids.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using WelreRio.NetSuite.Service;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.NetSuite
{
	/// <summary>
	/// NetSuite record wrapper.
	/// </summary>
	internal class NsRecord : IRecord
	{
		/// <summary>
		/// Supplies customization metadata and the custom field lists used while building fields.
		/// </summary>
		Connection m_connection;

		string m_name;
		RecordType m_recType;
		/// <summary>
		/// Set only when m_recType was actually resolved; otherwise m_recType keeps its default and
		/// GetRecordRef returns null.
		/// </summary>
		bool m_isRecTypeSpecified;
		/// <summary>
		/// Parameterless constructor of the resolved service type, found on the first NewRecord
		/// call for non-custom records and reused afterwards.
		/// </summary>
		ConstructorInfo m_typeCI;

		/// <summary>
		/// Shared buffer for XML-serializing complex values in GetFieldValue; it is cleared before
		/// each use.
		/// </summary>
		StringBuilder m_sb;
		XmlWriterSettings m_settings;

		/// <summary>
		/// Customization record for the custom record type; set only when the name denotes a custom
		/// record.
		/// </summary>
		CustomRecordType m_customType;
		/// <summary>
		/// Maps "listProperty.fieldName" keys, without any nesting prefix, to Field objects; null
		/// until GetFields runs, and replaced on every GetFields call.
		/// </summary>
		Hashtable m_customFields;

		# region NsRecord

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="connection"></param>
		/// <param name="name"></param>
		public NsRecord(Connection connection, string name)
		{
			m_connection = connection;
			m_name = name;

			// IsCustomRecord takes the name by ref and may rewrite it; the rewritten form is what
			// the customization lookup receives.
			string recordName = Name;

			// check for custom record
			if (Connection.IsCustomRecord(ref recordName))
			{
				m_isRecTypeSpecified = true;
				m_recType = RecordType.customRecord;

				// get custom type
				Connection.Customization customization = m_connection.GetCustomization(GetCustomizationType.customRecordType, recordName);
				m_customType = (CustomRecordType)customization.Record;
			}
			else if (!IsComposite)
			{
				// Matches enum names case-insensitively, so a name such as "salesorder" resolves
				// to salesOrder. GetNames and GetValues list members in the same order, so the
				// index carries over between them.
				string[] nsRecordTypes = Enum.GetNames(typeof(RecordType));
				int index = Array.FindIndex(nsRecordTypes, delegate(string item)
					{
						return item.Equals(Name, StringComparison.OrdinalIgnoreCase);
					});
				// A name with no matching enum member leaves the type unspecified.
				if (index != -1)
				{
					m_isRecTypeSpecified = true;
					m_recType = (RecordType)Enum.GetValues(typeof(RecordType)).GetValue(index);
				}
			}

			m_sb = new StringBuilder();
			m_settings = Utils.GetDefaultXmlSettings();
		}

		/// <summary>
		/// Record name.
		/// </summary>
		public string Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// True if this is a record with child array elements.
		/// </summary>
		public bool IsComposite
		{
			// A dotted name such as "parent.child" marks a path into child lists of the first
			// segment's type; custom record names are never treated as composite.
			get { return m_recType != RecordType.customRecord && Name.Contains("."); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Get record reference based on type and id.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public object GetRecordRef(string id)
		{
			object recRef = null;

			// Unresolved and composite names produce no reference.
			if (!m_isRecTypeSpecified)
				return recRef;

			// Custom records are referenced by the customization's internalId as typeId; standard
			// records by their enum type.
			if (m_recType == RecordType.customRecord)
				recRef = new CustomRecordRef { typeId = m_customType.internalId, internalId = id };
			else
				recRef = new RecordRef { typeSpecified = true, type = m_recType, internalId = id };

			return recRef;
		}

		/// <summary>
		/// Get available fields.
		/// </summary>
		/// <returns></returns>
		public IField[] GetFields()
		{
			ArrayList list = new ArrayList();
			// Starting a fresh table here is what lets SetFieldValue and GetFieldValue detect a
			// missing table and call GetFields once.
			m_customFields = new Hashtable();

			_GetFields(NewRecord(), string.Empty, list);

			return (IField[])list.ToArray(typeof(IField));
		}

		/// <summary>
		/// Create new record instance.
		/// </summary>
		/// <returns></returns>
		public object NewRecord()
		{
			// Custom record instances are not built from the cached constructor; each call makes a
			// CustomRecord whose recType points at the customization.
			if (m_recType == RecordType.customRecord)
			{
				CustomRecord rec = new CustomRecord();
				RecordRef ref_ = new RecordRef();
				ref_.name = m_customType.recordName;
				ref_.internalId = m_customType.internalId;
				rec.recType = ref_;
				return rec;
			}

			if (m_typeCI == null)
			{
				Type recType = null;

				// Walks the path from the first segment's type. For each later segment it takes
				// the property of that name, or else "<name>List"; when that list property is a
				// wrapper rather than an array, it uses the wrapper's first array-typed property.
				// Array types are replaced by their element type. For "A.b", where A has no b but
				// has bList of a wrapper type holding an X[] property, the record type becomes X.
				if (IsComposite)
				{
					string[] names = Name.Split(new string[] { "." }, StringSplitOptions.None);
					recType = Connection.GetNsType(names[0]);
					for (int i = 1; i < names.Length; i++)
					{
						string name = names[i];

						PropertyInfo pi = recType.GetProperty(name);
						if (pi == null)
						{
							pi = recType.GetProperty(name + "List");
							if (pi == null)
								throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, Name));
							if (!pi.PropertyType.IsArray)
							{
								pi = Array.Find(pi.PropertyType.GetProperties(), delegate(PropertyInfo item)
									{
										return item.PropertyType.IsArray;
									});
							}
						}

						recType = pi.PropertyType;
						if (recType.IsArray)
							recType = pi.PropertyType.GetElementType();
					}
				}
				else
				{
					recType = Connection.GetNsType(Name);
				}

				m_typeCI = recType.GetConstructor(new Type[0]);
			}

			// Reached when the resolved type has no parameterless constructor.
			if (m_typeCI == null)
				throw new Exception(string.Format("'{0}' record constructor not found.", Name));

			return m_typeCI.Invoke(new object[] { });
		}

		/// <summary>
		/// Set field value.
		/// </summary>
		/// <param name="record"></param>
		/// <param name="field"></param>
		/// <param name="value"></param>
		public void SetFieldValue(object record, string field, object value)
		{
			if (record == null)
				throw new ArgumentNullException("record");
			if (string.IsNullOrEmpty(field))
				throw new ArgumentNullException("field");

			// Custom-field keys are only known after GetFields has filled the table.
			if (m_customFields == null)
				GetFields();

			if (m_customFields.Contains(field))
			{
				_SetCustomFieldValue(record, field, value);
			}
			else
			{
				PropertyInfo pinfo = null;
				Type ptype = record.GetType();
				object val = record;

				// Follows the dotted path one property at a time. Null intermediate objects are
				// created with their parameterless constructor and stored, so setting "a.b" on a
				// record whose a is null builds a first. The last segment is written through
				// _SetPropertyValue.
				string[] propNames = field.Split(new string[] { "." }, StringSplitOptions.None);
				int pcount = propNames.Length;
				for (int i = 0; i < pcount; i++)
				{
					pinfo = ptype.GetProperty(propNames[i]);
					if (pinfo == null)
					{
						throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));
					}

					if (i == pcount - 1)
					{
						_SetPropertyValue(val, pinfo, value);
					}
					else
					{
						ptype = pinfo.PropertyType;
						object tval = pinfo.GetValue(val, null);
						if (tval == null)
						{
							tval = ptype.GetConstructor(new Type[] { }).Invoke(new object[] { });
							pinfo.SetValue(val, tval, null);
						}
						val = tval;
					}
				}
			}
		}

		/// <summary>
		/// Get field value.
		/// </summary>
		/// <param name="record"></param>
		/// <param name="field"></param>
		/// <returns></returns>
		public object GetFieldValue(object record, string field)
		{
			object res = record;

			if (record == null)
				throw new ArgumentNullException("record");
			if (string.IsNullOrEmpty(field))
				throw new ArgumentNullException("field");

			// Compares record names so that an instance of another record type is rejected before
			// any property lookup.
			string recordName = Connection.GetRecordName(record);
			string recordNameExpected = Connection.GetRecordName(NewRecord());
			if (recordName != recordNameExpected)
				throw new ArgumentException(string.Format("Record type mismatch. Input: {0} Expected: {1}.", recordName, recordNameExpected), "record");

			if (m_customFields == null)
				GetFields();

			if (m_customFields.Contains(field))
				return _GetCustomFieldValue(record, field);

			Type ptype = record.GetType();
			PropertyInfo pinfo = null;

			string[] propNames = field.Split(new string[] { "." }, StringSplitOptions.None);
			int pcount = propNames.Length;
			for (int i = 0; i < pcount; i++)
			{
				pinfo = ptype.GetProperty(propNames[i]);
				if (pinfo == null)
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));

				// The walk stops with null at the first null value, or at the first step whose
				// matching "Specified" flag is off.
				object val = pinfo.GetValue(res, null);
				if (val == null)
					return null;

				// check for missing groups
				if (!Connection.IsValueSpecified(res, pinfo.Name))
					return null;

				ptype = pinfo.PropertyType;
				res = val;
			}

			// properties requiring special processing
			ptype = pinfo.PropertyType;
			if (ptype.IsSubclassOf(typeof(Enum)))
			{
				res = res.ToString();
			}
			else if (IsComplexType(ptype))
			{
				XmlSerializer xs = new XmlSerializer(ptype);
				m_sb.Length = 0;
				xs.Serialize(XmlWriter.Create(m_sb, m_settings), res);
				res = m_sb.ToString();
			}

			return res;
		}

		/// <summary>
		/// Get composite object data.
		/// </summary>
		/// <param name="record"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public object[] GetCompositeData(object record, string id)
		{
			if (!IsComposite)
				throw new Exception(Res.Connections.NotCompositeObject);

			object[] res = null;
			// ids are semicolon separated and consumed by position: every segment that is not
			// skipped advances nextIdIndex, including segments that are not arrays.
			string[] names = Name.Split(new string[] { "." }, StringSplitOptions.None);
			string[] ids = id.Split(new string[] { ";" }, StringSplitOptions.None);

			int nextIdIndex = 0;
			for (int i = 1; i < names.Length; i++) // ignore main object name
			{
				string name = names[i];

				// check for direct child
				PropertyInfo pi = null;
				pi = record.GetType().GetProperty(name);
				// A segment with neither a direct property nor a "List" property is skipped and
				// uses up no id.
				if (pi == null)
				{
					pi = record.GetType().GetProperty(name + "List");
					if (pi == null)
						continue;
					if (!pi.PropertyType.IsArray)
					{
						record = pi.GetValue(record, null);
						if (record == null)
							break;
						pi = Array.Find(record.GetType().GetProperties(), delegate(PropertyInfo item)
							{
								return item.PropertyType.IsArray;
							});
					}
				}
				record = pi.GetValue(record, null);

				// A null value ends the walk, and the method returns whichever array was captured
				// last, or null if none was.
				if (record == null)
					break;

				if (pi.PropertyType.IsArray)
				{
					res = (object[])record;

					// For "A.b.c" with id "7", b's array is searched for internalId "7", and the c
					// array of that element is returned.
					if (i == names.Length - 1) // last element
						break;
					else if (nextIdIndex == ids.Length) // missing ID
						throw new Exception(Res.Connections.IncompleteCompositeId);

					record = _FindRecord(res, ids[nextIdIndex]);
				}

				nextIdIndex++;
			}

			return res;
		}

		/// <summary>
		/// Update composite data object list.
		/// </summary>
		/// <param name="record"></param>
		/// <param name="id"></param>
		/// <param name="list"></param>
		public void UpdateComposite(object record, string id, object list)
		{
			if (!IsComposite)
				throw new Exception(Res.Connections.NotCompositeObject);

			// Unlike GetCompositeData, ids are picked by segment index (ids[i - 1]), and missing
			// wrapper or intermediate objects are created instead of ending the walk.
			string[] names = Name.Split(new string[] { "." }, StringSplitOptions.None);
			string[] ids = id.Split(new string[] { ";" }, StringSplitOptions.None);

			PropertyInfo pi = null;

			for (int i = 1; i < names.Length; i++) // ignore main object name
			{
				string name = names[i];

				// find data list
				pi = record.GetType().GetProperty(name);
				if (pi == null)
				{
					pi = record.GetType().GetProperty(name + "List");
					if (pi == null)
						continue;
					if (!pi.PropertyType.IsArray)
					{
						object tmp = pi.GetValue(record, null);
						if (tmp == null)
						{
							tmp = pi.PropertyType.GetConstructor(new Type[] { }).Invoke(new object[] { });
							pi.SetValue(record, tmp, null);
						}
						record = tmp;
						pi = Array.Find(record.GetType().GetProperties(), delegate(PropertyInfo item)
							{
								return item.PropertyType.IsArray;
							});
					}
				}

				// end of list
				if (i == names.Length - 1)
					break;

				// work through list
				if (pi.PropertyType.IsArray)
				{
					object[] list2 = (object[])pi.GetValue(record, null);
					// An intermediate list must already exist, because an element has to be chosen
					// from it by id.
					if (list2 == null)
						throw new Exception(Res.Connections.CompositeParentNotInit);

					if (ids.Length == i - 1)
						throw new Exception(Res.Connections.IncompleteCompositeId);

					record = _FindRecord(list2, ids[i - 1]);
				}
				else
				{
					object tmp = pi.GetValue(record, null);
					if (tmp == null)
					{
						tmp = pi.PropertyType.GetConstructor(new Type[] { }).Invoke(new object[] { });
						pi.SetValue(record, tmp, null);
					}
					record = tmp;
				}
			}

			pi.SetValue(record, list, null);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Analyse field properties recursively.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="root"></param>
		/// <param name="result"></param>
		private void _GetFields(object obj, string root, ArrayList result)
		{
			// get child properties
			PropertyInfo[] pis = obj.GetType().GetProperties();
			foreach (PropertyInfo pi in pis)
			{
				// Flag properties, nullFieldList and arrays other than byte[] and CustomFieldRef[]
				// are left out.
				if (_IgnoreField(pi))
					continue;

				Type type = pi.PropertyType;

				// process children recusively
				if (IsComplexType(type))
				{
					object child = type.GetConstructor(new Type[] { }).Invoke(new object[] { });
					_GetFields(child, root + pi.Name + ".", result);
				}
				else
				{
					// process custom fields specially
					if (type == typeof(CustomFieldRef[]))
					{
						Field[] customFields = null;
						if (pi.Name == "customFieldList")
						{
							// Custom fields on line items inside an item list come from
							// transaction column fields, options come from item option fields, and
							// any other CustomFieldRef[] property is skipped.
							if (Name.Contains(".itemList."))
								customFields = m_connection.GetCustomFields("transactionColumnCustomField");
							else
								customFields = m_connection.GetCustomFields(Name);
						}
						else if (pi.Name == "options")
						{
							customFields = m_connection.GetCustomFields("itemOptionCustomField");
						}
						else
						{
							continue;
						}

						foreach (Field customField in customFields)
						{
							// The table key leaves out the root while the exposed name keeps it.
							// For root "item." and field "cf1", the key is "customFieldList.cf1"
							// and the name is "item.customFieldList.cf1".
							m_customFields[pi.Name + "." + customField.Name] = customField;
							customField.Name = root + pi.Name + "." + customField.Name;
							result.Add(customField);
						}
					}
					else
					{
						// finally we are done
						Field field = new Field(pi);
						field.Name = root + pi.Name;
						// Only a top-level internalId is marked as the key.
						field.IsKey = string.IsNullOrEmpty(root) && pi.Name.Equals("internalId", StringComparison.OrdinalIgnoreCase);
						result.Add(field);
					}
				}
			}
		}

		/// <summary>
		/// True if the type has child properties.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		internal static bool IsComplexType(Type type)
		{
			// Anything outside this scalar list counts as complex, including types not named here.
			// A long is scalar; a RecordRef is complex.
			return type != typeof(string)
				&& type != typeof(bool)
				&& type != typeof(long)
				&& type != typeof(double)
				&& type != typeof(DateTime)
				&& type != typeof(byte[])
				&& type != typeof(byte)
				&& !type.IsSubclassOf(typeof(Enum))
				&& type != typeof(CustomFieldRef[]);
		}

		/// <summary>
		/// Set property value.
		/// </summary>
		/// <param name="record"></param>
		/// <param name="pi"></param>
		/// <param name="value"></param>
		private void _SetPropertyValue(object record, PropertyInfo pi, object value)
		{
			// Service classes flag optional values through a companion "<name>Specified" property,
			// which is set to whether a value is present.
			PropertyInfo specified = record.GetType().GetProperty(pi.Name + "Specified");
			if (specified != null)
				specified.SetValue(record, value != null, null);

			if (value == null)
			{
				// For a null value, a property with a Specified flag keeps its old value and only
				// loses its flag; other properties are set to null.
				if (specified == null)
					pi.SetValue(record, null, null);
				return;
			}

			Type ptype = pi.PropertyType;
			// Enums are parsed from the value's string form by member name. Other values go
			// through Convert.ChangeType, so "12" becomes 12L for a long property; unconvertible
			// input throws.
			if (ptype.IsSubclassOf(typeof(Enum)))
				value = Enum.Parse(ptype, value.ToString());
			else if (ptype == typeof(byte[]))
				value = (byte[])value;
			else
				value = Convert.ChangeType(value, ptype);

			pi.SetValue(record, value, null);
		}

		/// <summary>
		/// Find record in list by internal id.
		/// </summary>
		/// <param name="list"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		private object _FindRecord(object[] list, string id)
		{
			object res = null;

			foreach (object item in list)
			{
				string internalId = (string)Utils.GetProperty(item, "internalId");
				// Ordinal, case-sensitive match on internalId; the first match wins, and no match
				// throws.
				if (internalId.Equals(id))
				{
					res = item;
					break;
				}
			}

			if (res == null)
				throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, id));

			return res;
		}

		/// <summary>
		/// Get custom field value.
		/// </summary>
		/// <param name="record"></param>
		/// <param name="fieldName"></param>
		/// <returns></returns>
		private object _GetCustomFieldValue(object record, string fieldName)
		{
			object value = null;

			// The prefix before the first dot names the list property, so "customFieldList.cf1"
			// reads customFieldList.
			string listName = fieldName.Substring(0, fieldName.IndexOf("."));
			object[] fields = (object[])Utils.GetProperty(record, listName);
			if (fields == null)
				return null;

			Field field = (Field)m_customFields[fieldName];
			if (field == null)
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, fieldName));

			// search for field by internalId
			object customField = Array.Find(fields, delegate(object item)
				{
					string internalId = (string)Utils.GetProperty(item, "internalId");
					return string.Equals(internalId, field.InternalId, StringComparison.OrdinalIgnoreCase);
				});
			if (customField == null)
				return null;

			// Chooses a conversion by the runtime class name. Multi-select refs become
			// "typeId:internalId:externalId" parts joined by ";", single selects give one such
			// part, search scalars are read only when searchValue is specified, and unknown
			// classes throw.
			switch (customField.GetType().Name)
			{
				case "SearchMultiSelectCustomField":
					{
						string ltmp = string.Empty;
						foreach (ListOrRecordRef item in ((SearchMultiSelectCustomField)customField).searchValue)
						{
							if (!string.IsNullOrEmpty(ltmp))
								ltmp += ";";
							ltmp += string.Format("{0}:{1}:{2}", item.typeId, item.internalId, item.externalId);
						}
						value = ltmp;
					}
					break;
				case "SearchEnumMultiSelectCustomField":
					value = string.Join(";", ((SearchEnumMultiSelectCustomField)customField).searchValue);
					break;
				case "SearchDateCustomField":
				case "SearchDoubleCustomField":
				case "SearchLongCustomField":
				case "SearchStringCustomField":
				case "SearchBooleanCustomField":
					if (Connection.IsValueSpecified(customField, "searchValue"))
						value = Utils.GetProperty(customField, "searchValue");
					break;
				case "MultiSelectCustomFieldRef":
					{
						string ltmp = string.Empty;
						foreach (ListOrRecordRef item in ((MultiSelectCustomFieldRef)customField).value)
						{
							if (!string.IsNullOrEmpty(ltmp))
								ltmp += ";";
							ltmp += string.Format("{0}:{1}:{2}", item.typeId, item.internalId, item.externalId);
						}
						value = ltmp;
					}
					break;
				case "SelectCustomFieldRef":
					{
						ListOrRecordRef item = ((SelectCustomFieldRef)customField).value;
						value = string.Format("{0}:{1}:{2}", item.typeId, item.internalId, item.externalId);
					}
					break;
				case "DateCustomFieldRef":
				case "StringCustomFieldRef":
				case "BooleanCustomFieldRef":
				case "DoubleCustomFieldRef":
				case "LongCustomFieldRef":
					value = Utils.GetProperty(customField, "value");
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, customField.GetType().Name));
			}

			return value;
		}

		/// <summary>
		/// Set custom field value.
		/// </summary>
		/// <param name="record"></param>
		/// <param name="fieldName"></param>
		/// <param name="value"></param>
		private void _SetCustomFieldValue(object record, string fieldName, object value)
		{
			Field field = (Field)m_customFields[fieldName];
			if (field == null)
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, fieldName));

			// An empty string counts as null.
			if (value is string && string.IsNullOrEmpty((string)value))
				value = null;

			// register field as null
			if (value == null)
			{
				// For a null value, the field's script id is added to nullFieldList, declared on
				// the record's base type, after any existing entries; duplicates are not filtered.
				PropertyInfo pi = record.GetType().BaseType.GetProperty("nullFieldList");
				if (pi != null)
				{
					string[] nullFields = (string[])pi.GetValue(record, null);
					ArrayList list = new ArrayList();
					if (nullFields != null)
						list.AddRange(nullFields);
					list.Add(field.ScriptId);
					pi.SetValue(record, list.ToArray(typeof(string)), null);
				}
				return;
			}

			// Builds a typed reference, tags it with the field's internalId, and stores it in the
			// list named by the key prefix.
			CustomFieldRef customField = _GetCustomFieldRef(field.CustomType, value);
			Utils.SetProperty(customField, "internalId", field.InternalId);

			string listName = fieldName.Substring(0, fieldName.IndexOf("."));
			Connection.SetCustomField(record, listName, customField);
		}

		/// <summary>
		/// Create custom field reference for the field type.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private CustomFieldRef _GetCustomFieldRef(CustomizationFieldType type, object value)
		{
			CustomFieldRef res = null;

			// Maps the customization type to a concrete reference class and converts the value to
			// match it; types not listed produce null.
			switch (type)
			{
				case CustomizationFieldType.checkBox:
					res = new BooleanCustomFieldRef { value = Convert.ToBoolean(value) };
					break;
				case CustomizationFieldType.currency:
				case CustomizationFieldType.@decimal:
				case CustomizationFieldType.percent:
					res = new DoubleCustomFieldRef { value = Convert.ToDouble(value) };
					break;
				case CustomizationFieldType.date:
				case CustomizationFieldType.datetime:
					res = new DateCustomFieldRef { value = Convert.ToDateTime(value) };
					break;
				case CustomizationFieldType.document:
				case CustomizationFieldType.eMailAddress:
				case CustomizationFieldType.freeFormText:
				case CustomizationFieldType.help:
				case CustomizationFieldType.hyperlink:
				case CustomizationFieldType.inlineHTML:
				case CustomizationFieldType.longText:
				case CustomizationFieldType.password:
				case CustomizationFieldType.phoneNumber:
				case CustomizationFieldType.richText:
				case CustomizationFieldType.textArea:
				case CustomizationFieldType.timeOfDay:
					res = new StringCustomFieldRef { value = Convert.ToString(value) };
					break;
				case CustomizationFieldType.integer:
					res = new LongCustomFieldRef { value = Convert.ToInt64(value) };
					break;
				case CustomizationFieldType.image:
				case CustomizationFieldType.listRecord:
					res = new SelectCustomFieldRef { value = Connection.GetListReference(value) };
					break;
				case CustomizationFieldType.multipleSelect:
					{
						// A multi-select value is a ";"-separated string; each part is turned into
						// a list reference on its own.
						string[] items = Convert.ToString(value).Split(new string[] { ";" }, StringSplitOptions.None);
						ArrayList list = new ArrayList();
						foreach (string item in items)
						{
							ListOrRecordRef reference = Connection.GetListReference(item);
							list.Add(reference);
						}
						res = new MultiSelectCustomFieldRef { value = (ListOrRecordRef[])list.ToArray(typeof(ListOrRecordRef)) };
					}
					break;
			}

			return res;
		}

		/// <summary>
		/// True if the property is not exposed as field.
		/// </summary>
		/// <param name="pi"></param>
		/// <returns></returns>
		private bool _IgnoreField(PropertyInfo pi)
		{
			Type type = pi.PropertyType;

			// The order matters: byte[] and CustomFieldRef[] must be accepted before the general
			// rule that drops arrays.
			if (type == typeof(byte[]))
				return false;
			if (type == typeof(CustomFieldRef[]))
				return false;
			if (type.IsArray)
				return true;
			if (pi.Name.EndsWith("Specified", StringComparison.OrdinalIgnoreCase))
				return true;
			if (pi.Name.Equals("nullFieldList", StringComparison.OrdinalIgnoreCase))
				return true;

			return false;
		}

		#endregion
	}
}
