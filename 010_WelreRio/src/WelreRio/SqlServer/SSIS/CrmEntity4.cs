/*
 * Collects typed values for one CRM entity, by name or by add order, and turns them into a
 * DynamicEntity for the CRM web service. Each attribute is held by a nested Property. Once SetType
 * has chosen its CRM type, that Property owns one service property object and rewrites it on every
 * value assignment, marking null through IsNull and IsNullSpecified. AddAttribute must run before
 * a value is set at the index it returns. ConstructDynamicEntity then gathers the service
 * properties in add order, leaving out statecode and statuscode, and Clone rebuilds a fresh entity
 * by replaying every add and value.
 */
using System;
using System.Collections;
using WelreRio.Dynamics.Crm.MetadataService;
using WelreRio.Dynamics.Crm.Service;

namespace WelreRio.SqlServer.SSIS
{
	internal class CrmEntity4 : ICrmEntity
	{
		/// <summary>
		/// Pairs the raw value the caller assigned with the service property built from it. Reading
		/// Value gives back the caller's object, while CrmProperty gives the converted form.
		/// </summary>
		private class Property
		{
			private WelreRio.Dynamics.Crm.Service.Property	m_property;
			private object		m_value;

			public string		Name = string.Empty;
			/// <summary>
			/// Until SetType runs, m_property is null and Internal matches no case in the Value
			/// setter, so an assigned value would be kept but never converted.
			/// </summary>
			private AttributeType	m_type = AttributeType.Internal;
			private string		m_reference = string.Empty;

			public Property()
			{
			}

