/*
 * Builds a CRM entity record as an ordered list of properties whose types come from the
 * connection's attribute metadata, then turns it into a DynamicEntity for the service.
 * SetupAttribute must run first for each column: it puts the property both in the ordered list,
 * whose returned index the index-based accessors use, and in a name map used by the name-based
 * accessors. The Property-named methods forward to the Attribute-named ones.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using WelreRio.Dynamics.Crm.MetadataService;
using WelreRio.Dynamics.Crm.Service;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.Dynamics.Crm
{
	//
	//	Implementation for CRM 4 and 3.0.
	//
	internal sealed class Entity4Legacy : Entity4, IEntity, ICrmEntity
	{
		public Entity4Legacy(Connection connection, string name)
			: base(connection, name)
		{
		}

		/// <summary>
		/// Add property. Set value.
		/// </summary>
		/// <param name="name">column name</param>
		/// <param name="reference">type reference</param>
		/// <returns></returns>
		public int SetupAttribute(string name, string reference)
		{
			// Matches the column name against the entity's metadata attributes ignoring case; the
			// stored property takes the metadata spelling, but the map below is keyed by the name
			// as passed.
			IAttribute attr = Array.Find<IAttribute>(m_connection.GetEntity(Name).GetAttributes(), delegate(IAttribute a) { return a.Name.Equals(name, StringComparison.OrdinalIgnoreCase); });
			if (attr == null)
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));
			AttributeType type = (AttributeType)attr.CrmType;

			Property prop = new Property(m_connection);
			prop.Name = attr.Name;
			prop.SetType(type, reference);
			// Calling this twice for one name appends a second property to the list, while the map
			// points only at the newest one.
			m_nameToProp[name] = prop;
			return m_props.Add(prop);
		}

		public int AddProperty(string name, int type, string reference)
		{
			return SetupAttribute(name, reference);
		}


		/// <summary>
		/// Get number of attributes.
		/// </summary>
		/// <returns>count</returns>
		public int GetAttributesCount()
		{
			return m_props.Count;
		}

		public int GetPropertiesCount()
		{
			return GetAttributesCount();
		}

		/// <summary>
		/// Set attribute value.
		/// </summary>
		/// <param name="index">attribute index</param>
		/// <param name="value">value</param>
		public void SetAttributeValue(int index, object value)
		{
			Property prop = (Property)m_props[index];
			try
			{
				prop.Value = value;
			}
			catch (Exception e)
			{
				// A failing assignment is rethrown with the property name and the offending value
				// folded into the message.
				throw new Exception(string.Format(Res.Connections.FailedAttributeSet_3P, prop.Name, value, e.Message));
			}
		}

		public void SetAttributeValue(string name, object value)
		{
			// Names never set up are ignored without error, just as the name-based getter returns
			// null for them.
			if (m_nameToProp.Contains(name))
			{
				Property prop = (Property)m_nameToProp[name];
				try
				{
					prop.Value = value;
				}
				catch (Exception e)
				{
					throw new Exception(string.Format(Res.Connections.FailedAttributeSet_3P, prop.Name, value, e.Message));
				}
			}
		}

		public void SetPropertyValue(int index, object value)
		{
			SetAttributeValue(index, value);
		}

		/// <summary>
		/// Get attribute value.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public object GetAttributeValue(int index)
		{
			return ((Property)m_props[index]).Value;
		}

		public object GetPropertyValue(int index)
		{
			return GetAttributeValue(index);
		}

		public object GetAttributeValue(string name)
		{
			object ret = null;
			if (m_nameToProp.Contains(name))
			{
				ret = ((Property)m_nameToProp[name]).Value;
			}
			return ret;
		}

		public object GetPropertyValue(string name)
		{
			return GetAttributeValue(name);
		}

		/// <summary>
		/// Construct DynamicEntity.
		/// </summary>
		/// <returns></returns>
		public object ConstructDynamicEntity()
		{
			DynamicEntity crmEntity = new DynamicEntity();
			crmEntity.Name = m_name;

			ArrayList arr = new ArrayList();
			foreach (Property prop in m_props)
			{
				// Properties keep list order; calendar-rule and multi-entity attributes are left
				// out of the outgoing array, so it can be shorter than the attribute count.
				AttributeType type = prop.GetAttributeType();
				// skip
				// AttributeType.CalendarRules = 14
				// AttributeType.MultiEntity = 15
				if (type == AttributeType.CalendarRules || type == AttributeType.MultiEntity)
				{
					continue;
				}
				arr.Add(prop.CrmProperty);
			}

			crmEntity.Properties = (Service.Property[])arr.ToArray(typeof(Service.Property));
			return crmEntity;
		}

		public ICrmEntity Clone()
		{
			Entity4Legacy entity = new Entity4Legacy(m_connection, Name);

			foreach (Property srcProp in m_props)
			{
				// Each attribute is resolved again from metadata on the copy, so indexes follow
				// the source order and values pass through the same failure wrapping.
				int idx = entity.SetupAttribute(srcProp.Name, srcProp.GetReference());
				entity.SetAttributeValue(idx, srcProp.Value);
			}

			return entity;
		}

		public string GetAttributeName(int index)
		{
			return ((Property)m_props[index]).Name;
		}
	}
}
