/*
 * Describes one reflected property as an SSIS column. The constructor maps the property's CLR
 * type, with Nullable unwrapped, to a DataType plus length, precision and scale. The caller then
 * sets Name and IsKey, which start unset and false.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Reflection;

namespace WelreRio.Dynamics.Gp
{
    sealed class Property : IProperty
    {
        private string name;
        private bool isKey;
        private DataType type;
        private int length;
        private int precision;
        private int scale;

        /// <summary>
        /// Only bool, int, DateTime, decimal, Guid and short get their own types. Every other type,
        /// including enums and nested objects, stays a Unicode string (DT_WSTR) of length 250.
        /// Length stays 0 for the mapped types, and precision stays 0 except for decimals.
        /// </summary>
        public Property(PropertyInfo pi)
        {
            type = DataType.DT_WSTR;
            scale = 0;

            Type t = pi.PropertyType;

            // Take the generic type if this is a Nullable<> type.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>))
                t = Nullable.GetUnderlyingType(t);

            if (t == typeof(bool))
                type = DataType.DT_BOOL;
            else if (t == typeof(int))
                type = DataType.DT_I4;
            else if (t == typeof(DateTime))
                type = DataType.DT_DBTIMESTAMP;
            else if (t == typeof(decimal))
            {
                type = DataType.DT_NUMERIC;
                // Decimals use precision 18 with scale 5, so amounts keep their fractional digits.
                precision = 18;
                scale = 5;
            }
            else if (t == typeof(Guid))
                type = DataType.DT_GUID;
            else if (t == typeof(Int16))
                type = DataType.DT_I2;
            else
                length = 250;
        }

        #region IProperty Members

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool IsKey
        {
            get { return isKey; }
            set { isKey = value; }
        }

        /// <summary>
        /// Returns the DataType member as its integer value.
        /// </summary>
        public int PropertyType
        {
            get { return (int)type; }
        }

        public int Length
        {
            get { return length; }
        }

        public int Precision
        {
            get { return precision; }
        }

        public int Scale
        {
            get { return scale; }
        }

        #endregion
    }
}
