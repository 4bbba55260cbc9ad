/*
 * Wraps one named entity as an ordered list of typed properties that can be filled and read by
 * position or by name, and turned into a service DynamicEntity. SetupAttribute looks up the
 * attribute's metadata on the connection's copy of the entity and creates a Property of the
 * matching CRM type. It registers that Property both in m_props, by position, and in m_nameToProp,
 * by name; the position it returns is what the index-based getters and setters take. The
 * Property-named methods forward to their Attribute-named twins. Clone rebuilds each property
 * through SetupAttribute in the same order and then copies its value.
 */
using System;
using System.Collections;

namespace WelreRio.Dynamics.Crm
{
	internal sealed class Entity4Legacy: Entity4, IEntity, SqlServer.SSIS.ICrmEntity
	{
		public Entity4Legacy(Connection connection, string name): base(connection, name)
		{
		}

		/// <summary>
		/// The metadata lookup ignores case, but the map key is attribName exactly as passed, while
		/// the Property takes the metadata's spelling. An unknown name throws. Setting up the same
		/// name twice replaces the map entry but appends a second list entry.
		/// </summary>
		public int SetupAttribute(string attribName, string attribRef)
		{
			string nameTemp = attribName;
			IAttribute attrib = Array.Find(m_connection.GetEntity(Name).GetAttributes(),
				delegate(IAttribute iattrib)
				{ return iattrib.Name.Equals(nameTemp, StringComparison.OrdinalIgnoreCase); });
			if(attrib == null)
				throw new Exception(
					string.Format(Res.Connections.PropertyNotFound_1P, nameTemp));

			MetadataService.AttributeType crmType = (MetadataService.AttributeType) attrib.CrmType;

			Property prop = new Property(m_connection);
			prop.Name = attrib.Name;
			prop.SetType(crmType, attribRef);

			m_nameToProp[attribName] = prop;

			return m_props.Add(prop);
		}
		/// <summary>
		/// attribType is not used; the type always comes from the entity metadata inside
		/// SetupAttribute.
		/// </summary>
		public int AddProperty(string attribName, int attribType, string attribRef)
		{
			return SetupAttribute(attribName, attribRef);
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
		/// Any failure from the Property setter, such as a value that cannot be converted, is
		/// rethrown with the property name and the rejected value in the message.
		/// </summary>
		public void SetAttributeValue(int attribIndex, object value)
		{
			Property prop = (Property) m_props[attribIndex];

			try
			{
				prop.Value = value;
			}
			catch(Exception ex)
			{
				throw new Exception(
					string.Format(Res.Connections.FailedAttributeSet_3P,
						prop.Name, value, ex.Message));
			}
		}
		/// <summary>
		/// A name never registered through SetupAttribute is ignored without error.
		/// </summary>
		public void SetAttributeValue(string attribName, object value)
		{
			if(m_nameToProp.Contains(attribName))
			{
				Property prop = (Property) m_nameToProp[attribName];
				try
				{
					prop.Value = value;
				}
				catch(Exception ex)
				{
					throw new Exception(
						string.Format(Res.Connections.FailedAttributeSet_3P,
							prop.Name, value, ex.Message));
				}
			}
		}
		public void SetPropertyValue(int attribIndex, object value)
		{
			SetAttributeValue(attribIndex, value);
		}
		public object GetAttributeValue(int attribIndex)
		{
			return ((Property) m_props[attribIndex]).Value;
		}
		public object GetPropertyValue(int attribIndex)
		{
			return GetAttributeValue(attribIndex);
		}
		/// <summary>
		/// Gives null both for an unregistered name and for a registered property whose value is
		/// null.
		/// </summary>
		public object GetAttributeValue(string attribName)
		{
			object val = null;
			if(m_nameToProp.Contains(attribName))
			{
				Property prop = (Property) m_nameToProp[attribName];
				val = prop.Value;
			}
			return val;
		}
		public object GetPropertyValue(string attribName)
		{
			return GetAttributeValue(attribName);
		}
		public object ConstructDynamicEntity()
		{
			Service.DynamicEntity dynEntity = new Service.DynamicEntity();
			dynEntity.Name = m_name;
			ArrayList arrayList = new ArrayList();

			// Properties of State or Status type are left out of the built entity, so only the
			// remaining types reach its Properties array.
			foreach(Property prop in m_props)
			{
				MetadataService.AttributeType crmType = prop.GetAttributeType();
				if(crmType ==
					MetadataService.AttributeType.State ||
					crmType == MetadataService.AttributeType.Status)
					continue;
				arrayList.Add(prop.CrmProperty);
			}

			dynEntity.Properties = (Service.Property[]) arrayList.ToArray(typeof(Service.Property));

			return dynEntity;
		}
		public SqlServer.SSIS.ICrmEntity Clone()
		{
			Entity4Legacy clone = new Entity4Legacy(m_connection, Name);

			foreach(Property prop in m_props)
			{
				// Passing the source's reference lets SetType rebuild the same typed property
				// before its value is copied across.
				int attribIndex = clone.SetupAttribute(prop.Name, prop.GetReference());
				clone.SetAttributeValue(attribIndex, prop.Value);
			}

			return clone;
		}
		public string GetAttributeName(int attribIndex)
		{
			return ((Property) m_props[attribIndex]).Name;
		}
	}
}