			/// <summary>
			/// Builds an empty service property for the chosen type, setting the null flags where
			/// the type has them, so an attribute left unassigned still goes out as an explicit
			/// null. Name must already be set, because it picks the objecttypecode branch and is
			/// copied onto the service property at the end. Customer, lookup and owner store
			/// reference as the target entity type, and any type without a case throws.
			/// </summary>
			public void SetType(AttributeType type, string reference)
			{
				m_type = type;
				m_reference = reference;

				switch (m_type)
				{
				case AttributeType.Boolean:
					CrmBooleanProperty crmBooleanProperty = new CrmBooleanProperty();
					crmBooleanProperty.Value = new CrmBoolean();
					crmBooleanProperty.Value.IsNull = true;
					crmBooleanProperty.Value.IsNullSpecified = true;
					m_property = crmBooleanProperty;
					break;
				case AttributeType.Customer:
					CustomerProperty customerProperty = new CustomerProperty();
					customerProperty.Value = new Customer();
					customerProperty.Value.type = reference;
					customerProperty.Value.IsNull = true;
					customerProperty.Value.IsNullSpecified = true;
					m_property = customerProperty;
					break;
				case AttributeType.DateTime:
					CrmDateTimeProperty crmDateTimeProperty = new CrmDateTimeProperty();
					crmDateTimeProperty.Value = new CrmDateTime();
					crmDateTimeProperty.Value.IsNull = true;
					crmDateTimeProperty.Value.IsNullSpecified = true;
					m_property = crmDateTimeProperty;
					break;
				case AttributeType.Decimal:
					CrmDecimalProperty crmDecimalProperty = new CrmDecimalProperty();
					crmDecimalProperty.Value = new CrmDecimal();
					crmDecimalProperty.Value.IsNull = true;
					crmDecimalProperty.Value.IsNullSpecified = true;
					m_property = crmDecimalProperty;
					break;
				case AttributeType.Float:
					CrmFloatProperty crmFloatProperty = new CrmFloatProperty();
					crmFloatProperty.Value = new CrmFloat();
					crmFloatProperty.Value.IsNull = true;
					crmFloatProperty.Value.IsNullSpecified = true;
					m_property = crmFloatProperty;
					break;
				case AttributeType.Integer:
					CrmNumberProperty crmNumberProperty = new CrmNumberProperty();
					crmNumberProperty.Value = new CrmNumber();
					crmNumberProperty.Value.IsNull = true;
					crmNumberProperty.Value.IsNullSpecified = true;
					m_property = crmNumberProperty;
					break;
				case AttributeType.Lookup:
					LookupProperty lookupProperty = new LookupProperty();
					lookupProperty.Value = new Lookup();
					lookupProperty.Value.type = reference;
					lookupProperty.Value.IsNull = true;
					lookupProperty.Value.IsNullSpecified = true;
					m_property = lookupProperty;
					break;
				case AttributeType.Memo:
					// Memo, string and state properties hold plain strings with no null flag, so
					// an empty string stands for no value.
					StringProperty stringProperty = new StringProperty();
					stringProperty.Value = string.Empty;
					m_property = stringProperty;
					break;
				case AttributeType.Money:
					CrmMoneyProperty crmMoneyProperty = new CrmMoneyProperty();
					crmMoneyProperty.Value = new CrmMoney();
					crmMoneyProperty.Value.IsNull = true;
					crmMoneyProperty.Value.IsNullSpecified = true;
					m_property = crmMoneyProperty;
					break;
				case AttributeType.Owner:
					OwnerProperty ownerProperty = new OwnerProperty();
					ownerProperty.Value = new Owner();
					ownerProperty.Value.type = reference;
					ownerProperty.Value.IsNull = true;
					ownerProperty.Value.IsNullSpecified = true;
					m_property = ownerProperty;
					break;
				case AttributeType.Picklist:
					// The objecttypecode picklist is sent as an entity name reference rather than
					// an option value; the Value setter repeats this name test so it casts to the
					// same class.
					if (Name.Equals("objecttypecode", StringComparison.OrdinalIgnoreCase))
					{
						EntityNameReferenceProperty entityNameReferenceProperty = new EntityNameReferenceProperty();
						entityNameReferenceProperty.Value = new EntityNameReference();
						entityNameReferenceProperty.Value.IsNull = true;
						entityNameReferenceProperty.Value.IsNullSpecified = true;
						m_property = entityNameReferenceProperty;
					}
					else
					{
						PicklistProperty picklistProperty = new PicklistProperty();
						picklistProperty.Value = new Picklist();
						picklistProperty.Value.IsNull = true;
						picklistProperty.Value.IsNullSpecified = true;
						m_property = picklistProperty;
					}
					break;
				case AttributeType.PrimaryKey:
					KeyProperty keyProperty = new KeyProperty();
					// Unlike most types, the key gets no IsNull flags, either here or in the Value
					// setter.
					keyProperty.Value = new Key();
					m_property = keyProperty;
					break;
				case AttributeType.State:
					StateProperty stateProperty = new StateProperty();
					stateProperty.Value = string.Empty;
					m_property = stateProperty;
					break;
				case AttributeType.Status:
					StatusProperty statusProperty = new StatusProperty();
					statusProperty.Value = new Status();
					statusProperty.Value.IsNull = true;
					statusProperty.Value.IsNullSpecified = true;
					m_property = statusProperty;
					break;
				case AttributeType.String:
					StringProperty stringProperty2 = new StringProperty();
					stringProperty2.Value = string.Empty;
					m_property = stringProperty2;
					break;
				case AttributeType.UniqueIdentifier:
					UniqueIdentifierProperty uniqueIdentifierProperty = new UniqueIdentifierProperty();
					uniqueIdentifierProperty.Value = new UniqueIdentifier();
					uniqueIdentifierProperty.Value.IsNull = true;
					uniqueIdentifierProperty.Value.IsNullSpecified = true;
					m_property = uniqueIdentifierProperty;
					break;
				case AttributeType.PartyList:
					DynamicEntityArrayProperty dynamicEntityArrayProperty = new DynamicEntityArrayProperty();
					// A party list starts as an empty array rather than null.
					dynamicEntityArrayProperty.Value = new DynamicEntity[0];
					m_property = dynamicEntityArrayProperty;
					break;
				default:
					throw new Exception(string.Format("Unhandled entity type ({0}).", m_type));
				}

				m_property.Name = Name;
			}

			public AttributeType GetAttributeType()
			{
				return m_type;
			}

			public string GetReference()
			{
				return m_reference;
			}

			public WelreRio.Dynamics.Crm.Service.Property CrmProperty
			{
				get { return m_property; }
			}

