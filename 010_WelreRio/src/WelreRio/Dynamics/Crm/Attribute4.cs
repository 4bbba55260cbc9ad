/*
 * Wraps one CRM attribute's metadata and derives from it the SSIS column type and length that
 * callers read through IAttribute. The constructor maps the CRM attribute type once and stores the
 * result, while CanCreate, CanUpdate and IsPrimaryKey are asked of Entity4.CustomUpdate on every
 * read. FetchName starts out as the logical name and can then be changed on its own. Clone
 * rebuilds the wrapper from the same metadata and keeps FetchName.
 */
using System;
using System.Security;
using WelreRio.Dynamics.Crm.MetadataService;
using WelreRio.Dynamics.Crm.Service;
using System.Xml.Serialization;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Dynamics.Crm
{
    class Attribute4 : IAttribute, System.ICloneable
    {
        protected MetadataService.AttributeMetadata m_attribute;
        private String m_fetchName;
        private DataType m_type;
        private int m_length;
        private int m_precision;
        private int m_scale;
        public Attribute4(MetadataService.AttributeMetadata attr)
        {
            m_attribute = attr;
            // Name reads m_attribute.LogicalName, so m_attribute must be assigned before this
            // line.
            m_fetchName = this.Name;

            // Set defaults.
            m_type = DataType.DT_WSTR;
            // Only the default branch below changes m_length, so every non-string type reports a
            // length of 0.
            m_length = 0;
            m_precision = 0;
            m_scale = 0;

            // Update.
            MetadataService.AttributeType attrType = attr.AttributeType.Value;
            // Any CRM type not listed in a case, String and Memo among them, keeps the DT_WSTR
            // default unless its length passes 4000.
            switch (attrType)
            {
                case  MetadataService.AttributeType.Boolean:
                    m_type = DataType.DT_BOOL;
                    break;
                case  MetadataService.AttributeType.Decimal:
                    m_type = DataType.DT_DECIMAL;
                    break;
                case  MetadataService.AttributeType.DateTime:
                    m_type = DataType.DT_DBTIMESTAMP;
                    break;
                case  MetadataService.AttributeType.Integer:
                case  MetadataService.AttributeType.Status:
                    m_type = DataType.DT_I4;
                    break;
                case  MetadataService.AttributeType.Float:
                    m_type = DataType.DT_R8;
                    break;
                case  MetadataService.AttributeType.Money:
                    m_type = DataType.DT_CY;
                    break;
                case  MetadataService.AttributeType.Customer:
                case  MetadataService.AttributeType.Lookup:
                case  MetadataService.AttributeType.Owner:
                case  MetadataService.AttributeType.PrimaryKey:
                case  MetadataService.AttributeType.UniqueIdentifier:
                    m_type = DataType.DT_GUID;
                    break;
                default:
                    // Strings length
                    if (attr is MetadataService.StringAttributeMetadata)
                    {
                        MetadataService.StringAttributeMetadata strAttr = (MetadataService.StringAttributeMetadata)attr;
                        // Example: MaxLength 100 gives a DT_WSTR of length 100, and a null
                        // MaxLength falls back to 250.
                        m_length = strAttr.MaxLength != null ? strAttr.MaxLength.Value : 250;
                    }
                    else if (attr is MetadataService.MemoAttributeMetadata)
                    {
                        MetadataService.MemoAttributeMetadata txtAttr = (MetadataService.MemoAttributeMetadata)attr;
                        m_length = txtAttr.MaxLength != null ? txtAttr.MaxLength.Value : 250;
                    }
                    else
                    {
                        // Default-case attributes that carry no MaxLength still become a
                        // 250-character DT_WSTR.
                        m_length = 250;
                    }

                    // Over 4000 characters the column becomes DT_NTEXT with length 0. For example,
                    // MaxLength 5000 maps to DT_NTEXT with length 0, while exactly 4000 stays
                    // DT_WSTR of length 4000.
                    if (m_length > 4000)
                    {
                        m_type = DataType.DT_NTEXT;
                        m_length = 0;
                    }
                    break;
            }
        }

        public string FetchName
        {
            set
            {
                m_fetchName = value;
            }
            get
            {
                return m_fetchName;
            }
        }

        #region IAttribute Members

        public string Name
        {
            get
            {
                return m_attribute.LogicalName;
            }
        }

        public bool CanRead
        {
            get
            {
                return m_attribute.ValidForRead.Value;
            }
        }

        public bool CanCreate
        {
            get
            {
                // Not cached. This is evaluated against the metadata each time it is read, as are
                // CanUpdate and IsPrimaryKey.
                return Entity4.CustomUpdate.IsAttributeCreateable(m_attribute);
            }
        }

        public bool CanUpdate
        {
            get
            {
                return Entity4.CustomUpdate.IsAttributeUpdateable(m_attribute);
            }
        }

        public bool IsPrimaryKey
        {
            get
            {
                return Entity4.CustomUpdate.IsAttributePrimaryKey(m_attribute);
            }
        }

        /// <summary>
        /// This is the SSIS DataType chosen in the constructor, cast to int. CrmType gives the CRM
        /// metadata type instead.
        /// </summary>
        public int AttributeType
        {
            get { return (int)m_type; }
        }

        /// <summary>
        /// For lookup metadata this returns the first entry of Targets. Any other attribute, or a
        /// lookup with an empty Targets, yields an empty string.
        /// </summary>
        public string Reference
        {
            get
            {
                string reference = String.Empty;

                if (m_attribute is MetadataService.LookupAttributeMetadata)
                {
                    MetadataService.LookupAttributeMetadata lookupAttr = (MetadataService.LookupAttributeMetadata)(m_attribute);
                    if (lookupAttr.Targets.Length > 0)
                    {
                        reference = lookupAttr.Targets[0];
                    }
                }

                return reference;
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
                // Entity4Legacy.SetupAttribute casts this int back to the CRM enum to type its
                // Property.
                return (int)m_attribute.AttributeType.Value;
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

        #endregion

        #region ICloneable Members

        /// <summary>
        /// The copy reruns the constructor's type mapping on the same metadata object and carries
        /// over only FetchName.
        /// </summary>
        public object Clone()
        {
            return new Attribute4(this.m_attribute) { FetchName = FetchName };
        }

        #endregion
    }
}
