using System;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Collections;
using System.Reflection;
using System.Linq;
using Microsoft.Win32;
using WelreRio.NetSuite.Service;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.NetSuite
{
	/// <summary>
	/// Main class which handles NetSuite record operations.
	/// </summary>
	internal sealed class NsRecord : IRecord
	{
		/// <summary>
		/// NetSuite connection.
		/// </summary>
		private Connection _connection;
		/// <summary>
		/// Name of the record.
		/// </summary>
		private string _name;
		/// <summary>
		/// Is native NetSuite record (ex., Customer, Vendor, Contact, Employee etc) or custom record (ex., CustomRecordXXX).
		/// </summary>
		private bool _isNative;
		/// <summary>
		/// NetSuite record type.
		/// </summary>
		private RecordType _nativeType;
		/// <summary>
		/// String builder used for fields to string conversion.
		/// </summary>
		private StringBuilder _sb;
		/// <summary>
		/// XML writer settings.
		/// </summary>
		private XmlWriterSettings _xws;
		/// <summary>
		/// Custom record.
		/// </summary>
		private CustomRecordType _customRecord;
		/// <summary>
		/// Map between exposed custom field names and their definitions.
		/// </summary>
		private Hashtable _fieldMap;
	    /// <summary>
	    /// Map between SSIS property names and compound NetSuite types.
	    /// </summary>
	    private static Hashtable _compoundTypeMap;

        /// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="connection">Connection.</param>
		/// <param name="name">Name of the record.</param>
		public NsRecord(Connection connection, string name)
		{
			_connection = connection;
			_name = name;

			string s = Name;
			// IsCustomRecord may rewrite s through ref; the rewritten value, not Name, is the key
			// passed to GetCustomization.
			if (Connection.IsCustomRecord(ref s))
			{
				// Custom records count as native so GetRecordRef builds a reference; _nativeType
				// customRecord is what separates them from standard types.
				_isNative = true;
				_nativeType = RecordType.customRecord;
				Connection.Customization c = _connection.GetCustomization(GetCustomizationType.customRecordType, s);
				_customRecord = (CustomRecordType) c.Record;
			}
			else if (IsComposite == false)
			{
				// Enum names are matched case-insensitively, so a record name of "customer" still
				// resolves to its RecordType member.
				int idx = Array.FindIndex(Enum.GetNames(typeof(RecordType)), delegate(string n) { return n.Equals(Name, StringComparison.OrdinalIgnoreCase); });
				// With no matching enum name, _isNative stays false and GetRecordRef returns null
				// for this record.
				if (idx != -1)
				{
					_isNative = true;
					_nativeType = (RecordType) Enum.GetValues(typeof(RecordType)).GetValue(idx);
				}
			}

			_sb = new StringBuilder();
			_xws = Utils.GetDefaultXmlWriterSettings();
		}
		/// <summary>
		/// Gets name of the record.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}
		/// <summary>
		/// Is composite record (ex.,ItemMember).
		/// </summary>
		public bool IsComposite
		{
			get
			{
				// A dotted name such as "Item.Member" marks a nested line collection; custom
				// records are excluded even when their name holds a dot.
				return _nativeType != RecordType.customRecord && Name.Contains(".");
			}
		}
		/// <summary>
		/// Gets record ref for specified internal Id.
		/// Some overhead but we can be sure that it is correct because it is 
		/// always created dynamically.
		/// </summary>
		/// <param name="internalId">Internal ID.</param>
		/// <returns>Returns RecordRef object.</returns>
		public object GetRecordRef(string internalId)
		{
			object ret = null;
			// Non-native records have no reference type, so null is returned.
			if (_isNative)
			{
				if (_nativeType == RecordType.customRecord)
				{
					// Custom record references need the record type's internal id as typeId in
					// addition to the instance id.
					ret = new CustomRecordRef
					{
						typeId = _customRecord.internalId,
						internalId = internalId
					};
				}
				else
				{
					ret = new RecordRef
					{
						typeSpecified = true,
						type = _nativeType,
						internalId = internalId
					};
				}
			}

			return ret;
		}
		/// <summary>
		/// Gets the fields for this record.
		/// </summary>
		/// <returns>Returns field array.</returns>
		public IField[] GetFields()
		{
			// building field list
			ArrayList fl = new ArrayList();

			// creating map of exposed custom fields
			_fieldMap = new Hashtable();

			// Walking a fresh instance means nested complex properties are discovered from their
			// types; the instance itself is never kept.
			getFields(NewRecord(), string.Empty, fl);

			// convert to field array
			return (IField[]) fl.ToArray(typeof (IField));
		}
		/// <summary>
		/// Create new instance of record.
		/// </summary>
		/// <returns>Returns record instance.</returns>
		public object NewRecord()
		{
			if (_nativeType == RecordType.customRecord)
			{
				CustomRecord cr = new CustomRecord();
				RecordRef rrCustomRecord = new RecordRef();
				((BaseRef)rrCustomRecord).name = _customRecord.recordName;
				rrCustomRecord.internalId = _customRecord.internalId;
				cr.recType = rrCustomRecord;
				return cr;
			}
			else 
			{
				// FindNetSuiteType resolves dotted names to the element type of the innermost
				// array, so composite records are created as line objects.
				ConstructorInfo ci = FindNetSuiteType(Name).GetConstructor(new Type[] { });
				if (ci == null)
				{
					throw new Exception(string.Format(Res.Connections.CannotFindDefaultTypeConstructor_1P, Name));
				}

				return ci.Invoke(new object[] { });
			}
		}
		/// <summary>
		/// Sets the value of the record property.
		/// </summary>
		/// <param name="record">Record instance.</param>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="val">Value to set.</param>
		public void SetFieldValue(object record, string fieldName, object val)
		{
			// we can recieve fields not handled by GetFields()
			if (record == null)
			{
				throw new ArgumentNullException(Res.Common.Record);	
			}

			if (string.IsNullOrEmpty(fieldName))
			{
                throw new ArgumentNullException(Res.Common.FieldName);
			}

			// _fieldMap is filled only as a side effect of GetFields; callers that skip it get the
			// map built on first write.
			if (_fieldMap == null)
			{
				GetFields();
			}

			// Custom fields are written through the record's custom field list, not through a
			// property of the same name.
			if (Connection.IsCustomField(fieldName) || 
				_fieldMap.Contains(fieldName))
			{
				setCustomFieldValue(record, fieldName, val);
				return;
			}

			/*
			 * Handling properties for complex NetSuite types (ie., AddressBook.Addressbook.Zip --
			 * so we will need special handling (final / intermediate nodes) when traversing the structure.
			 * */

			PropertyInfo pi = null;
			Type t = record.GetType();
			object o = record;
			// Path segments are property names, e.g. "billingAddress.zip" sets zip on the
			// billingAddress object.
			string[] sa = fieldName.Split(new string[] { "." }, StringSplitOptions.None);
			for (int i = 0, l = sa.Length; i < l; i++)
			{
				pi = t.GetProperty(sa[i]);
				if (pi == null)
				{
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P,fieldName));
				}

				// if it is last element in property path
				if (i == l - 1)
				{
					setObjectProperty(o, pi, val);
				}
				else
				{
					// it is intermediate object

					t = pi.PropertyType;

					// try to get existing object
					object t2 = pi.GetValue(o, null);
					if (t2 == null)
					{
						// Missing intermediate objects are created with their parameterless
						// constructor so the final property has somewhere to live; a type without
						// one fails here.
						t2 = t.GetConstructor(new Type[] { }).Invoke(new object[] { });
						pi.SetValue(o, t2, null);
					}

					o = t2;
				}
			}
		}
		/// <summary>
		/// Get the value of the record property.
		/// </summary>
		/// <param name="record">Record instance.</param>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns>Returns record field value as string.</returns>
		public object GetFieldValue(object record, string fieldName)
		{
			// we can recieve fields not handled by GetFields()
			object o = record;

			if (record == null)
			{
				throw new ArgumentNullException(Res.Common.Record);
			}

			if (string.IsNullOrEmpty(fieldName))
			{
				throw new ArgumentNullException(Res.Common.FieldName);
			}

			string recName = Connection.GetRecordName(record);
			// A fresh instance gives the expected record name; reading fields of another record
			// type is refused.
			string recName2 = Connection.GetRecordName(NewRecord());
			if (recName != recName2)
			{
				throw new ArgumentException(string.Format(Res.Common.RecordNameNotMatch_2P, recName, recName2),
					Res.Common.Record);
			}
			if (_fieldMap == null)
			{
				GetFields();
			}

			// Only mapped names are treated as custom here; unlike SetFieldValue, IsCustomField is
			// not consulted.
			if (_fieldMap.Contains(fieldName))
			{
				return getCustomFieldValue(record, fieldName);
			}

			// handling properties for complex NetSuite types (ie., AddressBook.Addressbook.Zip --
			// so we will need special handling (final / intermediate nodes) when traversing the structure.

			Type t = record.GetType();
			PropertyInfo pi = null;
			string[] sa = fieldName.Split(new string[] { "." }, StringSplitOptions.None);
			for (int i = 0, l = sa.Length; i < l; i++)
			{
				pi = t.GetProperty(sa[i]);
				if (pi == null)
				{
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, fieldName));
				}

				// we did put intermediate structures as readonly and will always get properties instances, but 
				// we need to be careful to check the value

				object t2 = pi.GetValue(o, null);
				if (t2 == null)
				{
					// A null anywhere along the path yields null for the whole field.
					return null;
				}

				// have to be careful with [my field]Specified fields here! otherwise 
				// we can potentially get nonsense values

				if (Connection.IsValueSpecified(o, pi.Name) == false)
				{
					return null;
				}

				t = pi.PropertyType;

				o = t2;
			}


			// pi is the last segment's property, so t is the declared type of the value being
			// returned.
			t = pi.PropertyType;
			
			if (t.IsSubclassOf(typeof(Enum)))
			{
				// for enums we will return string
				o = o.ToString();
			}
			else if (IsComplexType(t))
			{
				// complex types are all serialized to XML representation

				XmlSerializer xs = new XmlSerializer(t);
				// The shared builder is cleared before each serialization, so this method is not
				// safe to run concurrently on one instance.
				_sb.Length = 0;
				xs.Serialize(XmlWriter.Create(_sb, _xws), o);
				o = _sb.ToString();
			}
			
			return o;
		}

		/// <summary>
		/// Gets composite field object array data.
		/// </summary>
		/// <param name="record">Record instance.</param>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns>Returns record field value as string.</returns>
		public object[] GetCompositeData(object record,string fieldName)
		{
			if (IsComposite == false)
			{
				throw new Exception(Res.Connections.NotCompositeObject);
			}

			object[] o = null;

			// this is simplified approach but should be sufficient.
			string[] sa = Name.Split(new string[] { "." }, StringSplitOptions.None);
			// fieldName here is a '|'-separated list of internalIds, one per array level to
			// descend, e.g. "12|7" picks the line with internalId 12 and then 7 inside it.
			string[] sav = fieldName.Split(new string[] { "|" }, StringSplitOptions.None);
			int idx = 0;
			// Index 0 is the root record type, so walking starts at the first nested segment.
			for (int i = 1; i < sa.Length; i++)
			{
				string s = sa[i];
				PropertyInfo pi = null;
				pi = record.GetType().GetProperty(s);
				if (pi == null)
				{
					// Proxy types often expose collections as "<name>List" wrappers holding the
					// array.
					pi = record.GetType().GetProperty(s + "List");
					if (pi == null)
					{
						// optional property was not specified or was not initialized to real (empty) object
						continue;
					}

					if (pi.PropertyType.IsArray == false)
					{
						record = pi.GetValue(record, null);
						if (record == null)
						{
							o = null;
							break;
						}

						// find first property which is array
						pi = Array.Find(record.GetType().GetProperties(), delegate(PropertyInfo pi1) { return pi1.PropertyType.IsArray; });
					}
				}
				record = pi.GetValue(record, null);
				if (record == null)
				{
					o = null;
					break;
				}
				if (pi.PropertyType.IsArray)
				{
					o = (object[]) record;
					// At the last segment the whole array is the result; no id is consumed for it.
					if (i == sa.Length - 1)
					{
						break;
					}
					// Each intermediate array needs one id to choose the element to descend into.
					if(idx == sav.Length)
					{
						throw new Exception(Res.Connections.IncompleteCompositeId);
					}
					// traverse the Id path and find next record
					record = this.findMatchingObject(o, sav[idx]);
				}
				idx++;
			}

			return o;
		}

		/// <summary>
		/// Updates composite array object.
		/// </summary>
		/// <param name="record">Record instance.</param>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="val">Value of the field.</param>
		public void UpdateComposite(object record, string fieldName, object val)
		{
			if (IsComposite == false)
			{
				throw new Exception(Res.Connections.NotCompositeObject);
			}

			string[] sa = Name.Split(new string[] { "." }, StringSplitOptions.None);
			string[] sav = fieldName.Split(new string[] { "|" }, StringSplitOptions.None);

			// Defaults to segment 1 when the passed record matches no prefix type.
			int idx = 1;

			// find our last existing parent in fields
			for (int i = 1; i < sa.Length; i++)
			{
				// Finds how deep the given record already sits in the path, so walking resumes
				// below it, e.g. a line object of "A.B" starts at segment 2 of "A.B.C".
				Type t = FindNetSuiteType(string.Join(".", sa, 0, i));
				if (record.GetType() == t)
				{
					idx = i;
					break;
				}
			}

			PropertyInfo pi = null;

			for (int i = idx; i < sa.Length; i++)
			{
				string s = sa[i];
				pi = record.GetType().GetProperty(s);
				if (pi == null)
				{
					// special page (plural)
					pi = record.GetType().GetProperty(s + "List");
					if (pi == null)
					{
						continue;
					}

					// it is intermediate (non-array object)
					if (pi.PropertyType.IsArray == false)
					{
						object t2 = pi.GetValue(record, null);
						if (t2 == null)
						{
							// Missing wrappers are created so the array inside them can be set.
							t2 = pi.PropertyType.GetConstructor(new Type[] { }).Invoke(new object[] { });
							pi.SetValue(record, t2, null);
						}

						record = t2;

						// find first property which is array
						pi = Array.Find(record.GetType().GetProperties(), delegate(PropertyInfo pi1) { return pi1.PropertyType.IsArray; });
					}
				}

				// last node, exit
				if (i == sa.Length - 1)
				{
					// The last segment is not descended; pi then names the property that receives
					// val.
					break;
				}

				if (pi.PropertyType.IsArray)
				{
					object[] ai = (object[])pi.GetValue(record, null);
					if (ai == null)
					{
						throw new Exception(Res.Connections.CompositeParentNotInit);
					}
					// Ids are consumed as sav[i-1], so the id list must have an entry for each
					// intermediate array level.
					if(sav.Length == i-1)
					{
						throw new Exception(Res.Connections.IncompleteCompositeId);
					}
					// traverse the Id path and find next record
					record = this.findMatchingObject(ai, sav[i - 1]);
				}
				else
				{
					object t2 = pi.GetValue(record, null);
					if (t2 == null)
					{
						t2 = pi.PropertyType.GetConstructor(new Type[] { }).Invoke(new object[] { });
						pi.SetValue(record, t2, null);
					}

					record = t2;
				}
			}

			if (pi == null)
			{
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, Name));
			}

			// val is assigned as-is, so it must already be of the property's type, typically the
			// full line array.
			pi.SetValue(record, val, null);
		}
		/// <summary>
		/// Gets fields for record.
		/// </summary>
		/// <param name="o">Object instance.</param>
		/// <param name="prefix">Path for composite fields.</param>
		/// <param name="l">Field collection.</param>
		private void getFields(object o, string prefix, ArrayList l)
		{
			Type t = o.GetType();
			foreach (PropertyInfo pi in t.GetProperties())
			{
				if (isIgnoredProperty(pi))
				{
					continue;
				}

				Type pt = pi.PropertyType;

				if (IsComplexType(pt))
				{
					// create property instance when it is null
					object o2 = pt.GetConstructor(new Type[] {}).Invoke(new object[] {});
					getFields(o2, prefix + pi.Name + ".", l);
				}
				else if (pt == typeof(CustomFieldRef[]))
				{
					// need to get custom fields for specified record types
					Field[] fa = null;
					if (pi.Name == "customFieldList")
					{
						// special handling for CustomMarketingTemplate and CustomPageTemplate  
						if (Name.Contains("CustomMarketing"))
						{
                            // Marketing templates take their custom fields from the generic custom
                            // field definitions instead of a per-record lookup.
                            fa = _connection.GetCustomFields(Connection.CustomTypes.CustomFieldTypes);
						}
						else
						{
							// Nested custom field lists use the nested type's name, the top level
							// uses the record name.
							fa = _connection.GetCustomFields(string.IsNullOrEmpty(prefix) ? Name : t.Name);
						}
					}
					else if (pi.Name == "itemCustomFieldList")
					{
						fa = _connection.GetCustomFields(Connection.CustomTypes.ItemCustomFieldTypes);
					}
					else
					{
						continue;
					}

					foreach (Field f in fa)
					{
						// original name will be stored with customXXX unprefixed, not available as actual field (in field list)
						_fieldMap[prefix + pi.Name + "." + f.Name] = f;
						// custom field's names are prefixed (customFieldList)
						f.Name = prefix + pi.Name + "." + f.Name;
						l.Add(f);
					}
				}
				else
				{
					Field fld = new Field(pi);
					fld.Name = prefix + pi.Name;
					// Only a top-level internalId is the key; nested internalIds are ordinary
					// columns.
					fld.IsKey = string.IsNullOrEmpty(prefix) && pi.Name.Equals("internalId", StringComparison.OrdinalIgnoreCase);
					l.Add(fld);
				}
			}
		}
		/// <summary>
		/// Determines if field type is complex and can have children elements.
		/// </summary>
		/// <param name="t">System.Type instance.</param>
		/// <returns>Returns true when type is complex.</returns>
		internal static bool IsComplexType(Type t)
		{
			// Anything not listed is treated as complex, including int and other value types and
			// every array other than byte[] and CustomFieldRef[].
			return
				t != typeof(string) &&
				t != typeof(bool) &&
				t != typeof(Int64) &&
				t != typeof(double) &&
				t != typeof(DateTime) &&
				t != typeof(byte[]) &&
				t != typeof(byte) &&
				t.IsSubclassOf(typeof(Enum)) == false &&
                t != typeof(CustomFieldRef[]);
		}
		/// <summary>
		/// Sets the value to the NetSuite object property.
		/// Calling method will handle the the "intermediate" objects in the chain,
		/// also handling Specified properties.
		/// </summary>
		/// <param name="o">Object instance.</param>
		/// <param name="pi">PropertyInfo instance.</param>
		/// <param name="val">Value to set.</param>
		private void setObjectProperty(object o, PropertyInfo pi, object val)
		{
			// Specified flag follows the presence of the value
			PropertyInfo pis = o.GetType().GetProperty(pi.Name + "Specified");
			if (pis != null)
			{
				// The Specified flag is set before the value so that a null clears it and the
				// serializer omits the member.
				pis.SetValue(o, val != null, null);
			}

			if (val == null)
			{
				// most likely object property which does not have Specified property
				if (pis == null)
				{
					// Members without a Specified flag are nulled directly; flagged members keep
					// their old value but are no longer sent.
					pi.SetValue(o, null, null);
				}
				return;
			}

			Type t = pi.PropertyType;

			if (t.IsSubclassOf(typeof(Enum)))
			{
				// Enum values arrive as text and must match a member name exactly, as Enum.Parse
				// here is case-sensitive.
				val = Enum.Parse(t, val.ToString());
			}
			else if (t == typeof(byte[]))
			{
				val = (byte[])val;
			}
			else
			{
				// we not handle dates and numbers here -- SSIS handles this in place
				val = Convert.ChangeType(val, t);
			}

			pi.SetValue(o, val, null);
		}
		/// <summary>
		/// Searches an object array by property value name.
		/// Used to find matching record in composite records as some do not have
		/// the internal ID and the external ID fields.
		/// </summary>
		/// <param name="oa">Object array.</param>
		/// <param name="val">Value to search.</param>
		/// <returns>Matching array item.</returns>
		private object findMatchingObject(object[] oa, string val)
		{
			object o1 = null;
			for (int i = 0, l = oa.Length; i < l; i++)
			{
				object o = oa[i];
				// Comparison is ordinal and case-sensitive; items without an internalId property
				// or with a null one never match.
				if(string.Equals((string)Utils.GetProperty(o, "internalId"), val))
				{
					o1 = o;
					break;
				}
			}
			
			if (o1 == null)
			{
				// A missing id is an error, not an empty result.
				throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P,val));
			}

			return o1;
		}
		/// <summary>
		/// Gets the custom field value from the list.
		/// </summary>
		/// <param name="record">Record instance.</param>
		/// <param name="fieldName">Name of the field.</param>
		private object getCustomFieldValue(object record, string fieldName)
		{
			object val = null;

			// The part before the first dot names the custom field list property, e.g.
			// "customFieldList".
			string kf = fieldName.Substring(0, fieldName.IndexOf('.'));
			object[] fa = (object[]) Utils.GetProperty(record, kf);

			if (fa == null)
			{
				// customFieldList is null, return null
				return null;
			}

			// find associated define field
			Field field = (Field) _fieldMap[fieldName];

			if (field == null)
			{
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, fieldName));
			}

			// Custom fields are matched by the definition's internalId, ignoring case.
			object fc = Array.Find(fa, delegate(object c) { return 
				string.Equals((string)Utils.GetProperty(c, "internalId"),
				field.InternalId, StringComparison.OrdinalIgnoreCase); });

			// not found, return null
			if (fc == null)
			{
				return null;
			}

			string tn = fc.GetType().Name;

			switch (tn)
			{
				case "SearchMultiSelectCustomField":
					SearchMultiSelectCustomField smscf = (SearchMultiSelectCustomField)fc;
					string ms = string.Empty;
					// we don't support searching --> can have any operator
					// at this point
					foreach (ListOrRecordRef lrr in smscf.searchValue)
					{
						// Values are joined with '|', and each reference itself also contains '|'
						// separators, so the result cannot be split back by position alone.
						if (string.IsNullOrEmpty(ms) == false)
						{
							ms += "|";
						}
						ms += getListReference(lrr);
					}
					val = ms;
					break;
				case "SearchEnumMultiSelectCustomField":
					SearchEnumMultiSelectCustomField sems = (SearchEnumMultiSelectCustomField)fc;
					val = string.Join("|", sems.searchValue);
					break;
				case "BooleanCustomFieldRef":
					// An unset boolean is returned as null, not false.
					if (Connection.IsValueSpecified(fc, "value") == false)
					{
						break;
					}
					val = Utils.GetProperty(fc, "value");
					break;
				case "MultiSelectCustomFieldRef":
					MultiSelectCustomFieldRef mscf = (MultiSelectCustomFieldRef)fc;
					string s2 = string.Empty;
					foreach (ListOrRecordRef lrr in mscf.value)
					{
						if (string.IsNullOrEmpty(s2) == false)
						{
							s2 += "|";
						}
						s2 += getListReference(lrr);
					}
					val = s2;
					break;
				case "SelectCustomFieldRef":
					ListOrRecordRef lr = ((SelectCustomFieldRef)fc).value;
					val = getListReference(lr);
					break;
				case "DateCustomFieldRef":
				case "StringCustomFieldRef":
				case "LongCustomFieldRef":
				case "DoubleCustomFieldRef":
					val = Utils.GetProperty(fc, "value");
					break;
				// Field types not listed end up here and throw.
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, fc.GetType().Name));
			}
			return val;
		}
		/// <summary>
		/// Sets the value to the custom field value list.
		/// </summary>
		/// <param name="record">Record instance.</param>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="val">Value to set.</param>
		private void setCustomFieldValue(object record, string fieldName, object val)
		{
			Field field = (Field)_fieldMap[fieldName];

			if (field == null)
			{
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, fieldName));
			}

			// clean field from SQL
			if (val is string && string.IsNullOrEmpty((string)val))
			{
				val = null;
			}

			if (val == null)
			{
				// remove null vals from mandatory fields NetSuite

				PropertyInfo p = record.GetType().BaseType.GetProperty("nullFieldList");
				if (p != null)
				{
					string[] a = (string[])p.GetValue(record, null);
					
					// use ArrayList - easier to manipulate
					ArrayList al = new ArrayList();
					if (a != null)
					{
						al.AddRange(a);
					}
					// The script id is appended on every null write, so repeated writes of the
					// same field add duplicates.
					al.Add(field.ScriptId);

					p.SetValue(record, al.ToArray(typeof(string)), null);
				}
				
				return;
			}

			// Types not listed in createCustomFieldRef yield null here, and the next line then has
			// no object to set.
			CustomFieldRef cfr = createCustomFieldRef(field.CustomType, val);

			Utils.SetProperty(cfr, "internalId", field.InternalId);

			string recName = fieldName.Substring(0, fieldName.IndexOf('.'));

			Connection.SetCustomField(record, recName, cfr);
		}
		/// <summary>
		/// Creates custom field reference for specified custom field type.
		/// </summary>
		/// <param name="type">Custom field type.</param>
		/// <param name="val">Value to set.</param>
		/// <returns>Returns custom field reference or null for unsupported type.</returns>
		private CustomFieldRef createCustomFieldRef(CustomizationFieldType type, object val)
		{
			CustomFieldRef cfr = null;

			switch (type)
			{
				case CustomizationFieldType._checkBox:
					cfr = new BooleanCustomFieldRef { value = Convert.ToBoolean(val) };
					break;
				case CustomizationFieldType._currency:
				case CustomizationFieldType._decimalNumber:
				case CustomizationFieldType._percent:
					cfr = new DoubleCustomFieldRef { value = Convert.ToDouble(val) };
					break;
				case CustomizationFieldType._date:
				case CustomizationFieldType._datetime:
					cfr = new DateCustomFieldRef { value = Convert.ToDateTime(val) };
					break;
				case CustomizationFieldType._document:
				case CustomizationFieldType._eMailAddress:
				case CustomizationFieldType._freeFormText:
				case CustomizationFieldType._help:
				case CustomizationFieldType._hyperlink:
				case CustomizationFieldType._inlineHTML:
				case CustomizationFieldType._longText:
				case CustomizationFieldType._password:
				case CustomizationFieldType._phoneNumber:
				case CustomizationFieldType._richText:
				case CustomizationFieldType._textArea:
				case CustomizationFieldType._timeOfDay:
					cfr = new StringCustomFieldRef { value = Convert.ToString(val) };
					break;
				case CustomizationFieldType._integerNumber:
					cfr = new LongCustomFieldRef { value = Convert.ToInt64(val) };
					break;
				case CustomizationFieldType._image:
				case CustomizationFieldType._listRecord:
					cfr = new SelectCustomFieldRef { value = Connection.GetListReference(val) };
					break;
				case CustomizationFieldType._multipleSelect:
					// Multi-select input is '|'-separated, one list reference per part; an empty
					// part still produces a reference.
					string[] sa = Convert.ToString(val).Split(new string[] { "|" }, StringSplitOptions.None);
					ArrayList al = new ArrayList();
					foreach (string s in sa)
					{
						ListOrRecordRef lrr = Connection.GetListReference(s);
						al.Add(lrr);
					}
					cfr = new MultiSelectCustomFieldRef { value = (ListOrRecordRef[])al.ToArray(typeof(ListOrRecordRef)) };
					break;
			}

			// Returns null for field types without a case.
			return cfr;
		}
		/// <summary>
		/// Determines if property is ignored - do not traverse it further as single or array.
		/// </summary>
		/// <param name="pi">PropertyInfo instance.</param>
		/// <returns>Returns true if property should be ignored.</returns>
		private bool isIgnoredProperty(PropertyInfo pi)
		{
			Type t = pi.PropertyType;

			// byte arrays are not ignored
			if (t == typeof(byte[]))
			{
				return false;
			}

			// dealt with separately
			if (t == typeof(CustomFieldRef[]))
			{
				return false;
			}

			// array property
			if (t.IsArray)
			{
				// Arrays other than byte[] and CustomFieldRef[] are line collections reached
				// through composite record names, not columns.
				return true;
			}

			// Property name ends with "Specified" -- typical XmlSerializer property,
			// ignoring
			if (pi.Name.EndsWith("Specified", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			// null field list is not an actual field
			if (pi.Name.Equals("nullFieldList", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// Finds NetSuite composite type by record name.
		/// </summary>
		/// <param name="s">Record name.</param>
		/// <returns>Returns System.Type instance.</returns>
		private static Type FindNetSuiteType(string s)
		{
			// The map is static and shared by all instances; Hashtable allows one writer with
			// concurrent readers, so simultaneous first lookups from several threads are not
			// covered.
			Type t = (Type)_compoundTypeMap[s];
			
			if (t != null)
			{
				return t;
			}
			
			string[] sa = s.Split(new string[] { "." }, StringSplitOptions.None);

			// Segment 0 names a top-level proxy type; later segments name properties beneath it.
			t = Connection.GetNsType(sa[0]);

			for (int i = 1, l = sa.Length; i < l; i++)
			{
				string p = sa[i];
				PropertyInfo pi = t.GetProperty(p);
				if (pi == null)
				{
					pi = t.GetProperty(p + "List");
					if (pi == null)
					{
                        throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, s));
					}

					if (pi.PropertyType.IsArray == false)
					{
						// find first property which is array -- initialize to
						// real object using this indexer
						pi = Array.Find(pi.PropertyType.GetProperties(), delegate(PropertyInfo pi1) { return pi1.PropertyType.IsArray; });
					}
				}

				// now control follows to array types
				t = pi.PropertyType;
				if (t.IsArray)
				{
					// Array properties resolve to their element type so the next segment is looked
					// up on a single line.
					t = pi.PropertyType.GetElementType();
				}
			}

			// cache result 
			_compoundTypeMap[s] = t;
			return t;
		}

		private string getListReference(ListOrRecordRef lrr)
		{
			// Produces "typeId|internalId|externalId|name"; null parts become empty, e.g.
			// "|5||Blue".
			return string.Join("|", new string[] { lrr.typeId, lrr.internalId, lrr.externalId, lrr.name });
		}

        static NsRecord()
        {
            _compoundTypeMap = new Hashtable();
        }
    }
}