			public object Value
			{
				get { return m_value; }
				// Stores the raw value and converts it into the service property owned for the
				// current type. A null value sets IsNull and IsNullSpecified and puts a zero,
				// empty or null inner value; anything else clears both flags and converts through
				// Convert. A failed conversion, such as a non-GUID string for a lookup, throws
				// after m_value has already been replaced, and SetAttributeValue wraps that
				// exception with the attribute name.
				set
				{
					// Assigning the same reference again skips the conversion. Boxed values
					// compare by reference here, so an equal number boxed anew is still converted.
					if (m_value != value)
					{
						m_value = value;
						switch (m_type)
						{
						case AttributeType.Boolean:
						{
							CrmBooleanProperty crmBooleanProperty = (CrmBooleanProperty)m_property;
							if (m_value == null)
							{
								crmBooleanProperty.Value.IsNull = true;
								crmBooleanProperty.Value.IsNullSpecified = true;
								crmBooleanProperty.Value.Value = false;
							}
							else
							{
								crmBooleanProperty.Value.IsNull = false;
								crmBooleanProperty.Value.IsNullSpecified = false;
								crmBooleanProperty.Value.Value = Convert.ToBoolean(m_value);
							}
							break;
						}
						case AttributeType.Customer:
						{
							CustomerProperty customerProperty = (CustomerProperty)m_property;
							if (m_value == null)
							{
								customerProperty.Value.IsNull = true;
								customerProperty.Value.IsNullSpecified = true;
								customerProperty.Value.Value = Guid.Empty;
							}
							else
							{
								customerProperty.Value.IsNull = false;
								customerProperty.Value.IsNullSpecified = false;
								customerProperty.Value.Value = new Guid(Convert.ToString(m_value));
							}
							break;
						}
						case AttributeType.DateTime:
						{
							CrmDateTimeProperty crmDateTimeProperty = (CrmDateTimeProperty)m_property;
							if (m_value == null)
							{
								crmDateTimeProperty.Value.IsNull = true;
								crmDateTimeProperty.Value.IsNullSpecified = true;
								crmDateTimeProperty.Value.Value = null;
							}
							else
							{
								crmDateTimeProperty.Value.IsNull = false;
								crmDateTimeProperty.Value.IsNullSpecified = false;
								// Dates go out as text in the sortable "s" pattern,
								// yyyy-MM-ddTHH:mm:ss, with no offset.
								crmDateTimeProperty.Value.Value = Convert.ToDateTime(m_value).ToString("s");
							}
							break;
						}
						case AttributeType.Decimal:
						{
							CrmDecimalProperty crmDecimalProperty = (CrmDecimalProperty)m_property;
							if (m_value == null)
							{
								crmDecimalProperty.Value.IsNull = true;
								crmDecimalProperty.Value.IsNullSpecified = true;
								crmDecimalProperty.Value.Value = 0;
							}
							else
							{
								crmDecimalProperty.Value.IsNull = false;
								crmDecimalProperty.Value.IsNullSpecified = false;
								crmDecimalProperty.Value.Value = Convert.ToDecimal(m_value);
							}
							break;
						}
						case AttributeType.Float:
						{
							CrmFloatProperty crmFloatProperty = (CrmFloatProperty)m_property;
							if (m_value == null)
							{
								crmFloatProperty.Value.IsNull = true;
								crmFloatProperty.Value.IsNullSpecified = true;
								crmFloatProperty.Value.Value = 0;
							}
							else
							{
								crmFloatProperty.Value.IsNull = false;
								crmFloatProperty.Value.IsNullSpecified = false;
								crmFloatProperty.Value.Value = Convert.ToDouble(m_value);
							}
							break;
						}
						case AttributeType.Integer:
						{
							CrmNumberProperty crmNumberProperty = (CrmNumberProperty)m_property;
							if (m_value == null)
							{
								crmNumberProperty.Value.IsNull = true;
								crmNumberProperty.Value.IsNullSpecified = true;
								crmNumberProperty.Value.Value = 0;
							}
							else
							{
								crmNumberProperty.Value.IsNull = false;
								crmNumberProperty.Value.IsNullSpecified = false;
								crmNumberProperty.Value.Value = Convert.ToInt32(m_value);
							}
							break;
						}
						case AttributeType.Lookup:
						{
							LookupProperty lookupProperty = (LookupProperty)m_property;
							if (m_value == null)
							{
								lookupProperty.Value.IsNull = true;
								lookupProperty.Value.IsNullSpecified = true;
								lookupProperty.Value.Value = Guid.Empty;
							}
							else
							{
								lookupProperty.Value.IsNull = false;
								lookupProperty.Value.IsNullSpecified = false;
								lookupProperty.Value.Value = new Guid(Convert.ToString(m_value));
							}
							break;
						}
						case AttributeType.Memo:
						{
							StringProperty stringProperty = (StringProperty)m_property;
							if (m_value == null)
							{
								// A null memo is stored back as an empty string, so Value reads ""
								// afterwards rather than null; state and string do the same.
								m_value = string.Empty;
							}
							stringProperty.Value = Convert.ToString(m_value);
							break;
						}
						case AttributeType.Money:
						{
							CrmMoneyProperty crmMoneyProperty = (CrmMoneyProperty)m_property;
							if (m_value == null)
							{
								crmMoneyProperty.Value.IsNull = true;
								crmMoneyProperty.Value.IsNullSpecified = true;
								crmMoneyProperty.Value.Value = 0;
							}
							else
							{
								crmMoneyProperty.Value.IsNull = false;
								crmMoneyProperty.Value.IsNullSpecified = false;
								crmMoneyProperty.Value.Value = Convert.ToDecimal(m_value);
							}
							break;
						}
						case AttributeType.Owner:
						{
							OwnerProperty ownerProperty = (OwnerProperty)m_property;
							if (m_value == null)
							{
								ownerProperty.Value.IsNull = true;
								ownerProperty.Value.IsNullSpecified = true;
								ownerProperty.Value.Value = Guid.Empty;
							}
							else
							{
								ownerProperty.Value.IsNull = false;
								ownerProperty.Value.IsNullSpecified = false;
								ownerProperty.Value.Value = new Guid(Convert.ToString(m_value));
							}
							break;
						}
						case AttributeType.Picklist:
						{
							if (Name.Equals("objecttypecode", StringComparison.OrdinalIgnoreCase))
							{
								EntityNameReferenceProperty entityNameReferenceProperty = (EntityNameReferenceProperty)m_property;
								if (m_value == null)
								{
									entityNameReferenceProperty.Value.IsNull = true;
									entityNameReferenceProperty.Value.IsNullSpecified = true;
									entityNameReferenceProperty.Value.Value = null;
								}
								else
								{
									entityNameReferenceProperty.Value.IsNull = false;
									entityNameReferenceProperty.Value.IsNullSpecified = false;
									entityNameReferenceProperty.Value.Value = Convert.ToString(m_value);
								}
							}
							else
							{
								PicklistProperty picklistProperty = (PicklistProperty)m_property;
								if (m_value == null)
								{
									picklistProperty.Value.IsNull = true;
									picklistProperty.Value.IsNullSpecified = true;
									picklistProperty.Value.Value = 0;
								}
								else
								{
									picklistProperty.Value.IsNull = false;
									picklistProperty.Value.IsNullSpecified = false;
									// Picklist values may come as text or as a number. "3" parses,
									// so the name is cleared and Value becomes 3, while "Red"
									// stays as the name and Value keeps what it held before.
									picklistProperty.Value.name = Convert.ToString(m_value);
									int id = 0;
									if (int.TryParse(picklistProperty.Value.name, out id))
									{
										picklistProperty.Value.name = string.Empty;
										picklistProperty.Value.Value = id;
									}
								}
							}
							break;
						}
						case AttributeType.PrimaryKey:
						{
							KeyProperty keyProperty = (KeyProperty)m_property;
							// A null key becomes Guid.Empty; any other value is parsed from its
							// string form, so it must be a Guid or a GUID string.
							keyProperty.Value.Value = m_value == null ? Guid.Empty : new Guid(Convert.ToString(m_value));
							break;
						}
						case AttributeType.State:
						{
							StateProperty stateProperty = (StateProperty)m_property;
							if (m_value == null)
							{
								m_value = string.Empty;
							}
							stateProperty.Value = Convert.ToString(m_value);
							break;
						}
						case AttributeType.Status:
						{
							StatusProperty statusProperty = (StatusProperty)m_property;
							if (m_value == null)
							{
								statusProperty.Value.IsNull = true;
								statusProperty.Value.IsNullSpecified = true;
								statusProperty.Value.Value = 0;
							}
							else
							{
								statusProperty.Value.IsNull = false;
								statusProperty.Value.IsNullSpecified = false;
								statusProperty.Value.Value = Convert.ToInt32(m_value);
							}
							break;
						}
						case AttributeType.String:
						{
							StringProperty stringProperty2 = (StringProperty)m_property;
							if (m_value == null)
							{
								m_value = string.Empty;
							}
							stringProperty2.Value = Convert.ToString(m_value);
							break;
						}
						case AttributeType.UniqueIdentifier:
						{
							UniqueIdentifierProperty uniqueIdentifierProperty = (UniqueIdentifierProperty)m_property;
							if (m_value == null)
							{
								uniqueIdentifierProperty.Value.IsNull = true;
								uniqueIdentifierProperty.Value.IsNullSpecified = true;
								uniqueIdentifierProperty.Value.Value = Guid.Empty;
							}
							else
							{
								uniqueIdentifierProperty.Value.IsNull = false;
								uniqueIdentifierProperty.Value.IsNullSpecified = false;
								uniqueIdentifierProperty.Value.Value = new Guid(Convert.ToString(m_value));
							}
							break;
						}
						case AttributeType.PartyList:
						{
							DynamicEntityArrayProperty crmDynamicEntityArrayProperty = (DynamicEntityArrayProperty)m_property;
							// The party list is rebuilt from the whole string on every assignment,
							// and a null value gives an empty array.
							crmDynamicEntityArrayProperty.Value = _GetPartyList();
							break;
						}
						}
					}
				}
			}

