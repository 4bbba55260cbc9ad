/*
 * Wraps CRM attribute metadata from two metadata service generations (Crm3 and Crm) and exposes it
 * through IAttribute as SSIS pipeline column settings. Each constructor works out the SSIS data
 * type and length once from the CRM attribute type. Other properties read through to the wrapped
 * metadata or to the Entity3/Entity4 CustomUpdate helpers. FetchName is the only field that can
 * change after construction, so Clone rebuilds from the same metadata and copies it across. The
 * legacy subclasses add ICrmAttribute and re-declare Clone so that cloning returns their own type.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Dynamics.Crm
{
    /// <summary>
    /// Keeps the entity name next to the metadata because the Entity3.CustomUpdate checks are keyed
    /// by entity and attribute name.
    /// </summary>
    class Attribute3 : IAttribute, ICloneable
    {
        /// <summary>
        /// Protected so that Attribute3Legacy.Clone can rebuild an instance from the same inputs.
        /// </summary>
        protected string m_entity;
        protected Crm3.MetadataService.AttributeMetadata m_attribute;

        /// <summary>
        /// Starts out equal to Name and can be replaced through the FetchName setter.
        /// </summary>
        string m_fetchName;
        DataType m_dataType;
        int m_length;
        int m_precision;
        int m_scale;

        /// <summary>
        /// Defaults to DT_WSTR with length 0, then the switch narrows the type; each fixed-type
        /// case returns at once, leaving length, precision and scale at 0.
        /// </summary>
        public Attribute3(string entity, Crm3.MetadataService.AttributeMetadata attribute)
        {
            m_entity = entity;
            m_attribute = attribute;

            m_fetchName = Name;
            m_dataType = DataType.DT_WSTR;
            m_length = 0;
            m_precision = 0;
            m_scale = 0;

            // Status is grouped with Integer as DT_I4, and every key- or reference-like type
            // (Customer, Lookup, Owner, PrimaryKey, UniqueIdentifier) becomes DT_GUID.
            switch (attribute.Type)
            {
                case Crm3.MetadataService.AttributeType.Integer:
                case Crm3.MetadataService.AttributeType.Status:
                    m_dataType = DataType.DT_I4;
                    return;
                case Crm3.MetadataService.AttributeType.Float:
                    m_dataType = DataType.DT_R8;
                    return;
                case Crm3.MetadataService.AttributeType.DateTime:
                    m_dataType = DataType.DT_DBTIMESTAMP;
                    return;
                case Crm3.MetadataService.AttributeType.Money:
                    m_dataType = DataType.DT_CY;
                    return;
                case Crm3.MetadataService.AttributeType.Boolean:
                    m_dataType = DataType.DT_BOOL;
                    return;
                case Crm3.MetadataService.AttributeType.Decimal:
                    m_dataType = DataType.DT_DECIMAL;
                    return;
                case Crm3.MetadataService.AttributeType.Customer:
                case Crm3.MetadataService.AttributeType.Lookup:
                case Crm3.MetadataService.AttributeType.Owner:
                case Crm3.MetadataService.AttributeType.PrimaryKey:
                case Crm3.MetadataService.AttributeType.UniqueIdentifier:
                    m_dataType = DataType.DT_GUID;
                    return;
                // Every other CRM type stays DT_WSTR; only string metadata carries its own
                // MaxLength, and anything else gets a fixed 250.
                default:
                    if (attribute is Crm3.MetadataService.StringAttributeMetadata)
                    {
                        Crm3.MetadataService.StringAttributeMetadata stringAttributeMetadata = (Crm3.MetadataService.StringAttributeMetadata) attribute;
                        m_length = stringAttributeMetadata.MaxLength;
                    }
                    else
                    {
                        // assuming memo attribute metadata
                        m_length = 250;
                    }
                    // Lengths over 4000 switch the column to DT_NTEXT with length 0, for example
                    // MaxLength 10000 gives DT_NTEXT/0, while exactly 4000 stays DT_WSTR/4000.
                    if (m_length > 4000)
                    {
                        m_dataType = DataType.DT_NTEXT;
                        m_length = 0;
                    }
                    return;
            }
        }

        #region IAttribute Members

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
            get { return m_attribute.Name; }
        }

        public bool CanRead
        {
            get { return m_attribute.ValidForRead; }
        }

        /// <summary>
        /// A primary key is never creatable, even when the metadata or the custom list says
        /// otherwise; other attributes qualify through either source.
        /// </summary>
        public bool CanCreate
        {
            get
            {
                return !IsPrimaryKey && (
                    m_attribute.ValidForCreate || Entity3.CustomUpdate.IsAttributeCreateable(m_entity, Name));
            }
        }

        /// <summary>
        /// Unlike CanCreate, any primary key reports true here, in addition to attributes the
        /// metadata or the custom list marks updateable.
        /// </summary>
        public bool CanUpdate
        {
            get
            {
                return m_attribute.ValidForUpdate || IsPrimaryKey || Entity3.CustomUpdate.IsAttributeUpdateable(m_entity, Name);
            }
        }

        /// <summary>
        /// True for the CRM PrimaryKey type or for any attribute the custom list declares as a key
        /// for this entity, so CanCreate and CanUpdate both depend on it.
        /// </summary>
        public bool IsPrimaryKey
        {
            get
            {
                return m_attribute.Type == Crm3.MetadataService.AttributeType.PrimaryKey ||
                    Entity3.CustomUpdate.IsAttributePrimaryKey(m_entity, Name);
            }
        }

        /// <summary>
        /// Returns the numeric value of the SSIS DataType chosen in the constructor.
        /// </summary>
        public int AttributeType
        {
            get { return (int)m_dataType; }
        }

        /// <summary>
        /// Crm3 metadata gives no lookup target here, so this is always empty.
        /// </summary>
        public string Reference
        {
            get { return string.Empty; }
        }

        public object CrmAttribute
        {
            get { return m_attribute; }
        }

        /// <summary>
        /// The raw CRM attribute type, as opposed to the SSIS type in AttributeType.
        /// </summary>
        public int CrmType
        {
            get { return (int)m_attribute.Type; }
        }

        public int Length
        {
            get { return m_length; }
        }

        public int Precision
        {
            get { return m_precision; }
        }

        public int Scale
        {
            get { return m_scale; }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Re-runs the constructor to recompute the derived type and length, then carries over
        /// FetchName, the only state not derived from the metadata.
        /// </summary>
        public object Clone()
        {
            Attribute3 attribute = new Attribute3(m_entity, m_attribute);
            attribute.FetchName = FetchName;
            return attribute;
        }

        #endregion
    }

    /// <summary>
    /// Adds ICrmAttribute on top of Attribute3's behaviour; re-listing ICloneable makes interface
    /// calls map to this class's Clone.
    /// </summary>
    sealed class Attribute3Legacy : Attribute3, IAttribute, WelreRio.SqlServer.SSIS.ICrmAttribute, ICloneable
    {
        public Attribute3Legacy(string entity, Crm3.MetadataService.AttributeMetadata attribute)
            : base(entity, attribute) { }

        #region ICloneable Members

        /// <summary>
        /// Hides the base Clone so that the copy stays an Attribute3Legacy; a call made through an
        /// Attribute3-typed reference still reaches the base method.
        /// </summary>
        public new object Clone()
        {
            Attribute3Legacy attribute = new Attribute3Legacy(m_entity, m_attribute);
            attribute.FetchName = FetchName;
            return attribute;
        }

        #endregion
    }

    /// <summary>
    /// Holds no entity name because the Entity4.CustomUpdate helpers take the metadata object
    /// itself.
    /// </summary>
    class Attribute4 : IAttribute, ICloneable
    {
        protected Crm.MetadataService.AttributeMetadata m_attribute;

        string m_fetchName;
        DataType m_dataType;
        int m_length;
        int m_precision;
        int m_scale;

        public Attribute4(Crm.MetadataService.AttributeMetadata attribute)
        {
            m_attribute = attribute;

            // Same defaults as Attribute3; FetchName starts as the logical name.
            m_fetchName = Name;
            m_dataType = DataType.DT_WSTR;
            m_length = 0;
            m_precision = 0;
            m_scale = 0;

             // The type is read from AttributeType.Value; the mapping to SSIS types is identical
             // to Attribute3's.
             switch (attribute.AttributeType.Value)
            {
                case Crm.MetadataService.AttributeType.Integer:
                case Crm.MetadataService.AttributeType.Status:
                    m_dataType = DataType.DT_I4;
                    return;
                case Crm.MetadataService.AttributeType.Float:
                    m_dataType = DataType.DT_R8;
                    return;
                case Crm.MetadataService.AttributeType.DateTime:
                    m_dataType = DataType.DT_DBTIMESTAMP;
                    return;
                case Crm.MetadataService.AttributeType.Money:
                    m_dataType = DataType.DT_CY;
                    return;
                case Crm.MetadataService.AttributeType.Boolean:
                    m_dataType = DataType.DT_BOOL;
                    return;
                case Crm.MetadataService.AttributeType.Decimal:
                    m_dataType = DataType.DT_DECIMAL;
                    return;
                case Crm.MetadataService.AttributeType.Customer:
                case Crm.MetadataService.AttributeType.Lookup:
                case Crm.MetadataService.AttributeType.Owner:
                case Crm.MetadataService.AttributeType.PrimaryKey:
                case Crm.MetadataService.AttributeType.UniqueIdentifier:
                    m_dataType = DataType.DT_GUID;
                    return;
                default:
                    if (attribute is Crm.MetadataService.StringAttributeMetadata)
                    {
                        Crm.MetadataService.StringAttributeMetadata stringAttributeMetadata = (Crm.MetadataService.StringAttributeMetadata)attribute;
                        // A string attribute with no MaxLength falls back to 250.
                        m_length = stringAttributeMetadata.MaxLength != null ? stringAttributeMetadata.MaxLength.Value : 250;
                    }
                    else if (attribute is Crm.MetadataService.MemoAttributeMetadata)
                    {
                        Crm.MetadataService.MemoAttributeMetadata memoAttributeMetadata = (Crm.MetadataService.MemoAttributeMetadata)attribute;
                        m_length = memoAttributeMetadata.MaxLength != null ? memoAttributeMetadata.MaxLength.Value : 250;
                    }
                    else
                    {
                        m_length = 250;
                    }
                    // Same rule as Attribute3: above 4000 becomes DT_NTEXT with length 0.
                    if (m_length > 4000)
                    {
                        m_dataType = DataType.DT_NTEXT;
                        m_length = 0;
                    }
                    return;
            }
        }

        #region IAttribute Members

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
            // Uses LogicalName, which is also what FetchName starts as.
            get { return m_attribute.LogicalName; }
        }

        public bool CanRead
        {
            // Reads the ValidForRead flag through .Value.
            get { return m_attribute.ValidForRead.Value; }
        }

        /// <summary>
        /// Create, update and key decisions are all left to Entity4.CustomUpdate, with no local
        /// primary-key override as in Attribute3.
        /// </summary>
        public bool CanCreate
        {
            get
            {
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

        public int AttributeType
        {
            get { return (int)m_dataType; }
        }

        /// <summary>
        /// For lookups, returns the first target entity, so Targets ["account", "contact"] gives
        /// "account"; it is empty for non-lookups or for an empty target list.
        /// </summary>
        public string Reference
        {
            get
            {
                string reference = string.Empty;
                if (m_attribute is Crm.MetadataService.LookupAttributeMetadata)
                {
                    Crm.MetadataService.LookupAttributeMetadata lookupAttributeMetadata = (Crm.MetadataService.LookupAttributeMetadata)m_attribute;
                    if (lookupAttributeMetadata.Targets.Length > 0)
                    {
                        reference = lookupAttributeMetadata.Targets[0];
                    }
                }
                return reference;
            }
        }

        public object CrmAttribute
        {
            get { return m_attribute; }
        }

        public int CrmType
        {
            // Raw CRM type through AttributeType.Value, separate from the SSIS type in
            // AttributeType.
            get { return (int)m_attribute.AttributeType.Value; }
        }

        public int Length
        {
            get { return m_length; }
        }

        public int Precision
        {
            get { return m_precision; }
        }

        public int Scale
        {
            get { return m_scale; }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Rebuilds from the same metadata so that type and length are recomputed, then copies
        /// FetchName.
        /// </summary>
        public object Clone()
        {
            Attribute4 attribute = new Attribute4(m_attribute);
            attribute.FetchName = FetchName;
            return attribute;
        }

        #endregion
    }

    /// <summary>
    /// Adds ICrmAttribute to Attribute4; re-listing ICloneable routes interface calls to the Clone
    /// below.
    /// </summary>
    sealed class Attribute4Legacy : Attribute4, IAttribute, WelreRio.SqlServer.SSIS.ICrmAttribute, ICloneable
    {
        public Attribute4Legacy(Crm.MetadataService.AttributeMetadata attribute)
            : base(attribute) { }

        #region ICloneable Members

        /// <summary>
        /// Hides the base Clone so that the copy keeps the Attribute4Legacy type along with the
        /// current FetchName.
        /// </summary>
        public new object Clone()
        {
            Attribute4Legacy attribute = new Attribute4Legacy(m_attribute);
            attribute.FetchName = FetchName;
            return attribute;
        }

        #endregion
    }
}
