using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace WelreRio.MessageQueue
{
    /// <summary>
    /// A message's headers (name -> raw bytes) as one data record, for an Object variable: one field per header.
    /// </summary>
    public class DictionaryDataRecord : DictionaryRecord<byte[]>
    {
        public DictionaryDataRecord(Dictionary<string, byte[]> values) : base(values) { }
    }

    /// <summary>
    /// A message's context (name -> text) as one data record, for an Object variable: one field per entry.
    /// </summary>
    public class DictionaryStringRecord : DictionaryRecord<string>
    {
        public DictionaryStringRecord(Dictionary<string, string> values) : base(values) { }
    }

    public abstract class DictionaryRecord<T> : IDataRecord
    {
        private readonly string[] _names;
        private readonly object[] _values;

        protected DictionaryRecord(Dictionary<string, T> values)
        {
            values = values ?? new Dictionary<string, T>();
            _names = values.Keys.ToArray();
            _values = values.Values.Select(v => (object)v ?? DBNull.Value).ToArray();
        }

        public int FieldCount => _names.Length;
        public object this[int i] => _values[i];
        public object this[string name] => _values[GetOrdinal(name)];
        public string GetName(int i) => _names[i];
        public int GetOrdinal(string name)
        {
            int i = Array.FindIndex(_names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new IndexOutOfRangeException(name);
            return i;
        }
        public object GetValue(int i) => _values[i];
        public int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, _values.Length);
            Array.Copy(_values, values, n);
            return n;
        }
        public Type GetFieldType(int i) => typeof(T);
        public string GetDataTypeName(int i) => typeof(T).Name;
        public bool IsDBNull(int i) => _values[i] == DBNull.Value;
        public string GetString(int i) => _values[i] is byte[] b ? System.Text.Encoding.UTF8.GetString(b) : Convert.ToString(_values[i]);
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            byte[] data = _values[i] as byte[] ?? System.Text.Encoding.UTF8.GetBytes(GetString(i));
            if (buffer == null) return data.Length;
            int n = (int)Math.Max(0, Math.Min(length, data.Length - fieldOffset));
            Array.Copy(data, fieldOffset, buffer, bufferoffset, n);
            return n;
        }
        public bool GetBoolean(int i) => Convert.ToBoolean(GetString(i));
        public byte GetByte(int i) => Convert.ToByte(GetString(i));
        public char GetChar(int i) => GetString(i)[0];
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            string s = GetString(i);
            if (buffer == null) return s.Length;
            int n = (int)Math.Max(0, Math.Min(length, s.Length - fieldoffset));
            s.CopyTo((int)fieldoffset, buffer, bufferoffset, n);
            return n;
        }
        public IDataReader GetData(int i) => throw new NotSupportedException();
        public DateTime GetDateTime(int i) => Convert.ToDateTime(GetString(i));
        public decimal GetDecimal(int i) => Convert.ToDecimal(GetString(i));
        public double GetDouble(int i) => Convert.ToDouble(GetString(i));
        public float GetFloat(int i) => Convert.ToSingle(GetString(i));
        public Guid GetGuid(int i) => new Guid(GetString(i));
        public short GetInt16(int i) => Convert.ToInt16(GetString(i));
        public int GetInt32(int i) => Convert.ToInt32(GetString(i));
        public long GetInt64(int i) => Convert.ToInt64(GetString(i));
    }
}