			/// <summary>
			/// Parses a semicolon-separated list into activityparty entities that carry one
			/// property each. An entry without a colon is kept whole as addressused. An entry with
			/// a colon is read as entity type, then GUID, with the type trimmed and lowercased and
			/// any further colon parts ignored. For "Contact:G;abc", where G is a GUID, the first
			/// party gets a partyid lookup of type contact and value G, and the second gets
			/// addressused abc. Empty entries from doubled semicolons are dropped, and a malformed
			/// GUID throws.
			/// </summary>
			private DynamicEntity[] _GetPartyList()
			{
				DynamicEntity[] partyList = null;
				string	v = Convert.ToString(m_value);
				string[] parties = string.IsNullOrEmpty(v) ? new string[0] :
					v.Split(new string[] {";"}, StringSplitOptions.RemoveEmptyEntries);

				int	i = parties.Length;
				if (i == 0)
					return new DynamicEntity[0];

				partyList = new DynamicEntity[i];

				for (int j = 0; j < i; j++)
				{
					string[] pair = parties[j].Split(new string[] {":"}, StringSplitOptions.None);
					DynamicEntity dynamicEntity = new DynamicEntity();
					dynamicEntity.Name = EntityName.activityparty.ToString();

					WelreRio.Dynamics.Crm.Service.Property property = null;
					if (pair.Length == 1)
					{
						StringProperty stringProperty = new StringProperty();
						stringProperty.Name = "addressused";
						stringProperty.Value = pair[0];
						property = stringProperty;
					}
					else
					{
						LookupProperty bagProperty = new LookupProperty();
						bagProperty.Name = "partyid";
						bagProperty.Value = new Lookup();
						bagProperty.Value.type = pair[0].Trim().ToLower();
						bagProperty.Value.Value = new Guid(pair[1].Trim());
						property = bagProperty;
					}

					dynamicEntity.Properties = new WelreRio.Dynamics.Crm.Service.Property[] { property };
					partyList[j] = dynamicEntity;
				}

				return partyList;
			}
		}

