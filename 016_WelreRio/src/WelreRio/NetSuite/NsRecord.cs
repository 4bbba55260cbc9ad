/*
 * Maps a named NetSuite record type onto the web-service proxy classes through reflection, so
 * callers can build records and read or write their fields by dotted path. The constructor
 * resolves the name to a RecordType, or to a custom record through a customization lookup.
 * GetFields walks a fresh instance from NewRecord to list fields and fills htf with custom field
 * descriptors. SetFieldValue and GetFieldValue run GetFields first if htf is empty, and send names
 * found in htf to the custom-field helpers. Composite names are walked by GetCompositeData and
 * UpdateComposite, which pick array items by internalId taken from a "::"-separated key string.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections;
using System.Reflection;
using System.Xml.Serialization;
using WelreRio.NetSuite.Service;

namespace WelreRio.NetSuite
{
	// NetSuite record
	sealed class NsRecord : IRecord
	{
		Connection ec;
		/// <summary>
		/// Name as given, possibly dotted for composite records; Name returns it unchanged.
		/// </summary>
		string ndg;

		/// <summary>
		/// Meaningful only when irt is true; irt stays false when the name matches neither a custom
		/// record nor a RecordType member, and GetRecordRef then returns null.
		/// </summary>
		RecordType rt;
		bool irt;

		/// <summary>
		/// Set only for custom records; NewRecord and GetRecordRef read its internalId.
		/// </summary>
		CustomRecordType crt;

		/// <summary>
		/// Buffer and writer settings reused by every GetFieldValue call that serializes a complex
		/// value.
		/// </summary>
		StringBuilder sb;
		XmlWriterSettings xms;

		public NsRecord(Connection ec, string name)
		{
			this.ec = ec;
			this.ndg = name;

			// find NetSuite type
			string rn = Name;
			// rn is passed by ref and may change, so the customization lookup uses rn while ndg
			// keeps the original name.
			if (Connection.IsCustomRecord(ref rn))
			{
				irt = true;

				rt = RecordType.customRecord;

				Connection.Customization cus = ec.GetCustomization(GetCustomizationType.customRecordType, rn);
				crt = (CustomRecordType)cus.Record;
			}
			else
			{
				// Composite names skip the enum match, so irt stays false and GetRecordRef returns
				// null for them.
				if (!IsComposite)
				{
					// Matches case-insensitively, so "SalesOrder" finds salesOrder; GetNames and
					// GetValues list members in the same order, so index i picks the matching
					// value.
					int i = Array.FindIndex(Enum.GetNames(typeof(RecordType)), delegate(string s)
						{
							return s.Equals(Name, StringComparison.OrdinalIgnoreCase);
						}
					);

					if (-1 != i)
					{
						irt = true;

						rt = (RecordType)Enum.GetValues(typeof(RecordType)).GetValue(i);
					}
				}
			}

			sb = new StringBuilder();
			xms = SqlServer.SSIS.Utils.GetDefaultXmlWriterSettings();
		}

		/// <summary>
		/// Static cache from dotted name to resolved proxy type, shared by all instances and filled
		/// by GetNsType; entries are never removed.
		/// </summary>
		static Hashtable https = new Hashtable();

		#region IRecord Members

		public string Name
		{
			get
			{
				return ndg;
			}
		}

		/// <summary>
		/// True when the name has a dot and the record is not custom, for example
		/// "customer.addressbook".
		/// </summary>
		public bool IsComposite
		{
			get
			{
				// this can not a composite object since NetSuite does not have such type
				return rt != RecordType.customRecord && Name.Contains(".");
			}
		}

		/// <summary>
		/// Custom records get a CustomRecordRef keyed by the custom type's internalId; others get a
		/// RecordRef with typeSpecified set so the type is written.
		/// </summary>
		public Object GetRecordRef(string id)
		{
			Object v = null;

			if (!irt)
			{
				// no type
				return v;
			}
			else if (rt == RecordType.customRecord)
			{
				v = new CustomRecordRef
				{
					typeId = crt.internalId,
					internalId = id
				};
			}
			else
			{
				v = new RecordRef
				{
					typeSpecified = true,
					type = rt,
					internalId = id
				};
			}

			return v;
		}

		/// <summary>
		/// Walks the name's segments after the root, starting from o; at each array segment that is
		/// not last it picks the item whose internalId equals the next key from v. For Name "a.b.c"
		/// and v "7", the item of b with internalId "7" is taken and the array under c is returned.
		/// The result is the last array reached, or null if the walk stops first.
		/// </summary>
		public object[] GetCompositeData(object o, string v)
		{
			if (!IsComposite)
			{
				throw new Exception(Res.Connections.NotCompositeObject);
			}

			object[] s = null;

			string[] ss = Name.Split(new string[] { "." }, StringSplitOptions.None);
			string[] vs = v.Split(new string[] { "::" }, StringSplitOptions.None);

			// vp advances for every segment that is processed, array or not, so a plain object
			// segment also uses up one key; skipped segments do not.
			int vp = 0;

			for (int i = 1; i < ss.Length; i++)
			{
				string p = ss[i];

				PropertyInfo pi = null;

				pi = o.GetType().GetProperty(p);
				if (pi == null)
				{
					// Falls back to a "List" wrapper; a wrapper that is not itself an array is
					// entered and its first array property is used.
					pi = o.GetType().GetProperty(p + "List");
					if (pi == null)
					{
						// some properties can be missing if api does not export parent data (for example entityAddress for customer)
						continue;
					}

					// get lastName from entity for composite objects like contact address
					if (!pi.PropertyType.IsArray)
					{
						o = pi.GetValue(o, null);
						if (o == null)
						{
							// A null value ends the walk, leaving s at the last array reached, or
							// null.
							break;
						}

						pi = Array.Find(o.GetType().GetProperties(), delegate(PropertyInfo x) { return x.PropertyType.IsArray; });
					}
				}

				o = pi.GetValue(o, null);
				if (o == null)
				{
					break;
				}

				if (pi.PropertyType.IsArray)
				{
					s = (object[])o;

					if (i == ss.Length - 1)
					{
						// do not need to process last portion since collection was given
						break;
					}

					// Raised when v has fewer keys than the path needs to reach the final array.
					if (vp == vs.Length)
					{
						throw new Exception(Res.Connections.IncompleteCompositeId);
					}

					o = GetCompositeItem(s, vs[vp]);
				}

				vp++;
			}

			return s;
		}

		/// <summary>
		/// o may be the root record or an object nested along the path. The first loop finds where
		/// o's type sits on the path; the second walks on from there, picking array items by key
		/// and creating missing parents, then assigns a to the final property.
		/// </summary>
		public void UpdateComposite(object o, string v, object a)
		{
			if (!IsComposite)
			{
				throw new Exception(Res.Connections.NotCompositeObject);
			}

			string[] ss = Name.Split(new string[] { "." }, StringSplitOptions.None);
			string[] vs = v.Split(new string[] { "::" }, StringSplitOptions.None);

			// If no prefix type matches o, the walk starts at the first segment after the root.
			int start = 1;

			for (int i = 1; i < ss.Length; i++)
			{
				// Prefix types come from GetNsType; for example, if o is an item of the array
				// under segment 1, the prefix of two segments matches and the walk continues at
				// segment 2.
				Type t = GetNsType(string.Join(".", ss, 0, i));
				if (o.GetType() == t)
				{
					start = i;
					break;
				}
			}

			PropertyInfo pi = null;

			for (int i = start; i < ss.Length; i++)
			{
				string p = ss[i];

				pi = o.GetType().GetProperty(p);
				if (pi == null)
				{
					pi = o.GetType().GetProperty(p + "List");
					if (pi == null)
					{
						// no special list for collections
						continue;
					}

					// get lastName from entity for composite objects like contact address
					if (!pi.PropertyType.IsArray)
					{
						object pv = pi.GetValue(o, null);
						if (pv == null)
						{
							// construct parents on the fly
							pv = pi.PropertyType.GetConstructor(new Type[] { }).Invoke(new object[] { });
							pi.SetValue(o, pv, null);
						}
						o = pv;

						pi = Array.Find(o.GetType().GetProperties(), delegate(PropertyInfo x) { return x.PropertyType.IsArray; });
					}
				}

				// On the final segment pi is the target property; the assignment happens after the
				// loop.
				if (i == ss.Length - 1)
				{
					// nothing to do
					break;
				}

				// extend lines info (like state with shipAddress)

				if (pi.PropertyType.IsArray)
				{
					object[] os = (object[])pi.GetValue(o, null);

					if (os == null)
					{
						// can not update not initialized
						throw new Exception(Res.Connections.CompositeParentNotInit);
					}

					// The key index is tied to the segment position, so segment i uses vs[i - 1],
					// unlike the running counter in GetCompositeData.
					if (vs.Length == i - 1)
					{
						throw new Exception(Res.Connections.IncompleteCompositeId);
					}

					o = GetCompositeItem(os, vs[i - 1]);
				}
				else
				{
					object pv = pi.GetValue(o, null);
					if (pv == null)
					{
						// construct parents on the fly
						pv = pi.PropertyType.GetConstructor(new Type[] { }).Invoke(new object[] { });
						pi.SetValue(o, pv, null);
					}
					o = pv;
				}
			}

			// pi is null here when the walk found no property to set, for example when every
			// segment was skipped.
			if (pi == null)
			{
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, Name));
			}

			pi.SetValue(o, a, null);
		}

		/// <summary>
		/// Maps full custom field names (prefix, list property name, ".", field name) to their
		/// Field; rebuilt on each GetFields call and used to tell custom fields from plain
		/// properties.
		/// </summary>
		Hashtable htf;

		/// <summary>
		/// Flattens a fresh instance from NewRecord into fields; as a side effect it replaces htf.
		/// </summary>
		public IField[] GetFields()
		{
			ArrayList al = new ArrayList();

			htf = new Hashtable();
			AddFields(NewRecord(), string.Empty, al);

			return (IField[])al.ToArray(typeof(IField));
		}

		public Object NewRecord()
		{
			// Custom records are built directly, with recType carrying both the custom type's name
			// and internalId; no reflection is used.
			if (rt == RecordType.customRecord)
			{
				// find by name -- it is the only way or WS failes

				CustomRecord rv = new CustomRecord();

				RecordRef rr = new RecordRef();
				((BaseRef)rr).name = crt.recordName;
				rr.internalId = crt.internalId; // ID is not enough (typeId instead) or WS failes
				rv.recType = rr;

				return rv;
			}

			// Other records resolve through GetNsType, which for a composite name returns the
			// element type of the last list on the path.
			ConstructorInfo ci = GetNsType(Name).GetConstructor(new Type[] { });
			if (ci == null)
			{
				throw new Exception(string.Format("Invalid type '{0}'", Name));
			}

			return ci.Invoke(new object[] { });
		}

		/// <summary>
		/// Custom names go to SetCustomField; other names are walked one property per dotted
		/// segment, constructing missing intermediate objects, and the last segment is set through
		/// SetPropertyValue.
		/// </summary>
		public void SetFieldValue(object o, string n, object v)
		{
			if (o == null)
			{
				throw new ArgumentNullException("o");
			}

			if (string.IsNullOrEmpty(n))
			{
				throw new ArgumentNullException("n");
			}

			if (htf == null)
			{
				GetFields();
			}

			// Names that IsCustomField accepts but htf lacks still go to SetCustomField, which
			// then throws PropertyNotFound.
			if (Connection.IsCustomField(n) || htf.Contains(n))
			{
				SetCustomField(o, n, v);
				return;
			}

			// find field
			PropertyInfo pi = null;
			Type t = o.GetType();
			object po = o;

			string[] ss = n.Split(new string[] { "." }, StringSplitOptions.None);
			for (int i = 0, sz = ss.Length; i < sz; i++)
			{
				pi = t.GetProperty(ss[i]);
				if (pi == null)
				{
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, n));
				}

				if (i == sz - 1)
				{
					// last item is value
					SetPropertyValue(po, pi, v);
					return;
				}

				t = pi.PropertyType;

				// get parent
				object avo = pi.GetValue(po, null);
				if (avo == null)
				{
					// construct parents on the fly
					avo = t.GetConstructor(new Type[] { }).Invoke(new object[] { });
					pi.SetValue(po, avo, null);
				}

				po = avo;
			}
		}

		/// <summary>
		/// Refuses objects whose record name differs from a fresh NewRecord's, so paths are always
		/// read against the right type. It returns null when any level is null or not marked as
		/// set; enums come back as their names, complex values as XML text, and other values as
		/// they are.
		/// </summary>
		public Object GetFieldValue(object o, string n)
		{
			object ov = o;

			if (o == null)
			{
				throw new ArgumentNullException("o");
			}

			if (string.IsNullOrEmpty(n))
			{
				throw new ArgumentNullException("n");
			}

			string vt = Connection.GetRecordName(o);
			string pt = Connection.GetRecordName(NewRecord());
			if (vt != pt)
			{
				throw new ArgumentException(string.Format("'{0}' can not be assigned to '{1}'", vt, pt), "o");
			}

			if (htf == null)
			{
				GetFields();
			}

			if (htf.Contains(n))
			{
				// special fields like custom and "ItemMember.item"
				return GetCustomField(o, n);
			}

			// find field
			Type t = o.GetType();
			PropertyInfo pi = null;

			string[] ss = n.Split(new string[] { "." }, StringSplitOptions.None);
			for (int i = 0, sz = ss.Length; i < sz; i++)
			{
				pi = t.GetProperty(ss[i]);
				if (pi == null)
				{
					// not found
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, n));
				}

				// get next level value
				object avo = pi.GetValue(ov, null);
				if (avo == null)
				{
					// nothing
					return null;
				}
				else
				{
					// check if value set
					if (!Connection.IsValueSpecified(ov, pi.Name))
					{
						return null;
					}
				}

				t = pi.PropertyType;
				ov = avo;
			}

			// After the loop t is the type of the final property, which picks the output form
			// below.
			t = pi.PropertyType;

			// set value
			if (t.IsSubclassOf(typeof(Enum)))
			{
				// enum
				ov = ov.ToString();
			}
			else if (IsComplexType(t))
			{
				// The shared buffer is cleared before each serialization, and the text is copied
				// out before the next call reuses it.
				XmlSerializer xs = new XmlSerializer(t);
				sb.Length = 0;
				xs.Serialize(XmlWriter.Create(sb, xms), ov);
				ov = sb.ToString();
			}

			return ov;
		}

		#endregion IRecord Members

		/// <summary>
		/// Types not in this list are treated as objects: AddFields recurses into them and
		/// GetFieldValue serializes them to XML. Enums and CustomFieldRef arrays count as leaves.
		/// </summary>
		internal static bool IsComplexType(Type t)
		{
			// most likely NS has right object type, this list is to improve performace
			return t != typeof(string)
				&& t != typeof(Boolean)
				&& t != typeof(long)
				&& t != typeof(double)
				&& t != typeof(DateTime)
				&& t != typeof(byte[])
				&& t != typeof(byte)
				&& !t.IsSubclassOf(typeof(Enum))
				&& t != typeof(CustomFieldRef[])
				;
		}

		/// <summary>
		/// True means AddFields skips the property: arrays other than byte[] and CustomFieldRef[],
		/// "_specified" flags and fieldsToNull. Sublists and flags therefore never appear as
		/// fields.
		/// </summary>
		bool IsComplexSubitem(PropertyInfo pi)
		{
			// in some cases NetSuite does not provide *_specified property (for example entityAddressees for contact)

			Type t = pi.PropertyType;
			if (t == typeof(Byte[]))
			{
				// NetSuite does not have separate property for specifying array in this case
				return false;
			}
			if (t == typeof(CustomFieldRef[]))
			{
				return false;
			}
			if (t.IsArray)
			{
				return true;
			}
			if (pi.Name.EndsWith("_specified", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			if (pi.Name.Equals("fieldsToNull", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Where a "_specified" companion exists it is set to v != null. A null v with a companion
		/// only clears the flag and leaves the value; without a companion the property itself is
		/// set to null.
		/// </summary>
		void SetPropertyValue(object o, PropertyInfo pi, object v)
		{
			// mark value as set
			PropertyInfo spi = o.GetType().GetProperty(pi.Name + "_specified");
			if (spi != null)
			{
				spi.SetValue(o, v != null, null);
			}

			if (v == null)
			{
				if (spi == null)
				{
					pi.SetValue(o, null, null);
				}
				return;
			}

			Type t = pi.PropertyType;
			if (t.IsSubclassOf(typeof(Enum)))
			{
				// Enum.Parse with these arguments is case-sensitive, so the text must match a
				// member name exactly.
				v = Enum.Parse(t, v.ToString());
			}
			else if (t == typeof(byte[]))
			{
				// A byte[] target takes the value as it is; a value of any other type fails the
				// cast.
				v = (byte[])v;
			}
			else
			{
				// Values must convert to the target type, for example the string "12" becomes 12
				// for a long property.
				v = Convert.ChangeType(v, t);
			}

			pi.SetValue(o, v, null);
		}

		/// <summary>
		/// Resolves a dotted name from the root proxy type through property types, stepping through
		/// "List" wrappers and taking the element type of arrays. Results are cached in https. A
		/// missing segment throws here, while GetCompositeData skips it.
		/// </summary>
		internal static Type GetNsType(string n)
		{
			Type t = (Type)https[n];
			if (t != null)
			{
				return t;
			}

			string[] ss = n.Split(new string[] { "." }, StringSplitOptions.None);

			t = Connection.GetNsType(ss[0]);

			for (int i = 1; i < ss.Length; i++)
			{
				string p = ss[i];

				PropertyInfo pi = t.GetProperty(p);
				if (pi == null)
				{
					pi = t.GetProperty(p + "List");
					if (pi == null)
					{
						// some properties can be missing if api does not export parent data (for example entityAddress for customer)
						throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, n));
					}

					if (!pi.PropertyType.IsArray)
					{
						pi = Array.Find(pi.PropertyType.GetProperties(), delegate(PropertyInfo x) { return x.PropertyType.IsArray; });
					}
				}

				t = pi.PropertyType;
				if (t.IsArray)
				{
					t = pi.PropertyType.GetElementType();
				}
			}

			https[n] = t;

			return t;
		}

		/// <summary>
		/// Null parts become empty, so typeId "5" and internalId "12" with no external id or name
		/// give "5::12::::"; this is the four-part form the multiple-select parser reads back.
		/// </summary>
		string SimpleCustomFieldToString(ListOrRecordRef cfr)
		{
			return string.Join("::", new string[] { cfr.typeId, cfr.internalId, cfr.externalId, cfr.name });
		}

		/// <summary>
		/// Recurses into complex properties, prefixing each name with the parent path and ".";
		/// property x under root property y becomes "y.x". CustomFieldRef arrays expand to one
		/// Field per custom field from the connection, each stored in htf under its full name. Only
		/// the root-level internalId is marked as key.
		/// </summary>
		void AddFields(object po, string n, ArrayList f)
		{
			Type t = po.GetType();

			foreach (PropertyInfo pi in t.GetProperties())
			{
				if (!IsComplexSubitem(pi))
				{
					// single property

					Type pt = pi.PropertyType;
					if (IsComplexType(pt))
					{
						// Complex types need a public parameterless constructor; the instance
						// exists only so its properties can be walked.
						object vo = pt.GetConstructor(new Type[] { }).Invoke(new object[] { });
						AddFields(vo, n + pi.Name + ".", f);
					}
					else if (pt == typeof(CustomFieldRef[]))
					{
						Field[] cfs = null;
						if (pi.Name == "customFieldList")
						{
							// Composite record names use a single fixed key for the custom field
							// lookup instead of their own name.
							if (Name.Contains("."))
							{
								// complex object like itemMember

								// fill all custom fields using some invariant
								cfs = ec.GetCustomFields("itemorencitemorpackageorpurchaseordersaleslead");
							}
							else
							{
								// At the root the record name is the lookup key; at nested levels
								// the declaring type's name is used.
								cfs = ec.GetCustomFields(string.IsNullOrEmpty(n) ? Name : t.Name);
							}
						}
						else if (pi.Name == "customForm")
						{
							// form customization
							cfs = ec.GetCustomFields("formCustomizedRef");
						}
						else
						{
							// Other CustomFieldRef array properties are left out of the field
							// list.
							continue;
						}

						foreach (Field cf in cfs)
						{
							// The htf key is built before cf.Name is overwritten with the same
							// full name, so a field's Name and its key always match.
							htf[n + pi.Name + "." + cf.Name] = cf;

							cf.Name = n + pi.Name + "." + cf.Name;
							f.Add(cf);
						}
					}
					else
					{
						Field fv = new Field(pi);
						fv.Name = n + pi.Name;
						fv.IsKey = string.IsNullOrEmpty(n) && pi.Name.Equals("internalId", StringComparison.OrdinalIgnoreCase);
						f.Add(fv);
					}
				}
			}
		}

		/// <summary>
		/// Linear search for the first item whose internalId equals k with an ordinal,
		/// case-sensitive comparison; throws if none matches.
		/// </summary>
		object GetCompositeItem(object[] ar, string k)
		{
			object v = null;

			for (int i = 0, sz = ar.Length; i < sz; i++)
			{
				object o = ar[i];

				string key = (string)SqlServer.SSIS.Utils.GetProperty(o, "internalId");
				if (key.Equals(k))
				{
					v = o;
					break;
				}
			}

			if (v == null)
			{
				throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, k));
			}

			return v;
		}

		/// <summary>
		/// The list property is the part of n before its first "."; the entry whose internalId
		/// equals the field's InternalId, ignoring case, is then converted according to its runtime
		/// type name. Returns null when the list or the entry is absent.
		/// </summary>
		object GetCustomField(object vo, string n)
		{
			object rv = null;

			// after combined fileds (for example sublists as some.data) custom fileds prefixed as subobject with '.' (custom.data)
			string cs = n.Substring(0, n.IndexOf("."));

			object[] cfs = (object[])SqlServer.SSIS.Utils.GetProperty(vo, cs);
			if (cfs == null)
			{
				return null;
			}

			Field f = (Field)htf[n];
			if (f == null)
			{
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, n));
			}

			object cfv = Array.Find(cfs, delegate(object o) { return string.Equals((string)SqlServer.SSIS.Utils.GetProperty(o, "internalId"), f.InternalId, StringComparison.OrdinalIgnoreCase); });

			if (cfv == null)
			{
				return null;
			}

			string vt = cfv.GetType().Name;

			switch (vt)
			{
				case "SearchMultiSelectCustomField":
				{
					SearchMultiSelectCustomField smscf = (SearchMultiSelectCustomField)cfv;
					string values = string.Empty;
					// Each selected value becomes a four-part string and values are joined with
					// "::", so two selections give eight "::"-separated parts.
					foreach (ListOrRecordRef lrr in smscf.searchValue)
					{
						if (!string.IsNullOrEmpty(values))
						{
							values += "::";
						}
						values += SimpleCustomFieldToString(lrr);
					}

					rv = values;
					break;
				}
				case "SearchEnumMultiSelectCustomField":
				{
					SearchEnumMultiSelectCustomField secscf = (SearchEnumMultiSelectCustomField)cfv;
					rv = string.Join("::", secscf.searchValue);
					break;
				}
				case "SearchBooleanCustomField":
				case "SearchDateCustomField":
				case "SearchDoubleCustomField":
				case "SearchLongCustomField":
				case "SearchStringCustomField":
				{
					// Search fields return null unless their searchValue is marked as set.
					if (Connection.IsValueSpecified(cfv, "searchValue"))
					{
						rv = SqlServer.SSIS.Utils.GetProperty(cfv, "searchValue");
					}
					break;
				}
				case "MultiSelectCustomFieldRef":
				{
					MultiSelectCustomFieldRef mscfr = (MultiSelectCustomFieldRef)cfv;
					ListOrRecordRef[] ss = mscfr.value;
					string values = string.Empty;
					foreach (ListOrRecordRef lrr in ss)
					{
						if (!string.IsNullOrEmpty(values))
						{
							values += "::";
						}
						values += SimpleCustomFieldToString(lrr);
					}

					rv = values;
					break;
				}
				case "SelectCustomFieldRef":
				{
					SelectCustomFieldRef scfr = (SelectCustomFieldRef)cfv;
					ListOrRecordRef lrr = scfr.value;
					rv = SimpleCustomFieldToString(lrr);
					break;
				}
				case "BooleanCustomFieldRef":
				case "DateCustomFieldRef":
				case "DoubleCustomFieldRef":
				case "LongCustomFieldRef":
				case "StringCustomFieldRef":
					rv = SqlServer.SSIS.Utils.GetProperty(cfv, "value");
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, vt));
			}

			return rv;
		}

		/// <summary>
		/// An empty string counts as null. A null value adds the field's ScriptId to fieldsToNull
		/// so the field is cleared; any other value becomes a typed reference with the field's
		/// internalId, placed in the list named by the first segment of n.
		/// </summary>
		void SetCustomField(object vo, string n, object v)
		{
			Field f = (Field)htf[n];
			if (f == null)
			{
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, n));
			}

			// to compare empty (for create) and null values
			if (v is string && string.IsNullOrEmpty((string)v))
			{
				v = null;
			}

			if (v == null)
			{
				// nothing to update

				// except clearing values
				PropertyInfo cfpi = vo.GetType().BaseType.GetProperty("fieldsToNull");
				if (cfpi != null)
				{
					string[] cfsa = (string[])cfpi.GetValue(vo, null);
					ArrayList cfa = new ArrayList();
					if (cfsa != null)
					{
						cfa.AddRange(cfsa);
					}
					cfa.Add(f.ScriptId);
					cfpi.SetValue(vo, cfa.ToArray(typeof(string)), null);
				}

				return;
			}

			CustomFieldRef cfr = GetCustomFieldRef(f.CustomType, v);

			SqlServer.SSIS.Utils.SetProperty(cfr, "internalId", f.InternalId);

			string cs = n.Substring(0, n.IndexOf("."));

			Connection.SetCustomField(vo, cs, cfr);
		}

		/// <summary>
		/// Picks the reference class from the field type and converts v with Convert; field types
		/// not listed yield null.
		/// </summary>
		CustomFieldRef GetCustomFieldRef(CustomizationFieldType cft, object v)
		{
			CustomFieldRef cfr = null;

			switch(cft)
			{
				case CustomizationFieldType._checkBox:
				{
					cfr = new BooleanCustomFieldRef { value = Convert.ToBoolean(v) };
					break;
				}
				case CustomizationFieldType._currency:
				case CustomizationFieldType._percent:
				case CustomizationFieldType._decimalNumber:
				{
					cfr = new DoubleCustomFieldRef { value = Convert.ToDouble(v) };
					break;
				}
				case CustomizationFieldType._date:
				case CustomizationFieldType._datetime:
				{
					cfr = new DateCustomFieldRef { value = Convert.ToDateTime(v) };
					break;
				}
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
				{
					cfr = new StringCustomFieldRef { value = Convert.ToString(v) };
					break;
				}
				case CustomizationFieldType._integerNumber:
				{
					cfr = new LongCustomFieldRef { value = Convert.ToInt64(v) };
					break;
				}
				case CustomizationFieldType._image:
				case CustomizationFieldType._listRecord:
				{
					cfr = new SelectCustomFieldRef { value = Connection.GetListReference(v) };
					break;
				}
				case CustomizationFieldType._multipleSelect:
				{
					// "::" splits the text into parts. A part holding ":" is one "typeId:internalId"
					// reference; any other part starts an entry the reader writes
					// (typeId::internalId::externalId::name), whose four parts are one selected value.
					string[] ss = Convert.ToString(v).Split(new string[] { "::" }, StringSplitOptions.None);
					ArrayList al = new ArrayList();
					for (int i = 0; i < ss.Length; i++)
					{
						string s = ss[i];
						// For "5::12::::Red" the parts are "5", "12", "", "Red": at i = 0 the
						// reference becomes "5:12" with the empty external id left off, i jumps to
						// 3 and the loop ends. The name part is dropped, and a part without ":"
						// that has fewer than three parts after it is passed on unchanged.
						if (s.IndexOf(':') < 0 && i + 3 < ss.Length)
						{
							s = ss[i] + ":" + ss[i + 1] + (ss[i + 2].Length > 0 ? ":" + ss[i + 2] : "");
							i += 3;
						}
						ListOrRecordRef lrr = Connection.GetListReference(s);
						al.Add(lrr);
					}

					cfr = new MultiSelectCustomFieldRef { value = (ListOrRecordRef[])al.ToArray(typeof(ListOrRecordRef)) };
					break;
				}
			}

			return cfr;
		}
	}
}
