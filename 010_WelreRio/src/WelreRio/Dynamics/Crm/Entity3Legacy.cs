/*
 * Builds an entity record from the connection's metadata for this entity, keeping each set-up
 * property both in the ordered list m_props and in the name map m_nameToProp. SetupAttribute must
 * run first; values are then set and read by the index it returns or by the name passed to it.
 * ConstructDynamicEntity packs the properties into a DynamicEntity. Each Property-named method
 * delegates to its Attribute-named counterpart.
 */
using System;
using System.Collections;
using WelreRio.Dynamics.Crm3.MetadataService;
using WelreRio.Dynamics.Crm3.Service;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Dynamics.Crm
{
	class Entity3Legacy : Entity3, IEntity, ICrmEntity
	{
		public Entity3Legacy(Connection connection, string name) 
			: base(connection, name)
		{
		}

		/// <summary>
		/// The field is looked up by name ignoring case; the property takes the field's own name,
		/// and the name as passed is the key for name lookups.
		/// </summary>
		public int SetupAttribute(string name, string reference)
		{
			// Metadata is fetched from the connection on every call; a name with no
			// case-insensitive match throws.
			IEntity metaEntity = m_connection.GetEntity(Name);
			IAttribute[] attrs = metaEntity.GetAttributes();

			IAttribute attr = Array.Find(
				attrs,
				delegate(IAttribute item) { return item.Name.Equals(name, StringComparison.OrdinalIgnoreCase); });
			if(attr == null)
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));

			AttributeType dataType = (AttributeType)attr.CrmType;

			Entity3.Property p = new Entity3.Property(m_connection);

			p.Name = attr.Name;
			p.SetType(dataType, reference);

			// Setting up the same name twice replaces its map entry but appends a second entry to
			// m_props.
			m_nameToProp[name] = p;

            // The returned index is the position in m_props that the index-based accessors take.
            return m_props.Add(p);
        }

        public int AddProperty(string name, int attributeType, string reference)
        {
            // attributeType is ignored; the type always comes from the entity metadata.
            return SetupAttribute(name, reference);
        }

		public int GetAttributesCount()
		{
			return m_props.Count;
		}

		public int GetPropertiesCount()
		{
			return GetAttributesCount();
		}

		public void SetAttributeValue(int index, object value)
		{
			// A failed assignment is rethrown with the property name, the value and the original
			// message.
			Property p = (Property)m_props[index];
			try
			{
				p.Value = value;
			}
			catch (Exception ex)
			{
                throw new Exception(string.Format(Res.Connections.FailedAttributeSet_3P, p.Name, value, ex.Message));
			}
		}

		public void SetAttributeValue(string name, object value)
		{
			// An unknown name is silently ignored.
			if (m_nameToProp.Contains(name))
			{
				Property p = (Property)m_nameToProp[name];
				try
				{
					p.Value = value;
				}
				catch (Exception ex)
				{
                    throw new Exception(string.Format(Res.Connections.FailedAttributeSet_3P, p.Name, value, ex.Message));
				}
			}
		}

		public void SetPropertyValue(int index, object value)
		{
			SetAttributeValue(index, value);
		}

		public object GetAttributeValue(int index)
		{
			Property p = (Property)m_props[index];
			return p.Value;
		}

		public object GetPropertyValue(int index)
		{
			return GetAttributeValue(index);
		}

		public object GetAttributeValue(string name)
		{
            // An unknown name yields null, the same result as a property whose value is null.
            object value = null;
			if (m_nameToProp.Contains(name))
			{
				Property p = (Property)m_nameToProp[name];
                value = p.Value;
			}
            return value;
		}

		public object GetPropertyValue(string name)
		{
			return GetAttributeValue(name);
		}

        public object ConstructDynamicEntity()
        {
            DynamicEntity de = new DynamicEntity();
            de.Name = Name;
            ArrayList propList = new ArrayList();
            foreach (Entity3.Property p in m_props)
            {
                // filter these out for now
                AttributeType t = p.GetAttributeType();
                // State and Status properties are left out of the resulting entity.
                if (t == AttributeType.State ||
                    t == AttributeType.Status)
                    continue;

                propList.Add(p.CrmProperty);
            }
            de.Properties = (WelreRio.Dynamics.Crm3.Service.Property[])propList.ToArray(typeof(WelreRio.Dynamics.Crm3.Service.Property));
            return de;
        }

		public ICrmEntity Clone()
		{
			// Properties are rebuilt through SetupAttribute, so metadata is fetched again for each
			// one, and the clone's map keys become each property's metadata name rather than the
			// spelling first passed in.
			Entity3Legacy entity = new Entity3Legacy(m_connection, Name);
			
			foreach (Entity3.Property p in m_props)
			{
				int i = entity.SetupAttribute(p.Name, p.GetReference());
				entity.SetAttributeValue(i, p.Value);
			}
			
			return entity;
		}

		public string GetAttributeName(int index)
		{
			Property p = (Property)m_props[index];
			return p.Name;
		}
	}
}
