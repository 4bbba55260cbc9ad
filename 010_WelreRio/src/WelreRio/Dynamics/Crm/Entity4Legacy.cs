/*
 * Holds named CRM property values for one entity and turns them into a DynamicEntity for the CRM
 * service. SetupAttribute must run first for each attribute. It checks the name against the
 * connection's entity metadata, creates a Property, and records it both in the ordered m_props and
 * in the m_nameToProp name map. Values are then read and written by position or by name, and each
 * Property method is an alias of its Attribute counterpart.
 */
using System;
using System.Collections;
using System.Security;
using WelreRio.Dynamics.Crm.MetadataService;
using WelreRio.Dynamics.Crm.Service;
using System.Xml.Serialization;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Dynamics.Crm
{
    class Entity4Legacy : Entity4, IEntity, ICrmEntity
    {
        public Entity4Legacy(Connection connection, String name)
            : base(connection, name)
        {
        }

        public int SetupAttribute(String name, String reference)
        {
            // Metadata is fetched from the connection on each call, so Clone asks for it once per
            // property.
            IEntity entity = m_connection.GetEntity(this.Name);
            IAttribute[] attributes = entity.GetAttributes();

            // Look for attribute.
            IAttribute localAttribute = Array.Find(attributes, delegate(IAttribute item)
            {
                // Matching ignores case; the property takes the attribute's own name and is
                // stored under the name as passed.
                return (item.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            });
            if (localAttribute == null)
            {
                throw new Exception(String.Format(Res.Connections.PropertyNotFound_1P, name));
            }
            // CrmType carries the CRM enum as an int, and the cast restores it for
            // Property.SetType.
            AttributeType type = (AttributeType)(localAttribute.CrmType);

            // Add new property
            Property prop = new Property(m_connection);
            prop.Name = localAttribute.Name;
            prop.SetType(type, reference);

            // Save, return result.
            m_nameToProp[name] = prop;
            // The returned position is the index that the int-based getters and setters take.
            return m_props.Add(prop);
        }

        public int AddProperty(String name, int attributeType, String reference)
        {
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
            // Get item.
            Property prop = (Property)(m_props[index]);

            // Set..
            try
            {
                prop.Value = value;
            }
            catch (Exception e)
            {
                // Setter failures are rethrown as a new Exception that carries the property name,
                // the value and the original message.
                throw new Exception(String.Format(Res.Connections.FailedAttributeSet_3P, prop.Name, value, e.Message));
            }
        }

        public void SetAttributeValue(String name, object value)
        {
            // Get item.
            if (m_nameToProp.Contains(name))
            {
                Property prop = (Property)(m_nameToProp[name]);

                // Set..
                try
                {
                    prop.Value = value;
                }
                catch (Exception e)
                {
                    throw new Exception(String.Format(Res.Connections.FailedAttributeSet_3P, prop.Name, value, e.Message));
                }
            }
        }


        public void SetPropertyValue(int index, object value)
        {
            SetAttributeValue(index, value);
        }


        public object GetAttributeValue(int index)
        {
            Property prop = (Property)(m_props[index]);

            return prop.Value;
        }


        public object GetPropertyValue(int index)
        {
            return GetAttributeValue(index);
        }

        public object GetAttributeValue(String name)
        {
            object result = null;
            // Returns null for an unknown name, which looks the same as a property whose value is
            // null.
            if (m_nameToProp.Contains(name))
            {
                Property prop = (Property)(m_nameToProp[name]);
                result = prop.Value;
            }

            return result;
        }

        public object GetPropertyValue(String name)
        {
            return GetAttributeValue(name);
        }


        public object ConstructDynamicEntity()
        {
            // Create entity.
            DynamicEntity entity = new DynamicEntity();
            entity.Name = m_name;

            // Create Properties.
            ArrayList props = new ArrayList();
            foreach (Property prop in m_props)
            {
                AttributeType type = prop.GetAttributeType();
                // State and Status properties are left out of the built entity, and all others are
                // passed in m_props order.
                if (!(type == AttributeType.State || type == AttributeType.Status))
                {
                    props.Add(prop.CrmProperty);
                }
            }
            // With no properties set up, the entity gets an empty Property array.
            entity.Properties = (Service.Property[])props.ToArray(typeof(Service.Property));

            return entity;
        }

        public ICrmEntity Clone()
        {
            Entity4Legacy entity = new Entity4Legacy(m_connection, this.Name);
            foreach (Property prop in m_props)
            {
                // Setting up properties in the same order gives the clone matching indices, so
                // each value lands where it was here. The clone's map keys are the metadata names,
                // which may differ in case from the names first passed.
                int index = entity.SetupAttribute(prop.Name, prop.GetReference());
                entity.SetAttributeValue(index, prop.Value);
            }

            return entity;
        }

        public String GetAttributeName(int index)
        {
            Property prop = (Property)(m_props[index]);
            // This is the metadata's spelling of the name, not necessarily the key that was given
            // to SetupAttribute.
            return prop.Name;
        }
    }
}
