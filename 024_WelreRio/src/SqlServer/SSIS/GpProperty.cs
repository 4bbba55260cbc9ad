/*
 * Describes one scalar service-object property as an SSIS column. The constructor unwraps
 * Nullable, so an int? becomes DT_I4 just like int, and maps the CLR type to a pipeline DataType.
 * GpObject then sets Name and IsKey on each instance.
 */
using System;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	internal class GpProperty : IGpProperty
	{
		private string m_name;
		private bool m_isKey;
		private DataType m_type;
		private int m_length;
		private int m_precision;
		private int m_scale;

		public GpProperty(PropertyInfo pi)
		{
			// Any type not matched below, such as a string or an enum, keeps DT_WSTR and falls to
			// the else branch for length 250. Scale stays 0 for every type, so a decimal column is
			// precision 18 with scale 0.
			m_type = DataType.DT_WSTR;
			m_scale = 0;
			Type type = pi.PropertyType;

			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
			{
				type = Nullable.GetUnderlyingType(type);
			}

			if (type == typeof(Boolean))
			{
				m_type = DataType.DT_BOOL;
			}
			else if (type == typeof(Int32))
			{
				m_type = DataType.DT_I4;
			}
			else if (type == typeof(DateTime))
			{
				m_type = DataType.DT_DBTIMESTAMP;
			}
			else if (type == typeof(Decimal))
			{
				m_type = DataType.DT_NUMERIC;
				m_precision = 18;
			}
			else if (type == typeof(Guid))
			{
				m_type = DataType.DT_GUID;
			}
			else if (type == typeof(Int16))
			{
				m_type = DataType.DT_I2;
			}
			else
			{
				m_length = 250;
			}
		}

		#region IGpProperty Members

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

		public int PropertyType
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

		#endregion IGpProperty Members
	}
}
