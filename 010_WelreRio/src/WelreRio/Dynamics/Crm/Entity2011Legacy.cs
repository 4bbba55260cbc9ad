/*
 * Holds a list of Attribute objects, each built from the entity's metadata and carrying a value,
 * and turns them into a CRM Entity. SetupAttribute has to run first: it resolves a name against
 * the connection's attribute list and registers the new Attribute both by position and by name.
 * The indexed and named getters and setters then read those two collections, and the Property
 * methods are aliases of the Attribute ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using WelreRio.SqlServer.SSIS;
using WelreRio.SqlServer.SSIS.Properties;

using WelreRio.Dynamics.Crm2011.OrganizationService;
using CRE = WelreRio.Dynamics.Res.Connections;

namespace WelreRio.Dynamics.Crm
{
	class Entity2011Legacy : Entity2011, IEntity, ICrmEntity
	{
		public Entity2011Legacy(Connection connection, string name)
			: base(connection, name)
		{
			return;
		}
		
		public int SetupAttribute(string name, string reference)
		{
			IEntity baseEntity = m_connection.GetEntity(base.Name);
			IAttribute[] attrs = baseEntity.GetAttributes();
			// The match is case-insensitive, but the map below is keyed by the name as passed in,
			// while the Attribute takes the metadata spelling.
			IAttribute attr = System.Array.Find(attrs, item => item.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
			if(attr == null)
				throw new Exception(string.Format(CRE.PropertyNotFound_1P, name));
			AttributeTypeCode type = (AttributeTypeCode) attr.CrmType;
			Attribute attribute = new Attribute(m_connection, this.Name);
			attribute.Name = attr.Name;
			attribute.SetType(type, reference);
			// Setting up the same name twice replaces the map entry but appends a second list
			// entry, so the list then holds both.
			m_nameToAttr[name] = attribute;
			return m_attributes.Add(attribute);
		}

		public int AddProperty(string name, int attributeType, string reference)
		{
			return SetupAttribute(name, reference);
		}

		public int GetAttributesCount()
		{
			return m_attributes.Count;
		}
		
		public int GetPropertiesCount()
		{
			return GetAttributesCount();
		}

		public void SetAttributeValue(int index, object value)
		{
			Attribute attr = (Attribute) m_attributes[index];
			try
			{
				attr.Value = value;
			}
			catch(Exception ex)
			{
				// Wraps the failure with the attribute name and the rejected value so the caller
				// can see which column failed.
				throw new Exception(string.Format(CRE.FailedAttributeSet_3P, attr.Name, value, ex.Message));
			}
		}

		public void SetAttributeValue(string name, object value)
		{
			// Unknown names are ignored here, and the named getter returns null for them.
			if(m_nameToAttr.Contains(name))
			{
				Attribute attr = (Attribute) m_nameToAttr[name];
				try
				{
					attr.Value = value;
				}
				catch(Exception ex)
				{
					throw new Exception(string.Format(CRE.FailedAttributeSet_3P, attr.Name, value, ex.Message));
				}
			}
		}

		public void SetPropertyValue(int index, object value)
		{
			SetAttributeValue(index, value);
		}

		public object GetAttributeValue(int index)
		{
			Attribute attr = (Attribute) m_attributes[index];
			return attr.Value;
		}

		public object GetPropertyValue(int index)
		{
			return GetAttributeValue(index);
		}

		public object GetAttributeValue(string name)
		{
			object value = null;
			if(m_nameToAttr.Contains(name))
			{
				Attribute attr = (Attribute) m_nameToAttr[name];
				value = attr.Value;
			}
			return value;
		}

		public object GetPropertyValue(string name)
		{
			return GetAttributeValue(name);
		}

		public object ConstructDynamicEntity()
		{
			Entity crmEntity = new Entity();
			crmEntity.LogicalName = m_name;
			
			ArrayList attrs = new ArrayList();
			foreach(Attribute attr in m_attributes)
			{
				AttributeTypeCode type = attr.GetAttributeType();
				// State and status attributes are left out of the built entity.
				if(type == AttributeTypeCode.State
					|| type == AttributeTypeCode.Status)
					continue;
				attrs.Add(attr.CrmAttribute);
			}

			crmEntity.Attributes = new AttributeCollection();
			// Each CrmAttribute has to be a KeyValuePair of name and value, because the typed
			// ToArray throws on any other element.
			crmEntity.Attributes.AddRange((KeyValuePair<string, object>[]) attrs.ToArray(typeof(KeyValuePair<string, object>)));
			return crmEntity;
		}

		public ICrmEntity Clone()
		{
			Entity2011Legacy newEntity = new Entity2011Legacy(m_connection, this.Name);
			foreach(Attribute attr in m_attributes)
			{
				// Rebuilding through SetupAttribute keeps the same order, so the returned index
				// receives the matching value.
				int index = newEntity.SetupAttribute(attr.Name, attr.GetReference());
				newEntity.SetAttributeValue(index, attr.Value);
			}
			return newEntity;
		}

		public string GetAttributeName(int index)
		{
			Attribute attr = (Attribute) m_attributes[index];
			return attr.Name;
		}
	}
}