		private string		m_name;
		/// <summary>
		/// m_props keeps add order, which gives the indexes used by the index-based methods.
		/// m_nameToProp finds the same Property objects by exact, case-sensitive name.
		/// </summary>
		private ArrayList	m_props		= new ArrayList();
		private Hashtable	m_nameToProp	= new Hashtable();

		public CrmEntity4(string name)
		{
			m_name = name;
		}

		#region ICrmEntity Members

		/// <summary>
		/// Adding a name twice appends a second Property at a new index, while the name lookup
		/// keeps only the latest one; the return value is the new index. If SetType throws for an
		/// unhandled type, nothing is added.
		/// </summary>
		public int AddAttribute(string name, int attributeType, string reference)
		{
			Property prop = new Property();
			prop.Name = name;
			prop.SetType((AttributeType)attributeType, reference);
			m_nameToProp[name] = prop;
			return m_props.Add(prop);
		}

		/// <summary>
		/// The Property-named methods are aliases of the Attribute-named ones and share the same
		/// list.
		/// </summary>
		public int AddProperty(string name, int attributeType, string reference)
		{
			return AddAttribute(name, attributeType, reference);
		}

		public int GetAttributesCount()
		{
			return m_props.Count;
		}

		public int GetPropertiesCount()
		{
			return GetAttributesCount();
		}

