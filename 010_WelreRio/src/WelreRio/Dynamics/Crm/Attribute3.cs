/*
 * Wraps one CRM metadata attribute and fixes its SSIS data type and length once, in the
 * constructor, from the attribute's CRM type. The create, update and primary-key flags combine the
 * metadata's own flags with per-entity overrides from Entity3.CustomUpdate, keyed by entity name
 * and attribute name. Precision and scale are never set above zero. Clone rebuilds from the same
 * entity name and metadata and carries FetchName across.
 */
using System;
using WelreRio.Dynamics.Crm3.MetadataService;
using CrmAttributeType = WelreRio.Dynamics.Crm3.MetadataService.AttributeType;
using wrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Dynamics.Crm
{
	class Attribute3 : IAttribute, ICloneable
	{
		protected string m_entity;
		protected AttributeMetadata m_attribute;
        private string m_fetchName;

        private Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType m_type;
        private int m_length;
        private int m_precision;
        private int m_scale;

        public Attribute3(string entity, AttributeMetadata attr)
        {
            m_entity = entity;
			m_attribute = attr;
            // FetchName starts as the metadata name; Clone copies it explicitly because the
            // constructor would reset it.
            m_fetchName = Name;

            // Types matched by a case below keep length 0; only the default branch sets a length.
            m_type = wrapper.DataType.DT_WSTR;
            m_length = 0;
            m_precision = 0;
            m_scale = 0;

            switch (attr.Type)
            {
                case CrmAttributeType.Integer:
                case CrmAttributeType.Status:
                    m_type = wrapper.DataType.DT_I4;
                    break;
                case CrmAttributeType.Float:
                    m_type = wrapper.DataType.DT_R8;
                    break;
                case CrmAttributeType.DateTime:
                    m_type = wrapper.DataType.DT_DBTIMESTAMP;
                    break;
                case CrmAttributeType.Money:
                    m_type = wrapper.DataType.DT_CY;
                    break;
                case CrmAttributeType.Boolean:
                    m_type = wrapper.DataType.DT_BOOL;
                    break;
                case CrmAttributeType.Decimal:
                    m_type = wrapper.DataType.DT_DECIMAL;
                    break;
                case CrmAttributeType.Customer:
                case CrmAttributeType.Lookup:
                case CrmAttributeType.Owner:
                case CrmAttributeType.PrimaryKey:
                case CrmAttributeType.UniqueIdentifier:
                    m_type = wrapper.DataType.DT_GUID;
                    break;
                // Unmatched CRM types stay DT_WSTR, sized from MaxLength for string metadata or
                // 250 otherwise; e.g. MaxLength 100 gives DT_WSTR of length 100.
                default:

                    if(attr is StringAttributeMetadata)
                    {
                        StringAttributeMetadata strAttr = (StringAttributeMetadata)attr;
                        m_length = strAttr.MaxLength;
                    }
                    else
                    {
                        m_length = 250;
                    }

                    // Only lengths above 4000 switch to DT_NTEXT with length 0, so MaxLength 5000
                    // becomes DT_NTEXT while exactly 4000 stays DT_WSTR.
                    if (m_length > 4000)
                    {
                        m_type = wrapper.DataType.DT_NTEXT;
                        m_length = 0;
                    }
                    break;
            }
        }

        public string FetchName
        {
            get
            {
                return m_fetchName;
            }
            set
            {
                m_fetchName = value;
            }
        }
		public string Name
		{
			get
			{
				return m_attribute.Name;
			}
		}
		public bool CanRead
		{
			get
			{
				return m_attribute.ValidForRead;
			}
		}
		public bool CanCreate
		{
			get
			{
                // A primary key is never creatable, even when the metadata or an override would
                // allow it.
                return !IsPrimaryKey &&
                       (m_attribute.ValidForCreate || 
                        Entity3.CustomUpdate.IsAttributeCreateable(m_entity, Name));
			}
		}
		public bool CanUpdate
		{
			get
			{
				// Any primary key, including one marked only by an override, counts as updatable
				// whatever the metadata says.
				return m_attribute.ValidForUpdate || 
                       IsPrimaryKey ||
                       Entity3.CustomUpdate.IsAttributeUpdateable(m_entity, Name);
			}
		}
		public bool IsPrimaryKey
		{
			get
			{
				// An override can mark a non-PrimaryKey attribute as a key, which also turns off
				// CanCreate and turns on CanUpdate for it.
				return m_attribute.Type == CrmAttributeType.PrimaryKey ||
                       Entity3.CustomUpdate.IsAttributePrimaryKey(m_entity, Name);
			}
		}
		public int AttributeType
		{
            get
            {
                // Returns the mapped SSIS type, whereas CrmType returns the raw CRM metadata type.
                return (int)m_type;
            }
		}
		public string Reference
		{
			get
			{
				// Always empty for this attribute type.
				return String.Empty;
			}
		}

        public object CrmAttribute
        {
            get
            {
                return m_attribute;
            }
        }

        public int CrmType
        {
            get
            {
                return (int)m_attribute.Type;
            }
        }

        public int Length
        {
            get
            {
                return m_length;
            }
        }

        public int Precision
        {
            get
            {
                return m_precision;
            }
        }

        public int Scale
        {
            get
            {
                return m_scale;
            }
        }

		public object Clone()
		{
			return new Attribute3(m_entity, m_attribute){FetchName = FetchName};
		}
	}
}
