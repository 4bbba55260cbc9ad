/*
 * Wraps one NetSuite record type, chosen by a name string, and reads and writes its values through
 * reflection. The name takes one of three forms: a standard RecordType name,
 * "CustomRecord.<label>" for a custom type fetched from the connection, or a dotted composite such
 * as "Type.part" that points at a nested array of sub-records. GetFields flattens a fresh
 * NewRecord instance into NetSuiteField columns whose dotted names are the paths that
 * SetFieldValue and GetFieldValue later walk. GetCompositeData and UpdateComposite walk nested
 * lists, picking one parent at each level by internal id. One StringBuilder and one settings
 * object are reused by every GetFieldValue call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using WelreRio.NetSuite;
using WelreRio.NetSuite.Service;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
	class NetSuiteRecord : INetSuiteRecord
	{
		private NetSuiteConnection m_connection;
		private string m_name;

		private RecordType m_recType;
		/// <summary>
		/// Parameterless constructor of the record's type, resolved on the first NewRecord call and
		/// reused after that.
		/// </summary>
		private ConstructorInfo m_typeCI;
		private StringBuilder m_sb;
		private XmlWriterSettings m_settings;

		// used for custom types only
		private CustomRecordType m_customType;

		public NetSuiteRecord(NetSuiteConnection connection, string name)
		{
			m_connection = connection;
			m_name = name;

			// For "CustomRecord.Orders", the custom type looked up is "Orders".
			if (m_name.StartsWith("CustomRecord."))
			{
				// internal record
				m_recType = RecordType.customRecord;

				// custom record
				var customName = m_name.Substring("CustomRecord.".Length);

				// build internal structure for custom type
				var map = m_connection.GetCustomization(
					GetCustomizationType.customRecordType, customName);
				if (map == null)
				{
					throw new Exception(string.Format("'{0}' custom record type not found.", customName));
				}
				m_customType = (CustomRecordType)map.Record;
			}
			else
			if (!IsComposite)
			{
				// Matches the name to a RecordType member regardless of case. For an unknown name
				// FindIndex returns -1 and GetValue then throws. Composite names skip this step,
				// so m_recType keeps its default value.
				var names = Enum.GetNames(typeof(RecordType));
				int index = Array.FindIndex(names, delegate(string item) {
					return item.Equals(m_name, StringComparison.OrdinalIgnoreCase); } );
				m_recType = (RecordType)Enum.GetValues(typeof(RecordType)).GetValue(index);
			}

			m_sb = new StringBuilder();
			m_settings = Utils.GetDefaultXmlSettings();
		}

		public string Name
		{
			get { return m_name; }
		}

		public bool IsComposite
		{
			// A dotted name counts as composite only when it is not a custom record. For example,
			// "A.b" is composite, but "CustomRecord.X" is not.
			get { return m_recType != RecordType.customRecord && m_name.Contains("."); }
		}

		public object GetRecordRef(string id)
		{
			object recRef = null;

			// A custom record is referenced by its type's internal id together with the given id.
			// A standard record is referenced by its RecordType.
			if (m_recType == RecordType.customRecord)
			{
				// construct custom record reference
				recRef = new CustomRecordRef
				{
					typeId = m_customType.internalId,
					internalId = id
				};
			}
			else
			{
				// construct standard record reference
				recRef = new RecordRef
				{
					typeSpecified = true,
					type = m_recType,
					internalId = id
				};
			}

			return recRef;
		}

		public INetSuiteField[] GetFields()
		{
			var fields = new ArrayList();

			// A newly built record serves as the template for the walk, so nested complex
			// properties are found from their declared types.
			_GetFields(NewRecord(), string.Empty, fields);

			// get custom fields as well, if any
			if (m_recType == RecordType.customRecord)
			{
				// Custom fields come after the standard properties, each named "CustomField."
				// followed by its label.
				foreach (CustomRecordCustomField item in m_customType.fieldList.customField)
				{
					fields.Add(new NetSuiteField(item));
				}
			}

			return (INetSuiteField[])fields.ToArray(typeof(INetSuiteField));
		}

		public object NewRecord()
		{
			object record = null;

			// concstruct custom record
			if (m_recType == RecordType.customRecord)
			{
				// Custom records are built directly, carry only their type's internal id and never
				// use the cached constructor.
				record = new CustomRecord
				{
					recType = new RecordRef
					{
						internalId = m_customType.internalId
					}
				};
				return record;
			}

			// build constructor info object
			if (m_typeCI == null)
			{
				Type type = null;
				// For "A.b", the type A is resolved first. If A has no property b, the code tries
				// bList. If bList is not itself an array, the first array-typed property of its
				// type is used. The element type of that array becomes the next type in the walk,
				// and the last one is the type that gets constructed.
				if (IsComposite)
				{
					var parts = Name.Split('.');
					type = NetSuiteConnection.GetNetSuiteType(parts[0]);
					for (int index = 1; index < parts.Length; index++)
					{
						var part = parts[index];
						var pi = type.GetProperty(part);
						if (pi == null)
						{
							pi = type.GetProperty(part + "List");
							if (pi == null)
							{
								throw new Exception(string.Format("'{0}' composite attribute not found.", Name));
							}
							if (!pi.PropertyType.IsArray)
							{
								pi = Array.Find(pi.PropertyType.GetProperties(),
									delegate(PropertyInfo item)
									{
										return item.PropertyType.IsArray;
									});
							}
						}
						type = pi.PropertyType.GetElementType();
					}
				}
				else
				{
					type = NetSuiteConnection.GetNetSuiteType(Name);
				}
				m_typeCI = type.GetConstructor(new Type[0]);
			}

			// create standard record
			record = m_typeCI.Invoke(new object[0]);
			return record;
		}

		public void SetFieldValue(object record, string field, object value)
		{
			if (record == null)
			{
				throw new ArgumentNullException("record");
			}

			if (string.IsNullOrEmpty(field))
			{
				throw new ArgumentNullException("field");
			}

			// Custom field names are handled against customFieldList rather than by reflection.
			if (m_recType == RecordType.customRecord &&
				field.StartsWith("CustomField."))
			{
				field = field.Substring("CustomField.".Length);
				_SetCustomFieldValue((CustomRecord)record, field, value);
				return;
			}

			PropertyInfo pi = null;
			var type = record.GetType();
			var parentObject = record;
			// For a path such as "a.b", a null record.a is replaced by a new instance from its
			// parameterless constructor, and b is then set on that instance.
			var properties = field.Split('.');
			var count = properties.Length;
			for (int index = 0; index < count; index++)
			{
				pi = type.GetProperty(properties[index]);
				if (pi == null)
				{
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));
				}
				if (index == count - 1)
				{
					// last item in hierarchy - set it
					_SetPropertyValue(parentObject, pi, value);
				}
				else
				{
					// non-final object - deal with null
					type = pi.PropertyType;
					var o = pi.GetValue(parentObject, null);
					if (o == null)
					{
						o = type.GetConstructor(new Type[0]).Invoke(new object[0]);
						pi.SetValue(parentObject, o, null);
					}
					parentObject = o;
				}
			}
		}

		/// <summary>
		/// The walk stops and returns null at the first null step, or when a sibling
		/// "&lt;name&gt;Specified" property is false.
		/// </summary>
		public object GetFieldValue(object record, string field)
		{
			object result = null;
			object parentObject = record;

			if (record == null)
			{
				throw new ArgumentNullException("record");
			}

			if (string.IsNullOrEmpty(field))
			{
				throw new ArgumentNullException("field");
			}

			if (m_recType == RecordType.customRecord &&
				field.StartsWith("CustomField."))
			{
				field = field.Substring("CustomField.".Length);
				return _GetCustomFieldValue((CustomRecord)record, field);
			}

			PropertyInfo pi = null;
			var type = record.GetType();
			var properties = field.Split('.');
			var count = properties.Length;
			for (int index = 0; index < count; index++)
			{
				pi = type.GetProperty(properties[index]);
				if (pi == null)
				{
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));
				}
				var o = pi.GetValue(parentObject, null);
				if (o == null)
				{
					// silent leaf, return as NULL
					return null;
				}
				// The Specified flag is looked up on the type that owns the property. Properties
				// without such a flag count as specified.
				var pi2 = type.GetProperty(pi.Name + "Specified");
				bool spec = pi2 == null ? true : (bool)pi2.GetValue(parentObject, null);
				if (!spec)
				{
					// value specified as null, return as NULL
					return null;
				}
				type = pi.PropertyType;
				parentObject = o;
			}
			// The final value's declared type decides how it is returned: enums become their name,
			// complex objects become XML, and other values are returned unchanged.
			type = pi.PropertyType;
			// map as string all simple types
			if (type.IsSubclassOf(typeof(Enum)))
			{
				parentObject = parentObject.ToString();
			}
			else
			if (IsComplexType(type))
			{
				// serialize complex object to string
				var xs = new XmlSerializer(type);
				// Clears the shared buffer so that this call returns only its own XML.
				m_sb.Length = 0;
				xs.Serialize(XmlWriter.Create(m_sb, m_settings), parentObject);
				parentObject = m_sb.ToString();
			}
			return parentObject;
		}

		/// <summary>
		/// For the name "A.b.c" and the id "7", the b array is read, the entry whose internalId is
		/// "7" is chosen, and that entry's c array is returned. With two parts the id is never
		/// used. If a wrapper object or an array along the way is missing, the result is null.
		/// </summary>
		public object[] GetCompositeData(object record, string id)
		{
			if (!IsComposite)
			{
				throw new Exception("This is not composite object.");
			}

			var parts = Name.Split('.');
			var keys = id.Split(';');
			object[] list = null;

			for (int index = 1; index < parts.Length; index++)
			{
				var part = parts[index];
				var pi = record.GetType().GetProperty(part);
				if (pi == null)
				{
					pi = record.GetType().GetProperty(part + "List");
					if (pi == null)
					{
						throw new Exception(string.Format("'{0}' composite object not found.", Name));
					}
					if (!pi.PropertyType.IsArray)
					{
						record = pi.GetValue(record, null);
						if (record == null)
						{
							list = null;
							break;
						}
						pi = Array.Find(record.GetType().GetProperties(),
							delegate(PropertyInfo item)
							{
								return item.PropertyType.IsArray;
							});
					}
				}
				list = (object[])pi.GetValue(record, null);
				if (list == null || index == parts.Length - 1)
				{
					break;
				}
				// Each level before the last needs one key, taken in order from the ';'-separated
				// id. Running out of keys throws instead of indexing past the end.
				if (keys.Length == index - 1)
				{
					throw new Exception(Res.Connections.IncompleteCompositeId);
				}
				record = _FindRecord(list, keys[index - 1]);
			}
			return list;
		}

		/// <summary>
		/// Walks the path the same way as GetCompositeData, but creates any missing wrapper
		/// objects. The arrays in between must already exist. The last array property is then
		/// replaced with the list.
		/// </summary>
		public void UpdateComposite(object record, string id, object list)
		{
			if (!IsComposite)
			{
				throw new Exception("This is not composite object. Use Update instead.");
			}

			var parts = Name.Split('.');
			var keys = id.Split(';');
			PropertyInfo pi = null;

			for (int index = 1; index < parts.Length; index++)
			{
				var part = parts[index];
				pi = record.GetType().GetProperty(part);
				if (pi == null)
				{
					pi = record.GetType().GetProperty(part + "List");
					if (pi == null)
					{
						throw new Exception(string.Format("'{0}' composite object not found.", Name));
					}
					if (!pi.PropertyType.IsArray)
					{
						var o = pi.GetValue(record, null);
						if (o == null)
						{
							o = pi.PropertyType.GetConstructor(new Type[0]).Invoke(new object[0]);
							pi.SetValue(record, o, null);
						}
						record = o;
						pi = Array.Find(record.GetType().GetProperties(),
							delegate(PropertyInfo item)
							{
								return item.PropertyType.IsArray;
							});
					}
				}
				// On the last part pi already points at the target array, so the loop stops before
				// it would search for a parent record.
				if (index == parts.Length - 1)
				{
					break;
				}
				var items = (object[])pi.GetValue(record, null);
				if (items == null)
				{
					throw new Exception(Res.Connections.CompositeParentNotInit);
				}
				if (keys.Length == index - 1)
				{
					throw new Exception(Res.Connections.IncompleteCompositeId);
				}
				record = _FindRecord(items, keys[index - 1]);
			}
			pi.SetValue(record, list, null);
		}

		/// <summary>
		/// Array properties, "*Specified" flags and nullFieldList are not offered as columns. Each
		/// complex property is opened by building an empty instance and recursing, with its name
		/// and a dot added to the prefix. Only a top-level internalId is marked as the key.
		/// </summary>
		private void _GetFields(object obj, string root, ArrayList result)
		{
			var pis = obj.GetType().GetProperties();
			foreach (var pi in pis)
			{
				var type = pi.PropertyType;
				if (!type.IsArray &&
					!pi.Name.EndsWith("Specified", StringComparison.OrdinalIgnoreCase) &&
					!pi.Name.Equals("nullFieldList", StringComparison.OrdinalIgnoreCase))
				{
					// recursive call to internal complex type
					if (IsComplexType(type))
					{
						var o = type.GetConstructor(new Type[0]).Invoke(new object[0]);
						_GetFields(o, root + pi.Name + ".", result);
					}
					else
					{
						// add field
						var field = new NetSuiteField(pi);
						field.Name = root + pi.Name;
						field.IsKey = string.IsNullOrEmpty(root) && pi.Name.Equals(
							"internalId", StringComparison.OrdinalIgnoreCase);
						result.Add(field);
					}
				}
			}
		}

		/// <summary>
		/// Only string, bool, long, double, DateTime, byte[] and enums count as simple. Every other
		/// type is treated as complex, so it is recursed into as columns and serialized to XML when
		/// read.
		/// </summary>
		internal static bool IsComplexType(Type type)
		{
			return type != typeof(string) &&
				type != typeof(bool) &&
				type != typeof(long) &&
				type != typeof(double) &&
				type != typeof(DateTime) &&
				type != typeof(byte[]) &&
				!type.IsSubclassOf(typeof(Enum));
		}

		/// <summary>
		/// The "&lt;name&gt;Specified" flag is set to whether the value is non-null, which marks
		/// the field as sent or omitted.
		/// </summary>
		private void _SetPropertyValue(object record, PropertyInfo pi, object value)
		{
			// set Specified flag as necessary
			var pi2 = record.GetType().GetProperty(pi.Name + "Specified");
			if (pi2 != null)
			{
				pi2.SetValue(record, value != null, null);
			}

			// set NULL
			if (value == null)
			{
				pi.SetValue(record, null, null);
				return;
			}
			else
			{
				var type = pi.PropertyType;
				if (type.IsSubclassOf(typeof(Enum)))
				{
					// Enums are parsed from the value's text. Other types go through
					// Convert.ChangeType, so "12" written to a long becomes 12, and an input that
					// cannot be converted throws.
					value = Enum.Parse(type, value.ToString());
				}
				else
				if (type == typeof(byte[]))
				{
					value = (byte[])value;
				}
				else
				{
					value = Convert.ChangeType(value, type);
				}
			}
			// assign value to property
			pi.SetValue(record, value, null);
		}

		/// <summary>
		/// Linear search that compares internalId by ordinal equality and returns the first match.
		/// If nothing matches, it throws.
		/// </summary>
		private object _FindRecord(object[] list, string id)
		{
			object found = null;
			int count = list.Length;
			for (int index = 0; index < count; index++)
			{
				var item = list[index];
				var internalId = (string)Utils.GetProperty(item, "internalId");
				if (internalId.Equals(id))
				{
					found = item;
					break;
				}
			}
			if (found == null)
			{
				throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, id));
			}
			return found;
		}

		/// <summary>
		/// Looking up the field type first means an unknown label throws even on a record that has
		/// field values.
		/// </summary>
		private object _GetCustomFieldValue(CustomRecord record, string field)
		{
			object value = null;

			// check if there are any custom fields
			if (record.customFieldList == null)
			{
				// silent leaf, return as NULL
				return null;
			}

			// custom record is accessed?
			CustomRecordCustomField fieldType = _GetCustomFieldType(field);

			// get value
			CustomFieldRef item = Array.Find(record.customFieldList,
				delegate(CustomFieldRef fieldRef)
				{
					var internalId = (string)Utils.GetProperty(fieldRef, "internalId");
					return internalId.Equals(fieldType.internalId,
						StringComparison.OrdinalIgnoreCase);
				});
			if (item == null)
			{
				// silent leaf, return as NULL
				return null;
			}

			// process select and multi-select fields, return other values
			if (item is SelectCustomFieldRef)
			{
				var listOrRecordRef = ((SelectCustomFieldRef)item).value;
				value = string.Format("{0}{1}{2}",
					listOrRecordRef.typeId, ":", listOrRecordRef.internalId);
			}
			else
			if (item is MultiSelectCustomFieldRef)
			{
				var multiItem = (MultiSelectCustomFieldRef)item;
				var separator = string.Empty;
				foreach (var listOrRecordRef in multiItem.value)
				{
					if (!string.IsNullOrEmpty(separator))
					{
						separator += ";";
					}
					separator += string.Format("{0}{1}{2}",
						listOrRecordRef.typeId, ":", listOrRecordRef.internalId);
				}
				value = separator;
			}
			else
			{
				value = Utils.GetProperty(item, "value");
			}

			return value;
		}

		private void _SetCustomFieldValue(CustomRecord record, string field, object value)
		{
			var fieldType = _GetCustomFieldType(field);

			// get NULL
			if (value is string && string.IsNullOrEmpty((string)value))
			{
				value = null;
			}
			if (value == null)
			{
				// set null value for field
				var nullFields = new ArrayList();
				if (record.nullFieldList != null)
				{
					nullFields.AddRange(record.nullFieldList);
				}
				nullFields.Add(fieldType.internalId);
				record.nullFieldList = (string[])nullFields.ToArray(typeof(string));

				return;
			}

			// set up record for update
			var item = _GetCustomFieldRef(fieldType.fieldType, value);
			Utils.SetProperty(item, "internalId", fieldType.internalId);

			// check existing custom feild list for item, replace current or add new
			int index = -1;
			// An existing entry with the same internal id, ignoring case, is replaced. Otherwise
			// the array is rebuilt with the new entry at the end.
			if (record.customFieldList != null)
			{
				index = Array.FindIndex(record.customFieldList,
					delegate(CustomFieldRef fieldRef) {
						var internalId = (string)Utils.GetProperty(fieldRef, "internalId");
						return internalId.Equals(fieldType.internalId,
							StringComparison.OrdinalIgnoreCase);
					});
			}
			if (index != -1)
			{
				// update existing custom field
				record.customFieldList[index] = item;
			}
			else
			{
				// add new custom field
				var list = new ArrayList();
				if (record.customFieldList != null)
				{
					list.AddRange(record.customFieldList);
				}
				list.Add(item);
				record.customFieldList = (CustomFieldRef[])list.ToArray(typeof(CustomFieldRef));
			}
		}

		/// <summary>
		/// Finds the definition whose label matches the name, ignoring case, and takes the first
		/// match. An unknown label throws.
		/// </summary>
		private CustomRecordCustomField _GetCustomFieldType(string field)
		{
			// locate custom field in custom type structures
			var type = Array.Find(m_customType.fieldList.customField,
				delegate(CustomRecordCustomField item)
				{
					return item.label.Equals(field, StringComparison.OrdinalIgnoreCase);
				});
			if (type == null)
			{
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));
			}

			return type;
		}

		/// <summary>
		/// Converts the value to the reference class for the field type. Image bytes are stored as
		/// Base64 text. Field types not listed here return null.
		/// </summary>
		private CustomFieldRef _GetCustomFieldRef(CustomizationFieldType type, object value)
		{
			CustomFieldRef item = null;
			switch (type)
			{
				case CustomizationFieldType.checkBox:
					item = new BooleanCustomFieldRef
					{
						value = Convert.ToBoolean(value),
					};
					break;

				case CustomizationFieldType.currency:
				case CustomizationFieldType.decimalNumber:
				case CustomizationFieldType.percent:
					item = new DoubleCustomFieldRef
					{
						value = Convert.ToDouble(value),
					};
					break;

				case CustomizationFieldType.date:
				case CustomizationFieldType.datetimetz:
					item = new DateCustomFieldRef
					{
						value = Convert.ToDateTime(value),
					};
					break;

				case CustomizationFieldType.document:
				case CustomizationFieldType.email:
				case CustomizationFieldType.freeFormText:
				case CustomizationFieldType.help:
				case CustomizationFieldType.hyperlink:
				case CustomizationFieldType.inlineHtml:
				case CustomizationFieldType.longText:
				case CustomizationFieldType.password:
				case CustomizationFieldType.phoneNumber:
				case CustomizationFieldType.richText:
				case CustomizationFieldType.textArea:
				case CustomizationFieldType.timeOfDay:
					item = new StringCustomFieldRef
					{
						value = Convert.ToString(value),
					};
					break;

				case CustomizationFieldType.image:
					item = new StringCustomFieldRef
					{
						value = Convert.ToBase64String((byte[])value),
					};
					break;

				case CustomizationFieldType.integerNumber:
					item = new LongCustomFieldRef
					{
						value = Convert.ToInt64(value),
					};
					break;

				case CustomizationFieldType.listRecord:
					// The value must read "typeId:internalId". Fewer than two parts throws, and
					// any parts after the second are ignored.
					var parts = Convert.ToString(value).Trim().Split(':');
					if (parts.Length < 2)
					{
						throw new Exception("Invalid list reference.");
					}
					var internalId = new ListOrRecordRef
					{
						typeId = parts[0],
						internalId = parts[1],
					};
					item = new SelectCustomFieldRef
					{
						value = internalId,
					};
					break;

				case CustomizationFieldType.multipleSelect:
					var list = new ArrayList();
					// Each ';'-separated entry is trimmed and parsed as "typeId:internalId", and
					// one bad entry throws for the whole value.
					var values = Convert.ToString(value).Split(';');
					foreach (var multiValue in values)
					{
						parts = multiValue.Trim().Split(':');
						if (parts.Length < 2)
						{
							throw new Exception("Invalid list reference.");
						}
						var multiInternalId = new ListOrRecordRef
						{
							typeId = parts[0],
							internalId = parts[1],
						};
						list.Add(multiInternalId);
					}
					item = new MultiSelectCustomFieldRef
					{
						value = (ListOrRecordRef[])list.ToArray(typeof(ListOrRecordRef)),
					};
					break;
			}

			return item;
		}
	}
}
