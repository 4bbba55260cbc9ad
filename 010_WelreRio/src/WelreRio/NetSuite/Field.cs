/*
 * Describes one NetSuite field as an SSIS column, with a name, key flag, SSIS data type, length,
 * precision and scale. A column is built either from a .NET property found by reflection or from a
 * NetSuite custom field record read through SqlServer.SSIS.Utils.GetProperty. Both constructors
 * start from DT_WSTR with zero length, precision and scale, then pick a type; only string columns
 * get a width. InternalId, CustomType and ScriptId are filled only from custom field records,
 * while property-based fields keep null ids and the _textArea default.
 */
using System.Reflection;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using CustomizationFieldType = WelreRio.NetSuite.Service.CustomizationFieldType;

namespace WelreRio.NetSuite
{
	internal class Field : IField
    {
        #region Fields

		private string m_name;

        private bool m_isKey;

        private DataType m_type;

        private int m_length;

        private int m_precision;

        private int m_scale;

        private string m_internalId;

		/// <summary>
		/// Default kept by property-based fields, whose constructor never reads a NetSuite field
		/// type.
		/// </summary>
		private CustomizationFieldType m_customType = CustomizationFieldType._textArea;

        private string m_scriptId;

		#endregion

		#region Constructors/Destructors

		/// <summary>
		/// Maps the CLR property type to an SSIS type, and each matched type returns early. Only
		/// unmatched types, such as string or int, fall through to DT_WSTR with length 250. Name is
		/// not set here, so callers assign it through the Name setter.
		/// </summary>
		public Field(PropertyInfo pi)
		{
			m_type = DataType.DT_WSTR;
			m_length = 0;
			m_precision = 0;
			m_scale = 0;

			if(pi.PropertyType == typeof(bool))
			{
				m_type = DataType.DT_BOOL;
				return;
			}
			if(pi.PropertyType == typeof(long))
			{
				m_type = DataType.DT_I8;
				return;
			}
			if(pi.PropertyType == typeof(double))
			{
				m_type = DataType.DT_R8;
				return;
			}
			if(pi.PropertyType == typeof(System.DateTime))
			{
				m_type = DataType.DT_DBTIMESTAMP;
				return;
			}
			// Byte arrays are mapped to DT_IMAGE, a binary type.
			if(pi.PropertyType == typeof(byte[]))
			{
				m_type = DataType.DT_IMAGE;
				return;
			}

			m_length = 250;
		}

		/// <summary>
		/// Builds the column from a custom field record, naming it by the record's label and
		/// reading each value by property name.
		/// </summary>
		public Field(WelreRio.NetSuite.Service.Record field)
		{
			m_name = (string)SqlServer.SSIS.Utils.GetProperty(field, "label");
			m_type = DataType.DT_WSTR;
			m_length = 0;
			m_precision = 0;
			m_scale = 0;

			m_internalId = (string)SqlServer.SSIS.Utils.GetProperty(field, "internalId");

			m_customType = (CustomizationFieldType)SqlServer.SSIS.Utils.GetProperty(field, "fieldType");
			// Non-string types keep length 0, because only the default branch assigns a width.
			switch(m_customType)
			{
				case CustomizationFieldType._checkBox:
					// boolean custom field
					m_type = DataType.DT_BOOL;
					break;
				case CustomizationFieldType._currency:
					m_type = DataType.DT_CY;
					break;
				case CustomizationFieldType._date:
					m_type = DataType.DT_DBDATE;
					break;
				case CustomizationFieldType._datetime:
					m_type = DataType.DT_DBTIMESTAMP;
					break;
				case CustomizationFieldType._integerNumber:
					m_type = DataType.DT_I4;
					break;
				case CustomizationFieldType._decimalNumber:
				case CustomizationFieldType._percent:
					m_type = DataType.DT_R8;
					break;
				// Long or document-style custom fields become DT_NTEXT with length 0, which avoids
				// a fixed string width.
				case CustomizationFieldType._document:
				case CustomizationFieldType._inlineHTML:
				case CustomizationFieldType._longText:
				case CustomizationFieldType._richText:
					m_type = DataType.DT_NTEXT;
					break;
				default:
					// Every other field type stays DT_WSTR and takes the record's maxLength.
					// Convert.ToInt32 turns a null maxLength into 0, and 0 falls back to 250. For
					// example, maxLength 40 gives a 40-character column, while a missing or zero
					// maxLength gives 250.
					m_length = System.Convert.ToInt32(SqlServer.SSIS.Utils.GetProperty(field, "maxLength"));
					if(m_length == 0)
						m_length = 250;
					break;
			}
			
			// hack to get script id from the selected object
			m_scriptId = (string)field.GetType().BaseType.InvokeMember(
				"scriptId",
				BindingFlags.Instance
				| BindingFlags.Public
				| BindingFlags.GetProperty
				,
				null,
				field,
				new object[]{}
			);
		}
		#endregion

        #region Properties

		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

        public bool IsKey
        {
            get
            {
                return m_isKey;
            }
            set
            {
                m_isKey = value;
            }
        }

        /// <summary>
        /// Exposes the SSIS DataType enum as its integer value for the IField contract.
        /// </summary>
        public int FieldType
        {
            get
            {
                return (int)m_type;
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

        internal string InternalId
		{
			get
			{
				return m_internalId;
			}
		}

        internal CustomizationFieldType CustomType
		{
			get
			{
				return m_customType;
			}
		}

		internal string ScriptId
		{
			get
			{
				return m_scriptId;
			}
		}

		#endregion
    }
}
