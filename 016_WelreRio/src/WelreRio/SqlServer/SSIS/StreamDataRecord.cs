/*
 * Presents the public properties of any object as a read-only IDataRecord, so a plain object can
 * be read where a data record is expected. The property list is captured once at construction and
 * fixes each field's ordinal, name and type. Values are read by reflection on every access.
 */
using System;
using System.Data;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    public class StreamDataRecord : IDataRecord
    {
        private object wrapped;
        /// <summary>
        /// Kept in the order GetProperties returns; ordinals index into this array, so an
        /// out-of-range ordinal throws IndexOutOfRangeException.
        /// </summary>
        private PropertyInfo[] properties;

        public StreamDataRecord(object wrappedRecord)
        {
            this.wrapped = wrappedRecord;
            this.properties = wrappedRecord.GetType().GetProperties();
        }

        public object Wrapped
        {
            get { return wrapped; }
        }

        #region IDataRecord Members

        public object this[int i]
        {
            get { return GetValue(i); }
        }

        /// <summary>
        /// Matches property names with case; an unknown name yields null rather than an exception.
        /// </summary>
        public object this[string name]
        {
            get 
            {
                foreach (PropertyInfo property in properties)
                {
                    if (name == property.Name)
                        return property.GetValue(wrapped, null);
                }
                return null;
            }
        }

        public int FieldCount
        {
            get { return properties.Length; }
        }

        public bool GetBoolean(int i)
        {
            // Typed getters unbox the property value directly, so the property type must match
            // exactly; an int property read through GetInt64 throws InvalidCastException.
            return (bool)GetValue(i);
        }

        public byte GetByte(int i)
        {
            return (byte)GetValue(i);
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return GetBuffer<byte>(i, fieldOffset, buffer, bufferoffset, length);
        }

        public char GetChar(int i)
        {
            return (char)GetValue(i);
        }

        public long GetChars(int i, long fieldOffset, char[] buffer, int bufferoffset, int length)
        {
            return GetBuffer<char>(i, fieldOffset, buffer, bufferoffset, length);
        }

        public IDataReader GetData(int i)
        {
            throw new NotSupportedException();
        }

        public string GetDataTypeName(int i)
        {
            // Reports the CLR type name, such as Int32, not a database type name.
            return GetFieldType(i).Name;
        }

        public DateTime GetDateTime(int i)
        {
            return (DateTime)GetValue(i);
        }

        public decimal GetDecimal(int i)
        {
            return (decimal)GetValue(i);
        }

        public double GetDouble(int i)
        {
            return (double)GetValue(i);
        }

        public Type GetFieldType(int i)
        {
            return properties[i].PropertyType;
        }

        public float GetFloat(int i)
        {
            return (float)GetValue(i);
        }

        public Guid GetGuid(int i)
        {
            return (Guid)GetValue(i);
        }

        public Int16 GetInt16(int i)
        {
            return (Int16)GetValue(i);
        }

        public Int32 GetInt32(int i)
        {
            return (Int32)GetValue(i);
        }

        public Int64 GetInt64(int i)
        {
            return (Int64)GetValue(i);
        }

        public string GetName(int i)
        {
            return properties[i].Name;
        }

        public int GetOrdinal(string name)
        {
            for (int i = 0; i < properties.Length; ++i)
            {
                PropertyInfo p = properties[i];
                if (name == p.Name)
                    return i;
            }
            // Returns -1 for an unknown name instead of throwing.
            return -1;
        }

        public string GetString(int i)
        {
            return (string)GetValue(i);
        }

        public object GetValue(int i)
        {
            return properties[i].GetValue(wrapped, null);
        }

        /// <summary>
        /// Copies min(FieldCount, values.Length) values; with 3 fields and an array of 5, 3 are
        /// written and 3 is returned.
        /// </summary>
        public int GetValues(object[] values)
        {
            if (values == null)
                throw new ArgumentNullException("values");

            int length = Math.Min(FieldCount, values.Length);
            for (int i = 0; i < length; ++i)
                values[i] = GetValue(i);

            return length;
        }

        public bool IsDBNull(int i)
        {
            // A property that returns null or DBNull is reported as DBNull.
            object value = GetValue(i);
            return value == null || value is DBNull;
        }

        private long GetBuffer<TYPE>(int i, long fieldOffset, TYPE[] buffer, int bufferoffset, int length)
        {
            // The property must hold an array of the element type; its current value is fetched on
            // each call.
            TYPE[] buffer2 = (TYPE[])GetValue(i);
            if (buffer == null)
                return buffer2.Length;
            // Copies whatever remains after fieldOffset, up to length items. For a 10-element
            // array with fieldOffset 8 and length 5, 2 items are copied and 2 is returned. A null
            // buffer returns the total length.
            long length2 = Math.Min(buffer2.Length - fieldOffset, length);
            Array.Copy(buffer2, fieldOffset, buffer, bufferoffset, length2);
            return length2;
        }

        #endregion
    }
}
