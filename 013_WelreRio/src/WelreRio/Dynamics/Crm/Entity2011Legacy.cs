/*
 * Wraps a named CRM entity as a list of typed attributes that callers fill by index or by name,
 * then turns it into an organization-service Entity. SetupAttribute must run for each attribute
 * first. It checks the name against the connection's metadata for this entity, builds an Attribute
 * with its CRM type, and registers it in both the indexed list and the name map, which all later
 * get and set calls read. The Property methods just forward to the Attribute ones.
 */
using System;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.SqlServer.SSIS;
using WelreRio.Dynamics.Crm2011;
using PCrm = WelreRio.Dynamics.Crm2011.OrganizationService;

namespace WelreRio.Dynamics.Crm
{
	internal sealed class Entity2011Legacy : Entity2011, IEntity, ICrmEntity
	{
		public Entity2011Legacy(Connection connection, string name) : base(connection, name)
		{
		}

		public int SetupAttribute(string name, string p_strType)
		{
			// The metadata match ignores case, so the stored attribute takes the metadata's
			// spelling, while the name map is keyed by the caller's spelling.
			IAttribute attribute = Array.Find(m_connection.GetEntity(Name).GetAttributes(), 
				delegate(IAttribute attr) { return attr.Name.Equals(name, StringComparison.OrdinalIgnoreCase); }
				);
			if (attribute == null)
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));
			PCrm.AttributeTypeCode attributeType = (PCrm.AttributeTypeCode) attribute.CrmType;
			// create new entity attribute
			Attribute crmAttribute = new Attribute(m_connection, Name);
			crmAttribute.Name = attribute.Name;
			crmAttribute.SetType(attributeType, p_strType);
			// add to name->attribut map
			m_nameToAttr[name] = crmAttribute;
			// add to collection
			return m_attributes.Add(crmAttribute);
		}

		/// <summary>
		/// propType is not used; only the name and type string reach SetupAttribute.
		/// </summary>
		public int AddProperty(string name, int propType, string p_strType)
		{
			return SetupAttribute(name, p_strType);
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
			catch (Exception ex)
			{
				throw new Exception(string.Format(Res.Connections.FailedAttributeSet_3P, attr.Name, value, ex.Message));
			}
		}

		public void SetAttributeValue(string name, object value)
		{
			Attribute attr = (Attribute) m_nameToAttr[name];

			// A name that was never set up is skipped silently, with no exception.
			if (null != attr)
			{
				try
				{
					attr.Value = value;
				}
				catch (Exception ex)
				{
					throw new Exception(string.Format(Res.Connections.FailedAttributeSet_3P, attr.Name, value, ex.Message));
				}
			}
		}

		public void SetPropertyValue(int index, object value)
		{
			SetAttributeValue(index, value);
		}

		public object GetAttributeValue(int index)
		{
			return ((Attribute)m_attributes[index]).Value;
		}

		public object GetPropertyValue(int index)
		{
			return GetAttributeValue(index);
		}

		public object GetAttributeValue(string name)
		{
			object retVal = null;
			
			Attribute attr = (Attribute) m_nameToAttr[name];
			// An unknown name returns null, the same as an attribute whose value is null.
			if (null != attr)
			{
				retVal = attr.Value;
			}

			return retVal;
		}
		
		public object GetPropertyValue(string name)
		{
			return GetAttributeValue(name);
		}

		public object ConstructDynamicEntity()
		{
			PCrm.Entity entity = new PCrm.Entity();
			entity.LogicalName = m_name;

			// exclude state and status attributes
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			foreach (Attribute attr in m_attributes)
			{
				PCrm.AttributeTypeCode attrType = attr.GetAttributeType();
				// State and Status attributes are left out of the built entity.
				if (attrType != PCrm.AttributeTypeCode.State && attrType != PCrm.AttributeTypeCode.Status)
				{
					list.Add(attr.CrmAttribute);
				}
			}

			entity.Attributes = new PCrm.AttributeCollection();
			// ToArray(Type) needs every CrmAttribute to be a KeyValuePair<string, object>, or it
			// throws InvalidCastException.
			entity.Attributes.AddRange((System.Collections.Generic.KeyValuePair<string, object>[]) list.ToArray(typeof(System.Collections.Generic.KeyValuePair<string, object>)));
		
			return entity;
		}

		public ICrmEntity Clone()
		{
			Entity2011Legacy entity = new Entity2011Legacy(m_connection, Name);
			
			foreach (Attribute attr in m_attributes)
			{
				// Each attribute is checked again against metadata and rebuilt, so the clone gets
				// new Attribute objects in the same index order.
				int res = entity.SetupAttribute(attr.Name, attr.GetReference());
				entity.SetAttributeValue(res, attr.Value);
			}

			return entity;
		}

		public string GetAttributeName(int index)
		{
			return ((Attribute) m_attributes[index]).Name;
		}
	}
}
