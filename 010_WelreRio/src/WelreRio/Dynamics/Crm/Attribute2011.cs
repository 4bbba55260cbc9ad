/*
 * Translates one CRM attribute's metadata into an SSIS column description, a DataType, a length
 * and a scale, all fixed once in the constructor. The properties then expose those values
 * alongside names and flags read from the metadata, with the create, update and primary-key checks
 * handed to Entity2011.CustomUpdate. FetchName starts as the logical name and is the only value
 * that can change afterwards.
 */
using System;
using System.Linq;
using WelreRio.Dynamics.Crm2011.OrganizationService;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Dynamics.Crm
{
	class Attribute2011 : IAttribute, ICloneable
	{
		public Attribute2011(AttributeMetadata attr)
		{
			m_attribute = attr;
			m_fetchName = this.Name;
			m_type = DataType.DT_STR;
			m_length = 0;
			m_precision = 0;
			m_scale = 0;

			// Managed properties are typed by the attribute they wrap, so the switch below works
			// on that underlying type code.
			AttributeTypeCode attrType = attr.AttributeType.Value;
			if(attrType == AttributeTypeCode.ManagedProperty)
			{
				attrType = ((ManagedPropertyAttributeMetadata) attr).ValueAttributeTypeCode;
			}

			switch(attrType)
			{
				case AttributeTypeCode.Boolean:
					m_type = DataType.DT_BOOL;
					break;
				case AttributeTypeCode.DateTime:
					DateTimeAttributeMetadata dateAttrMeta = (DateTimeAttributeMetadata) attr;
					m_type = DataType.DT_DBTIMESTAMP;
					// Without a format, or with any format other than DateOnly, the column keeps
					// the full timestamp type.
					if(dateAttrMeta.Format != null
						&& dateAttrMeta.Format.Value == DateTimeFormat.DateOnly)
						m_type = DataType.DT_DBDATE;
					break;
				case AttributeTypeCode.Decimal:
					m_type = DataType.DT_DECIMAL;
					// The metadata's precision is the count of digits after the decimal point,
					// which is the column scale; DT_DECIMAL takes no precision of its own.
					DecimalAttributeMetadata decAttrMeta = attr as DecimalAttributeMetadata;
					if(decAttrMeta != null && decAttrMeta.Precision.HasValue)
						m_scale = decAttrMeta.Precision.Value;
					break;
				case AttributeTypeCode.Double:
					m_type = DataType.DT_R8;
					break;
				case AttributeTypeCode.Memo:
					m_type = DataType.DT_NTEXT;
					break;
				case AttributeTypeCode.Money:
					m_type = DataType.DT_CY;
					break;
				case AttributeTypeCode.Integer:
					m_type = DataType.DT_I4;
					break;
				case AttributeTypeCode.BigInt:
					m_type = DataType.DT_I8;
					break;
				// Reference-style attributes carry an id, so they map to a GUID column; Reference
				// gives the target entity.
				case AttributeTypeCode.Lookup:
				case AttributeTypeCode.Customer:
				case AttributeTypeCode.Owner:
				case AttributeTypeCode.Uniqueidentifier:
					m_type = DataType.DT_GUID;
					break;
				// Option-set, state and status values are exposed as their integer codes.
				case AttributeTypeCode.Picklist:
				case AttributeTypeCode.State:
				case AttributeTypeCode.Status:
					m_type = DataType.DT_I4;
					break;
				// Anything not matched above keeps DT_STR and gets a length: the metadata
				// MaxLength when present, otherwise 250.
				default:
					if(attr is StringAttributeMetadata)
					{
						StringAttributeMetadata strAttrMeta = (StringAttributeMetadata) attr;
						m_length = strAttrMeta.MaxLength.HasValue ? strAttrMeta.MaxLength.Value : 250;
					} else
					if(attr is MemoAttributeMetadata)
					{
						MemoAttributeMetadata memoAttrMeta = (MemoAttributeMetadata) attr;
						m_length = memoAttrMeta.MaxLength.HasValue ? memoAttrMeta.MaxLength.Value : 250;
					} else
					if(attr is ImageAttributeMetadata)
					{
						m_type = DataType.DT_IMAGE;
					} else
					{
						m_length = 250;
					}

					// Lengths beyond 4000 switch to DT_NTEXT with length 0; a string MaxLength of
					// 10000 gives DT_NTEXT, while 100 stays DT_STR of length 100.
					if(m_length > 4000)
					{
						m_type = DataType.DT_NTEXT;
						m_length = 0;
					}
					break;
			}

			return;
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

		public int AttributeType
		{
			get
			{
				return (int) m_type;
			}
		}

		public string Reference
		{
			get
			{
				string refName = string.Empty;

				// Only lookups have a reference: their first listed target entity, or an empty
				// string when none is listed.
				if(m_attribute is LookupAttributeMetadata)
				{
					LookupAttributeMetadata refJumpAttributeMeta = (LookupAttributeMetadata) m_attribute;
					if(refJumpAttributeMeta.Targets.Length > 0)
					{
						refName = refJumpAttributeMeta.Targets[0];
					}
				}

				return refName;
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
				return (int) m_attribute.AttributeType.Value;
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
			// Type, length and scale are recomputed from the same metadata, so only FetchName has
			// to be copied.
			return new Attribute2011(m_attribute) { FetchName = this.FetchName };
		}

		protected AttributeMetadata m_attribute;
		string m_fetchName;
		DataType m_type;
		int m_length;
		int m_precision;
		int m_scale;

	}
}
