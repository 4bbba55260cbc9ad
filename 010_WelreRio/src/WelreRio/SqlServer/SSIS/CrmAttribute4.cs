/*
 * Wraps one CRM attribute's metadata and maps its CRM type to an SSIS pipeline data type, length,
 * precision and scale, all fixed once in the constructor. The read, create, update and primary-key
 * flags come from the metadata. The create, update and key flags also consult
 * CrmConnection.CustomUpdate4 by entity logical name and attribute name.
 */
using System;
using WelreRio.Dynamics.Crm.MetadataService;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using CrmAttributeType = WelreRio.Dynamics.Crm.MetadataService.AttributeType;

namespace WelreRio.SqlServer.SSIS
{
	internal class CrmAttribute4 : ICrmAttribute
	{
		private AttributeMetadata	m_attribute;
		private string				m_fetchName;
		private DataType			m_type;
		private int					m_length;
		private int					m_precision;
		private int					m_scale;

		public CrmAttribute4(AttributeMetadata attr)
		{
			m_attribute = attr;
			// FetchName starts as the logical name, which is why m_attribute must be assigned
			// first; callers may overwrite it later through the setter.
			m_fetchName = this.Name;

			m_type = DataType.DT_WSTR;
			m_length = 0;
			m_precision = 0;
			m_scale = 0;
			// Precision and scale stay 0 for every type, Decimal included, and only the string
			// fallback below sets a length.
			switch (attr.AttributeType.Value)
			{
			case CrmAttributeType.Integer:
			case CrmAttributeType.Status:
				m_type = DataType.DT_I4;
				break;
			case CrmAttributeType.Float:
				m_type = DataType.DT_R8;
				break;
			case CrmAttributeType.DateTime:
				m_type = DataType.DT_DBTIMESTAMP;
				break;
			case CrmAttributeType.Money:
				m_type = DataType.DT_CY;
				break;
			case CrmAttributeType.Boolean:
				m_type = DataType.DT_BOOL;
				break;
			case CrmAttributeType.Decimal:
				m_type = DataType.DT_DECIMAL;
				break;
			case CrmAttributeType.Customer:
			case CrmAttributeType.Lookup:
			case CrmAttributeType.Owner:
			case CrmAttributeType.PrimaryKey:
			case CrmAttributeType.UniqueIdentifier:
				m_type = DataType.DT_GUID;
				break;
			// Every type not listed above, such as picklist or state, becomes a Unicode string.
			// Lengths over 4000 switch to DT_NTEXT with length 0: a memo with MaxLength 10000
			// becomes DT_NTEXT with length 0, while a string with MaxLength 100 stays DT_WSTR with
			// length 100.
			default:
				if (attr is StringAttributeMetadata)
				{
					StringAttributeMetadata sam = (StringAttributeMetadata)attr;
					m_length = sam.MaxLength.Value;
				}
				else if (attr is MemoAttributeMetadata)
				{
					MemoAttributeMetadata mam = (MemoAttributeMetadata)attr;
					m_length = mam.MaxLength.Value;
				}
				else
				{
					m_length = 250;
				}
				if (m_length > 4000)
				{
					m_type = DataType.DT_NTEXT;
					m_length = 0;
				}
				break;
			}
		}

		#region ICrmAttribute members

		public string FetchName
		{
			get { return m_fetchName; }
			set { m_fetchName = value; }
		}

		public string Name
		{
			get { return m_attribute.LogicalName; }
		}

		public bool CanRead
		{
			get { return m_attribute.ValidForRead.Value; }
		}

		public bool CanCreate
		{
			get { return m_attribute.ValidForCreate.Value || CrmConnection.CustomUpdate4.IsAttributeCreateable(m_attribute.EntityLogicalName, Name); }
		}

		public bool CanUpdate
		{
			// A primary key counts as updatable even when ValidForUpdate is false.
			get { return m_attribute.ValidForUpdate.Value || m_attribute.AttributeType.Value == CrmAttributeType.PrimaryKey || CrmConnection.CustomUpdate4.IsAttributeUpdateable(m_attribute.EntityLogicalName, Name); }
		}

		public bool IsPrimaryKey
		{
			get { return m_attribute.AttributeType.Value == CrmAttributeType.PrimaryKey || CrmConnection.CustomUpdate4.IsAttributePrimaryKey(m_attribute.EntityLogicalName, Name); }
		}

		public int AttributeType
		{
			get { return (int)m_type; }
		}

		public string Reference
		{
			get
			{
				string reference = string.Empty;
				// Only a lookup attribute yields a reference, and only its first target entity;
				// otherwise the result is an empty string.
				if (this.m_attribute is LookupAttributeMetadata)
				{
					LookupAttributeMetadata lookupAttr = (LookupAttributeMetadata)this.m_attribute;
					if (lookupAttr.Targets.Length > 0)
						reference = lookupAttr.Targets[0];
				}
				return reference;
			}
		}

		public object CrmAttribute
		{
			get { return this.m_attribute; }
		}

		public int CrmType
		{
			get { return (int)this.m_attribute.AttributeType.Value; }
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
	}
}