		/// <summary>
		/// An index outside the list throws from the ArrayList before the try. Conversion errors
		/// are rethrown through the resource format string with the attribute name, the value and
		/// only the original message.
		/// </summary>
		public void SetAttributeValue(int index, object value)
		{
			Property prop = (Property)m_props[index];
			try
			{
				prop.Value = value;
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format(Res.Connections.FailedAttributeSet_3P, prop.Name, value, ex.Message));
			}
		}

		public void SetPropertyValue(int index, object value)
		{
			SetAttributeValue(index, value);
		}

		/// <summary>
		/// Returns the raw value as last assigned, not the converted one, except that null memo,
		/// string and state values read back as empty strings.
		/// </summary>
		public object GetAttributeValue(int index)
		{
			Property prop = (Property)m_props[index];
			return prop.Value;
		}

		public object GetPropertyValue(int index)
		{
			return GetAttributeValue(index);
		}

		/// <summary>
		/// An unknown name gives null, the same result as an attribute whose value is null.
		/// </summary>
		public object GetAttributeValue(string name)
		{
			object val = null;
			if (m_nameToProp.Contains(name))
			{
				Property prop = (Property)m_nameToProp[name];
				val = prop.Value;
			}
			return val;
		}

		public object GetPropertyValue(string name)
		{
			return GetAttributeValue(name);
		}

		/// <summary>
		/// Builds a new DynamicEntity from the current service property objects in add order. It
		/// hands out those same objects rather than copies, so later value changes also show in
		/// entities built earlier.
		/// </summary>
		public object ConstructDynamicEntity()
		{
			DynamicEntity entity = new DynamicEntity();
			entity.Name = m_name;
			ArrayList alProperties = new ArrayList();
			foreach (Property prop in m_props)
			{
				// statecode and statuscode are left out by name, case-insensitively and whatever
				// their type, yet their values stay readable through GetAttributeValue.
				if (prop.Name.Equals("statecode", StringComparison.OrdinalIgnoreCase) ||
					prop.Name.Equals("statuscode", StringComparison.OrdinalIgnoreCase))
					continue;
				alProperties.Add(prop.CrmProperty);
			}
			entity.Properties = (WelreRio.Dynamics.Crm.Service.Property[])alProperties.ToArray(typeof(WelreRio.Dynamics.Crm.Service.Property));
			return entity;
		}

		/// <summary>
		/// Copies each attribute's name, type and reference and reassigns its raw value, so the
		/// clone gets its own service property objects, converted afresh in the same order.
		/// </summary>
		public ICrmEntity Clone()
		{
			CrmEntity4 copy = new CrmEntity4(this.Name);
			foreach (Property obj in m_props)
			{
				int index = copy.AddAttribute(obj.Name, (int)obj.GetAttributeType(), obj.GetReference());
				copy.SetAttributeValue(index, obj.Value);
			}
			return copy;
		}

		#endregion

		public string Name
		{
			get { return m_name; }
		}
	}
}
