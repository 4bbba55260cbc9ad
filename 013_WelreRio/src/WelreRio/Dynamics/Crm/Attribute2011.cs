/*
 * Wraps one CRM 2011 attribute metadata record as an IAttribute. The constructor translates its
 * CRM type into an SSIS data flow type, length and scale once. Create, update and key checks are
 * delegated to Entity2011.CustomUpdate, and the name and read flag come straight from the
 * metadata. FetchName starts as the logical name and can be changed; Clone rebuilds the mapping
 * from the same metadata and copies FetchName.
 */
using System;

using WelreRio.Dynamics.Crm;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Dynamics.Crm
{
	/// <summary>
	/// Summary description for Attribute.
	/// </summary>
	internal class Attribute2011 : IAttribute, ICloneable
	{
		#region Construction
		/// <summary>
		/// Maps one CRM attribute to a data flow type and length once, at construction. Length
		/// stays 0 for non-string types, precision stays 0, and scale is set for decimals only.
		/// </summary>
		public Attribute2011(WelreRio.Dynamics.Crm2011.OrganizationService.AttributeMetadata attribute)
		{
			m_attribute = attribute;
			m_fetchName = Name;	// by default
			m_DtsType = DataType.DT_WSTR;
			m_Length = 0;
			m_Precision = 0;
			m_Scale = 0;

            // A managed-property attribute is mapped by the type of the value it holds rather than
            // by its own type.
            WelreRio.Dynamics.Crm2011.OrganizationService.AttributeTypeCode attrType = attribute.AttributeType.Value;
            
            if (attrType == Crm2011.OrganizationService.AttributeTypeCode.ManagedProperty)
            {
                WelreRio.Dynamics.Crm2011.OrganizationService.ManagedPropertyAttributeMetadata managedAttribute =
                (WelreRio.Dynamics.Crm2011.OrganizationService.ManagedPropertyAttributeMetadata)attribute;
                attrType = managedAttribute.ValueAttributeTypeCode;
            }

            switch (attrType)
            {
                case WelreRio.Dynamics.Crm2011.OrganizationService.AttributeTypeCode.Boolean:
                        m_DtsType = DataType.DT_BOOL;
                        return;
                
                // The column is a timestamp unless Format is present and DateOnly; a missing
                // format keeps the timestamp.
                case Crm2011.OrganizationService.AttributeTypeCode.DateTime:
	                WelreRio.Dynamics.Crm2011.OrganizationService.DateTimeAttributeMetadata attributeDate =
	                	(WelreRio.Dynamics.Crm2011.OrganizationService.DateTimeAttributeMetadata)attribute;
                    m_DtsType = DataType.DT_DBTIMESTAMP;
                    if (attributeDate.Format.HasValue)
                    {
                        if (attributeDate.Format.Value == Crm2011.OrganizationService.DateTimeFormat.DateOnly)
                            m_DtsType = DataType.DT_DBDATE;
                    }
                    break;

                case Crm2011.OrganizationService.AttributeTypeCode.Decimal:
                    m_DtsType = DataType.DT_DECIMAL;
                    // The metadata's precision is the count of digits after the decimal point, which is the
                    // column scale.
                    WelreRio.Dynamics.Crm2011.OrganizationService.DecimalAttributeMetadata attributeDecimal =
                    	attribute as WelreRio.Dynamics.Crm2011.OrganizationService.DecimalAttributeMetadata;
                    // For example, metadata precision 2 gives DT_DECIMAL with scale 2. Precision
                    // itself stays 0, and a missing value leaves scale at 0.
                    if (attributeDecimal != null && attributeDecimal.Precision.HasValue)
                        m_Scale = attributeDecimal.Precision.Value;
                    return;
                
                case WelreRio.Dynamics.Crm2011.OrganizationService.AttributeTypeCode.Double:
                    m_DtsType = DataType.DT_R8;
                    return;

                case Crm2011.OrganizationService.AttributeTypeCode.Memo:
                    m_DtsType = DataType.DT_NTEXT;
                    return;

                case Crm2011.OrganizationService.AttributeTypeCode.State:
                    m_DtsType = DataType.DT_I4;
                    return;
                
                case Crm2011.OrganizationService.AttributeTypeCode.Status: 
                    m_DtsType = DataType.DT_I4;
                    return;
                
                case Crm2011.OrganizationService.AttributeTypeCode.Uniqueidentifier: 
                    m_DtsType = DataType.DT_GUID;
                    return;
                
                // Lookup, owner and customer attributes all become GUID columns, the same as
                // Uniqueidentifier.
                case Crm2011.OrganizationService.AttributeTypeCode.Lookup:
                case Crm2011.OrganizationService.AttributeTypeCode.Owner:
                case Crm2011.OrganizationService.AttributeTypeCode.Customer:
                    m_DtsType = DataType.DT_GUID;
                    return;
                
                case Crm2011.OrganizationService.AttributeTypeCode.Picklist:
                case WelreRio.Dynamics.Crm2011.OrganizationService.AttributeTypeCode.Integer:
                    m_DtsType = DataType.DT_I4;
                    return;
                case WelreRio.Dynamics.Crm2011.OrganizationService.AttributeTypeCode.BigInt:
                    m_DtsType = DataType.DT_I8;
                    return;
                case WelreRio.Dynamics.Crm2011.OrganizationService.AttributeTypeCode.Money:
                    m_DtsType = DataType.DT_CY;
                    return;

                // String and memo metadata use MaxLength, or 250 if it is unset. Image metadata
                // becomes DT_IMAGE with length 0, and anything else gets 250.
                default: // text, memo, image (if not specified, defaults 250)
                    if (attribute is WelreRio.Dynamics.Crm2011.OrganizationService.StringAttributeMetadata)
                    {
                        WelreRio.Dynamics.Crm2011.OrganizationService.StringAttributeMetadata stringAttribute =
                            (WelreRio.Dynamics.Crm2011.OrganizationService.StringAttributeMetadata)attribute;
                        m_Length = stringAttribute.MaxLength.HasValue ? stringAttribute.MaxLength.Value : 250;
                    }
                    else if (attribute is WelreRio.Dynamics.Crm2011.OrganizationService.MemoAttributeMetadata)
                    {
                        WelreRio.Dynamics.Crm2011.OrganizationService.MemoAttributeMetadata memoAttribute =
                            (WelreRio.Dynamics.Crm2011.OrganizationService.MemoAttributeMetadata)attribute;
                        m_Length = memoAttribute.MaxLength.HasValue ? memoAttribute.MaxLength.Value : 250;
                    }
                    else if (attribute is WelreRio.Dynamics.Crm2011.OrganizationService.ImageAttributeMetadata)
                    {
                        m_DtsType = DataType.DT_IMAGE;
                    }
                    else
                        m_Length = 250;
                    // Lengths over 4000 switch to DT_NTEXT with length 0. For example, MaxLength
                    // 10000 gives DT_NTEXT, and 100 gives DT_WSTR(100).
                    if (m_Length > 4000)
                    {
                        m_DtsType = DataType.DT_NTEXT;
                        m_Length = 0;
                    }
                    break;
            }
		}
		#endregion

		#region IAttribute Members
		#region Properties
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
				return m_attribute.LogicalName;
			}
		}

		public bool CanRead
		{
			get
			{
				return m_attribute.IsValidForRead.Value;
			}
		}

		public bool CanCreate
		{
            get
            {
                return Entity2011.CustomUpdate.IsAttributeCreateable(m_attribute);
            }
        }
        
        public bool CanUpdate
        {
            get
            {
                return Entity2011.CustomUpdate.IsAttributeUpdateable(m_attribute);
            }
		}

		public bool IsPrimaryKey
		{
			get
			{
                return Entity2011.CustomUpdate.IsAttributePrimaryKey(m_attribute);
			}
		}

		/// <summary>
		/// Returns the SSIS DataType as an int, not the CRM code; CrmType returns the CRM code.
		/// </summary>
		public int AttributeType
		{
            get
			{
				return (int)m_DtsType;
			}
		}

		/// <summary>
		/// Gives the first lookup target, or an empty string for non-lookups and lookups with no
		/// targets.
		/// </summary>
		public string Reference
		{
			get 
			{
				string reference = string.Empty;
				if (m_attribute is WelreRio.Dynamics.Crm2011.OrganizationService.LookupAttributeMetadata)
				{
                    WelreRio.Dynamics.Crm2011.OrganizationService.LookupAttributeMetadata lookupAttribute =
						(WelreRio.Dynamics.Crm2011.OrganizationService.LookupAttributeMetadata)m_attribute;
					if (lookupAttribute.Targets.Length != 0)
						reference = lookupAttribute.Targets[0];
				}
				return reference;
			}
		}
		#endregion
        
		#region IAttribute Members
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
                // Uses the attribute's own type code, even for managed properties that the
                // constructor mapped by their value type.
                return (int)m_attribute.AttributeType.Value;
			}
		}

		public int Length
		{
			get
			{
				return m_Length;
			}
		}

		public int Precision
		{
			get
			{
				return m_Precision;
			}
		}

		public int Scale
		{
			get
			{
				return m_Scale;
			}
		}
		#endregion
		#endregion // IAttribute Members

		#region ICloneable Members
		/// <summary>
		/// Reruns the constructor's mapping rather than copying the computed fields.
		/// </summary>
		public object Clone()
		{        
            return new Attribute2011(m_attribute) { FetchName = this.FetchName };
        }
		#endregion ICloneable Members

		#region Class Variables
		protected WelreRio.Dynamics.Crm2011.OrganizationService.AttributeMetadata m_attribute;
		string m_fetchName;
		DataType m_DtsType;
		int m_Length;
		int m_Precision;
		int m_Scale;
		#endregion // Class Variables
	}
}
