/*
 * Describes one flattened GP property as an SSIS column. The constructor unwraps Nullable and maps
 * the CLR property type to a DataType with length, precision and scale. The caller sets Name and
 * IsKey afterwards. Amount types are not remapped here, so they fall to the default text column.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Dynamics.Gp
{
    internal class Property : IProperty
    {
        public Property(PropertyInfo pi)
        {
            // Any type not matched below, including strings, enums and string arrays, becomes a
            // Unicode string of length 250.
            m_type = DataType.DT_WSTR;
            m_length = 0;
            m_scale = 0;

            Type currentType = pi.PropertyType;
            if (currentType.IsGenericType && currentType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                currentType = Nullable.GetUnderlyingType(currentType);
            }
            if (currentType == typeof(bool))
            {
                m_type = DataType.DT_BOOL;
            }
            else if (currentType == typeof(int))
            {
                m_type = DataType.DT_I4;
            }
            else if (currentType == typeof(DateTime))
            {
                m_type = DataType.DT_DBTIMESTAMP;
            }
            else if (currentType == typeof(decimal))
            {
                // Decimals map to numeric with precision 18 and scale 5; for every other type,
                // precision stays 0.
                m_type = DataType.DT_NUMERIC;
                m_precision = 18;
                m_scale = 5;
            }
            else if (currentType == typeof(Guid))
            {
                m_type = DataType.DT_GUID;
            }
            else if (currentType == typeof(short))
            {
                m_type = DataType.DT_I2;
            }
            else
            {
                m_length = 250;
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

        private string m_name;
        private bool m_isKey;
        private DataType m_type;
        private int m_length;
        private int m_precision;
        private int m_scale;
    }
}
