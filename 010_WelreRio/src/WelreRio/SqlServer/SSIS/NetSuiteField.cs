/*
 * Describes one column of a NetSuite record for an SSIS pipeline. It turns either a reflected
 * record property or a custom record field definition into an SSIS DataType and a length, and
 * leaves precision and scale at zero. NetSuiteRecord builds these while flattening a record and
 * names each one by its dotted property path, which is why Name and IsKey have setters.
 */
using System;
using System.Data.OleDb;
using System.Reflection;
using System.Xml.Serialization;
using WelreRio.NetSuite;
using WelreRio.NetSuite.Service;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
	class NetSuiteField : INetSuiteField
	{
		private string m_name;
		private bool m_isKey;
		private DataType m_type;
		private int m_length;
		private int m_precision;
		private int m_scale;

		/// <summary>
		/// Any property type other than bool, long, double, DateTime and byte[], such as string or
		/// an enum, becomes a 250-character Unicode string. The name stays unset until the caller
		/// assigns it.
		/// </summary>
		public NetSuiteField(PropertyInfo pi)
		{
			m_type = DataType.DT_WSTR;
			m_length = 0;
			m_precision = 0;
			m_scale = 0;

			if (pi.PropertyType == typeof(bool))
			{
				m_type = DataType.DT_BOOL;
			}
			else
			if (pi.PropertyType == typeof(long))
			{
				m_type = DataType.DT_I8;
			}
			else
			if (pi.PropertyType == typeof(double))
			{
				m_type = DataType.DT_R8;
			}
			else
			if (pi.PropertyType == typeof(DateTime))
			{
				m_type = DataType.DT_DBTIMESTAMP;
			}
			else
			if (pi.PropertyType == typeof(byte[]))
			{
				m_type = DataType.DT_IMAGE;
			}
			else
			{
				m_length = 250;
			}
		}

		public NetSuiteField(CustomRecordCustomField field)
		{
			// NetSuiteRecord strips this same prefix in SetFieldValue and GetFieldValue to tell
			// custom fields apart from standard properties.
			m_name = string.Format("{0}{1}",
				"CustomField.", field.label);
			m_type = DataType.DT_WSTR;
			m_length = 0;
			m_precision = 0;
			m_scale = 0;

			switch (field.fieldType)
			{
				case CustomizationFieldType.checkBox:
					m_type = DataType.DT_BOOL;
					break;

				case CustomizationFieldType.currency:
					m_type = DataType.DT_CY;
					break;

				case CustomizationFieldType.date:
					m_type = DataType.DT_DBDATE;
					break;

				case CustomizationFieldType.datetimetz:
					m_type = DataType.DT_DBTIMESTAMP;
					break;

				case CustomizationFieldType.image:
					m_type = DataType.DT_IMAGE;
					break;

				case CustomizationFieldType.integerNumber:
					m_type = DataType.DT_I4;
					break;

				case CustomizationFieldType.percent:
				case CustomizationFieldType.decimalNumber:
					m_type = DataType.DT_DECIMAL;
					break;

				// long text field types
				case CustomizationFieldType.document:
				case CustomizationFieldType.inlineHtml:
				case CustomizationFieldType.longText:
				case CustomizationFieldType.richText:
					m_type = DataType.DT_NTEXT;
					break;

				// Any other field type stays a Unicode string sized by the definition's maxLength;
				// a maxLength of 0 becomes 250.
				default:
					m_length = (int)field.maxLength;
					if (m_length == 0)
					{
						m_length = 250;
					}
					break;
			}
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public bool IsKey
		{
			get { return m_isKey; }
			set { m_isKey = value; }
		}

		/// <summary>
		/// Exposed as the raw int value of the DataType enum.
		/// </summary>
		public int FieldType
		{
			get { return (int)m_type; }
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
	}
}
