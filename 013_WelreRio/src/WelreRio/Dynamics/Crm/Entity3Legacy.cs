/*
 * Wraps a CRM record as an ordered list of typed properties, held in m_props with a name lookup in
 * m_nameToProp. SetupAttribute must register a name before any value can be set or read; it gets
 * the attribute's type from the connection's metadata. Values are then set and read by list index
 * or by name, and each Property-named method just forwards to its Attribute-named twin.
 * ConstructDynamicEntity turns the collected properties into a service DynamicEntity, and Clone
 * rebuilds the list on a new instance.
 */
using System;
using System.Collections;

using WelreRio.SqlServer.SSIS;

namespace WelreRio.Dynamics.Crm
{
	sealed internal class Entity3Legacy : Entity3, IEntity, ICrmEntity
	{
		public Entity3Legacy(Connection aConnection, string aName) : base(aConnection, aName)
		{
		}

		/// <summary>
		/// Matches the metadata attribute case-insensitively but keys the map by aName as given.
		/// Registering the same name twice appends a second list entry and repoints the map to it.
		/// Returns the new property's position in m_props.
		/// </summary>
		public int SetupAttribute(string aName, string aValue)
		{
			IAttribute attr = Array.Find(
				m_connection.GetEntity(Name).GetAttributes(),
				delegate(IAttribute attribute)
				{
					return attribute.Name.Equals(aName, StringComparison.OrdinalIgnoreCase);
				}
			);

			if (attr == null)
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, aName));

			Crm3.MetadataService.AttributeType attrType = (Crm3.MetadataService.AttributeType)attr.CrmType;
			Property prop = new Property(m_connection);
			prop.Name = attr.Name;
			prop.SetType(attrType, aValue);
			m_nameToProp[aName] = prop;
			return m_props.Add(prop);
		}

		/// <summary>
		/// aType is ignored; the type always comes from the metadata lookup.
		/// </summary>
		public int AddProperty(string aName, int aType, string aValue)
		{
			return SetupAttribute(aName, aValue);
		}

		public int GetAttributesCount()
		{
			return m_props.Count;
		}

		public int GetPropertiesCount()
		{
			return GetAttributesCount();
		}

		public void SetAttributeValue(int aIndex, object aValue)
		{
			Property prop = (Property)m_props[aIndex];

			try
			{
				prop.Value = aValue;
			}
			catch (Exception e)
			{
				// Rethrows with the property name and the rejected value so the failing input can
				// be traced.
				throw new Exception(string.Format(Res.Connections.FailedAttributeSet_3P, prop.Name, aValue, e.Message));
			}

		}

		/// <summary>
		/// A name never registered through SetupAttribute is silently ignored.
		/// </summary>
		public void SetAttributeValue(string aName, object aValue)
		{
			if (m_nameToProp.Contains(aName))
			{
				Property prop = (Property)m_nameToProp[aName];

				try
				{
					prop.Value = aValue;
				}
				catch (Exception e)
				{
					throw new Exception(string.Format(Res.Connections.FailedAttributeSet_3P, prop.Name, aValue, e.Message));
				}
			}
		}

		public void SetPropertyValue(int aIndex, object aValue)
		{
			SetAttributeValue(aIndex, aValue);
		}

		public object GetAttributeValue(int aIndex)
		{
			return ((Property)m_props[aIndex]).Value;
		}

		public object GetPropertyValue(int aName)
		{
			return GetAttributeValue(aName);
		}

		/// <summary>
		/// Returns null for a name that was never registered.
		/// </summary>
		public object GetAttributeValue(string aName)
		{
			object val = null;

			if (m_nameToProp.Contains(aName))
			{
				val = ((Property)m_nameToProp[aName]).Value;
			}

			return val;
		}

		public object GetPropertyValue(string aName)
		{
			return GetAttributeValue(aName);
		}

		public object ConstructDynamicEntity()
		{
			Crm3.Service.DynamicEntity entity = new Crm3.Service.DynamicEntity();
			entity.Name = Name;

			//Filter out State and Status attributes
			ArrayList aa = new ArrayList();
			foreach (Property prop in m_props)
			{
				Crm3.MetadataService.AttributeType t = prop.GetAttributeType();
				if (t != Crm3.MetadataService.AttributeType.State &&
					t != Crm3.MetadataService.AttributeType.Status)
					aa.Add(prop.CrmProperty);
			}

			entity.Properties = (Crm3.Service.Property[])aa.ToArray(typeof(Crm3.Service.Property));


			return entity;
		}

		/// <summary>
		/// Each property is set up again from its reference and then gets its value by the returned
		/// index, so the copy keeps the source's order.
		/// </summary>
		public ICrmEntity Clone()
		{
			Entity3Legacy entity = new Entity3Legacy(m_connection, Name);

			foreach (Property p in m_props)
			{
				int idx = entity.SetupAttribute(p.Name, p.GetReference());
				entity.SetAttributeValue(idx, p.Value);
			}

			return entity;
		}

		public string GetAttributeName(int aIndex)
		{
			return ((Property)m_props[aIndex]).Name;
		}

	}
}
