/*
 * Wraps an object as a read-only IDataRecord whose fields are its public properties, read through
 * reflection. The constructor takes the property list once from the runtime type, and that list
 * fixes the field order. Every read calls the getter again, so later changes to the wrapped object
 * show through. Typed getters unbox the value directly.
 */
using System;
using System.Data;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Exposes the public properties of one object as fields, in the order reflection returns them.
    /// Every field is read-only; a property that returns null is reported as DBNull.
    /// </summary>
    public class StreamDataRecord : IDataRecord
    {
        private object wrapped;
        private PropertyInfo[] properties;

        /// <summary>
        /// A null argument throws NullReferenceException, since GetType is called on it.
        /// </summary>
        public StreamDataRecord(object wrappedRecord)
        {
            wrapped = wrappedRecord;
            properties = wrappedRecord.GetType().GetProperties();
        }

        public object Wrapped
        {
            get { return wrapped; }
        }

        public object this[int i]
        {
            get { return GetValue(i); }
        }

        /// <summary>
        /// Case-sensitive exact match on the property name; an unknown name returns null instead of
        /// throwing.
        /// </summary>
        public object this[String name]
        {
            get
            {
                foreach (PropertyInfo pi in properties)
                {
                    if (name == pi.Name)
                    {
                        return pi.GetValue(wrapped, null);
                    }
                }
                return null;
            }
        }

        public int FieldCount
        {
            get { return properties.Length; }
        }

        /// <summary>
        /// Typed getters unbox without conversion, so reading an int property with GetInt64 throws
        /// InvalidCastException.
        /// </summary>
        public bool GetBoolean(int i)
        {
            return (bool)GetValue(i);
        }

        public byte GetByte(int i)
        {
            return (byte)GetValue(i);
        }

        /// <summary>
        /// Serves GetBytes and GetChars from an array-valued property. With a null buffer it
        /// returns the full array length so the caller can size a buffer. Otherwise it copies at
        /// most length elements from fieldOffset: a 10-element array read from offset 8 with length
        /// 5 copies 2.
        /// </summary>
        private long getStream<T>(int i, long fieldOffset, T[] buffer, int bufferoffset, int length)
        {
            T[] array = (T[])GetValue(i);
            if (buffer == null)
                return array.Length;
            long retval = Math.Min(array.Length - fieldOffset, length);
            Array.Copy(array, fieldOffset, buffer, bufferoffset, retval);
            return retval;
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return getStream<byte>(i, fieldOffset, buffer, bufferoffset, length);
        }

        public char GetChar(int i)
        {
            return (char)GetValue(i);
        }

        public long GetChars(int i, long fieldOffset, char[] buffer, int bufferoffset, int length)
        {
            return getStream<char>(i, fieldOffset, buffer, bufferoffset, length);
        }

        public IDataReader GetData(int i)
        {
            throw new NotImplementedException();
        }

        public String GetDataTypeName(int i)
        {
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

        /// <summary>
        /// The declared property type, so GetDataTypeName returns names such as Int32.
        /// </summary>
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

        public short GetInt16(int i)
        {
            return (short)GetValue(i);
        }

        public int GetInt32(int i)
        {
            return (int)GetValue(i);
        }

        public long GetInt64(int i)
        {
            return (long)GetValue(i);
        }

        public String GetName(int i)
        {
            return properties[i].Name;
        }

        /// <summary>
        /// Same case-sensitive match as the name indexer; returns -1 instead of throwing when no
        /// property matches.
        /// </summary>
        public int GetOrdinal(String name)
        {
            for (int i = 0; i < properties.Length; i++)
            {
                PropertyInfo pi = properties[i];
                if (name == pi.Name)
                {
                    return i;
                }
            }
            return -1;
        }

        public String GetString(int i)
        {
            return (string)GetValue(i);
        }

        public Object GetValue(int i)
        {
            return properties[i].GetValue(wrapped, null);
        }

        /// <summary>
        /// Fills only as many slots as both the array and the field count allow, and returns that
        /// count.
        /// </summary>
        public int GetValues(object[] values)
        {
            if (values == null)
                throw new ArgumentNullException("values");

            int length = Math.Min(FieldCount, values.Length);
            for (int i = 0; i < length; i++)
            {
                values[i] = GetValue(i);
            }
            return length;
        }

        /// <summary>
        /// True when the property value is null or DBNull.
        /// </summary>
        public bool IsDBNull(int i)
        {
            // A property that returns null or DBNull is reported as DBNull.
            object value = GetValue(i);
            return value == null || value is DBNull;
        }
    }
}
